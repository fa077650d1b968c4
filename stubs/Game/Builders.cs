// Stand-in for the content VRChat downloads (avatars and worlds) - none is available here. An
// AvatarSpec or WorldSpec says how much of each component a test avatar or world has, written as
// "Name:key=value,..." in the Host's commands; the builders turn a spec into a GameObject tree.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Animations;

namespace StandIn.Game
{
    /// <summary>"Name:key=value,flag,...": the name, then options (keys case-insensitive).</summary>
    internal static class SpecText
    {
        public static string Name(string token) => (token ?? "").Split(':')[0];

        public static Dictionary<string, string> Options(string token)
        {
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var colon = (token ?? "").IndexOf(':');
            if (colon >= 0)
                foreach (var part in token.Substring(colon + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var eq = part.IndexOf('=');
                    options[(eq < 0 ? part : part.Substring(0, eq)).Trim()] = eq < 0 ? "" : part.Substring(eq + 1).Trim();
                }
            return options;
        }

        /// <summary>Sets each public field of the spec named like an option (Polys=..) from the token.</summary>
        public static T Fill<T>(T spec, string token)
        {
            foreach (var option in Options(token))
            {
                var field = typeof(T).GetField(option.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                try { field?.SetValue(spec, Convert.ChangeType(option.Value, field.FieldType, CultureInfo.InvariantCulture)); }
                catch (FormatException) { }
            }
            return spec;
        }
    }

    /// <summary>
    /// What an avatar is made of: "Fox:height=1.8,polys=80000,meshes=3,materials=4,bones=20,particles=2,lights=1,audio=1,
    /// colliders=2,rigidbodies=1,constraints=1,animators=1,dynbones=3,cloth=1,clothverts=5000,aimik=1,shader=Hidden/Crash".
    /// </summary>
    public class AvatarSpec
    {
        public float Height = 1.6f;
        public int Polys = 7500, Meshes = 1, Materials = 2, Bones, Particles, Lights, Audio, Colliders, Rigidbodies, Constraints,
            Animators, DynBones, Cloth, ClothVerts = 2000, AimIK;
        public string Shader = "Standard";

        public static AvatarSpec Parse(string token) => SpecText.Fill(new AvatarSpec(), token);
    }

    /// <summary>What a world holds at load: "Club:mirrors=1,pickups=2,videos=1,stations=1,pedestals=1,udon=1,triggers=1,
    /// interactables=0,renderers=3,particles=1,terrains=0,sdk=2" (sdk=3 uses the SDK3 components).</summary>
    public class WorldSpec
    {
        public int Mirrors = 1, Pickups = 2, Videos = 1, Stations = 1, Pedestals = 1, Udon = 1, Triggers = 1, Interactables, Renderers = 3, Particles = 1, Terrains, Sdk = 2;

        public static WorldSpec Parse(string token) => SpecText.Fill(new WorldSpec(), token);
    }

    internal static class AvatarBuilder
    {
        private static readonly (string name, string parent, float x, float y)[] Skeleton =
        {
            ("Hips", null, 0f, 0.53f), ("Spine", "Hips", 0f, 0.1f), ("Chest", "Spine", 0f, 0.12f), ("Neck", "Chest", 0f, 0.13f), ("Head", "Neck", 0f, 0.05f),
            ("LeftUpperLeg", "Hips", -0.1f, -0.05f), ("LeftLowerLeg", "LeftUpperLeg", 0f, -0.23f), ("LeftFoot", "LeftLowerLeg", 0f, -0.22f),
            ("RightUpperLeg", "Hips", 0.1f, -0.05f), ("RightLowerLeg", "RightUpperLeg", 0f, -0.23f), ("RightFoot", "RightLowerLeg", 0f, -0.22f),
            ("LeftUpperArm", "Chest", -0.18f, 0.1f), ("LeftLowerArm", "LeftUpperArm", -0.17f, 0f), ("LeftHand", "LeftLowerArm", -0.16f, 0f),
            ("RightUpperArm", "Chest", 0.18f, 0.1f), ("RightLowerArm", "RightUpperArm", 0.17f, 0f), ("RightHand", "RightLowerArm", 0.16f, 0f),
        };

        public static Mesh MakeMesh(string name, int polygons)
        {
            polygons = Math.Max(1, polygons);
            return new Mesh { name = name, vertices = new Vector3[Math.Max(3, polygons * 3 / 5)], triangles = new int[polygons * 3] };
        }

        /// <summary>
        /// An avatar root (Animator with a humanoid skeleton under "Armature") and, as children, the
        /// body mesh and every part the spec asks for.
        /// </summary>
        public static GameObject Build(AvatarSpec spec, string name)
        {
            var h = spec.Height;
            var root = new GameObject(name);
            var animator = root.AddComponent<Animator>();
            animator.humanScale = h / 1.6f;
            var armature = GameWorld.Child(root.transform, "Armature");
            var bones = new Dictionary<string, Transform>();
            foreach (var (boneName, parent, x, y) in Skeleton)
            {
                var bone = new GameObject(boneName).transform;
                bone.SetParent(parent == null ? armature : bones[parent], false);
                bone.localPosition = new Vector3(x * h, y * h, 0f);
                bones[boneName] = bone;
                animator.SetBoneTransform((HumanBodyBones)Enum.Parse(typeof(HumanBodyBones), boneName), bone);
            }
            Transform Part(string partName, Transform parent = null)
            {
                var part = new GameObject(partName).transform;
                part.SetParent(parent ?? root.transform, false);
                return part;
            }
            for (var i = 0; i < spec.Bones; i++) Part("Bone_" + i, bones["Chest"]);

            var renderers = new List<Renderer>();
            var meshes = Math.Max(1, spec.Meshes);
            var body = Part("Body").gameObject.AddComponent<SkinnedMeshRenderer>();
            body.sharedMesh = MakeMesh("Body", spec.Polys - spec.Polys / meshes * (meshes - 1));
            renderers.Add(body);
            for (var i = 1; i < meshes; i++)
            {
                var prop = Part("Mesh_" + i).gameObject;
                prop.AddComponent<MeshFilter>().sharedMesh = MakeMesh("Mesh_" + i, spec.Polys / meshes);
                renderers.Add(prop.AddComponent<MeshRenderer>());
            }
            for (var i = 0; i < spec.Cloth; i++)
            {
                var cloth = Part("Cloth_" + i).gameObject;
                cloth.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { name = "Cloth_" + i, vertices = new Vector3[spec.ClothVerts] };
                cloth.AddComponent<Cloth>();
                renderers.Add(cloth.GetComponent<SkinnedMeshRenderer>());
            }
            for (var i = renderers.Count; i < spec.Materials; i++) renderers.Add(Part("Material_" + i).gameObject.AddComponent<MeshRenderer>());
            var shader = UnityEngine.Shader.Find(spec.Shader);
            var materials = Enumerable.Range(0, Math.Max(1, spec.Materials)).Select(i => new Material(shader) { name = "Material_" + i }).ToArray();
            for (var i = 0; i < renderers.Count; i++) renderers[i].material = materials[i % materials.Length];

            for (var i = 0; i < spec.Particles; i++)
            {
                var particles = Part("Particles_" + i).gameObject;
                particles.AddComponent<ParticleSystem>();
                particles.AddComponent<ParticleSystemRenderer>().material = materials[0];
            }
            for (var i = 0; i < spec.Lights; i++) Part("Light_" + i).gameObject.AddComponent<Light>();
            for (var i = 0; i < spec.Audio; i++) Part("Audio_" + i).gameObject.AddComponent<AudioSource>();
            for (var i = 0; i < spec.Colliders; i++) Part("Collider_" + i).gameObject.AddComponent<BoxCollider>();
            for (var i = 0; i < spec.Rigidbodies; i++) Part("Rigidbody_" + i).gameObject.AddComponent<Rigidbody>();
            for (var i = 0; i < spec.Constraints; i++) Part("Constraint_" + i).gameObject.AddComponent<ParentConstraint>();
            for (var i = 0; i < spec.Animators; i++) Part("Animator_" + i).gameObject.AddComponent<Animator>();
            for (var i = 0; i < spec.AimIK; i++) Part("AimIK_" + i).gameObject.AddComponent<RootMotion.FinalIK.AimIK>();
            for (var i = 0; i < spec.DynBones; i++)
            {
                var hair = Part("Hair_" + i, bones["Head"]);
                hair.gameObject.AddComponent<DynamicBone>().m_Root = hair;
            }
            return root;
        }
    }

    internal static class WorldBuilder
    {
        /// <summary>Builds the world's root object (in the active scene) with the objects the spec counts.</summary>
        public static GameObject Build(WorldSpec spec, string name)
        {
            var root = new GameObject(name);
            var index = 0;
            void Add(string kind, int count)
            {
                for (var i = 0; i < count; i++)
                {
                    var go = CreateObject(kind, spec.Sdk);
                    go.name = go.name + "_" + i;
                    go.transform.SetParent(root.transform, false);
                    go.transform.localPosition = new Vector3(index % 5 * 3f, 0f, 6f + index / 5 * 3f);
                    index++;
                }
            }
            Add("mirror", spec.Mirrors); Add("pickup", spec.Pickups); Add("video", spec.Videos); Add("station", spec.Stations);
            Add("pedestal", spec.Pedestals); Add("udon", spec.Udon); Add("trigger", spec.Triggers); Add("interactable", spec.Interactables);
            Add("renderer", spec.Renderers); Add("particles", spec.Particles); Add("terrain", spec.Terrains);
            return root;
        }

        private static GameObject Visible(string name, int polygons)
        {
            var go = new GameObject(name);
            go.AddComponent<MeshFilter>().sharedMesh = AvatarBuilder.MakeMesh(name, polygons);
            go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard")) { name = name };
            return go;
        }

        /// <summary>One world object of a kind: mirror, pickup, video, station, pedestal, udon, trigger, interactable, renderer, particles.</summary>
        public static GameObject CreateObject(string kind, int sdk)
        {
            var sdk3 = sdk == 3;
            GameObject go;
            switch ((kind ?? "").ToLowerInvariant())
            {
                case "mirror":
                    go = Visible("Mirror", 2);
                    go.AddComponent<VRCSDK2.VRC_MirrorReflection>();
                    return go;
                case "pickup":
                    go = Visible("Pickup", 12);
                    go.AddComponent<BoxCollider>();
                    go.AddComponent<Rigidbody>();
                    if (sdk3) go.AddComponent<VRC.SDK3.Components.VRCPickup>(); else go.AddComponent<VRCSDK2.VRC_Pickup>();
                    return go;
                case "video":
                    go = Visible("VideoPlayer", 2);
                    go.AddComponent<AudioSource>();
                    if (sdk3) go.AddComponent<VRC.SDK3.Video.Components.VRCUnityVideoPlayer>(); else go.AddComponent<VRCSDK2.VRC_SyncVideoPlayer>();
                    return go;
                case "station":
                    go = Visible("Chair", 40);
                    go.AddComponent<BoxCollider>();
                    if (sdk3) go.AddComponent<VRC.SDK3.Components.VRCStation>(); else go.AddComponent<VRCSDK2.VRC_Station>();
                    return go;
                case "pedestal":
                    go = Visible("AvatarPedestal", 60);
                    (sdk3 ? (VRC.SDKBase.VRC_AvatarPedestal)go.AddComponent<VRC.SDK3.Components.VRCAvatarPedestal>() : go.AddComponent<VRCSDK2.VRC_AvatarPedestal>())
                        .blueprintId = GameWorld.DefineAvatar("Pedestal Avatar").id;
                    return go;
                case "udon":
                    go = new GameObject("UdonBehaviour");
                    go.AddComponent<VRC.Udon.UdonBehaviour>().programName = "Program";
                    return go;
                case "trigger":
                    go = Visible("Button", 12);
                    go.AddComponent<BoxCollider>().isTrigger = true;
                    go.AddComponent<VRCSDK2.VRC_Trigger>();
                    return go;
                case "interactable":
                    go = Visible("Lever", 24);
                    if (sdk3) go.AddComponent<VRC.SDK3.Components.VRCInteractable>(); else go.AddComponent<VRCSDK2.VRC_Interactable>();
                    return go;
                case "terrain":
                    go = new GameObject("Terrain");
                    go.AddComponent<Terrain>();
                    return go;
                case "particles":
                    go = new GameObject("Particles");
                    go.AddComponent<ParticleSystem>();
                    go.AddComponent<ParticleSystemRenderer>().material = new Material(Shader.Find("Particles/Standard Unlit"));
                    return go;
                default:
                    return Visible("Prop", 500);
            }
        }
    }
}
