/*
 * Builds and maintains extra nameplate labels for each player and keeps the mod's menu and cursor
 * in step with user settings. CreateNameplate runs as a coroutine per player: it waits for the
 * player's nameplate root, records the original materials and colours, adds name, title, fourteen
 * stat, ping and host labels, and stores the result in playerEntries under the player's API user
 * id. The Update coroutines then walk that shared dictionary, each gated on its own static flags,
 * and for ping, host and distance on a Time.time stamp so each pass runs at most every 0.5 or 2
 * seconds. Shader materials, the cursor atlas and the cursor sprites are created on first use and
 * cached in static fields. ResetNameplates clears every entry and caches the main camera, which
 * UpdateFontSizes requires before it does anything. UpdateMenuCursor and FollowCamera place the
 * menu at the camera and turn it to face the view.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using App.Ui;
using MelonLoader;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRC;
using VRC.Core;
using Object = UnityEngine.Object;

namespace App.Core
{
    /// <summary>
    /// Static state and coroutines shared by the nameplate, cursor and menu features; every member
    /// is static, so all callers read and write the same settings and entries.
    /// </summary>
    public class NameplateManager
    {
        // Externals (read & write)
        public static float refreshInterval = 0.1f;
        /// <summary>
        /// Time.time stamps before which the throttled coroutines return at once; each pass sets
        /// its stamp to the current time plus its interval (0.5 s for distance and ping, 2 s for
        /// host labels).
        /// </summary>
        public static float nextDistanceTime = 0f;
        public static float nextPingTime = 0f;
        public static float nextMasterTime = 0f;
        /// <summary>
        /// Base size for the added name label; UpdateFontSizes divides it by 2.5, so the default 50
        /// gives 20, the size CreateNameplate starts with.
        /// </summary>
        public static int baseFontSize = 50;
        public static bool fontScaleEnabled = false;
        public static bool overlayEnabled = false;
        public static bool showPingText = false;
        public static bool showMasterLabels = false;
        public static bool uiHidden = false;
        public static bool animateCursor = false;
        /// <summary>
        /// Index into GetCursorSprites' list; UpdateCursorAnimation wraps it to 0, the game's own
        /// sprite, once it reaches the list's count.
        /// </summary>
        public static int cursorFrameIndex = 0;
        public static Color cursorColor = Color.cyan;
        public static bool autoDistanceCulling = false;
        /// <summary>
        /// Distance at which UpdateDistanceFade switches between HideNameTag and ShowNameTag when
        /// autoDistanceCulling is on.
        /// </summary>
        public static float autoDistanceRange = 10f;
        public static bool distanceHideEnabled = false;
        /// <summary>
        /// Root objects closer than this stay active when distanceHideEnabled is on; at or beyond
        /// it they are deactivated.
        /// </summary>
        public static float distanceHideRange = 20f;
        public static bool cameraFollowEnabled = true;
        /// <summary>
        /// Whether the world renderers gathered by SceneObjectManager are shown, overall and per
        /// renderer group; UpdateRendererVisibility applies them.
        /// </summary>
        public static bool renderersVisible = true;
        public static bool showRendererGroup0 = true;
        public static bool showRendererGroup1 = true;
        public static bool showRendererGroup2 = true;
        public static bool showRendererGroup3 = true;
        public static bool showRendererGroup4 = true;
        public static bool showRendererGroup5 = true;
        public static bool showRendererGroup6 = true;
        /// <summary>
        /// Rejoin-keeping-position switch; its actions call PlayerUtils directly.
        /// </summary>
        public static bool rejoinHereEnabled = false;
        private static bool nameplatesEnabled = true;

        /// <summary>
        /// Per-player record built by CreateNameplate. The labels it adds (name, title, stats,
        /// ping, host) sit beside references to the nameplate's existing parts, and the Material
        /// and Color fields hold the originals captured at creation so UpdateNameplateMaterials can
        /// restore them when overlay mode is switched off.
        /// </summary>
        public class NameplateEntry
        {
            public Player Player;
            public Transform Root;
            public TextMeshProUGUI NameLabel;
            public TextMeshProUGUI TitleLabel;
            public TextMeshProUGUI PingLabel;
            public TextMeshProUGUI MasterLabel;
            public List<TextMeshProUGUI> StatLabels;
            public TextMeshProUGUI HeaderLabel;
            public ImageThreeSlice Background;
            public Material BackgroundMaterial;
            public Color BackgroundColor;
            public TextMeshProUGUI SubLabel;
            public Image IconImage;
            public Material IconMaterial;
            public RawImage RawIconImage;
            public Material RawIconMaterial;
            public Image BorderImage;
            public Material BorderMaterial;
            public Color BorderColor;
            public Material AvatarMaterial;
            public Color AvatarColor;
        }

        // Internals
        public static ConcurrentDictionary<string, NameplateEntry> playerEntries = new ConcurrentDictionary<string, NameplateEntry>();
        /// <summary>
        /// Time of the previous desktop UpdateMenuCursor call and the rotation it last computed; a
        /// new rotation is only taken when more than 0.1 s has passed since the previous call.
        /// </summary>
        private static float lastMenuUpdateTime = 0f;
        private static Quaternion lastMenuRotation = Quaternion.Euler(Vector3.zero);
        /// <summary>
        /// Time.time stamp used by FollowCamera between its rotation steps.
        /// </summary>
        private static float nextFollowTime = 0f;

        private static Material imageMaterial, overlayMaterial, cursorMaterial, fadeMaterial;
        private static Texture2D atlasTexture;
        private static List<Sprite> cursorSprites;
        private static GameObject cursorSpriteHolder;
        private static Camera mainCamera;

        /// <summary>
        /// Creates the material on the first call and returns the cached one after that; any
        /// exception, such as a shader lookup failure, is swallowed and yields null. The three
        /// getters below follow the same pattern.
        /// </summary>
        public static Material GetImageMaterial()
        {
            try
            {
                if (imageMaterial == null) imageMaterial = new Material(Shader.Find(Localization.Strings.faj()));
                return imageMaterial;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Material GetOverlayMaterial()
        {
            try
            {
                if (overlayMaterial == null) overlayMaterial = new Material(Shader.Find(Localization.Strings.fak()));
                return overlayMaterial;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Material GetCursorMaterial()
        {
            try
            {
                if (cursorMaterial == null) cursorMaterial = new Material(Shader.Find(Localization.Strings.fal()));
                return cursorMaterial;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Material GetFadeMaterial()
        {
            try
            {
                if (fadeMaterial == null) fadeMaterial = new Material(Shader.Find(Localization.Strings.fam()));
                return fadeMaterial;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Decodes the embedded bitmap into a texture once and caches it. The 1375 x 685 size only
        /// seeds the Texture2D, because Unity's LoadImage resizes the texture to the decoded image.
        /// Returns null if decoding throws.
        /// </summary>
        public static Texture2D LoadAtlasTexture()
        {
            try
            {
                if (atlasTexture == null)
                {
                    atlasTexture = new Texture2D(1375, 685);
                    ImageConversion.LoadImage(atlasTexture, ListUtil.ReadAllBytes(EmbeddedResources.GetCursorAtlas()));
                    return atlasTexture;
                }
                return atlasTexture;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the cursor sprite list once. Index 0 is the HUD overlay's current sprite and the
        /// atlas frames follow, so index 0 always restores the stock look. If the overlay or atlas
        /// is not ready yet, the method returns without caching, which leaves the field null, and
        /// UpdateCursorAnimation retries on later frames.
        /// </summary>
        public static List<Sprite> GetCursorSprites()
        {
            try
            {
                if (cursorSprites == null)
                {
                    var defaultSprite = QuickMenuNavigator.GetReticle()?.GetComponent<Image>().sprite;
                    if (defaultSprite == null) return cursorSprites;
                    var atlas = LoadAtlasTexture();
                    var frames = (object) atlas == null ? null : ListUtil.SliceSprites(atlas, 64, 64, 5);
                    if (frames == null) return cursorSprites;
                    // The frames are also attached to an inactive holder next to the HUD overlay
                    // and marked DontDestroyOnLoad, so the objects holding them outlive scene
                    // changes.
                    cursorSpriteHolder = new GameObject(Localization.Strings.fan());
                    cursorSpriteHolder.transform.SetParent(QuickMenuNavigator.GetReticle().transform.parent);
                    for (var i = 0; i < frames.Count; i++)
                    {
                        var frameObject = new GameObject(string.Format(Localization.Strings.fao(), i));
                        frameObject.transform.SetParent(cursorSpriteHolder.transform);
                        frameObject.AddComponent<SpriteRenderer>().sprite = frames[i];
                    }
                    cursorSpriteHolder.active = false;
                    Object.DontDestroyOnLoad(cursorSpriteHolder);
                    var sprites = new List<Sprite> {defaultSprite};
                    sprites.AddRange(frames);
                    cursorSprites = sprites;
                }
                return cursorSprites;
            }
            catch (Exception ex)
            {
                if (SettingsManager.IsMigrated) MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Removes every entry and refreshes the cached main camera. UpdateFontSizes does nothing
        /// until mainCamera is set, so this must run at least once. ConcurrentDictionary allows
        /// RemoveNameplate to change it while this loop enumerates it.
        /// </summary>
        public static void ResetNameplates()
        {
            if (playerEntries != null) foreach (var entry in playerEntries) RemoveNameplate(entry.Key);
            mainCamera = CameraTweaks.GetMainCamera;
        }

        /// <summary>
        /// Shows or hides all registered menu widgets according to uiHidden. Action items are
        /// always deactivated, whatever the flag is. The search panel is only shown when its avatar
        /// dictionary holds at least one entry and the UI is not hidden; a null dictionary counts
        /// as empty.
        /// </summary>
        public static void ApplyUiHiddenState()
        {
            foreach (var entryItem in WidgetRegistry.EntryItems) entryItem.SetActive(!uiHidden);
            foreach (var toggleItem in WidgetRegistry.ToggleItems) toggleItem.SetActive(!uiHidden);
            foreach (var sliderItem in WidgetRegistry.SliderItems) sliderItem.SetActive(!uiHidden);
            foreach (var actionItem in WidgetRegistry.ActionItems) actionItem.SetActive(false);
            foreach (var button in WidgetRegistry.AllButtons) ((Component) button).gameObject.SetActive(!uiHidden);
            foreach (var buttonItem in WidgetRegistry.ButtonItems) buttonItem.RootObject.SetActive(!uiHidden);
            PlayerOverlayMod.RebuildOverlay();
            AvatarPanel.avatarPanel.RowObject.SetActive(!uiHidden);
            var avatars = AvatarSearch.searchPanel?.AvatarList?.field_Private_Dictionary_2_String_ApiAvatar_0;
            var hasAvatars = avatars != null ? avatars.Count > 0 : false;
            AvatarSearch.searchPanel.RowObject.SetActive(hasAvatars && !uiHidden);
            AvatarListController.RefreshPanelVisibility();
            AvatarPanel.UpdatePanelVisibility();
        }

        /// <summary>
        /// Coroutine that builds one player's nameplate. It polls once per frame until the
        /// nameplate root child appears and stops quietly if the player becomes null. Exceptions
        /// during the lookup are logged and the polling goes on.
        /// </summary>
        public static IEnumerator CreateNameplate(Player player)
        {
            Transform root = null;
            while (root == null)
            {
                try
                {
                    if (player == null) yield break;
                    root = ((Component) player)?.transform?.Find(Localization.Strings.fqb());
                }
                catch (Exception ex)
                {
                    if (SettingsManager.IsMigrated) MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }

                yield return null;
            }
            // Each existing part is looked up with a frame yielded in between, which spreads the
            // work over several frames; a missing part leaves its field null.
            var headerLabel = ((Component) root.Find(Localization.Strings.fqc()))?.GetComponent<TextMeshProUGUI>();
            yield return null;
            var background = ((Component) root.Find(Localization.Strings.fqd()))?.GetComponent<ImageThreeSlice>();
            yield return null;
            var subLabel = ((Component) root.Find(Localization.Strings.fqe()))?.GetComponent<TextMeshProUGUI>();
            yield return null;
            var borderImage = ((Component) root.Find(Localization.Strings.fqf()))?.GetComponent<Image>();
            yield return null;
            var rawIcon = ((Component) root.Find(Localization.Strings.fqg()))?.GetComponent<RawImage>();
            yield return null;
            var icon = ((Component) root.Find(Localization.Strings.fqh()))?.GetComponent<Image>();
            yield return null;
            var avatarRenderer = ((Component) player)?.transform?.Find(Localization.Strings.fqa())?.GetComponent<Renderer>();
            yield return null;
            // Uses the avatar renderer's colour when a material exists; otherwise it falls back to
            // a fixed blue (0, 0.573, 1).
            var avatarColor = avatarRenderer?.material != null ? ListUtil.CopyColor(avatarRenderer.material.GetColor(Localization.Strings.fdb)) : new Color(0f, 0.573f, 1f);
            // A fresh TMP font asset is created from Unity's built-in font for each player and
            // shared by all labels of that nameplate.
            var font = TMP_FontAsset.CreateFontAsset(Resources.GetBuiltinResource<Font>(Localization.Strings.esj()));
            var entry = new NameplateEntry
            {
                Player = player,
                Root = root,
                StatLabels = new List<TextMeshProUGUI>(),
                HeaderLabel = headerLabel,
                Background = background,
                BackgroundMaterial = background.material,
                BackgroundColor = ListUtil.CopyColor(((Graphic) background).color),
                SubLabel = subLabel,
                BorderImage = borderImage,
                BorderMaterial = borderImage.material,
                BorderColor = ListUtil.CopyColor(((Graphic) borderImage).color),
                IconImage = icon,
                IconMaterial = icon.material,
                AvatarMaterial = avatarRenderer?.material,
                AvatarColor = avatarColor,
                RawIconImage = rawIcon,
                RawIconMaterial = ((Graphic) rawIcon).material
            };
            // The name label is parented to root's parent rather than to root, so the distance
            // hiding in UpdateDistanceFade, which deactivates root, does not hide it.
            var nameObject = new GameObject(Localization.Strings.fqi());
            nameObject.transform.SetParent(root.parent, false);
            var nameRect = nameObject.AddComponent<RectTransform>();
            nameRect.anchoredPosition = nameRect.anchoredPosition + new Vector2(0f, -30f);
            nameRect.pivot = new Vector2(0.5f, 0.5f);
            nameRect.rotation = Quaternion.identity;
            nameRect.localScale = new Vector3(1f, 1f, 1f);
            nameRect.sizeDelta = new Vector2(1000f, 30f);
            var nameLabel = nameObject.AddComponent<TextMeshProUGUI>();
            nameLabel.verticalAlignment = VerticalAlignmentOptions.Top;
            nameLabel.horizontalAlignment = HorizontalAlignmentOptions.Center;
            nameLabel.overflowMode = TextOverflowModes.Overflow;
            nameLabel.fontSize = 20f;
            nameLabel.color = Color.cyan;
            nameLabel.font = font;
            nameLabel.fontWeight = FontWeight.Medium;
            nameLabel.fontStyle = FontStyles.Normal;
            nameLabel.text = PlayerUtils.GetDisplayName(player);
            nameObject.SetActiveRecursively(true);
            entry.NameLabel = nameLabel;
            var titleObject = new GameObject(Localization.Strings.fqj());
            var titleLabel = titleObject.AddComponent<TextMeshProUGUI>();
            titleObject.transform.SetParent(root, false);
            titleLabel.horizontalAlignment = HorizontalAlignmentOptions.Center;
            titleLabel.verticalAlignment = VerticalAlignmentOptions.Bottom;
            titleLabel.overflowMode = TextOverflowModes.Overflow;
            titleLabel.fontSize = 30f;
            titleLabel.fontWeight = FontWeight.Bold;
            titleLabel.fontStyle = FontStyles.Italic;
            titleLabel.color = Color.cyan;
            titleLabel.font = font;
            var titleRect = titleObject.GetComponent<RectTransform>();
            titleRect.anchoredPosition = titleRect.anchoredPosition + new Vector2(5f, 73f);
            titleRect.sizeDelta = new Vector2(1000f, 30f);
            titleObject.SetActiveRecursively(true);
            entry.TitleLabel = titleLabel;
            // Fourteen stat rows at x 220, stacked 15 units apart from y 25 downward: row 0 at 25,
            // row 13 at 25 - 195 = -170.
            for (var i = 0; i < 14; i++)
            {
                var statObject = new GameObject(string.Format(Localization.Strings.fqk(), i));
                var statLabel = statObject.AddComponent<TextMeshProUGUI>();
                statObject.transform.SetParent(root, false);
                statLabel.horizontalAlignment = HorizontalAlignmentOptions.Left;
                statLabel.verticalAlignment = VerticalAlignmentOptions.Middle;
                statLabel.overflowMode = TextOverflowModes.Overflow;
                statLabel.fontSize = 15f;
                statLabel.fontWeight = FontWeight.Medium;
                statLabel.fontStyle = FontStyles.Normal;
                statLabel.color = Color.red;
                statLabel.font = font;
                statObject.GetComponent<RectTransform>().anchoredPosition += new Vector2(220f, 25f - i * 15f);
                statObject.SetActiveRecursively(true);
                entry.StatLabels.Add(statLabel);
            }
            var pingObject = new GameObject(Localization.Strings.fql());
            var pingLabel = pingObject.AddComponent<TextMeshProUGUI>();
            pingObject.transform.SetParent(root, false);
            pingLabel.alignment = TextAlignmentOptions.Midline;
            pingLabel.overflowMode = TextOverflowModes.Overflow;
            pingLabel.fontSize = 15f;
            pingLabel.fontWeight = FontWeight.Medium;
            pingLabel.fontStyle = FontStyles.Normal;
            pingLabel.color = Color.cyan;
            pingLabel.font = font;
            pingObject.GetComponent<RectTransform>().anchoredPosition += new Vector2(5f, -42f);
            pingObject.SetActiveRecursively(true);
            entry.PingLabel = pingLabel;
            var masterObject = new GameObject(Localization.Strings.fqm());
            var masterLabel = masterObject.AddComponent<TextMeshProUGUI>();
            masterObject.transform.SetParent(root, false);
            masterLabel.alignment = TextAlignmentOptions.Midline;
            masterLabel.overflowMode = TextOverflowModes.Overflow;
            masterLabel.fontSize = 15f;
            masterLabel.fontWeight = FontWeight.Medium;
            masterLabel.fontStyle = FontStyles.Normal;
            masterLabel.color = Color.cyan;
            masterLabel.font = font;
            masterObject.GetComponent<RectTransform>().anchoredPosition += new Vector2(5f, 26f);
            masterObject.SetActiveRecursively(true);
            entry.MasterLabel = masterLabel;
            // The entry is only handed to playerEntries after every label exists, keyed by the
            // player's API user id, which is the same key RemoveNameplate receives.
            ListUtil.SetEntry(playerEntries, ((ApiModel) player.Method_Internal_get_APIUser_0()).id, entry);
            ApplyEnabled(entry);
        }

        /// <summary>
        /// Removes one player's entry; a null or unknown id does nothing. Only the name label
        /// component and the font asset made for the nameplate are destroyed here, since the
        /// other added labels live under the player's own root.
        /// </summary>
        public static void RemoveNameplate(string userId)
        {
            if (userId == null) return;
            if (playerEntries.ContainsKey(userId))
            {
                var nameLabel = playerEntries[userId]?.NameLabel;
                if (nameLabel?.font != null) Object.Destroy(nameLabel.font);
                if (nameLabel != null) Object.Destroy(nameLabel);
                ListUtil.RemoveEntry(playerEntries, userId);
            }
        }

        /// <summary>
        /// Switches every nameplate between overlay mode and its original look. Overlay mode sets
        /// the labels' isOverlay flag, swaps the background and border to the overlay material
        /// blackened while keeping their alpha, and moves both icons to the image material. The off
        /// branch puts back the materials and colours captured in CreateNameplate. The whole pass
        /// is skipped until a local user id exists and the overlay material can be created.
        /// </summary>
        public static IEnumerator UpdateNameplateMaterials()
        {
            // Each entry is wrapped in its own try, so one broken nameplate is logged and the rest
            // are still updated.
            if (PlayerUtils.GetLocalUserId() == null || GetOverlayMaterial() == null) yield break;
            foreach (var entry in playerEntries)
                try
                {
                    if (entry.Value?.Player == null || entry.Value?.HeaderLabel == null) continue;
                    if (overlayEnabled)
                    {
                        entry.Value.HeaderLabel.isOverlay = true;
                        entry.Value.Background.material = GetOverlayMaterial();
                        ((Graphic) entry.Value.Background).color = new Color(0f, 0f, 0f, ((Graphic) entry.Value.Background).color.a);
                        entry.Value.SubLabel.isOverlay = true;
                        entry.Value.BorderImage.material = GetOverlayMaterial();
                        ((Graphic) entry.Value.BorderImage).color = new Color(0f, 0f, 0f, ((Graphic) entry.Value.BorderImage).color.a);
                        entry.Value.IconImage.material = GetImageMaterial();
                        ((Graphic) entry.Value.RawIconImage).material = GetImageMaterial();
                    }
                    else
                    {
                        entry.Value.HeaderLabel.isOverlay = false;
                        ((Graphic) entry.Value.Background).material = entry.Value.BackgroundMaterial;
                        ((Graphic) entry.Value.Background).color = ListUtil.WithAlpha(entry.Value.BackgroundColor, ((Graphic) entry.Value.Background).color.a);
                        entry.Value.SubLabel.isOverlay = false;
                        entry.Value.BorderImage.material = entry.Value.BorderMaterial;
                        ((Graphic) entry.Value.BorderImage).color = ListUtil.WithAlpha(entry.Value.BorderColor, ((Graphic) entry.Value.BorderImage).color.a);
                        entry.Value.IconImage.material = entry.Value.IconMaterial;
                        ((Graphic) entry.Value.RawIconImage).material = entry.Value.RawIconMaterial;
                    }
                }
                catch (Exception ex)
                {
                    if (SettingsManager.IsMigrated) MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }
        }

        /// <summary>
        /// Every 0.5 s, fills each remote player's ping label with frame-rate and ping text, or
        /// hides and clears it when showPingText or the labels (Enabled) are off. The local player's
        /// label is always hidden.
        /// An entry whose PlayerNet cannot be found is skipped and keeps its previous text.
        /// </summary>
        public static IEnumerator UpdatePingLabels()
        {
            var now = Time.time;
            if (now < nextPingTime) yield break;
            nextPingTime = now + 0.5f;
            var localUserId = PlayerUtils.GetLocalUserId();
            if (localUserId == null || GetOverlayMaterial() == null) yield break;
            foreach (var entry in playerEntries)
                try
                {
                    if (entry.Value?.Player == null || entry.Value?.PingLabel == null) continue;
                    if (showPingText && nameplatesEnabled && PlayerUtils.GetUserId(entry.Value.Player) != localUserId)
                    {
                        var vrcPlayer = entry.Value.Player?._vrcplayer;
                        // Falls back to the _playerNet field when the getter returns null.
                        var playerNet = vrcPlayer.Method_Public_get_PlayerNet_0() ?? vrcPlayer._playerNet;
                        if (playerNet == null) continue;
                        ((Component) entry.Value.PingLabel).gameObject.active = true;
                        entry.Value.PingLabel.text = Localization.Strings.fqn() + GetFpsText(playerNet) + Localization.Strings.fqo() + GetPingText(playerNet);
                    }
                    else
                    {
                        ((Component) entry.Value.PingLabel).gameObject.active = false;
                        entry.Value.PingLabel.text = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    if (SettingsManager.IsMigrated) MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }
        }

        /// <summary>
        /// Divides 1000 by the byte value with integer division and colours the result: 40 gives 25
        /// (red, at most 30), 20 gives 50 (yellow, below 60), 16 gives 62 (green). A zero byte or
        /// missing PlayerNet returns the fallback string instead of dividing by zero.
        /// </summary>
        private static string GetFpsText(PlayerNet playerNet)
        {
            if (playerNet == null || playerNet.Method_Public_get_Byte_0() == 0)
                return Localization.Strings.fap();
            var fps = 1000 / playerNet.Method_Public_get_Byte_0();
            if (fps <= 30) return string.Format(Localization.Strings.faq(), ColorUtility.ToHtmlStringRGB(Color.red), fps);
            if (fps < 60) return string.Format(Localization.Strings.faq(), ColorUtility.ToHtmlStringRGB(Color.yellow), fps);
            return string.Format(Localization.Strings.faq(), ColorUtility.ToHtmlStringRGB(Color.green), fps);
        }

        /// <summary>
        /// Colours the ping value: 400 or more is red, 201 to 399 yellow (250 gives yellow), 200 or
        /// less green. A value of zero returns the same fallback string as GetFpsText.
        /// </summary>
        private static string GetPingText(PlayerNet playerNet)
        {
            if (playerNet == null || playerNet.field_Private_Int16_0 == 0) return Localization.Strings.fap();
            var ping = (int) playerNet.field_Private_Int16_0;
            if (ping >= 400) return string.Format(Localization.Strings.faq(), ColorUtility.ToHtmlStringRGB(Color.red), ping);
            if (ping > 200) return string.Format(Localization.Strings.faq(), ColorUtility.ToHtmlStringRGB(Color.yellow), ping);
            return string.Format(Localization.Strings.faq(), ColorUtility.ToHtmlStringRGB(Color.green), ping);
        }

        /// <summary>
        /// Every 2 s, shows each player's extra label when showMasterLabels and the labels
        /// (Enabled) are on. Its text is set only for the player PlayerUtils reports as master and
        /// is empty for everyone else; when either is off the label is hidden and cleared.
        /// </summary>
        public static IEnumerator UpdateMasterLabels()
        {
            var now = Time.time;
            if (now < nextMasterTime) yield break;
            nextMasterTime = now + 2f;
            foreach (var entry in playerEntries)
                try
                {
                    if (entry.Value?.Player == null || entry.Value?.MasterLabel == null) continue;
                    if (showMasterLabels && nameplatesEnabled)
                    {
                        ((Component) entry.Value.MasterLabel).gameObject.active = true;
                        var label = entry.Value.MasterLabel;
                        var value = entry.Value;
                        var isMaster = value != null && value.Player != null ? PlayerUtils.IsMaster(value.Player) == true : false;
                        label.text = isMaster ? Localization.Strings.fqp() : string.Empty;
                    }
                    else
                    {
                        ((Component) entry.Value.MasterLabel).gameObject.active = false;
                        entry.Value.MasterLabel.text = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    if (SettingsManager.IsMigrated) MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }
        }

        /// <summary>
        /// Applies the name label size on every call, without any time gate: with scaling on the
        /// label is enabled at baseFontSize / 2.5, otherwise it is disabled. It needs a local user
        /// id, the camera cached by ResetNameplates and the overlay material.
        /// </summary>
        public static IEnumerator UpdateFontSizes()
        {
            if (PlayerUtils.GetLocalUserId() == null || mainCamera == null || GetOverlayMaterial() == null) yield break;
            foreach (var entry in playerEntries)
                try
                {
                    if (entry.Value?.Player == null || entry.Value?.NameLabel == null) continue;
                    if (fontScaleEnabled)
                    {
                        entry.Value.NameLabel.fontSize = baseFontSize / 2.5f;
                        ((Behaviour) entry.Value.NameLabel).enabled = true;
                    }
                    else
                    {
                        ((Behaviour) entry.Value.NameLabel).enabled = false;
                    }
                }
                catch (Exception ex)
                {
                    // After logging an error, the rest of the entries are abandoned for this pass;
                    // if nothing is logged, the loop goes on to the next entry.
                    if (SettingsManager.IsMigrated)
                    {
                        MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                        yield break;
                    }
                }
        }

        /// <summary>
        /// Every 0.5 s, when either distance feature is on, measures each remote player's distance
        /// to the local player. Auto culling hides the game name tag beyond autoDistanceRange and
        /// shows it otherwise, and distance hiding deactivates the nameplate root at or beyond
        /// distanceHideRange. With the defaults, a player 15 units away loses the tag while the
        /// root stays active.
        /// </summary>
        public static IEnumerator UpdateDistanceFade()
        {
            var now = Time.time;
            if (now < nextDistanceTime || !autoDistanceCulling && !distanceHideEnabled) yield break;
            nextDistanceTime = now + 0.5f;
            var localPlayer = PlayerUtils.GetLocalVrcPlayer();
            if (localPlayer == null) yield break;
            foreach (var entry in playerEntries)
                try
                {
                    if (entry.Value?.Player == null || entry.Value?.Root == null || entry.Value?.HeaderLabel == null ||
                        PlayerUtils.IsLocalPlayer(entry.Value.Player)) continue;
                    var distance = Vector3.Distance(((Component) entry.Value.Player).transform.position,
                        ((Component) localPlayer).transform.position);
                    if (autoDistanceCulling)
                        if (distance > autoDistanceRange)
                            PlayerUtils.HideNameTag(entry.Value.Player, false);
                        else
                            PlayerUtils.ShowNameTag(entry.Value.Player);
                    if (distanceHideEnabled) ((Component) entry.Value.Root).gameObject.active = distance < distanceHideRange;
                }
                catch (Exception ex)
                {
                    if (SettingsManager.IsMigrated) MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }
        }

        /// <summary>
        /// Waits frame by frame until the cursor sprites and the HUD overlay exist, then applies
        /// one frame of the cursor look. When the animation is on and the UI is shown, it applies
        /// the sprite at cursorFrameIndex, tints the image and three cursor colours and sets a 50 x
        /// 55 size. Otherwise it restores sprite 0, white tint and 25 x 25. The index is read here
        /// but not advanced.
        /// </summary>
        public static IEnumerator UpdateCursorAnimation()
        {
            var sprites = GetCursorSprites();
            while (sprites == null)
            {
                yield return null;
                sprites = GetCursorSprites();
            }
            var cursor = QuickMenuNavigator.GetReticle();
            while (cursor == null)
            {
                yield return null;
                cursor = QuickMenuNavigator.GetReticle();
            }
            var image = cursor.GetComponent<Image>();
            var rect = cursor.GetComponent<RectTransform>();
            if (animateCursor && !uiHidden)
            {
                if (cursorFrameIndex >= sprites.Count) cursorFrameIndex = 0;
                image.sprite = sprites[cursorFrameIndex];
                ((Graphic) image).color = cursorColor;
                VRCUiCursorManager.field_Private_Static_VRCUiCursorManager_0.field_Public_VRCUiCursor_0.field_Public_Color_0 = cursorColor;
                VRCUiCursorManager.field_Private_Static_VRCUiCursorManager_0.field_Public_VRCUiCursor_3.field_Public_Color_0 = cursorColor;
                VRCUiCursorManager.field_Private_Static_VRCUiCursorManager_0.field_Public_VRCUiCursor_2.field_Public_Color_0 = cursorColor;
                rect.sizeDelta = new Vector2(50f, 55f);
            }
            else
            {
                image.sprite = sprites[0];
                ((Graphic) image).color = Color.white;
                VRCUiCursorManager.field_Private_Static_VRCUiCursorManager_0.field_Public_VRCUiCursor_0.field_Public_Color_0 = Color.white;
                VRCUiCursorManager.field_Private_Static_VRCUiCursorManager_0.field_Public_VRCUiCursor_3.field_Public_Color_0 = Color.white;
                VRCUiCursorManager.field_Private_Static_VRCUiCursorManager_0.field_Public_VRCUiCursor_2.field_Public_Color_0 = Color.white;
                rect.sizeDelta = new Vector2(25f, 25f);
            }
        }

        /// <summary>
        /// Switches the add-on's nameplate labels on or off: the name, title and stat labels of
        /// every entry are shown or hidden at once, and the ping and host labels are hidden while
        /// the labels are off (their passes show them again afterwards, as their own switches say).
        /// </summary>
        public static void Enabled(bool value)
        {
            nameplatesEnabled = value;
            foreach (var entry in playerEntries) ApplyEnabled(entry.Value);
        }

        private static void ApplyEnabled(NameplateEntry entry)
        {
            if (entry == null) return;
            var labels = new List<TextMeshProUGUI> {entry.NameLabel, entry.TitleLabel};
            if (entry.StatLabels != null) labels.AddRange(entry.StatLabels);
            if (!nameplatesEnabled) labels.AddRange(new[] {entry.PingLabel, entry.MasterLabel});
            foreach (var label in labels)
                if (label != null) ((Component) label).gameObject.active = nameplatesEnabled;
        }

        public static bool Enabled()
        {
            return nameplatesEnabled;
        }

        /// <summary>
        /// Shows or hides the gathered world renderers per renderersVisible and the group flags:
        /// flag N belongs to RendererGroup N (group 6 has no renderers). A renderer is shown only
        /// while the overall flag is on and no group it belongs to is switched off, so the hidden
        /// set is gathered first and each renderer is then set once, within one step.
        /// </summary>
        public static IEnumerator UpdateRendererVisibility()
        {
            bool[] groups = { showRendererGroup0, showRendererGroup1, showRendererGroup2, showRendererGroup3, showRendererGroup4, showRendererGroup5, showRendererGroup6 };
            var renderers = new Dictionary<int, Renderer>();
            var hidden = new HashSet<int>();
            foreach (SceneObjectManager.RendererGroup group in Enum.GetValues(typeof(SceneObjectManager.RendererGroup)))
            {
                foreach (var pair in SceneObjectManager.GetRenderers(group))
                {
                    if (pair.Item2 == null) continue;
                    renderers[pair.Item2.GetInstanceID()] = pair.Item2;
                    if (!groups[(int) group]) hidden.Add(pair.Item2.GetInstanceID());
                }
            }
            foreach (var renderer in renderers) renderer.Value.enabled = renderersVisible && !hidden.Contains(renderer.Key);
            yield break;
        }

        /// <summary>
        /// Coroutine that finishes within one step: only the matching setting name refreshes the
        /// avatar list, while the search and avatar panels are refreshed on every call.
        /// </summary>
        public static IEnumerator RefreshOnSettingChanged(string settingName, bool value)
        {
            if (settingName == Localization.Strings.fqq()) AvatarListController.RefreshPanelVisibility();
            AvatarSearch.UpdateSearchPanelVisibility();
            AvatarPanel.UpdatePanelVisibility();
            yield break;
        }

        /// <summary>
        /// Places the menu at the camera and returns false when it has done so; it returns true
        /// without touching anything when the camera, tracking manager or UI child is missing,
        /// camera following is off, or the UI is hidden.
        /// </summary>
        public static bool UpdateMenuCursor(VRCUiManager uiManager)
        {
            var camera = CameraTweaks.GetMainCamera;
            var trackingManager = QuickMenuNavigator.GetTrackingManager();
            var child = QuickMenuNavigator.GetMenuContent().transform;
            if (((Component) camera)?.transform == null || trackingManager == null || child == null || !cameraFollowEnabled || uiHidden) return true;
            var scale = ((Component) trackingManager)?.transform?.localScale.x ?? 1f;
            var menuTransform = ((Component) uiManager).transform;
            menuTransform.position = ((Component) camera).transform.position;
            var cameraAngles = ((Component) camera).transform.rotation.eulerAngles;
            // Pitch is 30 degrees less than the camera's and roll is dropped, so a camera at pitch
            // 10 gives a menu at -20, which is 340 in euler terms. With no local player the pitch
            // is zeroed as well.
            var angles = new Vector3(cameraAngles.x - 30f, cameraAngles.y, 0f);
            if (PlayerUtils.GetLocalVrcPlayer() == null) angles.x = angles.z = 0f;
            if (!PlayerUtils.IsVrPresent())
            {
                // On desktop, returns true early while either menu-state flag reports true.
                if (QuickMenuNavigator.GetUiManager()?.Method_Internal_get_Boolean_0() == true || QuickMenuNavigator.GetPopupManager()?.Method_Public_get_Boolean_0() == true)
                    return true;
                // lastMenuUpdateTime is refreshed on every call, so a new rotation is only taken
                // after a gap of more than 0.1 s between calls; during calls every frame the
                // stored rotation is reused and the menu stays still.
                if (Time.time - lastMenuUpdateTime > 0.1f)
                {
                    menuTransform.rotation = Quaternion.Euler(angles);
                    lastMenuRotation = ListUtil.CopyRotation(menuTransform.rotation);
                }
                else
                {
                    menuTransform.rotation = lastMenuRotation;
                }
                lastMenuUpdateTime = Time.time;
            }
            else
            {
                // In VR, turning is left to the FollowCamera coroutine, which turns the menu
                // gradually.
                MelonCoroutines.Start(FollowCamera(uiManager));
            }

            // The menu takes the tracking manager's x scale and the UI child gets the inverse, so
            // the child's net scale stays at 1: a scale of 2 gives the menu 2 and the child 0.5.
            // Negative or near-zero scales fall back to one.
            if (scale >= 0f)
                menuTransform.localScale = scale * Vector3.one;
            else
                menuTransform.localScale = Vector3.one;
            if (scale > float.Epsilon)
                child.localScale = 1f / scale * Vector3.one;
            else
                child.localScale = Vector3.one;
            return false;
        }

        /// <summary>
        /// Runs while any of the quick menu, popup or UI manager flags reports true, keeping the
        /// menu at the camera position and turning it toward the same target as UpdateMenuCursor.
        /// It stops if the camera goes away.
        /// </summary>
        private static IEnumerator FollowCamera(VRCUiManager uiManager)
        {
            while (QuickMenuNavigator.GetQuickMenu()?.Method_Public_get_Boolean_3() == true ||
                   QuickMenuNavigator.GetPopupManager()?.Method_Public_get_Boolean_0() == true ||
                   QuickMenuNavigator.GetUiManager()?.Method_Internal_get_Boolean_0() == true)
            {
                // Yields frames until the next follow time, then stamps the next follow time 0.1 s
                // ahead.
                while (Time.time < nextFollowTime) yield return null;
                nextFollowTime = Time.time + 0.1f;
                var camera = CameraTweaks.GetMainCamera;
                if (((Component) camera)?.transform == null) yield break;
                var menuTransform = ((Component) uiManager).transform;
                menuTransform.position = ((Component) camera).transform.position;
                var cameraAngles = ((Component) camera).transform.rotation.eulerAngles;
                var angles = new Vector3(cameraAngles.x - 30f, cameraAngles.y, 0f);
                if (PlayerUtils.GetLocalVrcPlayer() == null) angles.x = angles.z = 0f;
                var target = Quaternion.Euler(angles);
                // Within 15 degrees the menu is left alone. Above 25 it turns 5 degrees per step
                // and between them 1 degree, so a 40-degree offset closes in 5-degree steps down
                // to 25, then 1-degree steps until it is within 15.
                if (Quaternion.Angle(menuTransform.rotation, target) > 15f)
                    if (Quaternion.Angle(menuTransform.rotation, target) > 25f)
                        menuTransform.rotation = Quaternion.RotateTowards(menuTransform.rotation, target, 5f);
                    else
                        menuTransform.rotation = Quaternion.RotateTowards(menuTransform.rotation, target, 1f);
            }
        }
    }
}
