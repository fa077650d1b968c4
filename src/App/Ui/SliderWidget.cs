using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;

using VRC;
using VRC.Core;
using VRC.DataModel;
using VRC.DataModel.Core;
using VRC.Networking;
using VRC.SDKBase;
using VRC.UI;

using MelonLoader;

using App.Core;

namespace App.Ui
{
    public class SliderWidget : UiWidget
    {
        public SliderSettings Options;
        private Text labelText;
        private Slider slider;
        private Button decreaseButton;
        private Button increaseButton;

        public SliderWidget(string baseName, string text, int column, int row, Action<float> onValueChanged, SliderSettings settings = null)
        {
            BaseName = baseName;
            Options = settings ?? new SliderSettings();
            Build(text, column, row, onValueChanged);
        }

        public SliderWidget(MenuSection section, string text, int column, int row, Action<float> onValueChanged, SliderSettings settings = null)
        {
            BaseName = section.GetInstanceName();
            Options = settings ?? new SliderSettings();
            Build(text, column, row, onValueChanged);
        }

        private void Build(string text, int column, int row, Action<float> onValueChanged)
        {
            WidgetKind = SharedEnums.PanelMode.Slider;
            string objectName = string.Format(Localization.Strings.fes(), BaseName, column, row);
            Root = new GameObject(objectName + Localization.Strings.fet());
            Root.transform.SetParent(QuickMenuNavigator.GetQuickMenu().transform.Find(BaseName));
            ButtonWidget placeholder = new ButtonWidget(BaseName, column, row, Localization.Strings.elj(), null, Localization.Strings.elj(), null, null);
            RectTransform rect = Root.AddComponent<RectTransform>();
            rect.pivot = new Vector2(-1, 0f);
            rect.rotation = Quaternion.identity;
            rect.localScale = new Vector3(1f, 1f, 1f);
            rect.localPosition = placeholder.GetRoot().transform.localPosition + new Vector3(0f, -0f, 0f);
            placeholder.Destroy();
            Root.AddComponent<UiTooltip>();
            GameObject labelObject = new GameObject(Localization.Strings.feu());
            labelObject.transform.SetParent(Root.transform, false);
            labelText = labelObject.AddComponent<Text>();
            labelText.font = Resources.GetBuiltinResource<Font>(Localization.Strings.esj());
            labelText.fontSize = 63;
            labelText.fontStyle = FontStyle.Bold;
            labelText.transform.localPosition = new Vector3(135f, 80f, 0f);
            labelText.enabled = true;
            labelText.alignment = TextAnchor.MiddleCenter;
            labelText.resizeTextForBestFit = true;
            labelText.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, (float) labelText.fontSize);
            slider = UnityEngine.Object.Instantiate(QuickMenuNavigator.GetWorldVolumeSlider().GetComponent<Slider>(), Root.transform);
            slider.StopAllCoroutines();
            slider.onValueChanged = new Slider.SliderEvent();
            slider.name = Localization.Strings.fev();
            slider.transform.localScale = new Vector3(1.9f, 1.8f, 1.8f);
            RectTransform sliderRect = slider.GetComponent<RectTransform>();
            sliderRect.anchorMin += new Vector2(0.06f, 0);
            sliderRect.anchorMax += new Vector2(0.1f, 0);
            sliderRect.localPosition = new Vector3(140f, -10f, 0f);
            decreaseButton = UnityEngine.Object.Instantiate(QuickMenuNavigator.GetWorldsButton().GetComponent<Button>(), Root.transform);
            decreaseButton.name = Localization.Strings.few();
            Text decreaseText = decreaseButton.GetComponentInChildren<Text>();
            decreaseText.text = Localization.Strings.fex();
            decreaseText.fontSize = 70;
            decreaseText.alignByGeometry = true;
            RectTransform decreaseRect = decreaseButton.GetComponentInChildren<RectTransform>();
            decreaseRect.sizeDelta = new Vector2(110f, 110f);
            decreaseRect.localPosition = new Vector3(-210f, 80f, 0f);
            BindButton(decreaseButton, () => StepDown());
            increaseButton = UnityEngine.Object.Instantiate(QuickMenuNavigator.GetWorldsButton().GetComponent<Button>(), Root.transform);
            increaseButton.name = Localization.Strings.fey();
            Text increaseText = increaseButton.GetComponentInChildren<Text>();
            increaseText.text = Localization.Strings.fez();
            increaseText.fontSize = 70;
            increaseText.alignByGeometry = true;
            RectTransform increaseRect = increaseButton.GetComponentInChildren<RectTransform>();
            increaseRect.sizeDelta = new Vector2(110f, 110f);
            increaseRect.localPosition = new Vector3(490f, 80f, 0f);
            BindButton(increaseButton, () => StepUp());
            ApplySettings(Options);
            SetValue(Options.DefaultValue);
            SetValueChangedListener(onValueChanged);
            SetLabelWithValue(text, Options.DefaultValue, Options.WholeNumbers, Options.Suffix);
            SetLabelWithRange(Localization.Strings.elj(), Options);
            SetBaseColor(slider.colors.m_NormalColor);
            SetBaseTextColor(labelText.color);
            SetActive(true);
            WidgetRegistry.SliderItems.Add(this);
            CaptureLayout();
        }

