/*
 * Keeps a static list of the players in the session and draws them as a grid of tiles under the
 * quick menu page root, with one tile per player showing an avatar thumbnail and a coloured name
 * label. Begin draws the overlay once, registers two player callbacks that start the add and
 * remove coroutines, and starts a loop that recolours the entries and redraws every five seconds.
 * Every change goes through RebuildOverlay, which throws away the previous root, so all tiles and
 * their thumbnail coroutines are recreated each time. Thumbnails come through a URL-keyed texture
 * cache shared by all tiles, and downloads are throttled by one shared timer.
 */
using App.Core;
using Localization;
using MelonLoader;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using VRC;
using VRC.Core;
using VRC.UI;

namespace App.Ui
{
    public class PlayerOverlayMod : ModuleBase
    {
        /// <summary>
        /// Gates the add, remove and update coroutines and the drawing; players who arrive while
        /// this is false are never recorded.
        /// </summary>
        public static bool IsEnabled = false;
        /// <summary>
        /// The single live overlay object, destroyed and replaced on every rebuild.
        /// </summary>
        public static GameObject OverlayRoot = null;
        /// <summary>
        /// Tile dimensions of the overlay's grid.
        /// </summary>
        private const float TileWidth = 397f;
        private const float TileHeight = 221f;
        private const float LabelHeight = 50f;
        private const float TileSpacing = 4f;
        /// <summary>
        /// RemovePlayerCoroutine replaces this list with a new one rather than editing it, and it
        /// is sorted by DisplayName only when laid out.
        /// </summary>
        private static List<PlayerEntry> players = new List<PlayerEntry>();
        /// <summary>
        /// Shared by every thumbnail coroutine, so download starts are spaced at least 0.2 seconds
        /// apart overall.
        /// </summary>
        private static float nextDownloadTime = 0;
        private static ConcurrentDictionary<string, CacheEntry> textureCache = new ConcurrentDictionary<string, CacheEntry>();
        private static float nextRefreshTime = 0;

        /// <summary>
        /// A null Texture marks a download that is pending or failed, and Timestamp is the
        /// Time.time at which the entry was stored.
        /// </summary>
        private class CacheEntry
        {
            public double Timestamp;
            public Texture2D Texture;

            public CacheEntry(double timestamp, Texture2D texture)
            {
                Timestamp = timestamp;
                Texture = texture;
            }
        }

        /// <summary>
        /// Filled when a player is added; only NameColor and IsMaster are recomputed later, by the
        /// refresh loop.
        /// </summary>
        public class PlayerEntry
        {
            public Player Player;
            public string DisplayName;
            public string UserId;
            public string AvatarId;
            public string AvatarName;
            public string ThumbnailUrl;
            public Color NameColor;
            public bool IsMaster;
        }

        public override string ModuleName()
        {
            return Strings.fds();
        }

        public override string ModuleId()
        {
            return Strings.fdt();
        }

        /// <summary>
        /// Either applies a cached texture at once or claims the URL with a placeholder, waits its
        /// turn, downloads, and hands the result to StoreTexture.
        /// </summary>
        private static IEnumerator LoadThumbnailCoroutine(RawImage targetImage, string url)
        {
            if (targetImage == null || string.IsNullOrWhiteSpace(url))
            {
                yield break;
            }
            // A download starts on a cache miss, or when a null placeholder is more than 10
            // seconds old; a placeholder younger than that counts as a hit and is applied as it
            // is.
            if (!textureCache.ContainsKey(url) || (textureCache[url].Texture == null && textureCache[url].Timestamp < Time.time - 10))
            {
                CacheEntry placeholder = new CacheEntry(Time.time, null);
                textureCache.AddOrUpdate(url, placeholder, (key, existing) => { return placeholder; });
            }
            else
            {
                targetImage.texture = textureCache[url].Texture;
                targetImage.color = Color.white;
                yield break;
            }
            // Polls each frame until the shared start time passes; with three tiles queued at
            // once, their downloads start about 0.2 and 0.4 seconds apart.
            while (Time.time <= nextDownloadTime)
            {
                yield return null;
            }
            nextDownloadTime = Time.time + 0.2f;

            // This runs after the placeholder is stored, so a refused URL is checked again only
            // once that placeholder is 10 seconds old.
            if (!AvatarOptimizer.IsUrlAllowed(url))
            {
                yield break;
            }

            UnityWebRequest request = UnityWebRequestTexture.GetTexture(url);
            UnityWebRequestAsyncOperation operation = request.SendWebRequest();
            // Checks every half-second and stops early on any error text.
            while (!operation.isDone && string.IsNullOrWhiteSpace(request.error))
            {
                yield return new WaitForSeconds(0.5f);
            }
            // On failure the null placeholder remains, so a retry happens on a rebuild more than
            // 10 seconds later.
            if (!string.IsNullOrWhiteSpace(request.error))
            {
                request.Dispose();
                yield break;
            }
            StoreTexture(url, DownloadHandlerTexture.GetContent(request), targetImage);
            request.Dispose();
            request = null;
            operation = null;
            yield break;
        }

