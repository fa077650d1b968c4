// Stand-in for the VRChat game itself (not available here): the facade the Host drives. It builds
// "_Application" with the game's managers, spawns the local and remote players as GameObject trees,
// raises joins and leaves, changes avatars, loads worlds, delivers events from players, calibrates
// the trackers and runs the game's per-frame work (Update, once per frame).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRC.Core;
using VRC.SDKBase;

namespace StandIn.Game
{
    /// <summary>Finds the one live instance of a game singleton (and caches it until it is destroyed).</summary>
    internal static class GameSingleton
    {
        public static T Find<T>() where T : UnityEngine.Object => Resources.FindObjectsOfTypeAll<T>().FirstOrDefault();

        public static T Get<T>(ref T cache) where T : UnityEngine.Object
        {
            if (cache == null) cache = Find<T>();
            return cache;
        }
    }

    public static class GameWorld
    {
        /// <summary>The nameplate root under a player object (Strings.fqb).</summary>
        public const string NameplatePath = "Player Nameplate/Canvas/Nameplate/Contents";

        /// <summary>Where the game's own messages go (standard output by default).</summary>
        public static Action<string> Log = line => Console.Out.WriteLine("[VRChat] " + line);

        private static readonly Dictionary<string, (ApiAvatar api, AvatarSpec spec)> avatars = new Dictionary<string, (ApiAvatar, AvatarSpec)>();
        private static readonly Dictionary<string, (ApiWorld api, WorldSpec spec)> worlds = new Dictionary<string, (ApiWorld, WorldSpec)>();
        private static string pendingLocalAvatar;
        private static bool localJoinPending;
        private static int nextActor = 1, nextInstance = 10000;

        public static GameObject ApplicationRoot { get; private set; }
        public static VRCTrackingSteam Tracking { get; private set; }
        public static Camera MainCamera => VRCVrCamera.Method_Public_Static_VRCVrCamera_0()?.field_Public_Camera_0;
        public static VRC.Player LocalPlayer => VRCPlayer.field_Internal_Static_VRCPlayer_0?.Method_Public_get_Player_0();

        /// <summary>The players in the room, in join order.</summary>
        public static List<VRC.Player> Players
            => VRC.PlayerManager.Method_Public_Static_get_PlayerManager_0()?.field_Private_List_1_Player_0.ToArray().Where(p => p != null).ToList() ?? new List<VRC.Player>();

        // ---- ids and hierarchy helpers ------------------------------------------------------

        /// <summary>A stable GUID for a name, so the same name always gets the same id.</summary>
        internal static string IdFrom(string kind, string key)
        {
            using (var md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(kind + ":" + key))).ToString();
        }

        public static string UserId(string name) => "usr_" + IdFrom("user", name);

