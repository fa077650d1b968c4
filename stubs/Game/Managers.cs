// Stand-in for VRChat's managers and network entry points (NetworkManager with its player
// delegates, RoomManager, ModerationManager, PortalInternal, VRCTrackingManager, VRCTrackingSteam,
// HighlightsFX, VRCVrCamera, ObjectInstantiator, VRC_EventDispatcherRFC, VRCNetworkingClient) -
// the game is not available here. StandIn.Game.GameWorld puts them on "_Application" and drives
// them; the methods marked NoInlining are the moments the mod hooks with Harmony.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ExitGames.Client.Photon;
using UnityEngine;
using VRC.Core;
using VRC.SDKBase;
using StandIn.Game;

/// <summary>A game event: calls every listener in its set.</summary>
public class VRCEventDelegate<T> : Il2CppSystem.Object
{
    public Il2CppSystem.Collections.Generic.HashSet<UnityEngine.Events.UnityAction<T>> field_Private_HashSet_1_UnityAction_1_T_0 = new Il2CppSystem.Collections.Generic.HashSet<UnityEngine.Events.UnityAction<T>>();

    /// <summary>Calls each listener; one that throws is logged and the others still run.</summary>
    public void Invoke(T value)
    {
        foreach (var listener in field_Private_HashSet_1_UnityAction_1_T_0)
        {
            try { listener?.Invoke(value); }
            catch (System.Exception e) { GameWorld.Log("Exception in a player event listener: " + e); }
        }
    }
}

/// <summary>Photon's room callbacks: players joining and leaving.</summary>
public class NetworkManager : MonoBehaviour
{
    private static NetworkManager instance;

    public static NetworkManager field_Internal_Static_NetworkManager_0
    {
        get => GameSingleton.Get(ref instance);
        set => instance = value;
    }

    /// <summary>Player joined / player left.</summary>
    public VRCEventDelegate<VRC.Player> field_Internal_VRCEventDelegate_1_Player_0 = new VRCEventDelegate<VRC.Player>();
    public VRCEventDelegate<VRC.Player> field_Internal_VRCEventDelegate_1_Player_1 = new VRCEventDelegate<VRC.Player>();

    /// <summary>A player entered the room: listed, master recomputed, the join event raised.</summary>
    public void OnPlayerJoined(VRC.Player player)
    {
        var manager = VRC.PlayerManager.Method_Public_Static_get_PlayerManager_0();
        manager.field_Private_List_1_Player_0.Add(player);
        manager.UpdateMaster();
        GameWorld.Log(player.field_Private_APIUser_0?.displayName + " joined");
        field_Internal_VRCEventDelegate_1_Player_0.Invoke(player);
    }

    /// <summary>A player left the room: the leave event raised, then unlisted and master recomputed.</summary>
    public void OnPlayerLeft(VRC.Player player)
    {
        GameWorld.Log(player.field_Private_APIUser_0?.displayName + " left");
        field_Internal_VRCEventDelegate_1_Player_1.Invoke(player);
        var manager = VRC.PlayerManager.Method_Public_Static_get_PlayerManager_0();
        manager.field_Private_List_1_Player_0.Remove(player);
        manager.UpdateMaster();
    }
}

/// <summary>The world and instance the local player is in (both null while between worlds).</summary>
public class RoomManager : MonoBehaviour
{
    public static ApiWorld field_Internal_Static_ApiWorld_0;
    public static ApiWorldInstance field_Internal_Static_ApiWorldInstance_0;
}

/// <summary>The local user's moderations of others (blocks, mutes), by target user id.</summary>
public class ModerationManager : MonoBehaviour
{
    private static ModerationManager instance;

    public Il2CppSystem.Collections.Generic.Dictionary<string, Il2CppSystem.Collections.Generic.List<ApiPlayerModeration>> field_Private_Dictionary_2_String_List_1_ApiPlayerModeration_0
        = new Il2CppSystem.Collections.Generic.Dictionary<string, Il2CppSystem.Collections.Generic.List<ApiPlayerModeration>>();

    public static ModerationManager Method_Public_Static_get_ModerationManager_0() => GameSingleton.Get(ref instance);

    public bool IsModerated(string userId, ApiPlayerModeration.ModerationType type)
        => userId != null && field_Private_Dictionary_2_String_List_1_ApiPlayerModeration_0.TryGetValue(userId, out var list)
           && list.ToArray().Any(m => m.moderationType == type);

