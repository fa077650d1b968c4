// Stand-in for the VRChat SDK component types (VRC.SDKBase, VRCSDK2, VRC.SDK3, VRC.Udon), the
// third-party pieces the game ships (AVPro's MediaPlayer, Photon's EventData, FinalIK, DynamicBone)
// and the game's video-player components - none of them is available here. Most are plain
// components that the stand-in world carries, so the mod can find them by type.
using System;
using UnityEngine;

namespace VRC.SDKBase
{
    /// <summary>The SDK's view of a player.</summary>
    public class VRCPlayerApi : Il2CppSystem.Object
    {
        public string displayName { get; set; }
        public int playerId { get; set; }
        public bool isLocal { get; set; }
        /// <summary>True for the instance master (the player in the room longest).</summary>
        public bool isMaster { get; set; }
    }

    public class VRC_EventHandler : MonoBehaviour
    {
        public enum VrcEventType
        {
            MeshVisibility, AnimationFloat, AnimationBool, AnimationTrigger, AudioTrigger, PlayAnimation, SendMessage,
            SetParticlePlaying, TeleportPlayer, RunConsoleCommand, SetGameObjectActive, SetWebPanelURI, SetWebPanelVolume,
            SpawnObject, SendRPC, ActivateCustomTrigger, DestroyObject, SetLayer, SetMaterial, AddHealth, AddDamage,
            SetComponentActive, AnimationInt, AnimationIntAdd, AnimationIntSubtract, AnimationIntMultiply,
            AnimationIntDivide, AddVelocity, SetVelocity, AddAngularVelocity, SetAngularVelocity, CallUdonMethod
        }

        /// <summary>One networked event with its parameters.</summary>
        public class VrcEvent : Il2CppSystem.Object
        {
            public string Name;
            public VrcEventType EventType;
            public string ParameterString;
            public GameObject ParameterObject;
            public byte[] ParameterBytes;
        }
    }

    public class VRC_MirrorReflection : MonoBehaviour
    {
        public enum AntialiasingSamples { X1 = 1, X2 = 2, X4 = 4, X8 = 8 }
        public enum Dimension { Auto = 0, X256 = 256, X512 = 512, X1024 = 1024, X2048 = 2048 }

        public static int MAX_AUTO_DESKTOP_RESOLUTION_WIDTH = 1920;
        public static int MAX_AUTO_DESKTOP_RESOLUTION_HEIGHT = 1080;
        public static int MAX_AUTO_VR_RESOLUTION_WIDTH = 2048;
        public static int MAX_AUTO_VR_RESOLUTION_HEIGHT = 2048;

        /// <summary>Layers the mirror reflects (-1 = all).</summary>
        public LayerMask m_ReflectLayers = -1;
        public AntialiasingSamples maximumAntialiasing = AntialiasingSamples.X4;
        public Dimension mirrorResolution = Dimension.Auto;
    }

    public class VRC_Pickup : MonoBehaviour
    {
        public bool pickupable = true;
        public float proximity = 2f;
        public bool allowManipulationWhenEquipped = true;
        /// <summary>The player holding it; null while nobody does.</summary>
        public VRCPlayerApi currentPlayer;
    }

    public class VRC_Interactable : MonoBehaviour { }
    public class VRC_Trigger : VRC_Interactable { }
    public class VRCStation : MonoBehaviour { }
    public class VRC_AvatarPedestal : MonoBehaviour
    {
        public string blueprintId;
    }
    public class VRC_WebPanel : MonoBehaviour { }
}

namespace VRC.SDKBase.Validation.Performance.Stats
{
    /// <summary>The stats the pedestal reports for an avatar it shows (the mod reads none).</summary>
    public class AvatarPerformanceStats : Il2CppSystem.Object { }
}

