/*
 * Builds two clock labels in the quick menu and refreshes them on a repeating coroutine.
 * CreateOverlays attaches a TextMeshPro label under one root transform and a legacy UI Text label
 * under the page root, skipping each whose parent is missing, then starts the update loop. Every
 * half second the loop either hides each label or writes the current time formatted with
 * timeFormat, with extra localized text around it for the top label. The two show flags and
 * NameplateManager.uiHidden are read on every tick, so changing them takes effect within half a
 * second.
 */
using MelonLoader;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRCSDK2;

namespace App.Core
{
    public class OverlayLabels
    {
        // TMP: 시계
        private static TextMeshProUGUI topLabel;
        /// <summary>
        /// Stays null when the page root was missing at creation; UpdateLabel checks for that.
        /// </summary>
        private static Text bottomLabel;
        /// <summary>
        /// Used as a .NET DateTime format string and read on every tick, so a change appears at the
        /// next refresh; an invalid pattern makes ToString throw FormatException.
        /// </summary>
        public static string timeFormat = Localization.Strings.eso();
        public static bool showTopLabel = true;
        public static bool showBottomLabel = true;

        //-------------------------------------------------------------------------

        public static void CreateOverlays()
        {
            // One built-in font serves both labels; the top label gets a TextMeshPro font asset
            // generated from it.
            Font font = Resources.GetBuiltinResource<Font>(Localization.Strings.esj());
            Transform rootTransform = QuickMenuNavigator.GetHud();
            if (rootTransform != null)
            {
                GameObject topObject = new GameObject(Localization.Strings.esk());
                // Passing false keeps local layout values instead of preserving world position, so
                // the sizes and offsets below are relative to the parent.
                topObject.transform.SetParent(rootTransform, false);
                topObject.SetActive(true);
                RectTransform topRect = topObject.AddComponent<RectTransform>();
                // With a bottom-centre pivot the label's lower edge sits 490 units above the
                // parent anchor and the text grows upward from there.
                topRect.pivot = new Vector2(0.5f, 0f);
                topRect.rotation = Quaternion.identity;
                topRect.localScale = new Vector3(1f, 1f, 1f);
                topRect.anchoredPosition = new Vector2(0f, 490f);
                topRect.sizeDelta = new Vector2(600f, 30f);
                topLabel = topObject.AddComponent<TextMeshProUGUI>();
                topLabel.horizontalAlignment = HorizontalAlignmentOptions.Center;
                topLabel.verticalAlignment = VerticalAlignmentOptions.Middle;
                topLabel.fontSize = 20f;
                topLabel.fontStyle = FontStyles.Bold;
                topLabel.color = new Color(0f, 255f, 255f, 0.6f);
                topLabel.font = TMP_FontAsset.CreateFontAsset(font);
                topLabel.overflowMode = TextOverflowModes.Overflow;
                topLabel.material = NameplateManager.GetCursorMaterial();
                topLabel.isOverlay = true;
            }
            Transform pageRoot = QuickMenuNavigator.GetNewElements()?.transform;
            if (pageRoot != null)
            {
                GameObject bottomObject = new GameObject(Localization.Strings.esl());
                bottomObject.transform.SetParent(pageRoot, false);
                bottomObject.SetActive(true);
                RectTransform bottomRect = bottomObject.AddComponent<RectTransform>();
                bottomRect.pivot = new Vector2(0.5f, 0f);
                bottomRect.rotation = Quaternion.identity;
                bottomRect.localScale = new Vector3(1f, 1f, 1f);
                // Placed 650 units right and 550 below the page anchor; with overflow on both axes
                // the 72-point text spills past the 200 by 30 box instead of wrapping or clipping.
                bottomRect.anchoredPosition = new Vector2(650f, -550f);
                bottomRect.sizeDelta = new Vector2(200f, 30f);
                bottomLabel = bottomObject.AddComponent<Text>();
                bottomLabel.alignment = TextAnchor.LowerRight;
                bottomLabel.fontSize = 72;
                bottomLabel.fontStyle = FontStyle.Bold;
                bottomLabel.color = new Color(0f, 255f, 255f, 0.6f);
                bottomLabel.font = font;
                bottomLabel.horizontalOverflow = HorizontalWrapMode.Overflow;
                bottomLabel.verticalOverflow = VerticalWrapMode.Overflow;
            }
            // Started even when neither label was created; the loop then only builds strings.
            MelonCoroutines.Start(UpdateOverlays());
        }

        private static IEnumerator UpdateOverlays()
        {
            while (true)
            {
                // Yields one frame at a time until half a second of Time.time has passed, then
                // refreshes both labels.
                float nextUpdate = Time.time + 0.5f;
                while (Time.time < nextUpdate)
                {
                    yield return null;
                }
                // Each label is hidden when its own flag is off or when uiHidden is set.
                UpdateLabel(topLabel, !showTopLabel || NameplateManager.uiHidden);
                UpdateLabel(bottomLabel, !showBottomLabel || NameplateManager.uiHidden);
            }
        }

        private static void UpdateLabel(Text text, bool hide)
        {
            if (hide)
            {
                if (text != null)
                {
                    text.text = String.Empty;
                    // Deactivated rather than destroyed, so the next visible tick can switch it
                    // back on.
                    text.gameObject.SetActive(false);
                }
                return;
            }
            // For example, a format of "HH:mm" at 14:05 gives "14:05".
            string timeText = DateTime.Now.ToString(timeFormat) ?? Localization.Strings.elj();
            if (text != null)
            {
                text.gameObject.SetActive(true);
                text.text = timeText;
            }
        }

        private static void UpdateLabel(TextMeshProUGUI text, bool hide)
        {
            if (hide)
            {
                if (text != null)
                {
                    text.text = String.Empty;
                    text.gameObject.SetActive(false);
                }
                return;
            }
            // The top label wraps the same time string between two localized strings.
            string timeText = Localization.Strings.esm() + DateTime.Now.ToString(timeFormat) + Localization.Strings.esn();
            if (text != null)
            {
                text.gameObject.SetActive(true);
                text.text = timeText;
            }
        }
    }
}