    /// <summary>Adds the moderation of that type for the user, or removes it when present; then applies it.</summary>
    public void Toggle(APIUser target, ApiPlayerModeration.ModerationType type)
    {
        if (target?.id == null) return;
        var all = field_Private_Dictionary_2_String_List_1_ApiPlayerModeration_0;
        if (!all.TryGetValue(target.id, out var list)) all.Add(target.id, list = new Il2CppSystem.Collections.Generic.List<ApiPlayerModeration>());
        var existing = list.ToArray().FirstOrDefault(m => m.moderationType == type);
        if (existing != null) list.Remove(existing);
        else list.Add(new ApiPlayerModeration
        {
            id = "pmod_" + GameWorld.IdFrom("moderation", target.id + type),
            moderationType = type,
            targetUserId = target.id,
        });
        if (list.Count == 0) all.Remove(target.id);
        GameWorld.Log((existing != null ? "Removed " : "Added ") + type + " of " + (target.displayName ?? target.id));
        Apply(target.id);
    }

    /// <summary>A blocked player's avatar is hidden, and shown again once unblocked; a muted one's voice is off.</summary>
    internal void Apply(string userId)
    {
        var player = GameWorld.Players.FirstOrDefault(p => p.field_Private_APIUser_0?.id == userId);
        var avatar = player?._vrcplayer?.Method_Public_get_VRCAvatarManager_0()?.field_Private_GameObject_0;
        if (avatar != null) avatar.SetActive(!IsModerated(userId, ApiPlayerModeration.ModerationType.Block));
        var voice = player?.transform.Find("Voice")?.GetComponent<AudioSource>();
        if (voice != null) voice.enabled = !IsModerated(userId, ApiPlayerModeration.ModerationType.Mute);
    }
}

/// <summary>A portal; the game uses one to send the local player to another instance.</summary>
public class PortalInternal : MonoBehaviour
{
    /// <summary>Stand-in only: the last destination asked for and not yet entered (GameWorld.EnterPendingPortal).</summary>
    public static string PendingWorldId, PendingInstanceId;

    /// <summary>Asks to go to the world instance; the trip itself happens when the Host lets it.</summary>
    public void Method_Private_Void_String_String_PDM_0(string worldId, string instanceId)
    {
        PendingWorldId = worldId;
        PendingInstanceId = instanceId;
        GameWorld.Log("Portal requested to " + worldId + ":" + instanceId);
    }
}

/// <summary>The tracking space; its scale is the player's scale.</summary>
public class VRCTrackingManager : MonoBehaviour { }

/// <summary>SteamVR full-body tracking: the hip and foot trackers and their calibration.</summary>
public class VRCTrackingSteam : MonoBehaviour
{
    /// <summary>Left foot, right foot and hip tracker offsets (local to the tracking space).</summary>
    public Transform field_Public_Transform_10, field_Public_Transform_11, field_Public_Transform_12;
    /// <summary>The tracking system of the connected trackers ("lighthouse"); null when none is connected.</summary>
    public string field_Private_String_0;
    /// <summary>The avatar the current calibration was made in.</summary>
    public string field_Private_String_1;
    private Vector3[] calibratedPositions;
    private Quaternion[] calibratedRotations;

    private Transform[] Trackers => new[] { field_Public_Transform_10, field_Public_Transform_11, field_Public_Transform_12 };

    /// <summary>
    /// The user calibrates (stands straight and confirms): the trackers are fitted to the worn
    /// avatar's body, and the fit is kept for that avatar. Harmony target.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Method_Public_Void_0()
    {
        var local = VRCPlayer.field_Internal_Static_VRCPlayer_0;
        var avatar = local?.Method_Public_get_VRCAvatarManager_0();
        if (field_Private_String_0 == null || avatar?.field_Private_ApiAvatar_0 == null) return;
        var height = GameWorld.SpecOf(avatar.field_Private_ApiAvatar_0).Height;
        field_Public_Transform_10.localPosition = new Vector3(-0.12f, 0.06f * height, 0.02f);
        field_Public_Transform_10.localRotation = Quaternion.Euler(0f, -8f, 0f);
        field_Public_Transform_11.localPosition = new Vector3(0.12f, 0.06f * height, 0.02f);
        field_Public_Transform_11.localRotation = Quaternion.Euler(0f, 8f, 0f);
        field_Public_Transform_12.localPosition = new Vector3(0f, 0.53f * height, -0.04f);
        field_Public_Transform_12.localRotation = Quaternion.Euler(-4f, 0f, 0f);
        field_Private_String_1 = avatar.field_Private_ApiAvatar_0.id;
        calibratedPositions = Trackers.Select(t => t.localPosition).ToArray();
        calibratedRotations = Trackers.Select(t => t.localRotation).ToArray();
        GameWorld.Log("Calibrated full-body tracking in " + avatar.field_Private_ApiAvatar_0.name);
    }

