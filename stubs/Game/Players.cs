// Stand-in for VRChat's player classes (VRC.Player, VRC.PlayerManager, VRCPlayer, VRCAvatarManager,
// PlayerNet, PhotonView) - the game is not available here. Every player is one GameObject that
// carries Player, VRCPlayer, VRCAvatarManager, PhotonView and PlayerNet (StandIn.Game.GameWorld
// builds it); the methods marked NoInlining are the moments the mod hooks with Harmony.
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using VRC.Core;
using VRC.SDKBase;
using StandIn.Game;

namespace VRC
{
    public class Player : MonoBehaviour
    {
        public VRCPlayer _vrcplayer;
        public APIUser field_Private_APIUser_0;
        public VRCPlayerApi field_Private_VRCPlayerApi_0;

        /// <summary>The player's web-API user.</summary>
        public APIUser Method_Internal_get_APIUser_0() => field_Private_APIUser_0;
    }

    /// <summary>Every player in the room, the local one included, in the order they joined.</summary>
    public class PlayerManager : MonoBehaviour
    {
        private static PlayerManager instance;

        public Il2CppSystem.Collections.Generic.List<Player> field_Private_List_1_Player_0 = new Il2CppSystem.Collections.Generic.List<Player>();

        public static PlayerManager Method_Public_Static_get_PlayerManager_0() => GameSingleton.Get(ref instance);

        /// <summary>The first player still in the list is the instance master.</summary>
        internal void UpdateMaster()
        {
            var players = field_Private_List_1_Player_0.ToArray().Where(p => p != null).ToList();
            for (var i = 0; i < players.Count; i++)
                if (players[i].field_Private_VRCPlayerApi_0 != null) players[i].field_Private_VRCPlayerApi_0.isMaster = i == 0;
        }
    }
}

/// <summary>The game-side player behaviour: avatar, network views, nameplate.</summary>
public class VRCPlayer : MonoBehaviour
{
    /// <summary>The local player.</summary>
    public static VRCPlayer field_Internal_Static_VRCPlayer_0;

    /// <summary>Nameplate colours of the trust ranks: visitor, new user, user, known user, trusted user, veteran.</summary>
    public static Color field_Internal_Static_Color_1 = new Color(0.8f, 0.8f, 0.8f);
    public static Color field_Internal_Static_Color_2 = new Color(0.09f, 0.47f, 1f);
    public static Color field_Internal_Static_Color_3 = new Color(0.17f, 0.81f, 0.36f);
    public static Color field_Internal_Static_Color_4 = new Color(1f, 0.48f, 0.26f);
    public static Color field_Internal_Static_Color_5 = new Color(0.51f, 0.26f, 0.9f);
    public static Color field_Internal_Static_Color_6 = new Color(1f, 0.82f, 0f);

    public VRC.Player field_Private_Player_0;
    public VRCAvatarManager field_Private_VRCAvatarManager_0;
    public PhotonView field_Private_PhotonView_0;
    public PlayerNet _playerNet;
    public VRCPlayerApi field_Private_VRCPlayerApi_0;

    public VRC.Player Method_Public_get_Player_0() => field_Private_Player_0 ?? GetComponent<VRC.Player>();
    public VRCAvatarManager Method_Public_get_VRCAvatarManager_0() => field_Private_VRCAvatarManager_0 ?? GetComponent<VRCAvatarManager>();
    public PhotonView Method_Public_get_PhotonView_0() => field_Private_PhotonView_0 ?? GetComponent<PhotonView>();
    public PlayerNet Method_Public_get_PlayerNet_0() => _playerNet;

    /// <summary>
    /// The nameplate colour for a user's trust rank, read from the user's system tags. The game asks
    /// for it whenever it dresses a nameplate (Harmony target).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Color Method_Public_Static_Color_APIUser_0(APIUser user)
    {
        if (user == null) return field_Internal_Static_Color_1;
        if (user.hasLegendTrustLevel) return field_Internal_Static_Color_6;
        if (user.hasVeteranTrustLevel) return field_Internal_Static_Color_5;
        if (user.hasTrustedTrustLevel) return field_Internal_Static_Color_4;
        if (user.hasKnownTrustLevel) return field_Internal_Static_Color_3;
        if (user.hasBasicTrustLevel) return field_Internal_Static_Color_2;
        return field_Internal_Static_Color_1;
    }

    /// <summary>Reloads every avatar in the room (on the next frame); the flag is only recorded.</summary>
    public void Method_Public_Void_Boolean_0(bool flag)
    {
        GameWorld.Log("Reloading all avatars (" + flag + ")");
        foreach (var player in GameWorld.Players) player._vrcplayer?.Method_Public_get_VRCAvatarManager_0()?.RequestReload();
    }