        public void SetLabelWithValue(string text, float value, bool wholeNumbers, string suffix = null)
        {
            SetLabel(text + Localization.Strings.ffa() + ColorUtil.FormatSliderValue(value, wholeNumbers) + (!string.IsNullOrWhiteSpace(suffix) ? Localization.Strings.eum() + suffix : string.Empty) + Localization.Strings.emq());
        }

        public void SetLabel(string text)
        {
            GetRoot().GetComponentInChildren<Text>().text = text;
        }

        public void SetValue(float value)
        {
            slider.value = value;
        }

        public void SetValueChangedListener(Action<float> listener)
        {
            slider.onValueChanged.RemoveAllListeners();
            if (listener == null) return;
            slider.onValueChanged.AddListener((UnityAction<float>)listener);
        }

        public void BindButton(Button button, Action onClick)
        {
            button.onClick = new Button.ButtonClickedEvent();
            if (onClick == null) return;
            button.onClick.AddListener((UnityAction)onClick);
        }

        public void ApplySettings(SliderSettings settings)
        {
            if (settings == null) return;
            this.Options = settings;
            slider.maxValue = settings.MaxValue;
            slider.minValue = settings.MinValue;
            slider.wholeNumbers = settings.WholeNumbers;
            if (settings.Step.HasValue)
            {
                decreaseButton.gameObject.active = true;
                decreaseButton.GetComponent<UiTooltip>().field_Public_String_1 = Localization.Strings.ffb() + ColorUtil.FormatSliderValue(settings.Step.GetValueOrDefault(), settings.WholeNumbers);
                increaseButton.gameObject.active = true;
                increaseButton.GetComponent<UiTooltip>().field_Public_String_0 = Localization.Strings.ffc() + ColorUtil.FormatSliderValue(settings.Step.GetValueOrDefault(), settings.WholeNumbers);
            }
            else
            {
                decreaseButton.gameObject.active = false;
                decreaseButton.GetComponent<UiTooltip>().field_Public_String_1 = string.Empty;
                increaseButton.gameObject.active = false;
                increaseButton.GetComponent<UiTooltip>().field_Public_String_0 = string.Empty;
            }
        }

        public void SetLabelWithRange(string text, SliderSettings settings)
        {
            SetTooltip(text + Localization.Strings.ffd() + (settings != null ? ColorUtil.FormatSliderValue(settings.MinValue, settings.WholeNumbers) : null) + Localization.Strings.ffe() + (settings != null ? ColorUtil.FormatSliderValue(settings.DefaultValue, settings.WholeNumbers) : null) + Localization.Strings.fff() + (settings != null ? ColorUtil.FormatSliderValue(settings.MaxValue, settings.WholeNumbers) : null) + Localization.Strings.ffg());
        }

        public override void ApplyColor(Color? color)
        {
            if (!color.HasValue) color = new Color?(BaseColor);
            Root.GetComponentInChildren<Image>().color = color.Value;
        }

        public override void ApplyTextColor(Color? color)
        {
            if (!color.HasValue) return;
            labelText.color = color.Value;
        }

        private void StepDown()
        {
            float value = slider.value - Options.Step.GetValueOrDefault();
            if (value <= Options.MinValue) value = Options.MinValue;
            slider.value = value;
        }

        private void StepUp()
        {
            float value = slider.value + Options.Step.GetValueOrDefault();
            if (value >= Options.MaxValue) value = Options.MaxValue;
            slider.value = value;
        }

        public class SliderSettings
        {
            public float DefaultValue;
            public float MaxValue = 255f;
            public bool WholeNumbers = true;
            public float MinValue;
            public string Suffix;
            public float? Step;
        }
    }
}
