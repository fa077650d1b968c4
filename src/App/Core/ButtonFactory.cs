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

using MelonLoader;

namespace App.Core
{
    public class ButtonFactory
    {
        public static void AddButton(Transform parent, GameObject template, float x, float y, string text, Action onClick, Color? backgroundColor = default(Color?), Color? textColor = default(Color?))
        {
            if (parent == null) MelonLoader.MelonLogger.Error(Localization.Strings.eni());
            if (template == null) MelonLoader.MelonLogger.Error(Localization.Strings.enj());
            Button button = UnityEngine.Object.Instantiate(template, template.transform, true).GetComponent<Button>();
            if (button == null) MelonLoader.MelonLogger.Error(Localization.Strings.enk());
            button.GetComponentInChildren<Text>().text = text;
            if (textColor.HasValue) button.GetComponentInChildren<Text>().color = textColor.Value;
            if (backgroundColor.HasValue) button.GetComponentInChildren<Image>().color = backgroundColor.Value;
            button.onClick = new Button.ButtonClickedEvent();
            button.enabled = true;
            button.gameObject.SetActive(true);
            button.onClick.AddListener((UnityAction)onClick);
            button.transform.SetParent(parent.transform);
            button.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 70f);
            button.GetComponent<RectTransform>().localPosition = new Vector3(x, y, button.transform.localPosition.z);
            WidgetRegistry.AllButtons.Add(button);
        }
    }
}
