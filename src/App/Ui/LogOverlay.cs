using App.Core;
using Localization;
using MelonLoader;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class LogOverlay : ModuleBase
    {
        private class LogEntry
        {
            public string Text;

            public Color Color;

            public System.DateTime Timestamp;
        }

        public static int MaxEntries = 10;

        public static int FontSize = 11;

        public static bool Enabled = true;

        private static List<LogEntry> entries = new List<LogEntry>();

        private static TextMeshProUGUI textComponent;

        private static GameObject root;

        public override string ModuleName()
        {
            return Strings.fdh();
        }

        public override string ModuleId()
        {
            return Strings.fdi();
        }

        public static bool IsVisible()
        {
            return Enabled && !NameplateManager.uiHidden;
        }

        public static void AddLogEntry(string message, Color color)
        {
            LogEntry entry = new LogEntry();
            entry.Text = System.DateTime.Now.ToString(Strings.fdj()) + Strings.fdk() + message;
            entry.Color = color;
            entry.Timestamp = System.DateTime.Now;
            entries.Insert(0, entry);
            List<LogEntry> current = entries;
            List<LogEntry> trimmed;
            if (current == null)
            {
                trimmed = null;
            }
            else
            {
                trimmed = current.Take(MaxEntries).ToList();
            }
            if (trimmed == null)
            {
                trimmed = new List<LogEntry>();
            }
            entries = trimmed;
        }

        public override void Begin()
        {
            Font font = Resources.GetBuiltinResource<Font>(Strings.esj());
            Transform parent = QuickMenuNavigator.GetHud();
            if (parent != null)
            {
                root = new GameObject(Strings.fdh());
                root.transform.SetParent(parent, false);
                RectTransform rect = root.AddComponent<RectTransform>();
                rect.pivot = new Vector2(0f, 0f);
                rect.rotation = Quaternion.identity;
                rect.localScale = new Vector3(1f, 1f, 1f);
                rect.anchoredPosition = new Vector2(100f, -220f);
                rect.sizeDelta = new Vector2(400f, (float)(FontSize + 1) * MaxEntries);
                GameObject background = new GameObject(root.name + Strings.fdl());
                background.transform.SetParent(root.transform, false);
                RawImage image = background.AddComponent<RawImage>();
                RectTransform imageRect = image.rectTransform;
                imageRect.sizeDelta = rect.sizeDelta + new Vector2(10f, 0f);
                imageRect.localPosition = root.transform.localPosition;
                image.texture = new Texture();
                image.color = new Color(0f, 0f, 0f, 0.6f);
                GameObject textObject = new GameObject(root.name + Strings.evt());
                textObject.transform.SetParent(root.transform, false);
                textComponent = textObject.AddComponent<TextMeshProUGUI>();
                RectTransform textRect = textComponent.GetComponent<RectTransform>();
                textRect.sizeDelta = rect.sizeDelta;
                textRect.localPosition = root.transform.localPosition;
                textComponent.fontSize = FontSize;
                textComponent.color = new Color(255f, 255f, 255f, 0.85f);
                textComponent.font = TMP_FontAsset.CreateFontAsset(font);
                textComponent.overflowMode = TextOverflowModes.Truncate;
                textComponent.enabled = true;
                textComponent.horizontalAlignment = HorizontalAlignmentOptions.Left;
                textComponent.verticalAlignment = VerticalAlignmentOptions.Middle;
                textComponent.material = NameplateManager.GetCursorMaterial();
                root.SetActiveRecursively(true);
            }
            MelonCoroutines.Start(RefreshLoop());
        }

        private static IEnumerator RefreshLoop()
        {
            if (root == null || textComponent == null)
            {
                yield break;
            }
            while (true)
            {
                float nextRefresh = Time.time + 0.5f;
                while (Time.time < nextRefresh)
                {
                    yield return null;
                }
                root.SetActive(IsVisible());
                if (!IsVisible())
                {
                    continue;
                }
                string text = Strings.elj();
                foreach (LogEntry entry in entries)
                {
                    text = text + Strings.gpp() + ColorUtility.ToHtmlStringRGB(entry.Color) + Strings.fez() + entry.Text + Strings.gpq();
                }
                text = text.TrimEnd(new char[] { '\n' });
                textComponent.text = text;
            }
        }
    }
}