    /// <summary>Asks everyone to reload this player's avatar (on the next frame).</summary>
    public void ReloadAvatarNetworkedRPC(VRC.Player player)
    {
        GameWorld.Log("Reloading the avatar of " + player?.field_Private_APIUser_0?.displayName);
        player?._vrcplayer?.Method_Public_get_VRCAvatarManager_0()?.RequestReload();
    }

    /// <summary>
    /// The player now wears a new avatar (called right after the avatar object became live; Harmony
    /// target). Dresses the nameplate again and, for the local player, lets the Steam tracking apply
    /// the calibration it keeps for this avatar.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Method_Private_Void_ApiAvatar_GameObject_0(ApiAvatar apiAvatar, GameObject avatar)
    {
        RefreshNameplate();
        if (this == field_Internal_Static_VRCPlayer_0 && apiAvatar != null)
            GameWorld.Tracking?.Method_Public_Void_String_0(apiAvatar.id);
    }

    /// <summary>Writes the display name and the trust colour into the game's nameplate.</summary>
    internal void RefreshNameplate()
    {
        var user = Method_Public_get_Player_0()?.field_Private_APIUser_0;
        var contents = transform.Find(GameWorld.NameplatePath);
        if (contents == null || user == null) return;
        var name = contents.Find("Main/Text Container/Name")?.GetComponent<TMPro.TextMeshProUGUI>();
        if (name != null) name.text = user.displayName;
        var background = contents.Find("Main/Background")?.GetComponent<ImageThreeSlice>();
        if (background != null) background.color = Method_Public_Static_Color_APIUser_0(user);
    }
}

/// <summary>Loads and holds the avatar a player wears.</summary>
public class VRCAvatarManager : MonoBehaviour
{
    public ApiAvatar field_Private_ApiAvatar_0;
    /// <summary>The live avatar object (ForwardDirection/Avatar).</summary>
    public GameObject field_Private_GameObject_0;
    private bool reloadPending;

    public ApiAvatar Method_Public_get_ApiAvatar_0() => field_Private_ApiAvatar_0;

    /// <summary>
    /// An avatar finished instantiating on this player (Harmony target): it is kept as the current
    /// avatar and made live (it stays hidden while its wearer is blocked).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Method_Private_Void_GameObject_0(GameObject avatar)
    {
        field_Private_GameObject_0 = avatar;
        var userId = GetComponent<VRC.Player>()?.field_Private_APIUser_0?.id;
        var blocked = ModerationManager.Method_Public_Static_get_ModerationManager_0()?.IsModerated(userId, ApiPlayerModeration.ModerationType.Block) == true;
        avatar?.SetActive(!blocked);
    }

    internal void RequestReload() => reloadPending = true;

    /// <summary>Runs a reload asked for earlier; true when one ran.</summary>
    internal bool RunPendingReload()
    {
        if (!reloadPending) return false;
        reloadPending = false;
        if (field_Private_ApiAvatar_0 != null) Wear(field_Private_ApiAvatar_0);
        return true;
    }

    /// <summary>
    /// Replaces the worn avatar: the old object is destroyed, the new one is built (inactive) under
    /// ForwardDirection, then the game announces it (instantiated, then changed).
    /// </summary>
    internal void Wear(ApiAvatar apiAvatar)
    {
        var forward = transform.Find("ForwardDirection") ?? GameWorld.Child(transform, "ForwardDirection");
        var old = forward.Find("Avatar");
        if (old != null) Destroy(old.gameObject);
        field_Private_ApiAvatar_0 = apiAvatar;
        var avatar = AvatarBuilder.Build(GameWorld.SpecOf(apiAvatar), "Avatar");
        avatar.SetActive(false);
        avatar.transform.SetParent(forward, false);
        Method_Private_Void_GameObject_0(avatar);
        GetComponent<VRCPlayer>()?.Method_Private_Void_ApiAvatar_GameObject_0(apiAvatar, avatar);
    }
}

/// <summary>Per-player network statistics.</summary>
public class PlayerNet : MonoBehaviour
{
    /// <summary>Milliseconds the player's last frame took (frames per second = 1000 / this).</summary>
    public byte field_Private_Byte_0 = 11;
    /// <summary>Round-trip time in milliseconds.</summary>
    public short field_Private_Int16_0 = 40;

    public byte Method_Public_get_Byte_0() => field_Private_Byte_0;
}

/// <summary>The player's Photon view; its id is the player's actor number.</summary>
public class PhotonView : MonoBehaviour
{
    public int field_Private_Int32_0;
}

/// <summary>The local player's movement from keyboard or controllers: its speeds in metres per second.</summary>
public class LocomotionInputController : MonoBehaviour
{
    public float walkSpeed = 2f;
    public float runSpeed = 4f;
    public float strafeSpeed = 2f;
}