namespace VRCSDK2
{
    public class VRC_MirrorReflection : VRC.SDKBase.VRC_MirrorReflection { }
    public class VRC_Pickup : VRC.SDKBase.VRC_Pickup { }
    public class VRC_Station : VRC.SDKBase.VRCStation { }
    public class VRC_Trigger : VRC.SDKBase.VRC_Trigger { }
    public class VRC_Interactable : VRC.SDKBase.VRC_Interactable { }
    public class VRC_AvatarPedestal : VRC.SDKBase.VRC_AvatarPedestal { }
    public class VRC_SyncVideoPlayer : MonoBehaviour { }
    public class VRC_SyncVideoStream : MonoBehaviour { }
    public class VRC_VideoScreen : MonoBehaviour { }
}

namespace VRC.SDK3.Components
{
    public class VRCPickup : VRC.SDKBase.VRC_Pickup { }
    public class VRCStation : VRC.SDKBase.VRCStation { }
    public class VRCAvatarPedestal : VRC.SDKBase.VRC_AvatarPedestal { }
    public class VRCInteractable : VRC.SDKBase.VRC_Interactable { }
}

namespace VRC.SDK3.Video.Components.Base
{
    public abstract class BaseVRCVideoPlayer : MonoBehaviour
    {
        public string url;
    }
}

namespace VRC.SDK3.Video.Components
{
    public class VRCUnityVideoPlayer : Base.BaseVRCVideoPlayer { }
}

namespace VRC.SDK3.Video.Components.AVPro
{
    public class VRCAVProVideoPlayer : Base.BaseVRCVideoPlayer { }
    public class VRCAVProVideoScreen : MonoBehaviour { }
    public class VRCAVProVideoSpeaker : MonoBehaviour { }
}

namespace VRC.Udon
{
    public class UdonBehaviour : MonoBehaviour
    {
        public string programName;
    }
}

namespace VRC
{
    /// <summary>The game's YouTube resolver component.</summary>
    public class YoutubeDL : MonoBehaviour { }
}

// Namespaces the mod imports without naming a type from them; one type each keeps the import valid.
namespace VRC.UI { public static class UiNamespace { } }
namespace VRC.Management { public static class ManagementNamespace { } }
namespace VRC.DataModel { public static class DataModelNamespace { } }
namespace VRC.DataModel.Core { public static class DataModelCoreNamespace { } }
namespace VRC.Networking { public static class NetworkingNamespace { } }

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayer : MonoBehaviour { }
}

namespace ExitGames.Client.Photon
{
    /// <summary>A Photon event as received: code, sending actor number and payload.</summary>
    public class EventData : Il2CppSystem.Object
    {
        public byte Code;
        public int Sender;
        /// <summary>Photon's backing field of CustomData (Unhollower exposes both).</summary>
        public Il2CppSystem.Object customData;
        public Il2CppSystem.Object CustomData { get => customData; set => customData = value; }

        public override string ToString() => "Event " + Code + " from " + Sender;
    }

    /// <summary>A byte payload, the usual CustomData of VRChat's events.</summary>
    public class ByteArraySlice : Il2CppSystem.Object
    {
        public byte[] Buffer;
        public int Offset;
        public int Count;

        public ByteArraySlice(byte[] buffer) { Buffer = buffer ?? new byte[0]; Count = Buffer.Length; }
    }
}

namespace RootMotion.FinalIK
{
    /// <summary>A solver (not a component, so component searches never return one).</summary>
    public class IKSolver : Il2CppSystem.Object { }

    public class IKSolverHeuristic : IKSolver
    {
        public int maxIterations = 4;
    }

    public class IKSolverAim : IKSolverHeuristic { }

    /// <summary>The IK components, each holding its solver.</summary>
    public abstract class IK : MonoBehaviour
    {
        public abstract IKSolver GetIKSolver();
    }

    public class AimIK : IK
    {
        public IKSolverAim solver = new IKSolverAim();

        public override IKSolver GetIKSolver() => solver;
    }
}

/// <summary>Spring bones for hair and cloth-like parts.</summary>
public class DynamicBone : MonoBehaviour
{
    public Transform m_Root;
    /// <summary>Simulation updates per second.</summary>
    public float m_UpdateRate = 60f;
}

/// <summary>The game's own synced video player components (worlds made before the SDK ones).</summary>
public class SyncVideoPlayer : MonoBehaviour { }
public class SyncVideoStream : MonoBehaviour { }
public class VRC_YouTubeSync : MonoBehaviour { }
