using System;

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
    public class ButtonWidget : UiWidget
    {
        public ButtonWidget(MenuSection section, int column, int row, string text, Action onClick, string tooltip, Color? backgroundColor = default(Color?), Color? textColor = default(Color?))
        {
            BaseName = section.GetInstanceName();
            Build(column, row, text, onClick, tooltip, backgroundColor, textColor);
        }

        public ButtonWidget(string baseName, int column, int row, string text, Action onClick, string tooltip, Color? backgroundColor = default(Color?), Color? textColor = default(Color?))
        {
            BaseName = baseName;
            Build(column, row, text, onClick, tooltip, backgroundColor, textColor);
        }

        private void Build(int column, int row, string text, Action onClick, string tooltip, Color? backgroundColor = default(Color?), Color? textColor = default(Color?))
        {
            WidgetKind = SharedEnums.PanelMode.Button;
            Root = UnityEngine.Object.Instantiate(QuickMenuNavigator.GetWorldsButton(), QuickMenuNavigator.GetQuickMenu().transform.Find(BaseName), true);
            Root.GetComponentInChildren<UnityEngine.UI.Text>().resizeTextForBestFit = true;
            GridOffset = new Vector2(-1f, 0f);
            PlaceInGrid(column, row);
            SetText(text);
            SetTooltip(tooltip);
            SetAction(onClick);

            if (backgroundColor.HasValue)
            {
                ApplyColor(backgroundColor);
                SetBaseColor(backgroundColor.Value);
            }
            else SetBaseColor(Root.GetComponentInChildren<Image>().color);

            if (textColor.HasValue)
            {
                ApplyTextColor(textColor);
                SetBaseTextColor(textColor.Value);
            }
            else SetBaseTextColor(Root.GetComponentInChildren<Text>().color);
            SetActive(true);
            WidgetRegistry.EntryItems.Add(this);
            CaptureLayout();
        }

        public void SetText(string text)
        {
            Root.GetComponentInChildren<Text>().text = text;
        }

        public void SetAction(Action action)
        {
            Root.GetComponent<Button>().onClick = new Button.ButtonClickedEvent();
            if (action == null) return;
            Root.GetComponent<Button>().onClick.AddListener((UnityAction)action);
        }

        public override void ApplyColor(Color? color)
        {
            if (!color.HasValue) color = new Color?(BaseColor);
            Root.GetComponentInChildren<Image>().color = color.Value;
        }

        public override void ApplyTextColor(Color? color)
        {
            if (!color.HasValue) return;
            Root.GetComponentInChildren<Text>().color = color.Value;
        }
    }
}
