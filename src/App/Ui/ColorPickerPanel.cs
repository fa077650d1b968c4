/*
 * Builds a colour picker inside the quick menu: three 0-to-1 sliders for red, green and blue,
 * labels showing each channel as 0-255, a preview swatch, and Apply and Reset buttons. Both
 * constructors set the base name and hand off to Build, which creates every child object and then
 * calls Configure, which needs those children to exist. Moving a slider only refreshes the preview
 * and labels through OnSliderChanged. The chosen colour reaches the caller only when Apply runs
 * its callback, while Reset runs its callback and then reloads the sliders from getResetColor.
 */
using App.Core;
using System;
using UnhollowerRuntimeLib;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace App.Ui
{
    public class ColorPickerPanel : UiWidget
    {
        private Text titleText;
        private Slider redSlider;
        private Slider greenSlider;
        private Slider blueSlider;

        private Button resetButton;
        private Button applyButton;
        private RawImage previewImage;

        private Text previewText;
        private Text redLabel;
        private Text greenLabel;
        private Text blueLabel;

        /// <summary>
        /// Takes the base name from the section's GetInstanceName; otherwise identical to the
        /// string overload.
        /// </summary>
        public ColorPickerPanel(MenuSection section, string title, int x, int y, string tooltip = null, string applyTooltip = null, string resetTooltip = null,
            Action<Color> applyAction = null, Action resetAction = null, Func<Color> getResetColor = null)
        {
            WidgetKind = SharedEnums.PanelMode.Failed;
            BaseName = section.GetInstanceName();
            Build(title, x, y, tooltip, applyTooltip, resetTooltip, applyAction, resetAction, getResetColor);
        }

        public ColorPickerPanel(string baseName, string title, int x, int y, string tooltip = null, string applyTooltip = null, string resetTooltip = null,
            Action<Color> applyAction = null, Action resetAction = null, Func<Color> getResetColor = null)
        {
            WidgetKind = SharedEnums.PanelMode.Failed;
            BaseName = baseName;
            Build(title, x, y, tooltip, applyTooltip, resetTooltip, applyAction, resetAction, getResetColor);
        }

        private void Build(string title, int x, int y, string tooltip = null, string applyTooltip = null, string resetTooltip = null,
            Action<Color> applyAction = null, Action resetAction = null, Func<Color> getResetColor = null)
        {
            // Names combine base name and grid cell, so pickers in different cells get distinct
            // objects, e.g. base "Page", x 1, y 2 gives "Page_1_2_Menu".
            var objectName = $"{BaseName}_{x}_{y}";
            Root = new GameObject(objectName + "_Menu");
            // Root is parented under the quick menu child whose name equals BaseName.
            Root.transform.SetParent(QuickMenuNavigator.GetQuickMenu().transform.Find(BaseName));
            // A temporary ButtonWidget is made only to learn where cell (x, y) sits; the panel is
            // placed 110 units above that position and the button is destroyed right after.
            var placeholder = new ButtonWidget(BaseName, x, y, "Color Picker", null, "Color Picker");
            var component = Root.AddComponent<RectTransform>();
            component.pivot = new Vector2(-1f, 0f);
            component.rotation = Quaternion.identity;
            component.localScale = new Vector3(1f, 1f, 1f);
            component.localPosition = placeholder.GetRoot().transform.localPosition + new Vector3(0f, 110f);
            placeholder.Destroy();
            Root.AddComponent<UiTooltip>();
            var gameObject = new GameObject(Root.name + "_Text");
            gameObject.transform.SetParent(Root.transform, false);
            titleText = gameObject.AddComponent<Text>();
            titleText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            titleText.fontSize = 63;
            titleText.fontStyle = FontStyle.Bold;
            titleText.transform.localPosition = new Vector3(110f, 65f);
            titleText.enabled = true;
            titleText.alignment = TextAnchor.MiddleLeft;
            titleText.resizeTextForBestFit = true;
            titleText.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, titleText.fontSize);
            // Sliders are spaced 85 units apart vertically; each label is created right after its
            // slider because CreateSliderLabel positions itself from the slider's local position.
            redSlider = CreateSlider("Red", Color.red, new Vector3(-80f, -25f));
            redLabel = CreateSliderLabel(redSlider);
            greenSlider = CreateSlider("Green", Color.green, new Vector3(-80f, -110f));
            greenLabel = CreateSliderLabel(greenSlider);
            blueSlider = CreateSlider("Blue", Color.blue, new Vector3(-80f, -195f));
            blueLabel = CreateSliderLabel(blueSlider);
            // Must follow the blue slider, whose position CreatePreview reads.
            CreatePreview();
            applyButton = CreateButton("Apply");
            // Dividing by (1, 2.26) keeps the width and cuts the height to about 44%; Apply is
            // then raised 66 units and Reset lowered 106, stacking the two short buttons.
            applyButton.GetComponent<RectTransform>().sizeDelta /= new Vector2(1f, 2.26f);
            applyButton.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 66f);
            resetButton = CreateButton("Reset");
            resetButton.GetComponent<RectTransform>().sizeDelta /= new Vector2(1f, 2.26f);
            resetButton.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, -106f);
            // Comes last among the setup steps because it writes to the buttons, sliders and
            // preview created above.
            Configure(title, tooltip, applyTooltip, resetTooltip, applyAction, resetAction, getResetColor);
            Root.SetActiveRecursively(true);
            // Registration happens once per Build, so later Configure calls do not register the
            // panel again.
            WidgetRegistry.ActionItems.Add(this);
            CaptureLayout();
        }

        public void Configure(string title, string tooltip, string applyTooltip, string resetTooltip, Action<Color> applyAction = null,
            Action resetAction = null, Func<Color> getResetColor = null)
        {
            // Without getResetColor the panel starts at opaque black; getResetColor is called here
            // once and again on each Reset click.
            var value = (getResetColor != null) ? getResetColor() : Color.black;
            SetTitle(title);
            // Both tooltip string fields of each button get the same text.
            applyButton.GetComponent<UiTooltip>().field_Public_String_1 = applyTooltip;
            applyButton.GetComponent<UiTooltip>().field_Public_String_0 = applyTooltip;
            resetButton.GetComponent<UiTooltip>().field_Public_String_1 = resetTooltip;
            resetButton.GetComponent<UiTooltip>().field_Public_String_0 = resetTooltip;
            // Slider values are set before BindSliders attaches OnSliderChanged, so on the first
            // Configure no slider callback fires and the preview is refreshed by the explicit
            // UpdatePreview call.
            SetColor(value);
            UpdatePreview(value);
            BindSliders();
            BindUpperClick(applyAction);
            BindLowerClick(resetAction, getResetColor);
            SetTooltip(tooltip);
        }

        private void BindSliders()
        {
            // One handler serves all three sliders because it rebuilds the colour from all of
            // them.
            Action<float> changeCallback = OnSliderChanged;
            AddSliderListener(redSlider, changeCallback);
            AddSliderListener(greenSlider, changeCallback);
            AddSliderListener(blueSlider, changeCallback);
        }

        public void SetTitle(string text)
        {
            titleText.text = text;
        }

        public void SetColor(Color color)
        {
            // The 0-to-1 slider range set in CreateSlider matches Color components; Unity's Slider
            // clamps values outside it. Alpha is not stored.
            redSlider.value = color.r;
            greenSlider.value = color.g;
            blueSlider.value = color.b;
        }

        /// <summary>
        /// Locks or unlocks all five controls together; the preview and labels are left as they
        /// are.
        /// </summary>
        public void SetControlsInteractable(bool interactable)
        {
            redSlider.interactable = interactable;
            greenSlider.interactable = interactable;
            blueSlider.interactable = interactable;
            applyButton.interactable = interactable;
            resetButton.interactable = interactable;
        }

        private Slider CreateSlider(string text, Color color, Vector3 offset)
        {
            // Clones the Slider found on the object GetWorldVolumeSlider returns, parented to Root.
            var slider = UnityEngine.Object.Instantiate(QuickMenuNavigator.GetWorldVolumeSlider().GetComponent<Slider>(), Root.transform);
            slider.StopAllCoroutines();
            // A fresh SliderEvent discards listeners carried over from the cloned template, so
            // only handlers added through AddSliderListener run.
            slider.onValueChanged = new Slider.SliderEvent();
            slider.name = Root.name + "_Slider_" + text;
            slider.transform.localScale = new Vector3(1f, 1.4f, 1.5f);
            var transform = slider.transform;
            transform.localPosition = transform.localPosition + offset;
            slider.minValue = 0f;
            slider.maxValue = 1f;
            slider.value = 0f;
            slider.GetComponentInChildren<Image>().color = Color.white;
            // The child named Mask is tinted with the channel colour, so the template must have
            // such a child.
            slider.gameObject.transform.Find("Mask").GetComponent<Image>().color = color;
            slider.handleRect.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(35f, 30f);
            var component = slider.GetComponent<RectTransform>();
            // Adding 0.06 to anchorMin x and 0.1 to anchorMax x moves the slider right and widens
            // its anchor span by 0.04 of the parent's width.
            component.anchorMin = component.anchorMin + new Vector2(0.06f, 0f);
            component.anchorMax = component.anchorMax + new Vector2(0.1f, 0f);
            return slider;
        }

        private Text CreateSliderLabel(Slider slider)
        {
            var gameObject = new GameObject(slider.name + "_Text");
            gameObject.transform.SetParent(Root.transform, false);
            var text = gameObject.AddComponent<Text>();
            text.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            text.fontSize = 32;

            var transform = text.transform;
            // Placed 43 units above its slider; the text shows the slider's object name until
            // UpdatePreview writes text such as "Red: 127".
            transform.localPosition = slider.transform.localPosition + new Vector3(0f, 43f);
            text.enabled = true;
            text.alignment = TextAnchor.MiddleCenter;
            text.text = slider.name;
            // Height is 1.2 times the font size, i.e. 38.4 for size 32.
            text.GetComponent<RectTransform>().sizeDelta = new Vector2(300f, text.fontSize * 1.2f);
            return text;
        }

        public void CreatePreview()
        {
            var previewObject = new GameObject(Root.name + "_Preview");
            previewObject.transform.SetParent(Root.transform, false);
            previewImage = previewObject.AddComponent<RawImage>();
            var rectTransform = previewImage.rectTransform;
            rectTransform.sizeDelta = new Vector2(375f, 50f);
            // The 375 by 50 swatch sits 70 units below the blue slider.
            rectTransform.localPosition = blueSlider.transform.localPosition + new Vector3(0f, -70f);
            previewImage.texture = new Texture();
            var gameObject = new GameObject(previewObject.name + "_Text");
            gameObject.transform.SetParent(previewObject.transform, false);
            previewText = gameObject.AddComponent<Text>();
            // The caption is sized like the swatch so its centred text lands in the swatch's
            // middle; UpdatePreview changes its colour but not its text.
            previewText.rectTransform.sizeDelta = previewImage.rectTransform.sizeDelta;
            previewText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            previewText.fontSize = 42;
            previewText.enabled = true;
            previewText.text = "#? ?? ??";
            previewText.alignment = TextAnchor.MiddleCenter;
        }

        public Button CreateButton(string buttonName)
        {
            // Clones the Button found on the object GetWorldsButton returns and moves it 110 units
            // right; callers adjust size and position afterwards.
            var button = UnityEngine.Object.Instantiate(QuickMenuNavigator.GetWorldsButton().GetComponent<Button>(), Root.transform);
            button.transform.localPosition += new Vector3(110f, 0f, 0f);
            button.GetComponentInChildren<Text>().resizeTextForBestFit = true;
            button.GetComponentInChildren<Text>().text = buttonName;
            return button;
        }

        public void AddSliderListener(Slider slider, Action<float> action)
        {
            // Clearing first makes rebinding replace the listener instead of adding another;
            // passing null leaves the slider with no listener.
            slider.onValueChanged.RemoveAllListeners();
            if (action == null)
            {
                return;
            }

            // ConvertDelegate wraps the managed Action as an Il2Cpp UnityAction that the game's
            // event can hold.
            slider.onValueChanged.AddListener(DelegateSupport.ConvertDelegate<UnityAction<float>>(action));
        }

        internal void BindUpperClick(Action<Color> applyAction)
        {
            Action action = delegate
            {
                // The three-argument Color constructor sets alpha to 1.
                var color = new Color(redSlider.value, greenSlider.value, blueSlider.value);
                UpdatePreview(color);
                // Writes the same values back into the sliders before handing the colour to
                // applyAction.
                SetColor(color);
                if (applyAction != null)
                {
                    applyAction(color);
                }
            };
            // Removing existing listeners keeps repeated Configure calls from stacking Apply
            // handlers.
            applyButton.onClick.RemoveAllListeners();
            applyButton.onClick.AddListener(DelegateSupport.ConvertDelegate<UnityAction>(action));
        }

        internal void BindLowerClick(Action resetAction, Func<Color> getResetColor)
        {
            Action action = delegate
            {
                // resetAction runs before getResetColor is read, so the colour shown reflects
                // whatever resetAction changed.
                if (resetAction != null)
                {
                    resetAction();
                }

                // With no getResetColor the fallback is opaque black, as in Configure.
                var color = (getResetColor != null) ? getResetColor() : Color.black;
                UpdatePreview(color);
                SetColor(color);
            };
            resetButton.onClick.RemoveAllListeners();
            resetButton.onClick.AddListener(DelegateSupport.ConvertDelegate<UnityAction>(action));
        }

        internal void UpdatePreview(Color color)
        {
            previewImage.color = color;
            previewText.color = ColorUtil.ContrastingTextColor(color);
            // Channels are scaled to 0-255 and truncated, e.g. r 0.5 gives 127.5 and shows 127,
            // while r 1 shows 255.
            redLabel.text = $"Red: {(int)(color.r * 255f)}";
            greenLabel.text = $"Green: {(int)(color.g * 255f)}";
            blueLabel.text = $"Blue: {(int)(color.b * 255f)}";
        }

        /// <summary>
        /// The float argument is ignored; the colour is rebuilt from all three sliders, and only
        /// the preview and labels change, never applyAction.
        /// </summary>
        private void OnSliderChanged(float dummy)
        {
            var color = new Color(redSlider.value, greenSlider.value, blueSlider.value);
            UpdatePreview(color);
        }
    }
}