        /// <summary>
        /// Overwrites any entry for the URL with the downloaded texture.
        /// </summary>
        private static void StoreTexture(string url, Texture2D texture, RawImage targetImage)
        {
            CacheEntry entry = new CacheEntry(Time.time, texture);
            textureCache.AddOrUpdate(url, entry, (key, existing) => { return entry; });
            // Unity reports a destroyed RawImage as null, so a tile removed by a rebuild during
            // the download triggers another rebuild, whose new tiles then find the texture in the
            // cache.
            if (targetImage != null)
            {
                targetImage.texture = textureCache[url].Texture;
                targetImage.color = Color.white;
                return;
            }
            RebuildOverlay();
        }

        /// <summary>
        /// Builds the overlay, registers the two callbacks, and starts the refresh loop; each
        /// callback starts its coroutine through MelonCoroutines.
        /// </summary>
        public override void Begin()
        {
            RebuildOverlay();
            PlayerEventHub.LeaveCallbacks.Add(new PlayerEventHub.PlayerCallback((player) =>
            {
                MelonCoroutines.Start(RemovePlayerCoroutine(player));
            }));
            PlayerEventHub.JoinCallbacks.Add(new PlayerEventHub.PlayerCallback((player) =>
            {
                MelonCoroutines.Start(AddPlayerCoroutine(player));
            }));
            PatchRegistry.Predicates.Add(new PatchRegistry.GameObjectPredicate((gameObject) =>
            {
                Player player = gameObject?.transform?.root?.GetComponentInChildren<Player>();
                MelonCoroutines.Start(AddPlayerCoroutine(player));
                MelonCoroutines.Start(UpdateAvatarCoroutine(player));
                return true;
            }));
            MelonCoroutines.Start(RefreshCoroutine());
        }

        /// <summary>
        /// Checks the clock every frame but does its work at most once every 5 seconds; when
        /// disabled it only keeps moving the deadline forward.
        /// </summary>
        public static IEnumerator RefreshCoroutine()
        {
            while (true)
            {
                if (Time.time >= nextRefreshTime)
                {
                    nextRefreshTime = Time.time + 5;
                    if (IsEnabled)
                    {
                        players.ForEach((entry) =>
                        {
                            entry.NameColor = PlayerHighlights.GetPlayerColor(PlayerUtils.FindPlayerById(entry.UserId));
                            entry.IsMaster = NameplateManager.showMasterLabels && entry.Player != null && PlayerUtils.IsMaster(entry.Player);
                        });
                        RebuildOverlay();
                    }
                }
                yield return null;
            }
        }

        /// <summary>
        /// The old root is destroyed before the enabled check, so a rebuild after disabling or
        /// hiding the UI removes the overlay and adds nothing.
        /// </summary>
        public static void RebuildOverlay()
        {
            if (OverlayRoot != null)
            {
                UnityEngine.Object.Destroy(OverlayRoot);
            }
            if (!IsEnabled || NameplateManager.uiHidden)
            {
                return;
            }
            GameObject pageRoot = QuickMenuNavigator.GetNewElements();
            if (pageRoot == null)
            {
                return;
            }
            CreateOverlayRoot(pageRoot, out RectTransform rootRect, out List<List<PlayerEntry>> rows);
            if (players == null)
            {
                return;
            }
            // The first column starts 800 units left of the root's origin, and the first row
            // starts half the root's height above it.
            Vector2 origin = new Vector2(-800, rootRect.sizeDelta.y / 2);
            for (int row = 0; row < rows.Count; row++)
            {
                var rowEntries = rows[row].ToList();
                for (int column = 0; column < rowEntries.Count; column++)
                {
                    var entry = rowEntries[column];
                    CreatePlayerTile(OverlayRoot, column, row, origin, entry);
                }
            }
            OverlayRoot.SetActiveRecursively(true);
        }

