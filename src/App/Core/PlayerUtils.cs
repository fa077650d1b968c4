/*
 * Static helpers around the game's player list, local player, moderation and menus. Most are
 * null-tolerant extensions that return null, false, 0 or a default vector instead of throwing.
 * Lookups go through GetPlayerList and each player's API user. Block and mute reuse a user-info
 * page pointed at a bare APIUser. Portal and quit helpers store position, rotation and target in
 * ExitGuardModule first. LightBoost adds or removes a spot light on the local avatar's head bone.
 * JoinTextHud clones a menu element to show join and leave labels that expire after
 * DisplaySeconds.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using VRC;
using VRC.Core;
using VRC.Management;
using VRC.UI;
using App.Core;
using App.Ui;
using Transform = UnityEngine.Transform;

namespace App.Core
{
    public static class PlayerUtils
    {
        /// <summary>
        /// The local user id is cached for ten seconds of game time. userIdExpiry holds the
        /// Time.time at which the cached value goes stale.
        /// </summary>
        private static float userIdExpiry;
        private static string cachedUserId;

        public static APIUser GetApiUser(Player a)
        {
            if ((a == null))
            {
                return null;
            }
            return a.Method_Internal_get_APIUser_0();
        }

        public static Il2CppSystem.Collections.Generic.List<Player> GetPlayerList()
        {
            // Returns the list held in the player manager's field directly; with no player
            // manager, the field access throws.
            return PlayerManager.Method_Public_Static_get_PlayerManager_0().field_Private_List_1_Player_0;
        }

        /// <summary>
        /// Linear scan comparing each player's API user id with the given id; the first match wins.
        /// A player whose API user is still null is passed over. Any exception during the scan is
        /// caught and yields null, the same result as no match.
        /// </summary>
        public static Player FindPlayerById(string a)
        {
            try
            {
                Il2CppSystem.Collections.Generic.List<Player> list = PlayerUtils.GetPlayerList();
                for (int i = 0; i < list.Count; i++)
                {
                    Player player = list[i];
                    if ((player != null && PlayerUtils.GetApiUser(player) != null && ((ApiModel)PlayerUtils.GetApiUser(player)).id == a))
                    {
                        return player;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            return null;
        }

        public static Player GetPlayerAt(int a)
        {
            // Only a null list yields null; the index itself is not checked here.
            return PlayerUtils.GetPlayerList()?[a];
        }

        public static VRCPlayer GetLocalVrcPlayer()
        {
            return VRCPlayer.field_Internal_Static_VRCPlayer_0;
        }

        public static string GetLocalUserId()
        {
            // Refreshes when nothing is cached or the window has passed. For example, a read at
            // Time.time 12.5 caches until 22.5, and a call at 23 reads again. A null current user
            // leaves the cache null, so the next call retries.
            if (PlayerUtils.cachedUserId == null || (Time.time) > PlayerUtils.userIdExpiry)
            {
                PlayerUtils.cachedUserId = ((ApiModel)APIUser.CurrentUser)?.id;
                PlayerUtils.userIdExpiry = Time.time + 10f;
            }
            return PlayerUtils.cachedUserId;
        }

        /// <summary>
        /// Compares user ids rather than object references. Returns false when the local player is
        /// missing or the given player has no resolvable id.
        /// </summary>
        public static bool IsLocalPlayer(this Player a)
        {
            Player player = PlayerUtils.GetLocalVrcPlayer()?.Method_Public_get_Player_0();
            string playerId = a?.GetUserId();
            if (player == null || playerId == null)
            {
                return false;
            }
            return playerId == player.GetUserId();
        }

        public static Player GetSelectedPlayer()
        {
            // Each quick menu and manager getter is checked before use. The selected user is then
            // resolved to an in-room Player by id, so a selected user who is not in the room gives
            // null.
            if (QuickMenu.Method_Public_Static_get_QuickMenu_0() == null || QuickMenu.Method_Public_Static_get_QuickMenu_0().Method_Public_get_APIUser_PDM_0() == null || PlayerManager.Method_Public_Static_get_PlayerManager_0() == null)
            {
                return null;
            }
            return PlayerUtils.FindPlayerById(((ApiModel)QuickMenu.Method_Public_Static_get_QuickMenu_0().Method_Public_get_APIUser_PDM_0()).id);
        }

        public static void HideLocalAvatar()
        {
            VRCPlayer.field_Internal_Static_VRCPlayer_0.Method_Public_Void_Boolean_0(false);
        }

        public static void PortalToCurrentInstance()
        {
            // Targets the world and the full tagged instance id currently held by the room
            // manager, so the same instance is re-entered. Both values are read without null
            // checks.
            PlayerUtils.PortalToInstance(((ApiModel)RoomManager.field_Internal_Static_ApiWorld_0).id, RoomManager.field_Internal_Static_ApiWorldInstance_0.instanceId);
        }

        public static void SaveLocationAndPortal()
        {
            // Nothing is stored and no portal is made when the local player or its transform is
            // missing.
            UnityEngine.Transform transform = PlayerUtils.GetLocalVrcPlayer()?.transform;
            if (transform == null)
            {
                return;
            }
            // Position and rotation are stored before the portal call, so ExitGuardModule already
            // holds them when it runs.
            ExitGuardModule.pendingPosition = ColorUtil.CopyVector(transform.position);
            ExitGuardModule.pendingRotation = ColorUtil.CopyVector(transform.eulerAngles);
            PlayerUtils.PortalToCurrentInstance();
        }

        public static void QuitWithSavedLocation(bool savePosition = true)
        {
            UnityEngine.Transform playerTransform = VRCPlayer.field_Internal_Static_VRCPlayer_0?.transform;
            ApiWorld apiWorld = RoomManager.field_Internal_Static_ApiWorld_0;
            ApiWorldInstance apiWorldInstance = RoomManager.field_Internal_Static_ApiWorldInstance_0;
            if ((playerTransform == null || apiWorld == null || apiWorldInstance == null))
            {
                return;
            }
            // The target is the world id, a fixed separator string, then the full tagged instance
            // id.
            ExitGuardModule.pendingTarget = new StringBuilder().Append(apiWorld.id).Append(Localization.Strings.eox()).Append(apiWorldInstance.instanceId).ToString();
            // With false, only the target is saved, and any position and rotation stored earlier
            // are left unchanged.
            if (savePosition)
            {
                ExitGuardModule.pendingPosition = ColorUtil.CopyVector(playerTransform.position);
                ExitGuardModule.pendingRotation = ColorUtil.CopyVector(playerTransform.eulerAngles);
            }
            // Settings are saved and the restart flag is set before Application.Quit, so both are
            // in place when quitting begins.
            SettingsManager.SavePathSettings();
            ExitGuardModule.restartAfterExit = true;
            Application.Quit();
        }

        public static int GetPhotonId(this Player a)
        {
            // Any missing link in the chain (player, its VRCPlayer, the photon view) gives 0, so 0
            // also means the id is unknown.
            return a?._vrcplayer?.Method_Public_get_PhotonView_0()?.field_Private_Int32_0 ?? 0;
        }

        public static string GetDisplayName(this Player a)
        {
            return a?.Method_Internal_get_APIUser_0()?.displayName;
        }

        public static string GetUserId(this Player a)
        {
            return a?.Method_Internal_get_APIUser_0()?.id;
        }

        /// <summary>
        /// Returns false without acting when a block for the id is already recorded; otherwise it
        /// calls the toggle and returns true. That is true even when ToggleBlockUser ignores the id
        /// because it is null or the local user's own.
        /// </summary>
        public static bool TryBlockUser(string a)
        {
            if (PlayerUtils.IsUserModerated(a))
            {
                return false;
            }
            PlayerUtils.ToggleBlockUser(a);
            return true;
        }

        /// <summary>
        /// Mirror of TryBlockUser: it only toggles when a block is already recorded.
        /// </summary>
        public static bool TryUnblockUser(string a)
        {
            if (!PlayerUtils.IsUserModerated(a))
            {
                return false;
            }
            PlayerUtils.ToggleBlockUser(a);
            return true;
        }

        /// <summary>
        /// Scans every moderation list in the manager for a Block entry whose target is the id.
        /// Other moderation types never count, whatever the method name suggests.
        /// </summary>
        public static bool IsUserModerated(string a)
        {
            foreach (var keyValuePair in (ModerationManager.Method_Public_Static_get_ModerationManager_0()?.field_Private_Dictionary_2_String_List_1_ApiPlayerModeration_0))
            {
                // The null-conditional chain makes a missing entry or list count as no match; a
                // match anywhere ends the scan early.
                if (keyValuePair?.Value?.ToArray()?.Any(b => (b.moderationType == ApiPlayerModeration.ModerationType.Block && b.targetUserId == a)) == true)
                {
                    return true;
                }
            }
            return false;
        }

        public static void ToggleBlockUser(string a)
        {
            // Null and the local user's own id are ignored, so this path never toggles a block on
            // the local user.
            if (a == null || a == PlayerUtils.GetLocalUserId())
            {
                return;
            }
            // Reuses the user-info page under the world panel. Its user is replaced with a fresh
            // APIUser holding only the id, and the page's toggle then acts on that user. The
            // previous user is not restored afterwards.
            PageUserInfo componentInChildren = QuickMenuNavigator.GetUserInfoScreen().GetComponentInChildren<PageUserInfo>();
            componentInChildren.field_Public_APIUser_0 = new APIUser()
            {
                id = a
            };
            componentInChildren.ToggleBlock();
        }

        /// <summary>
        /// Same approach as ToggleBlockUser, with the same guards, but ending in the page's mute
        /// toggle.
        /// </summary>
        public static void ToggleMuteUser(string a)
        {
            if (a == null || a == PlayerUtils.GetLocalUserId())
            {
                return;
            }
            PageUserInfo componentInChildren = QuickMenuNavigator.GetUserInfoScreen().GetComponentInChildren<PageUserInfo>();
            componentInChildren.field_Public_APIUser_0 = new APIUser()
            {
                id = a
            };
            componentInChildren.ToggleMute();
        }

        public static void OpenUserPage(this Player a)
        {
            string playerId = a?.GetUserId();
            if (playerId == null)
            {
                return;
            }
            PlayerUtils.OpenUserPageById(playerId);
        }

        public static void OpenUserPageById(string a)
        {
            // Passes a fixed prefix followed by the id to ColorUtil.OpenUrl; the id itself is not
            // validated here.
            ColorUtil.OpenUrl((new StringBuilder()).Append(Localization.Strings.evk()).Append(a).ToString());
        }

        /// <summary>
        /// Looks up a fixed child path under the player's root object. Returns null if the player,
        /// its VRCPlayer, the object or the child is missing. The head and badge lookups below work
        /// the same way.
        /// </summary>
        public static UnityEngine.Transform GetNameTagTransform(this Player a)
        {
            return a?._vrcplayer?.gameObject?.transform?.Find(Localization.Strings.evl());
        }

        public static UnityEngine.Transform GetHeadTransform(this Player a)
        {
            return a?._vrcplayer?.gameObject?.transform?.Find(Localization.Strings.evm());
        }

        public static UnityEngine.Transform GetBadgeTransform(this Player a)
        {
            return a?._vrcplayer?.gameObject?.transform?.Find(Localization.Strings.evn());
        }

        /// <summary>
        /// Destroys the name tag, head and badge children with a frame yielded between each. Each
        /// child is looked up again just before it is destroyed, so one that is already gone is
        /// skipped.
        /// </summary>
        private static IEnumerator DestroyNameTagCoroutine(Player player)
        {
            Transform transform = player?.GetNameTagTransform();
            if (transform != null)
            {
                UnityEngine.Object.Destroy(transform.gameObject);
            }
            yield return null;
            Transform transform2 = player?.GetHeadTransform();
            if (transform2 != null)
            {
                UnityEngine.Object.Destroy(transform2.gameObject);
            }
            yield return null;
            Transform transform3 = player?.GetBadgeTransform();
            if (transform3 != null)
            {
                UnityEngine.Object.Destroy(transform3.gameObject);
            }
            yield break;
        }

        /// <summary>
        /// Deactivates the name tag. With destroy true (the default), a coroutine then destroys the
        /// tag, head and badge objects, which ShowNameTag cannot undo because the tag no longer
        /// exists.
        /// </summary>
        public static void HideNameTag(this Player a, bool destroy = true)
        {
            if (a?._vrcplayer?.gameObject?.transform == null)
            {
                return;
            }
            UnityEngine.Transform transform = a?.GetNameTagTransform();
            if (transform == null)
            {
                return;
            }
            if (transform.gameObject.active)
            {
                transform.gameObject.active = false;
            }
            if (destroy)
            {
                MelonLoader.MelonCoroutines.Start(PlayerUtils.DestroyNameTagCoroutine(a));
            }
        }

        /// <summary>
        /// Only reactivates a tag that still exists; after a destroying HideNameTag it does
        /// nothing.
        /// </summary>
        public static void ShowNameTag(this Player a)
        {
            if (a?._vrcplayer?.gameObject?.transform == null)
            {
                return;
            }
            Transform transform = a?.GetNameTagTransform();
            if (transform == null)
            {
                return;
            }
            if ((!transform.gameObject.active))
            {
                transform.gameObject.active = true;
            }
        }

        /// <summary>
        /// Calls the networked reload on the player's own VRCPlayer, passing the player. Null
        /// players, or players without a VRCPlayer, are ignored.
        /// </summary>
        public static void ReloadAvatar(this Player a)
        {
            if ((a?._vrcplayer == null))
            {
                return;
            }
            a._vrcplayer.ReloadAvatarNetworkedRPC(a);
        }

        public static void ChangeAvatarById(string a)
        {
            // Builds a throwaway avatar page whose pedestal holds an ApiAvatar with only the id
            // set, then calls the page's change method for that avatar.
            new PageAvatar()
            {
                field_Public_SimpleAvatarPedestal_0 = new SimpleAvatarPedestal()
                {
                    field_Internal_ApiAvatar_0 = new ApiAvatar()
                    {
                        id = a
                    }
                }
            }.ChangeToSelectedAvatar();
        }

        public static void PortalToInstance(string worldId, string instanceId)
        {
            // The world id comes first and the instance id second, matching how
            // PortalToCurrentInstance calls it.
            new PortalInternal().Method_Private_Void_String_String_PDM_0(worldId, instanceId);
        }

        public static string ParseUserId(this string a)
        {
            return PlayerUtils.ParsePrefixedId($"{Localization.Strings.evo()}", a);
        }

        public static string ParseWorldId(this string a)
        {
            return PlayerUtils.ParsePrefixedId($"{Localization.Strings.evp()}", a);
        }

        /// <summary>
        /// A typed user id: the user prefix followed by a GUID, normalized like the other two.
        /// </summary>
        public static string ParsePlayerId(this string a)
        {
            return PlayerUtils.ParsePrefixedId(Localization.Strings.UserIdPrefix(), a);
        }

        /// <summary>
        /// Trims and lower-cases the input, requires it to start with prefix a and requires the
        /// rest to parse as a GUID, then returns the normalized string. For example, "  P" + an
        /// upper-case GUID comes back trimmed and lower-cased. Because the comparison uses the
        /// lower-cased input, a prefix containing capitals never matches. Null or whitespace input,
        /// or any exception, gives null.
        /// </summary>
        private static string ParsePrefixedId(string a, string b)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(b))
                {
                    return null;
                }
                b = b.Trim().ToLower();
                // Replace removes every occurrence of the prefix, not only the leading one, before
                // the GUID check.
                if (!b.StartsWith(a) || !Guid.TryParse(b.Replace(a, string.Empty), out _))
                {
                    return null;
                }
                return b;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string GetBaseDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static bool IsVrPresent()
        {
            return UnityEngine.XR.XRDevice.isPresent;
        }

        public static Vector3 GetLocalScale()
        {
            // Falls back to a unit scale when the tracking manager or its transform is missing.
            return QuickMenuNavigator.GetTrackingManager()?.transform?.localScale ?? new Vector3(1, 1, 1);
        }

        public static Vector3 GetAvatarScale(this Player a)
        {
            Transform transform = a?.GetNameTagTransform();
            if (transform == null)
            {
                return Vector3.oneVector;
            }
            // Multiplies the name tag's local scale by the humanScale of an Animator on that same
            // object, or by 1 if there is none. For example, a scale of (2,2,2) with humanScale
            // 0.5 gives (1,1,1). Returns unit scale when the tag is missing.
            return transform.localScale * (transform.GetComponent<Animator>()?.humanScale ?? 1f);
        }

        public static bool IsLocalMaster()
        {
            VRCPlayer instance = PlayerUtils.GetLocalVrcPlayer();
            if (instance == null)
            {
                return false;
            }
            bool? flag = instance.field_Private_VRCPlayerApi_0?.isMaster;
            bool isLocalMaster = true;
            // A null isMaster (no player API object) counts as false; only a stored true returns
            // true. IsMaster below uses the same rule.
            return flag.GetValueOrDefault() == isLocalMaster & flag != null;
        }

        public static bool IsMaster(this Player player)
        {
            if (player == null)
            {
                return false;
            }
            bool? flag = player.field_Private_VRCPlayerApi_0?.isMaster;
            bool isLocalMaster = true;
            return flag.GetValueOrDefault() == isLocalMaster & flag != null;
        }

        public static bool IsUiOpen()
        {
            // True if any of five UI states is on: three getter flags on the quick menu, popup
            // manager and UI manager, or either spawn transform being active. Each missing object
            // counts as off.
            return (QuickMenuNavigator.GetQuickMenu()?.Method_Public_get_Boolean_3() == true || QuickMenuNavigator.GetPopupManager()?.Method_Public_get_Boolean_0() == true || QuickMenuNavigator.GetUiManager()?.Method_Internal_get_Boolean_0() == true || QuickMenuNavigator.GetLoadingPopup()?.gameObject.active == true || QuickMenuNavigator.GetStandardPopup()?.gameObject.active == true);
        }

        public static string GetInstanceBaseId(this ApiWorldInstance a)
        {
            // Strips tags from the full instance id; the join log stores this as its untagged
            // instance id.
            return new StringBuilder().Append(PlayerUtils.StripInstanceTags(a.instanceId)).ToString();
        }

        public static string StripInstanceTags(string a)
        {
            // When the id contains the fixed marker string, everything from the first '~' onward
            // is dropped, so "abc~x~y" becomes "abc". Ids without the marker come back unchanged.
            return a.Contains(Localization.Strings.evq()) ? a.Split(new char[]
            {
                '~'
            }).FirstOrDefault() : a;
        }
    }
}



namespace App.Core
{
    public class LightBoost
    {

        /// <summary>
        /// Intensity and Range are applied to the head light each time the boost runs while
        /// enabled.
        /// </summary>
        public static float Intensity = 2f;

        public static float Range = 200f;

        public static bool IsBoostEnabled = false;

        /// <summary>
        /// Clone of a head light taken when ApplyLightBoost runs with keepCopy; nothing here clears
        /// it.
        /// </summary>
        private static UnityEngine.Light savedLight;

        /// <summary>
        /// Runs as a coroutine but finishes in a single step. It finds the local avatar's head bone
        /// through its Animator, then either configures a white, soft-shadowed spot light there, or
        /// gives the head light the saved copy's settings back, or removes the existing one. A
        /// missing player, Animator or head bone ends it silently.
        /// </summary>
        public static IEnumerator ApplyLightBoost(bool keepCopy = false)
        {
            try
            {
                UnityEngine.GameObject gameObject = VRCPlayer.field_Internal_Static_VRCPlayer_0?.gameObject;
                if (gameObject == null)
                {
                    yield break;
                }
                UnityEngine.Transform boneTransform = gameObject.GetComponentInChildren<UnityEngine.Animator>()?.GetBoneTransform(UnityEngine.HumanBodyBones.Head);
                if ((boneTransform == null))
                {
                    yield break;
                }
                if ((boneTransform.gameObject == null))
                {
                    yield break;
                }
                UnityEngine.Light light = boneTransform.gameObject.GetComponent<UnityEngine.Light>();
                // With keepCopy, an existing light is cloned into savedLight before the component
                // is destroyed, and is no longer the head light below.
                if ((light != null & keepCopy))
                {
                    LightBoost.savedLight = ((Il2CppSystem.Object)light).MemberwiseClone().Cast<UnityEngine.Light>();
                    UnityEngine.Object.Destroy(light);
                    light = null;
                }
                if (LightBoost.IsBoostEnabled)
                {
                    // Reuses a light already on the head bone, otherwise adds one. The same
                    // settings apply either way, so repeated calls with a light present do not add
                    // a second one.
                    UnityEngine.Light light2 = light ?? boneTransform.gameObject.AddComponent<UnityEngine.Light>();
                    light2.color = UnityEngine.Color.white;
                    light2.type = UnityEngine.LightType.Spot;
                    light2.shadows = UnityEngine.LightShadows.Soft;
                    light2.intensity = LightBoost.Intensity;
                    light2.range = LightBoost.Range;
                    // 70-degree cone; ForcePixel makes Unity always render it as a pixel light.
                    light2.spotAngle = 70;
                    light2.renderMode = UnityEngine.LightRenderMode.ForcePixel;
                    light2.enabled = true;
                }
                else if (LightBoost.savedLight != null)
                {
                    // Boost off with a saved copy: the head light gets the saved light's settings
                    // back.
                    UnityEngine.Light light3 = light ?? boneTransform.gameObject.AddComponent<UnityEngine.Light>();
                    light3.color = LightBoost.savedLight.color;
                    light3.type = LightBoost.savedLight.type;
                    light3.shadows = LightBoost.savedLight.shadows;
                    light3.intensity = LightBoost.savedLight.intensity;
                    light3.range = LightBoost.savedLight.range;
                    light3.spotAngle = LightBoost.savedLight.spotAngle;
                    light3.renderMode = LightBoost.savedLight.renderMode;
                    light3.enabled = LightBoost.savedLight.enabled;
                }
                else if (light != null)
                {
                    // Boost off and no saved copy: any head light is removed.
                    UnityEngine.Object.Destroy(light);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged only when settings report IsMigrated; otherwise they are
                // swallowed.
                if (SettingsManager.IsMigrated)
                {
                    global::MelonLoader.MelonLogger.Error(new StringBuilder().Append(ex.Message).Append(Environment.NewLine).Append(ex.StackTrace).ToString());
                }
                yield break;
            }
            yield break;
        }
    }

}


namespace App.Core
{
    /// <summary>
    /// Shows a short label for each player who joins or leaves, newest on top, and removes each
    /// label after DisplaySeconds.
    /// </summary>
    internal class JoinTextHud
    {
        public static bool ShowOnJoin = true;

        public static bool ShowOnLeave = true;

        public static int FontSize = 27;

        /// <summary>
        /// Game-time seconds each label stays on screen.
        /// </summary>
        public static int DisplaySeconds = 5;

        private static UnityEngine.UI.Text hudText;

        public static void SetupHud()
        {
            // Callbacks are registered first, so they stay registered even when the template
            // lookup below fails and setup returns early with hudText unset.
            PlayerEventHub.JoinCallbacks.Add(new PlayerEventHub.PlayerCallback(JoinTextHud.ShowJoinText));
            PlayerEventHub.LeaveCallbacks.Add(new PlayerEventHub.PlayerCallback(JoinTextHud.HideJoinText));
            UnityEngine.Transform transform = QuickMenuNavigator.GetNotificationDotParent();
            UnityEngine.GameObject gameObject = transform?.Find(Localization.Strings.evr())?.gameObject;
            if ((transform == null || gameObject == null))
            {
                return;
            }
            // Clones an existing menu element under the same parent, hides its Image and adds a
            // new Text child; hudText keeps that Text for the coroutines.
            UnityEngine.GameObject gameObject2 = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(gameObject, transform, false);
            gameObject2.name = Localization.Strings.evs();
            gameObject2.SetActive(true);
            // Vector3.right minus (30,0) is (-29,0,0), so the clone is shifted 29 units along
            // negative x.
            gameObject2.transform.localPosition += UnityEngine.Vector3.right - new UnityEngine.Vector3(30f, 0f);
            UnityEngine.UI.Image component = gameObject2.GetComponent<UnityEngine.UI.Image>();
            component.enabled = false;
            UnityEngine.GameObject gameObject3 = new UnityEngine.GameObject(gameObject2.name + Localization.Strings.evt());
            gameObject3.AddComponent<UnityEngine.UI.Text>();
            gameObject3.transform.SetParent(component.transform, false);
            gameObject3.SetActive(true);
            gameObject3.transform.localPosition = UnityEngine.Vector3.up;
            JoinTextHud.hudText = gameObject3.GetComponent<UnityEngine.UI.Text>();
            JoinTextHud.hudText.fontSize = JoinTextHud.FontSize;
            JoinTextHud.hudText.fontStyle = UnityEngine.FontStyle.Bold;
            JoinTextHud.hudText.color = new UnityEngine.Color(255f, 255f, 255f);
            JoinTextHud.hudText.font = UnityEngine.Resources.GetBuiltinResource<UnityEngine.Font>(Localization.Strings.esj());
            // Overflow in both directions lets lines extend past the element's rect instead of
            // wrapping or clipping.
            JoinTextHud.hudText.horizontalOverflow = UnityEngine.HorizontalWrapMode.Overflow;
            JoinTextHud.hudText.verticalOverflow = UnityEngine.VerticalWrapMode.Overflow;
            JoinTextHud.hudText.text = string.Empty;
        }

        public static void ClearHud()
        {
            if (JoinTextHud.hudText == null)
            {
                return;
            }
            JoinTextHud.hudText.text = string.Empty;
        }

        public static void ShowJoinText(VRC.Player a)
        {
            if (!JoinTextHud.ShowOnJoin || NameplateManager.uiHidden || JoinTextHud.hudText == null)
            {
                return;
            }
            MelonLoader.MelonCoroutines.Start(JoinTextHud.UpdateJoinTextCoroutine(JoinTextHud.hudText, a, true));
        }

        public static void HideJoinText(VRC.Player a)
        {
            if (!JoinTextHud.ShowOnLeave || NameplateManager.uiHidden || JoinTextHud.hudText == null)
            {
                return;
            }
            MelonLoader.MelonCoroutines.Start(JoinTextHud.UpdateJoinTextCoroutine(JoinTextHud.hudText, a, false));
        }

        /// <summary>
        /// Waits a frame at a time until the player has an API user, then puts the label and a
        /// separator in front of the current text. After DisplaySeconds of game time, the text is
        /// passed through ColorUtil.ReplaceText with the label and a fixed string, and leading and
        /// trailing newlines are trimmed.
        /// </summary>
        public static IEnumerator UpdateJoinTextCoroutine(UnityEngine.UI.Text text, VRC.Player player, bool isJoin)
        {
            while ((player?.Method_Internal_get_APIUser_0() == null))
            {
                yield return null;
            }
            string label = JoinTextHud.BuildUserLabel(player.Method_Internal_get_APIUser_0(), isJoin);
            // If an identical label is still on screen, this event shows nothing new, so the same
            // user leaving twice within the display time appears once.
            if (text.text.Contains(label))
            {
                yield break;
            }
            text.text = new StringBuilder().Append(label).Append(Localization.Strings.fgq()).Append(text.text).ToString();
            // For example, with DisplaySeconds 5 and Time.time 100, the label stays until 105.
            float endTime = (UnityEngine.Time.time) + JoinTextHud.DisplaySeconds;
            while (((UnityEngine.Time.time) < endTime))
            {
                yield return null;
            }
            text.text = ColorUtil.ReplaceText(text.text, label, Localization.Strings.elj()).Trim(new char[]
            {
                '\n'
            });
            yield break;
        }

        /// <summary>
        /// Picks one of three styles: friends first, then users with a developer type, moderation
        /// or super powers or VIP access, then everyone else. Join and leave use separate prefixes
        /// but the same suffix. A blank display name is replaced with a fixed placeholder.
        /// </summary>
        public static string BuildUserLabel(VRC.Core.APIUser user, bool isJoin)
        {
            string displayName = user?.displayName;
            if (string.IsNullOrWhiteSpace(displayName))
            {
                displayName = Localization.Strings.evu();
            }
            if (isJoin)
            {
                // Friend status comes from PlayerCommands or the API flag, and either one is
                // enough.
                if (PlayerCommands.IsFriend(user.id) || user.isFriend)
                {
                    return new StringBuilder().Append(Localization.Strings.evv()).Append(displayName).Append(Localization.Strings.evw()).ToString();
                }

                // The single | evaluates both sides; any one of developer type, moderation powers,
                // super powers or VIP access selects this style.
                if ((user.developerType != VRC.Core.APIUser.DeveloperType.None | (user.hasModerationPowers || user.hasSuperPowers) || user.hasVIPAccess))
                {
                    return new StringBuilder().Append(Localization.Strings.evx()).Append(displayName).Append(Localization.Strings.evw()).ToString();
                }

                return new StringBuilder().Append(Localization.Strings.evy()).Append(displayName).Append(Localization.Strings.evw()).ToString();
            }
            if (PlayerCommands.IsFriend(user.id) || user.isFriend)
            {
                return new StringBuilder().Append(Localization.Strings.evz()).Append(displayName).Append(Localization.Strings.evw()).ToString();
            }

            if ((user.developerType != VRC.Core.APIUser.DeveloperType.None | (user.hasModerationPowers || user.hasSuperPowers) || user.hasVIPAccess))
            {
                return new StringBuilder().Append(Localization.Strings.ewa()).Append(displayName).Append(Localization.Strings.evw()).ToString();
            }
            return new StringBuilder().Append(Localization.Strings.ewb()).Append(displayName).Append(Localization.Strings.evw()).ToString();
        }
    }
}
