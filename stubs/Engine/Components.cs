// Stand-in for UnityEngine's built-in components (Camera, Light, Animator, Terrain, renderers,
// colliders, Rigidbody, ParticleSystem, audio, Cloth, MeshFilter) and assets (Shader, Material,
// Texture, Texture2D, RenderTexture, Sprite, Font, Mesh), with the enums they use. The real engine
// is not available here; these hold their values, nothing is rendered or simulated.
using System;
using System.Collections.Generic;
using System.Linq;
using UnhollowerBaseLib;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3, Disc = 4 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public enum HumanBodyBones
    {
        Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
        LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
        LeftToes, RightToes, LeftEye, RightEye, Jaw,
        LeftThumbProximal, LeftThumbIntermediate, LeftThumbDistal, LeftIndexProximal, LeftIndexIntermediate, LeftIndexDistal,
        LeftMiddleProximal, LeftMiddleIntermediate, LeftMiddleDistal, LeftRingProximal, LeftRingIntermediate, LeftRingDistal,
        LeftLittleProximal, LeftLittleIntermediate, LeftLittleDistal,
        RightThumbProximal, RightThumbIntermediate, RightThumbDistal, RightIndexProximal, RightIndexIntermediate, RightIndexDistal,
        RightMiddleProximal, RightMiddleIntermediate, RightMiddleDistal, RightRingProximal, RightRingIntermediate, RightRingDistal,
        RightLittleProximal, RightLittleIntermediate, RightLittleDistal,
        UpperChest, LastBone
    }

    // ---- Assets ------------------------------------------------------------------------------

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();

        /// <summary>The shader with that name (one object per name).</summary>
        public static Shader Find(string name)
        {
            lock (loaded)
            {
                if (!loaded.TryGetValue(name ?? "", out var shader) || shader == null)
                    loaded[name ?? ""] = shader = new Shader { name = name };
                return shader;
            }
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();

        internal static readonly Material DefaultMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; name = source.name; CopyProperties(source); }

        private void CopyProperties(Material source)
        {
            lock (source.colors) colors = new Dictionary<string, Color>(source.colors);
        }

        internal override Object CloneObject()
        {
            var copy = (Material)base.CloneObject();
            copy.CopyProperties(this);
            return copy;
        }

        public Shader shader { get; set; }
        /// <summary>The "_Color" property (white until set).</summary>
        public Color color { get => HasProperty("_Color") ? GetColor("_Color") : Color.white; set => SetColor("_Color", value); }

        public bool HasProperty(string name) { lock (colors) return colors.ContainsKey(name); }
        public Color GetColor(string name) { lock (colors) return colors.TryGetValue(name, out var c) ? c : new Color(0f, 0f, 0f, 0f); }
        public void SetColor(string name, Color value) { lock (colors) colors[name] = value; }
    }

    public class Texture : Object
    {
        public Texture() { }
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public virtual Rendering.TextureDimension dimension { get; set; } = Rendering.TextureDimension.Tex2D;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public int depth { get; set; }
    }

    public class Sprite : Object
    {
        public Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
    }

    public class Font : Object { }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount => vertices.Length;
    }

    // ---- Components --------------------------------------------------------------------------

    public class Camera : Behaviour
    {
        public enum GateFitMode { None = 0, Vertical = 1, Horizontal = 2, Fill = 3, Overscan = 4 }

        public int cullingMask { get; set; } = -1;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float fieldOfView { get; set; } = 60f;
        public float aspect { get; set; } = 16f / 9f;
        public float depth { get; set; }
        public float focalLength { get; set; } = 50f;
        public float stereoConvergence { get; set; } = 10f;
        public float stereoSeparation { get; set; } = 0.022f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public Vector2 sensorSize { get; set; } = new Vector2(36f, 24f);
        public Vector2 lensShift { get; set; }
        public bool usePhysicalProperties { get; set; }
        public bool allowHDR { get; set; } = true;
        public bool allowMSAA { get; set; } = true;
        public bool allowDynamicResolution { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public bool layerCullSpherical { get; set; }
        public GateFitMode gateFit { get; set; } = GateFitMode.Horizontal;
        public RenderTexture targetTexture { get; set; }

        public void ResetAspect() => aspect = 16f / 9f;
        public void ResetProjectionMatrix() { }
        public void ResetStereoProjectionMatrices() { }
        public void ResetStereoViewMatrices() { }
        public void ResetWorldToCameraMatrix() { }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public LightType type { get; set; } = LightType.Point;
        public LightShadows shadows { get; set; }
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightRenderMode renderMode { get; set; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<HumanBodyBones, Transform> bones = new Dictionary<HumanBodyBones, Transform>();

        public float humanScale { get; set; } = 1f;

        /// <summary>Stand-in only: maps a humanoid bone to a transform (the real one comes from the avatar asset).</summary>
        public void SetBoneTransform(HumanBodyBones bone, Transform t) { lock (bones) bones[bone] = t; }

        /// <summary>The mapped bone; otherwise the first transform below the animator named like the bone ("Head").</summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            lock (bones)
                if (bones.TryGetValue(humanBoneId, out var t) && t != null) return t;
            var name = humanBoneId.ToString();
            return GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name);
        }

        public bool IsBoneTransform(Transform transform)
        {
            if (transform == null) return false;
            lock (bones)
                if (bones.ContainsValue(transform)) return true;
            return Enum.TryParse(transform.name, out HumanBodyBones bone) && bone != HumanBodyBones.LastBone && GetBoneTransform(bone) == transform;
        }
    }

    public class Terrain : Behaviour
    {
        /// <summary>Every live terrain that is enabled and active.</summary>
        public static Il2CppReferenceArray<Terrain> activeTerrains
            => LiveObjects(typeof(Terrain)).Cast<Terrain>().Where(t => t.isActiveAndEnabled).ToArray();

        public float detailObjectDistance { get; set; } = 80f;
        public float treeDistance { get; set; } = 5000f;
        public float treeBillboardDistance { get; set; } = 50f;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        /// <summary>The renderer's materials (the stand-in's renderers hold one).</summary>
        public Material[] sharedMaterials => material != null ? new[] { material } : new Material[0];
        public Bounds bounds { get; set; }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }
    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public Mesh mesh { get; set; }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>Obsolete alias: half the size.</summary>
        public Vector3 extents { get => size * 0.5f; set => size = value * 2f; }
    }

    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider { }
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;
        /// <summary>Most particles the system holds at once (Unity's default 1000).</summary>
        public int maxParticles { get; set; } = 1000;

        /// <summary>Stops this system and, with withChildren, every system below it.</summary>
        public void Stop(bool withChildren)
        {
            if (!withChildren) { isPlaying = false; return; }
            foreach (var system in GetComponentsInChildren<ParticleSystem>(true)) system.isPlaying = false;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool playOnAwake { get; set; } = true;
        private bool stopped;
        /// <summary>Playing from the start when playOnAwake, until Stop (there is no clip to finish).</summary>
        public bool isPlaying => playOnAwake && !stopped;
        public void Stop() => stopped = true;
    }

    public class AudioLowPassFilter : Behaviour { }

    public class Cloth : Component
    {
        public bool enabled { get; set; } = true;
        public float clothSolverFrequency { get; set; } = 120f;
    }
}

namespace UnityEngine.Rendering
{
    public enum TextureDimension { Unknown = -1, None = 0, Any = 1, Tex2D = 2, Tex3D = 3, Cube = 4, Tex2DArray = 5, CubeArray = 6 }
}

namespace UnityEngine.Animations
{
    /// <summary>Implemented by the constraint components (all Behaviours).</summary>
    public interface IConstraint { }

    public sealed class ParentConstraint : Behaviour, IConstraint { }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour { }
}