        /// <summary>
        /// Creates the root with a half-transparent black background sized to the row count, adds a
        /// title showing the player count, and returns the rows to lay out.
        /// </summary>
        private static void CreateOverlayRoot(GameObject parent, out RectTransform rootRect, out List<List<PlayerEntry>> rows)
        {
            OverlayRoot = new GameObject(Strings.fdu());
            OverlayRoot.transform.SetParent(parent.transform, false);
            // The sorted players are passed with 4 to ColorUtil.SplitIntoRows, and its result is
            // used as the list of rows.
            rows = ColorUtil.SplitIntoRows(players.OrderBy((entry) => entry.DisplayName).ToList(), 4).ToList();
            // Each row takes 221 + 50 + 4 = 275 units, so 3 rows give a height of 825.
            float height = (rows.Count * TileHeight) + (rows.Count * LabelHeight) + (rows.Count * TileSpacing);
            rootRect = OverlayRoot.AddComponent<RectTransform>();
            rootRect.pivot = new Vector2(0, 1);
            rootRect.rotation = Quaternion.identity;
            rootRect.localScale = new Vector3(1, 1, 1);
            RectTransform parentRect = parent.GetComponent<RectTransform>();
            rootRect.anchoredPosition = new Vector2(-2900, 1100);
            rootRect.sizeDelta = new Vector2(parentRect.sizeDelta.x, height);
            Image background = OverlayRoot.AddComponent<Image>();
            background.material = NameplateManager.GetImageMaterial();
            background.sprite = new Sprite();
            background.color = new Color(0, 0, 0, 0.5f);
            GameObject titleObject = new GameObject(OverlayRoot.name + Strings.evt());
            RectTransform titleRect = titleObject.AddComponent<RectTransform>();
            titleRect.pivot = new Vector2(0, 1);
            titleRect.rotation = Quaternion.identity;
            titleRect.localScale = new Vector3(1, 1, 1);
            // Puts the title at the root's left edge and 80 units above half the root's height.
            titleRect.anchoredPosition = new Vector2(-(parentRect.sizeDelta.x / 2), titleObject.transform.position.y + 30 + 50 + (height / 2));
            var title = titleObject.AddComponent<Text>();
            titleObject.transform.SetParent(OverlayRoot.transform, false);
            title.material = NameplateManager.GetOverlayMaterial();
            title.alignment = TextAnchor.UpperLeft;
            title.horizontalOverflow = HorizontalWrapMode.Overflow;
            title.verticalOverflow = VerticalWrapMode.Truncate;
            title.fontSize = 60;
            title.fontStyle = FontStyle.Bold;
            title.color = Color.cyan;
            title.font = Resources.GetBuiltinResource<Font>(Strings.esj());
            title.text = string.Format(Strings.fdv(), players.Count);
        }