    /// <summary>
    /// The local player now wears the avatar: the game restores its calibration when it was made in
    /// that avatar, and otherwise resets the trackers (the user must calibrate again). Harmony target.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Method_Public_Void_String_0(string avatarId)
    {
        if (field_Private_String_0 == null) return;
        var trackers = Trackers;
        var keep = avatarId != null && avatarId == field_Private_String_1 && calibratedPositions != null;
        for (var i = 0; i < trackers.Length; i++)
        {
            trackers[i].localPosition = keep ? calibratedPositions[i] : Vector3.zero;
            trackers[i].localRotation = keep ? calibratedRotations[i] : Quaternion.identity;
        }
        if (!keep && calibratedPositions != null) GameWorld.Log("Full-body tracking needs calibrating for this avatar");
    }
}

/// <summary>The post-processing effect that outlines highlighted objects and players.</summary>
public class HighlightsFX : MonoBehaviour
{
    private static HighlightsFX instance;

    public Material field_Protected_Material_0;

    public static HighlightsFX Method_Public_Static_get_HighlightsFX_0() => GameSingleton.Get(ref instance);
}

/// <summary>The player's eye camera.</summary>
public class VRCVrCamera : MonoBehaviour
{
    private static VRCVrCamera instance;

    public Camera field_Public_Camera_0;

    public static VRCVrCamera Method_Public_Static_VRCVrCamera_0() => GameSingleton.Get(ref instance);
}

/// <summary>Instantiates networked world objects at runtime (Networking.Instantiate).</summary>
public class ObjectInstantiator : MonoBehaviour
{
    /// <summary>Creates the object in the world at the position (Harmony target; the result is the new object).</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public GameObject Method_Public_GameObject_GameObject_Vector3_Quaternion_0(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab == null) return null;
        var spawned = Instantiate(prefab, position, rotation);
        spawned.SetActive(true);
        return spawned;
    }
}

/// <summary>Receives the networked VRC events other players send and runs them.</summary>
public class VRC_EventDispatcherRFC : MonoBehaviour
{
    /// <summary>Stand-in only: the events run so far, as "Sender: Type", oldest first.</summary>
    public static readonly List<string> Executed = new List<string>();

    /// <summary>Runs an incoming event from sender (Harmony target).</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Method_Public_Void_Player_VrcEvent_0(VRC.Player sender, VRC_EventHandler.VrcEvent vrcEvent)
    {
        if (vrcEvent == null) return;
        Executed.Add(sender?.field_Private_APIUser_0?.displayName + ": " + vrcEvent.EventType);
        switch (vrcEvent.EventType)
        {
            case VRC_EventHandler.VrcEventType.SetGameObjectActive:
                vrcEvent.ParameterObject?.SetActive(!vrcEvent.ParameterObject.activeSelf);
                break;
            case VRC_EventHandler.VrcEventType.TeleportPlayer:
                var local = VRCPlayer.field_Internal_Static_VRCPlayer_0;
                if (local != null && vrcEvent.ParameterObject != null) local.transform.position = vrcEvent.ParameterObject.transform.position;
                break;
            case VRC_EventHandler.VrcEventType.DestroyObject:
                if (vrcEvent.ParameterObject != null) Destroy(vrcEvent.ParameterObject);
                break;
        }
        GameWorld.Log("Ran " + vrcEvent.EventType + " from " + sender?.field_Private_APIUser_0?.displayName);
    }
}

/// <summary>The Photon client; OnEvent receives every network event.</summary>
public class VRCNetworkingClient : MonoBehaviour
{
    /// <summary>Stand-in only: the events received so far, as "code from actor", oldest first.</summary>
    public static readonly List<string> Received = new List<string>();

    /// <summary>Handles one incoming Photon event (Harmony target).</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEvent(EventData eventData)
    {
        if (eventData == null) return;
        Received.Add(eventData.Code + " from " + eventData.Sender);
        GameWorld.Log("Received event " + eventData.Code + " from actor " + eventData.Sender);
    }
}