        /// <summary>The descendant at the path, created (with its missing parents) when absent.</summary>
        internal static Transform Child(Transform parent, string path)
        {
            foreach (var part in path.Split('/'))
            {
                var next = parent.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(parent, false);
                }
                parent = next;
            }
            return parent;
        }

        // ---- start ---------------------------------------------------------------------------

        /// <summary>
        /// Builds "_Application" (kept across worlds) with the game's managers, the tracking space,
        /// its eye camera and Steam trackers, and the UI cursors; then puts the avatar on the avatar
        /// page's stand and creates the local player, who joins the room (and loads the avatar) on
        /// the first Update after a world is loaded.
        /// </summary>
        public static VRC.Player Boot(string localUser = "LocalUser:trusted", string avatar = "Robot")
        {
            if (ApplicationRoot == null)
            {
                var app = ApplicationRoot = new GameObject("_Application");
                UnityEngine.Object.DontDestroyOnLoad(app);
                app.AddComponent<NetworkManager>();
                app.AddComponent<VRC.PlayerManager>();
                app.AddComponent<ModerationManager>();
                app.AddComponent<RoomManager>();
                app.AddComponent<ObjectInstantiator>();
                app.AddComponent<VRC_EventDispatcherRFC>();
                app.AddComponent<VRCNetworkingClient>();
                var cursors = Child(app.transform, "CursorManager").gameObject.AddComponent<VRCUiCursorManager>();
                VRCUiCursor Cursor(string name) => Child(cursors.transform, name).gameObject.AddComponent<VRCUiCursor>();
                cursors.field_Public_VRCUiCursor_0 = Cursor("MouseCursor");
                cursors.field_Public_VRCUiCursor_1 = Cursor("LeftHandCursor");
                cursors.field_Public_VRCUiCursor_2 = Cursor("RightHandCursor");
                cursors.field_Public_VRCUiCursor_3 = Cursor("GazeCursor");
                var volume = Child(app.transform, "TrackingVolume");
                volume.gameObject.AddComponent<VRCTrackingManager>();
                var eye = Child(volume, "PlayerObjects/Camera (eye)").gameObject;
                eye.transform.localPosition = new Vector3(0f, 1.6f * 0.93f, 0f); // standing eye height until an avatar is worn
                eye.AddComponent<VRCVrCamera>().field_Public_Camera_0 = eye.AddComponent<Camera>();
                eye.AddComponent<HighlightsFX>().field_Protected_Material_0 = new Material(Shader.Find("Hidden/VRChat/HighlightsFX"));
                Tracking = Child(volume, "TrackingSteam").gameObject.AddComponent<VRCTrackingSteam>();
                Tracking.field_Public_Transform_10 = Child(Tracking.transform, "LeftFootTracker");
                Tracking.field_Public_Transform_11 = Child(Tracking.transform, "RightFootTracker");
                Tracking.field_Public_Transform_12 = Child(Tracking.transform, "HipTracker");
                Tracking.field_Private_String_0 = "lighthouse";
            }
            localUserToken = localUser;
            if (LocalPlayer != null) return LocalPlayer;
            // The avatar page's stand starts with the avatar the local user wears.
            Resources.FindObjectsOfTypeAll<PageAvatar>().FirstOrDefault()?.field_Public_SimpleAvatarPedestal_0.ShowAvatar(DefineAvatar(avatar));
            return Spawn(localUser, avatar, true);
        }

        /// <summary>The local user as Boot was given it; the local player is made anew in every world.</summary>
        private static string localUserToken;

        // ---- players -------------------------------------------------------------------------

        /// <summary>
        /// A player as the game builds one; the user token is "Name[:rank,friend,mod,vip,dev]" with
        /// rank visitor|new|user|known|trusted|veteran|legend|nuisance (default user).
        /// </summary>
        private static VRC.Player Spawn(string userToken, string avatarToken, bool local)
        {
            var name = SpecText.Name(userToken);
            var options = SpecText.Options(userToken);
            var actor = nextActor++;
            var root = new GameObject((local ? "VRCPlayer[Local] " : "VRCPlayer[Remote] ") + name);
            UnityEngine.Object.DontDestroyOnLoad(root);
            root.transform.position = local ? Vector3.zero : new Vector3((actor - 1) * 1.5f, 0f, 2f);
            root.transform.rotation = local ? Quaternion.identity : Quaternion.Euler(0f, 180f, 0f);

            var user = new APIUser
            {
                id = UserId(name), displayName = name, isFriend = options.ContainsKey("friend"),
                hasModerationPowers = options.ContainsKey("mod"), hasVIPAccess = options.ContainsKey("vip"),
                developerType = options.ContainsKey("dev") ? APIUser.DeveloperType.Internal : APIUser.DeveloperType.None,
            };
            var ranks = new[] { "visitor", "new", "user", "known", "trusted", "veteran", "legend" };
            var tags = new[] { "system_trust_basic", "system_trust_known", "system_trust_trusted", "system_trust_veteran", "system_trust_legend", "system_legend" };
            var rank = Array.FindIndex(ranks, r => options.ContainsKey(r));
            for (var i = 0; i < (rank < 0 ? 2 : rank); i++) user.tags.Add(tags[i]);
            if (options.ContainsKey("nuisance")) user.tags.Add("system_probable_troll");

            var api = new VRCPlayerApi { displayName = name, playerId = actor, isLocal = local };
            var player = root.AddComponent<VRC.Player>();
            var vrcPlayer = root.AddComponent<VRCPlayer>();
            player._vrcplayer = vrcPlayer;
            player.field_Private_APIUser_0 = user;
            player.field_Private_VRCPlayerApi_0 = vrcPlayer.field_Private_VRCPlayerApi_0 = api;
            vrcPlayer.field_Private_Player_0 = player;
            vrcPlayer.field_Private_VRCAvatarManager_0 = root.AddComponent<VRCAvatarManager>();
            vrcPlayer.field_Private_PhotonView_0 = root.AddComponent<PhotonView>();
            vrcPlayer.field_Private_PhotonView_0.field_Private_Int32_0 = actor;
            vrcPlayer._playerNet = root.AddComponent<PlayerNet>();
            vrcPlayer._playerNet.field_Private_Int16_0 = (short)(local ? 0 : 30 + 7 * actor);

            var contents = Child(root.transform, NameplatePath);
            Child(contents, "Main/Text Container/Name").gameObject.AddComponent<TMPro.TextMeshProUGUI>();
            Child(contents, "Main/Background").gameObject.AddComponent<ImageThreeSlice>();
            Child(contents, "Main/Text Container/Sub Text").gameObject.AddComponent<TMPro.TextMeshProUGUI>();
            Child(contents, "Main/Glow").gameObject.AddComponent<UnityEngine.UI.Image>();
            Child(contents, "Icon/User Image").gameObject.AddComponent<UnityEngine.UI.RawImage>();
            Child(contents, "Icon/Background").gameObject.AddComponent<UnityEngine.UI.Image>();
            Child(contents.parent, "Canvas").localPosition = Vector3.zero;
            contents.parent.localPosition = new Vector3(0f, 2f, 0f);
            var select = Child(root.transform, "SelectRegion").gameObject;
            select.AddComponent<MeshFilter>().sharedMesh = AvatarBuilder.MakeMesh("SelectRegion", 12);
            select.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard")) { name = "SelectRegion" };
            Child(root.transform, "Voice").gameObject.AddComponent<AudioSource>();
            Child(root.transform, "ForwardDirection/_AvatarMirrorClone");
            Child(root.transform, "ForwardDirection/_AvatarShadowClone");
            vrcPlayer.RefreshNameplate();

            var avatar = DefineAvatar(avatarToken ?? "Robot");
            if (local)
            {
                // The local player enters the room (joins, loads the avatar) on the frame after a world loaded.
                VRCPlayer.field_Internal_Static_VRCPlayer_0 = vrcPlayer;
                APIUser.CurrentUser = user;
                root.AddComponent<LocomotionInputController>();
                vrcPlayer.field_Private_VRCAvatarManager_0.field_Private_ApiAvatar_0 = avatar;
                localJoinPending = RoomManager.field_Internal_Static_ApiWorld_0 != null;
                return player;
            }
            NetworkManager.field_Internal_Static_NetworkManager_0.OnPlayerJoined(player);
            vrcPlayer.field_Private_VRCAvatarManager_0.Wear(avatar);
            return player;
        }

        /// <summary>A remote player joins the room wearing the avatar (token as for DefineAvatar).</summary>
        public static VRC.Player Join(string userToken, string avatarToken = null) => Spawn(userToken, avatarToken, false);

        /// <summary>A remote player leaves: the leave event is raised, then the object is destroyed.</summary>
        public static bool Leave(string name)
        {
            var player = FindPlayer(name);
            if (player == null || player == LocalPlayer) return false;
            NetworkManager.field_Internal_Static_NetworkManager_0?.OnPlayerLeft(player);
            UnityEngine.Object.Destroy(player.gameObject);
            return true;
        }

        /// <summary>The player in the room with that display name (case-insensitive) or user id.</summary>
        public static VRC.Player FindPlayer(string nameOrId)
            => Players.FirstOrDefault(p => string.Equals(p.field_Private_APIUser_0?.displayName, nameOrId, StringComparison.OrdinalIgnoreCase) || p.field_Private_APIUser_0?.id == nameOrId);

        // ---- avatars -------------------------------------------------------------------------

        /// <summary>
        /// The avatar named by the token "Name[:id=avtr_...,author=NAME,status=public|private,thumb=URL,
        /// height=..,polys=..,...]" (see AvatarSpec). A known name or id without options is reused.
        /// </summary>
        public static ApiAvatar DefineAvatar(string token)
        {
            var name = SpecText.Name(token);
            var options = SpecText.Options(token);
            var known = FindAvatar(name);
            if (known != null && options.Count == 0) return known;
            var id = options.TryGetValue("id", out var givenId) ? givenId : known?.id ?? "avtr_" + IdFrom("avatar", name);
            var author = options.TryGetValue("author", out var a) ? a : "Creator";
            var api = new ApiAvatar
            {
                id = id, name = name, authorName = author, authorId = UserId(author),
                releaseStatus = options.TryGetValue("status", out var s) ? s : "public",
                thumbnailImageUrl = options.TryGetValue("thumb", out var t) ? t : API.API_URL + "file/file_" + IdFrom("thumbnail", id) + "/1/file",
            };
            avatars[id] = (api, AvatarSpec.Parse(token));
            return api;
        }

        /// <summary>A known avatar by id or name; null when there is none.</summary>
        public static ApiAvatar FindAvatar(string idOrName)
        {
            if (idOrName == null) return null;
            if (avatars.TryGetValue(idOrName, out var byId)) return byId.api;
            return avatars.Values.Select(v => v.api).FirstOrDefault(v => string.Equals(v.name, idOrName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The avatar with this id as the API would return it: a known one, a generic one for another well-formed id, null otherwise.</summary>
        internal static ApiAvatar FetchAvatar(string id)
            => FindAvatar(id) ?? (id != null && id.StartsWith("avtr_") ? DefineAvatar("Avatar " + id.Substring(5).Split('-')[0] + ":id=" + id) : null);

        internal static AvatarSpec SpecOf(ApiAvatar avatar)
            => avatar?.id != null && avatars.TryGetValue(avatar.id, out var entry) ? entry.spec : new AvatarSpec();

        /// <summary>A player switches to another avatar now (the game's hooks fire).</summary>
        public static bool ChangeAvatar(string name, string avatarToken)
        {
            var manager = FindPlayer(name)?._vrcplayer?.Method_Public_get_VRCAvatarManager_0();
            if (manager == null) return false;
            manager.Wear(DefineAvatar(avatarToken));
            return true;
        }

        /// <summary>The local player asked to wear an avatar by id (fetched like the API would: unknown ids get a generic avatar).</summary>
        internal static void RequestLocalAvatar(string id)
        {
            pendingLocalAvatar = id;
            Log("Switching into avatar " + id);
        }

        // ---- worlds --------------------------------------------------------------------------

        /// <summary>The world named by "Name[:id=wrld_...,author=NAME,mirrors=..,...]" (see WorldSpec).</summary>
        public static ApiWorld DefineWorld(string token)
        {
            var name = SpecText.Name(token);
            var options = SpecText.Options(token);
            var known = worlds.Values.Select(w => w.api).FirstOrDefault(w => w.id == name || string.Equals(w.name, name, StringComparison.OrdinalIgnoreCase));
            if (known != null && options.Count == 0) return known;
            var id = options.TryGetValue("id", out var givenId) ? givenId : known?.id ?? "wrld_" + IdFrom("world", name);
            var api = new ApiWorld { id = id, name = name, authorName = options.TryGetValue("author", out var a) ? a : "Creator" };
            worlds[id] = (api, WorldSpec.Parse(token));
            return api;
        }

        /// <summary>
        /// Goes to a new instance of the world: everyone else leaves, the local player leaves too,
        /// the scene is replaced by the world's objects and the room is entered. The Host then calls
        /// the mod's OnSceneWasLoaded with the returned scene; on the next Update the local player joins
        /// and their avatar loads.
        /// </summary>
        public static Scene LoadWorld(string token, string instanceId = null) => Travel(DefineWorld(token), instanceId);

        /// <summary>Carries out the portal the game was asked for (PortalInternal); false when none is pending.</summary>
        public static bool EnterPendingPortal(out Scene scene)
        {
            scene = default;
            var worldId = PortalInternal.PendingWorldId;
            if (worldId == null) return false;
            var world = worlds.TryGetValue(worldId, out var known) ? known.api : DefineWorld("World " + worldId.Substring(Math.Min(5, worldId.Length)).Split('-')[0] + ":id=" + worldId);
            scene = Travel(world, PortalInternal.PendingInstanceId);
            return true;
        }

        private static Scene Travel(ApiWorld world, string instanceId)
        {
            PortalInternal.PendingWorldId = PortalInternal.PendingInstanceId = null;
            var network = NetworkManager.field_Internal_Static_NetworkManager_0;
            foreach (var player in Players.Where(p => p != LocalPlayer).ToList()) Leave(player.field_Private_APIUser_0.id);
            // As in the game, the local player's object belongs to the world it was in: it leaves and
            // is destroyed, and a new one wearing the same avatar is made in the new world.
            var local = LocalPlayer;
            if (local != null && Players.Contains(local)) network.OnPlayerLeft(local);
            var localAvatar = local?._vrcplayer.Method_Public_get_VRCAvatarManager_0().field_Private_ApiAvatar_0?.id;
            var hadLocal = local != null;
            if (hadLocal) UnityEngine.Object.Destroy(local.gameObject);
            RoomManager.field_Internal_Static_ApiWorld_0 = null;
            RoomManager.field_Internal_Static_ApiWorldInstance_0 = null;
            Log("Loading " + world.name);
            var scene = Runtime.LoadScene(world.name, -1);
            WorldBuilder.Build(worlds[world.id].spec, world.name);
            RoomManager.field_Internal_Static_ApiWorld_0 = world;
            RoomManager.field_Internal_Static_ApiWorldInstance_0 = new ApiWorldInstance(world, string.IsNullOrEmpty(instanceId) ? (nextInstance++) + "~region(eu)" : instanceId);
            nextActor = 1; // a new room numbers its players afresh, the local player first
            if (hadLocal) Spawn(localUserToken, localAvatar, true);
            localJoinPending = true;
            return scene;
        }

        // ---- events --------------------------------------------------------------------------

        /// <summary>
        /// A player sends something to the room. kind "photon" CODE [BYTES]: a Photon event with a
        /// payload of that many bytes; "spawn" [KIND]: a networked world object (pickup, video, ...);
        /// otherwise a VRC event type (SendRPC, RunConsoleCommand, SetGameObjectActive, TeleportPlayer,
        /// ...) with arguments bytes=N, at=self|local|X,Y,Z|PATH and plain words as the parameter
        /// string. Returns what happened ("delivered", "dropped", ...).
        /// </summary>
        public static string SendEvent(string senderName, string kind, params string[] args)
        {
            var sender = FindPlayer(senderName);
            if (sender == null) return "no player " + senderName;
            args = args ?? new string[0];
            if (string.Equals(kind, "photon", StringComparison.OrdinalIgnoreCase))
            {
                if (args.Length == 0 || !byte.TryParse(args[0], out var code)) return "photon needs a code (0-255)";
                var size = args.Length > 1 && int.TryParse(args[1], out var n) ? n : 0;
                var data = new EventData { Code = code, Sender = sender._vrcplayer.Method_Public_get_PhotonView_0().field_Private_Int32_0 };
                if (size > 0) data.CustomData = new ByteArraySlice(new byte[size]);
                var before = VRCNetworkingClient.Received.Count;
                GameSingleton.Find<VRCNetworkingClient>()?.OnEvent(data);
                return VRCNetworkingClient.Received.Count > before ? "delivered" : "dropped";
            }
            if (string.Equals(kind, "spawn", StringComparison.OrdinalIgnoreCase))
            {
                var spawned = SpawnObject(senderName, args.FirstOrDefault() ?? "pickup");
                return spawned != null ? "spawned " + spawned.name : "nothing spawned";
            }
            if (!Enum.TryParse<VRC_EventHandler.VrcEventType>(kind, true, out var type)) return "unknown event kind " + kind;
            var vrcEvent = new VRC_EventHandler.VrcEvent { Name = kind, EventType = type };
            var words = new List<string>();
            GameObject temporary = null;
            foreach (var arg in args)
            {
                if (arg.StartsWith("bytes=", StringComparison.OrdinalIgnoreCase) && int.TryParse(arg.Substring(6), out var count))
                    vrcEvent.ParameterBytes = new byte[Math.Max(0, count)];
                else if (arg.StartsWith("at=", StringComparison.OrdinalIgnoreCase))
                    vrcEvent.ParameterObject = Target(arg.Substring(3), sender, ref temporary);
                else words.Add(arg);
            }
            if (words.Count > 0) vrcEvent.ParameterString = string.Join(" ", words);
            var ran = VRC_EventDispatcherRFC.Executed.Count;
            GameSingleton.Find<VRC_EventDispatcherRFC>()?.Method_Public_Void_Player_VrcEvent_0(sender, vrcEvent);
            if (temporary != null) UnityEngine.Object.Destroy(temporary);
            return VRC_EventDispatcherRFC.Executed.Count > ran ? "delivered" : "dropped";
        }

        private static GameObject Target(string at, VRC.Player sender, ref GameObject temporary)
        {
            if (at.Equals("self", StringComparison.OrdinalIgnoreCase)) return sender.gameObject;
            if (at.Equals("local", StringComparison.OrdinalIgnoreCase)) return LocalPlayer?.gameObject;
            var xyz = at.Split(',');
            if (xyz.Length == 3 && xyz.All(v => float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
            {
                temporary = new GameObject("EventTarget");
                temporary.transform.position = new Vector3(
                    float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture), float.Parse(xyz[2], CultureInfo.InvariantCulture));
                return temporary;
            }
            return GameObject.Find(at);
        }

        /// <summary>A player instantiates a networked world object in front of them (through ObjectInstantiator).</summary>
        public static GameObject SpawnObject(string senderName, string kind)
        {
            var sender = FindPlayer(senderName);
            var instantiator = GameSingleton.Find<ObjectInstantiator>();
            if (sender == null || instantiator == null) return null;
            var prefab = WorldBuilder.CreateObject(kind, 2);
            prefab.SetActive(false);
            var spawned = instantiator.Method_Public_GameObject_GameObject_Vector3_Quaternion_0(
                prefab, sender.transform.position + sender.transform.rotation * Vector3.forward, sender.transform.rotation);
            UnityEngine.Object.Destroy(prefab);
            return spawned;
        }

        // ---- the local user --------------------------------------------------------------------

        /// <summary>The local user calibrates full-body tracking in the worn avatar.</summary>
        public static void Calibrate() => Tracking?.Method_Public_Void_0();

        /// <summary>Selects a player in the quick menu (the user page shows them too); false when not in the room.</summary>
        public static bool SelectPlayer(string name)
        {
            var player = FindPlayer(name);
            if (player == null) return false;
            QuickMenu.Method_Public_Static_get_QuickMenu_0()?.SelectPlayer(player);
            foreach (var page in Resources.FindObjectsOfTypeAll<PageUserInfo>()) page.field_Public_APIUser_0 = player.field_Private_APIUser_0;
            return true;
        }

        /// <summary>Answers the open input popup with the text; false when no input popup is open.</summary>
        public static bool AnswerInput(string text) => VRCUiPopupManager.field_Private_Static_VRCUiPopupManager_0?.SubmitInput(text) == true;

        // ---- every frame ---------------------------------------------------------------------------

        /// <summary>
        /// The game's frame: the local player joins a freshly loaded room, pending avatar loads and
        /// reloads are carried out, the tracking space
        /// follows the local player (eye camera at the avatar's eye height) and an open menu is kept in
        /// front of the player.
        /// </summary>
        public static void Update()
        {
            var local = LocalPlayer;
            if (localJoinPending && local != null)
            {
                localJoinPending = false;
                NetworkManager.field_Internal_Static_NetworkManager_0.OnPlayerJoined(local);
                local._vrcplayer.Method_Public_get_VRCAvatarManager_0().RequestReload();
            }
            foreach (var player in Players) player._vrcplayer?.Method_Public_get_VRCAvatarManager_0()?.RunPendingReload();
            if (pendingLocalAvatar != null && local != null)
            {
                var id = pendingLocalAvatar;
                pendingLocalAvatar = null;
                var avatar = FindAvatar(id) ?? DefineAvatar("Avatar " + id.Substring(Math.Min(5, id.Length)).Split('-')[0] + ":id=" + id);
                local._vrcplayer.Method_Public_get_VRCAvatarManager_0().Wear(avatar);
            }
            if (local != null && Tracking != null)
            {
                var volume = Tracking.transform.parent;
                volume.position = local.transform.position;
                volume.rotation = local.transform.rotation;
                var eyeHeight = SpecOf(local._vrcplayer.Method_Public_get_VRCAvatarManager_0().field_Private_ApiAvatar_0).Height * 0.93f;
                if (MainCamera != null) MainCamera.transform.localPosition = new Vector3(0f, eyeHeight, 0f);
            }
            var ui = GameSingleton.Find<VRCUiManager>();
            if (ui != null && (ui.Method_Internal_get_Boolean_0() || QuickMenu.Method_Public_Static_get_QuickMenu_0()?.Method_Public_get_Boolean_3() == true))
                ui.Method_Public_Void_Boolean_0(false);
        }
    }
}