        /// <summary>
        /// Places one tile by its grid cell and fills it with a black thumbnail area and a name
        /// label underneath.
        /// </summary>
        private static void CreatePlayerTile(GameObject parent, int column, int row, Vector2 origin, PlayerEntry entry)
        {
            // The column pitch is 397 + 4 = 401, so column 2 sits at 802 − 800 = 2.
            float x = (column * TileWidth) + (column * TileSpacing) + origin.x;
            // Rows step down by 275 from origin.y; with 2 rows, origin.y is 275 and row 1 sits at
            // 0.
            float y = (-1 * ((row * TileHeight) + (row * LabelHeight) + (row * TileSpacing))) + origin.y;
            GameObject tile = new GameObject(string.Format(Strings.fdw(), parent.name, column, row));
            tile.transform.SetParent(parent.transform);
            tile.transform.localPosition = new Vector2(x, y);
            tile.transform.rotation = Quaternion.identity;
            tile.transform.localScale = new Vector3(1, 1, 1);
            RectTransform tileRect = tile.AddComponent<RectTransform>();
            tileRect.pivot = new Vector2(0, 1);
            tileRect.sizeDelta = new Vector2(TileWidth, TileHeight + LabelHeight);
            RawImage thumbnail = tile.gameObject.AddComponent<RawImage>();
            thumbnail.material = NameplateManager.GetImageMaterial();
            thumbnail.rectTransform.sizeDelta = new Vector2(TileWidth, TileHeight);
            // The tile stays black until LoadThumbnailCoroutine sets a texture and turns the
            // colour white.
            thumbnail.texture = new Texture();
            thumbnail.color = new Color(0, 0, 0);
            GameObject labelObject = new GameObject(tile.name + Strings.evt());
            Text label = labelObject.AddComponent<Text>();
            labelObject.transform.SetParent(tile.transform, false);
            label.material = NameplateManager.GetOverlayMaterial();
            // Puts the label's origin 221 units down, just below the thumbnail area.
            label.transform.localPosition = new Vector2(50, -TileHeight);
            label.alignment = TextAnchor.LowerLeft;
            label.horizontalOverflow = HorizontalWrapMode.Overflow;
            label.fontSize = 40;
            label.fontStyle = FontStyle.Bold;
            label.color = entry.NameColor;
            label.font = Resources.GetBuiltinResource<Font>(Strings.esj());
            // When IsMaster is set, the label gets a suffix made of two localized strings around
            // the cyan hex code 00FFFF.
            label.text = ColorUtil.Truncate(entry.DisplayName, 15) + (entry.IsMaster ? Strings.fdx() + ColorUtility.ToHtmlStringRGB(Color.cyan) + Strings.fdy() : string.Empty);
            MelonCoroutines.Start(LoadThumbnailCoroutine(thumbnail, entry.ThumbnailUrl));
        }

        /// <summary>
        /// Only the list is emptied; the overlay keeps showing the old tiles until the next
        /// rebuild.
        /// </summary>
        public override void OnSceneLoaded(int buildIndex, string sceneName)
        {
            players.Clear();
        }

        private static IEnumerator AddPlayerCoroutine(Player player)
        {
            // Returns early for a player with no API user or no avatar, and for a user ID already
            // listed, so duplicates are never added.
            if (!IsEnabled || player == null || player.Method_Internal_get_APIUser_0() == null || player._vrcplayer?.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0() == null || players.Any((entry) => entry.UserId == player.Method_Internal_get_APIUser_0().id))
            {
                yield break;
            }
            try
            {
                players.Add(new PlayerEntry()
                {
                    Player = player,
                    UserId = player.Method_Internal_get_APIUser_0().id,
                    DisplayName = player.Method_Internal_get_APIUser_0().displayName,
                    AvatarId = player._vrcplayer.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0().id,
                    AvatarName = player._vrcplayer.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0().name,
                    ThumbnailUrl = player._vrcplayer.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0().thumbnailImageUrl,
                    NameColor = PlayerHighlights.GetPlayerColor(player)
                });
                RebuildOverlay();
            }
            catch (Exception ex)
            {
                // Errors are logged only when SettingsManager.IsMigrated is set; otherwise they
                // are dropped silently.
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }
                yield break;
            }
            yield break;
        }

        private static IEnumerator RemovePlayerCoroutine(Player player)
        {
            if (!IsEnabled || player == null || player.Method_Internal_get_APIUser_0() == null)
            {
                yield break;
            }
            try
            {
                // Drops every entry with this player's user ID.
                players = players.Where((entry) => entry.UserId != player.Method_Internal_get_APIUser_0().id).ToList();
                RebuildOverlay();
            }
            catch (Exception ex)
            {
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }
                yield break;
            }
            yield break;
        }

        /// <summary>
        /// Refreshes the avatar ID and thumbnail URL of an existing entry, then redraws even if no
        /// entry matched.
        /// </summary>
        private static IEnumerator UpdateAvatarCoroutine(Player player)
        {
            if (!IsEnabled || player == null || player.Method_Internal_get_APIUser_0() == null || player._vrcplayer.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0() == null)
            {
                yield break;
            }
            try
            {
                var entry = players.FirstOrDefault((item) => item.UserId == player.Method_Internal_get_APIUser_0().id);
                if (entry != null)
                {
                    entry.AvatarId = player._vrcplayer.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0().id;
                    entry.ThumbnailUrl = player._vrcplayer.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0().thumbnailImageUrl;

                }
                RebuildOverlay();
            }
            catch (Exception ex)
            {
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }
                yield break;
            }
            yield break;
        }
    }
}
