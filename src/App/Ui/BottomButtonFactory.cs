using System;
using System.Collections.Generic;
using System.Linq;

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

using App.Core;

namespace App.Ui
{
    public class TopButtonFactory : ButtonFactory
    {
        public static void Create(float x, float y, string text, Action onClick, Color? backgroundColor = default(Color?), Color? textColor = default(Color?))
        {
            Transform parent = QuickMenuNavigator.GetUserInfoScreen().transform;
            GameObject template = QuickMenuNavigator.GetChangeAvatarButton();
            ButtonFactory.AddButton(parent, template, x, y, text, onClick, backgroundColor, textColor);
        }
    }

    public class SideButtonFactory : ButtonFactory
    {
        public static void Create(float x, float y, string text, Action onClick, Color? backgroundColor = default(Color?), Color? textColor = default(Color?))
        {
            Transform parent = QuickMenuNavigator.GetUserInfoButtons().transform;
            GameObject template = QuickMenuNavigator.GetChangeAvatarButton();
            ButtonFactory.AddButton(parent, template, x, y, text, onClick, backgroundColor, textColor);
        }
    }

    public class BottomButtonFactory : ButtonFactory
    {
        public static void Create(float x, float y, string text, Action onClick, Color? backgroundColor = default(Color?), Color? textColor = default(Color?))
        {
            Transform parent = QuickMenuNavigator.GetAvatarScreen().transform;
            GameObject template = QuickMenuNavigator.GetChangeAvatarButton();
            ButtonFactory.AddButton(parent, template, x, y, text, onClick, backgroundColor, textColor);
        }
    }

    public class ToggleWidget : UiWidget
    {
        public List<UiWidget> OnChildren = new List<UiWidget>();
        public List<UiWidget> OffChildren = new List<UiWidget>();
        public GameObject OnView;
        public GameObject OffView;
        private Action onEnabled;
        private Action onDisabled;

        public ToggleWidget(MenuSection section, int column, int row, string text, Action onEnable, string secondaryText, Action onDisable, string tooltip, Color? backgroundColor = default(Color?), Color? textColor = default(Color?), bool state = false)
        {
            BaseName = section.GetInstanceName();
            Build(column, row, text, onEnable, secondaryText, onDisable, tooltip, backgroundColor, textColor, state);
        }

        public ToggleWidget(PagedMenu menu, int column, int row, string text, Action onEnable, string secondaryText, Action onDisable, string tooltip, Color? backgroundColor = default(Color?), Color? textColor = default(Color?), bool state = false)
        {
            BaseName = menu.Title;
            Build(column, row, text, onEnable, secondaryText, onDisable, tooltip, backgroundColor, textColor, state);
        }

        public ToggleWidget(string baseName, int column, int row, string text, Action onEnable, string secondaryText, Action onDisable, string tooltip, Color? backgroundColor = default(Color?), Color? textColor = default(Color?), bool state = false)
        {
            BaseName = baseName;
            Build(column, row, text, onEnable, secondaryText, onDisable, tooltip, backgroundColor, textColor, state);
        }

        private void Build(int column, int row, string text, Action onEnable, string secondaryText, Action onDisable, string tooltip, Color? backgroundColor = default(Color?), Color? textColor = default(Color?), bool state = false)
        {
            WidgetKind = SharedEnums.PanelMode.Toggle;
            Root = UnityEngine.Object.Instantiate(QuickMenuNavigator.GetToggleNameplatesButton(), QuickMenuNavigator.GetQuickMenu().transform.Find(BaseName), true);
            OnView = Root.transform.Find(Localization.Strings.ffh()).gameObject;
            OffView = Root.transform.Find(Localization.Strings.ffi()).gameObject;
            GridOffset = new Vector2(-3f, -1f);
            PlaceInGrid(column, row);
            SetText(text);
            SetSecondaryText(secondaryText);
            Text[] onTexts = OnView.GetComponentsInChildren<Text>();
            onTexts[0].name = Localization.Strings.ffj();
            onTexts[0].resizeTextForBestFit = true;
            onTexts[1].name = Localization.Strings.ffk();
            onTexts[1].resizeTextForBestFit = true;
            Text[] offTexts = OffView.GetComponentsInChildren<Text>();
            offTexts[0].name = Localization.Strings.ffj();
            offTexts[0].resizeTextForBestFit = true;
            offTexts[1].name = Localization.Strings.ffk();
            offTexts[1].resizeTextForBestFit = true;
            SetTooltip(tooltip);
            SetCallbacks(onEnable, onDisable);
            OnView.SetActive(false);
            OffView.SetActive(true);

            if (backgroundColor.HasValue)
            {
                ApplyColor(backgroundColor);
                SetBaseColor(backgroundColor.Value);
            }
            else SetBaseColor(OnView.GetComponentsInChildren<Image>().First().color);

            if (textColor.HasValue)
            {
                ApplyTextColor(textColor);
                SetBaseTextColor(textColor.Value);
            }
            else SetBaseTextColor(OnView.GetComponentsInChildren<Text>().First().color);
            SetActive(true);
            SetState(state);
            WidgetRegistry.ToggleItems.Add(this);
            CaptureLayout();
        }

        public override void ApplyTextColor(Color? color)
        {
            if (!color.HasValue) color = new Color?(BaseTextColor);
            foreach (Text text in OnView.GetComponentsInChildren<Text>().Concat(OffView.GetComponentsInChildren<Text>()))
                text.color = color.Value;
        }

        public override void ApplyColor(Color? color)
        {
            if (!color.HasValue) color = new Color?(BaseColor);
            OnView.GetComponentsInChildren<Image>().First().color = color.Value;
            OffView.GetComponentsInChildren<Image>().First().color = color.Value;
        }

        public void SetCallbacks(Action onEnable, Action onDisable)
        {
            Action click = HandleClick;
            onEnabled = onEnable;
            onDisabled = onDisable;
            Root.GetComponent<Button>().onClick = new Button.ButtonClickedEvent();
            Root.GetComponent<Button>().onClick.AddListener((UnityAction)click);
        }

        public void SetState(bool on, bool invoke = false)
        {
            OnView.SetActive(on);
            OffView.SetActive(!on);

            try
            {
                if (on && invoke)
                {
                    onEnabled();
                    OnChildren.ForEach(delegate (UiWidget widget) { widget.SetActive(true); });
                    OffChildren.ForEach(delegate (UiWidget widget) { widget.SetActive(false); });
                }
                else if (!on && invoke)
                {
                    onDisabled();
                    OnChildren.ForEach(delegate (UiWidget widget) { widget.SetActive(false); });
                    OffChildren.ForEach(delegate (UiWidget widget) { widget.SetActive(true); });
                }
            }
            catch { }
        }

        public string GetText()
        {
            return OnView.GetComponentsInChildren<Text>()[0].text;
        }

        public void SetText(string text)
        {
            OnView.GetComponentsInChildren<Text>()[0].text = text;
            OffView.GetComponentsInChildren<Text>()[0].text = text;
        }

        public void SetSecondaryText(string text)
        {
            OnView.GetComponentsInChildren<Text>()[1].text = text;
            OffView.GetComponentsInChildren<Text>()[1].text = text;
        }

        private void HandleClick()
        {
            if (OnView.activeSelf)
            {
                SetState(false, true);
                return;
            }
            SetState(true, true);
        }
    }
}
