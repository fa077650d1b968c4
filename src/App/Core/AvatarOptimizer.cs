/*
 * Scans other players' avatars and strips or caps parts that go over fixed limits, and filters
 * content URLs against allowed prefixes. ProcessPlayerObjectCoroutine finds the Player behind a
 * GameObject. ProcessPlayerCoroutine fills an AvatarComponentCache through
 * CollectComponentsCoroutine, then starts one coroutine per limit, and all of them read that
 * shared cache. Each limit coroutine that acts destroys components one per frame, logs the
 * player's name and counts, and writes its own numbered nameplate label. A separate refresh loop
 * rescans the active scene every five seconds once Initialize and the first scan have moved
 * nextRefreshTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Localization;
using MelonLoader;
using RootMotion.FinalIK;
using UnhollowerBaseLib;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.SceneManagement;
using VRC;
using VRC.Core;

namespace App.Core
{
    /// <summary>
    /// Static holder for all settings and limits, so every coroutine reads the same values and
    /// changes apply to the next avatar processed.
    /// </summary>
    public class AvatarOptimizer
    {
        /// <summary>
        /// One entry per line of the blacklist file, read by IsBlacklistedShader. It stays empty
        /// until LoadBlacklist runs, and until then no shader matches.
        /// </summary>
        private static List<string> shaderBlacklist = new List<string>();
        /// <summary>
        /// Evaluated once when the class is first used. The large offset keeps RunRefreshLoop
        /// waiting until Initialize or a scan sets a nearer time.
        /// </summary>
        private static float nextRefreshTime = Time.time + 9999f;
        /// <summary>
        /// ProcessPlayerCoroutine picks one of these two flags by the result of
        /// PlayerUtils.IsLocalPlayer, then also skips players in FriendStore.
        /// </summary>
        public static bool limitOtherAvatars = true;
        public static bool limitOwnAvatar = false;
        public static bool hidePickups = true;
        public static bool hidePedestals = true;
        public static bool hideVideoPlayers = true;
        public static bool urlFilterEnabled = true;
        public static bool hideStations = false;
        public static bool hideUdonObjects = false;
        public static bool hideOwnTag = false;
        public static bool cleanupAudioEnabled = true;
        /// <summary>
        /// Every limit is compared with a strict greater-than. A count equal to the limit passes:
        /// 50 particle systems are kept, and 51 trigger removal.
        /// </summary>
        public static int maxParticles = 50000;
        public static int maxParticleSystems = 50;
        public static int maxPolygons = 500000;
        public static int maxMeshFilters = 75;
        public static int maxMaterials = 75;
        public static int maxAudioSources = 32;
        public static int maxAnimatorBones = 32;
        public static int maxCollisionBodies = 256;
        public static int maxLightBudget = 32;
        public static int maxPhysicsTransforms = 256;
        public static int maxClothCount = 100;
        public static int maxClothVertices = 500000;
        public static int maxClothSolverFrequency = 30;
        public static int maxConstraints = 25;
        public static int maxRigidbodies = 250;
        public static int maxTransforms = 500;
        public static int maxDynamicBoneRate = 30;
        public static int maxIkIterations = 32;
        public static int maxLightCount = 32;
        public static int maxColliders = 175;
        public static int maxAnimators = 250;

        private const string ShaderBlacklistPath = "Mods\\E_ShaderBlacklist.txt";

        /// <summary>
        /// Filled lazily by GetFallbackShader and reused by both shader-replacing coroutines.
        /// </summary>
        private static Shader fallbackShader;

        /// <summary>
        /// Loaded from remote config on the first IsWhitelistedUrl call, then kept for the rest of
        /// the process.
        /// </summary>
        private static Il2CppSystem.Collections.Generic.List<string> urlWhitelist;

        /// <summary>
        /// Looks the shader up by name once and caches it. If Shader.Find gives null, the null
        /// check makes the next call try again. Any exception gives null to the caller.
        /// </summary>
        public static Shader GetFallbackShader()
        {
            try {
                if (fallbackShader == null) {
                    fallbackShader = Shader.Find(Strings.FallbackShaderName());
                }
                return fallbackShader;
            } catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Pushes the next rescan 999 seconds out, resets pickup tracking, then starts the scene
        /// object manager's setup coroutine, which runs on later frames.
        /// </summary>
        public static void Initialize()
        {
            nextRefreshTime = Time.time + 999f;
            PickupProtection.ClearPickupState();
            MelonCoroutines.Start(SceneObjectManager.InitializeCoroutine());
        }

        /// <summary>
        /// Waits one frame at a time until nextRefreshTime passes, then starts a scan. The outer
        /// loop has no yield of its own, so it depends on the started scan moving nextRefreshTime
        /// forward before the inner wait is checked again.
        /// </summary>
        public static IEnumerator RunRefreshLoop()
        {
            while (true) {
                while (Time.time < nextRefreshTime) {
                    yield return null;
                }
                MelonCoroutines.Start(ScanScenesCoroutine());
            }
        }

        /// <summary>
        /// Reschedules itself first, so the next scan comes five seconds after this one starts. It
        /// then starts every category toggle and the pickup restore in parallel, without waiting
        /// for any of them, and puts the renderer switches' state on every renderer gathered so far.
        /// </summary>
        public static IEnumerator ScanScenesCoroutine()
        {
            nextRefreshTime = Time.time + 5f;
            var scene = SceneManager.GetActiveScene();
            MelonCoroutines.Start(SceneObjectManager.SetCategoryHiddenCoroutine(hidePickups, SceneObjectManager.ObjectCategory.Pickup, scene));
            MelonCoroutines.Start(SceneObjectManager.SetCategoryHiddenCoroutine(hidePedestals, SceneObjectManager.ObjectCategory.Pedestal, scene));
            MelonCoroutines.Start(SceneObjectManager.SetCategoryHiddenCoroutine(hideVideoPlayers, SceneObjectManager.ObjectCategory.Video, scene));
            MelonCoroutines.Start(SceneObjectManager.SetCategoryHiddenCoroutine(hideStations, SceneObjectManager.ObjectCategory.Station, scene));
            MelonCoroutines.Start(SceneObjectManager.SetCategoryHiddenCoroutine(hideUdonObjects, SceneObjectManager.ObjectCategory.Udon, scene));
            MelonCoroutines.Start(PickupProtection.RestorePickupsRoutine());
            MelonCoroutines.Start(NameplateManager.UpdateRendererVisibility());
            yield break;
        }

        /// <summary>
        /// Steps the registration enumerator by hand and yields one frame per step, so whatever the
        /// inner routine yields is replaced by a single-frame wait.
        /// </summary>
        public static IEnumerator ProcessObjectCoroutine(GameObject a)
        {
            IEnumerator iEnumerator = SceneObjectManager.RegisterObjectCoroutine(a);
            while (iEnumerator.MoveNext()) {
                yield return null;
            }
            yield break;
        }

        /// <summary>
        /// Per-avatar snapshot. Each collection task writes only its own fields, and the limit
        /// coroutines read it only after every task has finished.
        /// </summary>
        public class AvatarComponentCache {
            public List<Tuple<ParticleSystem, ParticleSystemRenderer>> particleSystems = new List<Tuple<ParticleSystem, ParticleSystemRenderer>>();
            public List<Renderer> renderers = new List<Renderer>();
            public List<Material> materials = new List<Material>();
            public List<MeshFilter> meshFilters = new List<MeshFilter>();
            /// <summary>
            /// Keyed by instance ID, so a material shared by several renderers is counted once. The
            /// materials list holds only the entries whose shader is blacklisted.
            /// </summary>
            public Dictionary<int, Material> materialById = new Dictionary<int, Material>();
            public List<AudioLowPassFilter> audioLowPassFilters = new List<AudioLowPassFilter>();
            public List<AudioSource> audioSources = new List<AudioSource>();
            public List<DynamicBone> dynamicBones = new List<DynamicBone>();
            public List<Cloth> clothComponents = new List<Cloth>();
            public List<IConstraint> constraints = new List<IConstraint>();
            public List<Rigidbody> rigidbodies = new List<Rigidbody>();
            public List<Transform> transforms = new List<Transform>();
            public List<IKSolverHeuristic> ikHeuristics = new List<IKSolverHeuristic>();
            public List<AimIK> aimIkComponents = new List<AimIK>();
            public List<Animator> animators = new List<Animator>();
            public List<Collider> colliders = new List<Collider>();
            public List<Light> lights = new List<Light>();
            /// <summary>
            /// Sum of vertex counts of the SkinnedMeshRenderer meshes that sit next to each Cloth.
            /// </summary>
            public int clothVertexCount;
            public int totalPolygons;
            /// <summary>
            /// Set only when totalPolygons exceeds maxPolygons.
            /// </summary>
            public bool avatarFlagged;
            public int boneCount;
            public int materialCount;
            public int meshCount;
            public int lightCount;
            /// <summary>
            /// Set from the four AvatarStats values compared against their limits in the last
            /// collection task.
            /// </summary>
            public bool physicsExceeded;
        }

        /// <summary>
        /// Returns true when filtering is off or the URL starts with any allowed prefix: the API
        /// URL, a remote whitelist entry, one of seven fixed prefixes, or one of two local-folder
        /// forms. Any other URL is logged and rejected. The &amp;&amp; chain stops at the first
        /// prefix that matches.
        /// </summary>
        public static bool IsUrlAllowed(string a)
        {
            if (urlFilterEnabled &&
                !a.StartsWith(API.API_URL) &&
                !IsWhitelistedUrl(a) &&
                !a.StartsWith(Strings.TrustedUrlPrefix1()) &&
                !a.StartsWith(Strings.TrustedUrlPrefix2()) &&
                !a.StartsWith(Strings.TrustedUrlPrefix3()) &&
                !a.StartsWith(Strings.TrustedUrlPrefix4()) &&
                !a.StartsWith(Strings.TrustedUrlPrefix5()) &&
                !a.StartsWith(Strings.TrustedUrlPrefix6()) &&
                !a.StartsWith(Strings.TrustedUrlPrefix7())
            ) {
                // The local root is the base directory passed through ListUtil.TrimAfterLast at
                // the directory separator. When the base directory is null, the null concatenates
                // as empty, so only the suffix is tested.
                string baseDirectory = PlayerUtils.GetBaseDirectory();
                string localRoot = baseDirectory == null ? null : ListUtil.TrimAfterLast(baseDirectory, Strings.DirectorySeparator());
                if (!a.StartsWith(localRoot + Strings.LocalFolderSuffix())) {
                    string fileDirectory = PlayerUtils.GetBaseDirectory();
                    // Second local form: the same root with directory separators swapped for URL
                    // separators, wrapped in the file scheme and suffix, to match URLs given as
                    // file links.
                    string fileRoot = fileDirectory == null ? null : ListUtil.TrimAfterLast(fileDirectory, Strings.DirectorySeparator()).Replace(Strings.DirectorySeparator(), Strings.UrlSeparator());
                    if (!a.StartsWith(Strings.FileUrlScheme() + fileRoot + Strings.FileUrlSuffix())) {
                        MelonLogger.Msg(ConsoleColor.Cyan, Strings.BlockedUrlMessage() + a);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Prefix match against the remote list. Empty entries are skipped because StartsWith with
        /// an empty prefix is true for every URL and would let everything through.
        /// </summary>
        private static bool IsWhitelistedUrl(string a)
        {
            if (urlWhitelist == null) {
                urlWhitelist = ConfigManager.RemoteConfig.GetList(Strings.UrlWhitelistConfigKey());
            }
            var enumerator = urlWhitelist.GetEnumerator();
            while (enumerator.MoveNext()) {
                string prefix = enumerator.Current;
                if (!string.IsNullOrEmpty(prefix) && a.StartsWith(prefix)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates the blacklist file with default contents when it is missing, then replaces the
        /// in-memory list with every line of the file, blank lines included.
        /// </summary>
        public static void LoadBlacklist()
        {
            if (!File.Exists(Strings.ShaderBlacklistFile())) {
                File.AppendAllText(Strings.ShaderBlacklistFile(), Strings.ShaderBlacklistDefault());
            }
            shaderBlacklist = File.ReadAllLines(Strings.ShaderBlacklistFile()).ToList();
        }

        /// <summary>
        /// Decides from AvatarStats counts rather than from the cached list. If any one of the
        /// three counts is over its limit, every system and renderer in the list is removed, one
        /// pair per frame.
        /// </summary>
        public static IEnumerator ClearParticlesCoroutine(Player a, List<Tuple<ParticleSystem, ParticleSystemRenderer>> b)
        {
            int c = AvatarStats.GetParticleCount(a);
            int d = AvatarStats.GetMeshParticleCount(a);
            int e = AvatarStats.GetParticleSystemCount(a);
            if (c > maxParticles || d > maxParticles || e > maxParticleSystems) {
                // Iterates a copy of the list, so the cache list itself is not walked while frames
                // pass between steps.
                foreach (Tuple<ParticleSystem, ParticleSystemRenderer> f in b.ToList()) {
                    if (f.Item1 != null) {
                        // Stopping with children and disabling the renderer halts emission and
                        // drawing at once, because Object.Destroy only takes effect at the end of
                        // the frame.
                        f.Item1.Stop(true);
                        UnityEngine.Object.Destroy(f.Item1);
                    }
                    if (f.Item2 != null) {
                        f.Item2.enabled = false;
                        UnityEngine.Object.Destroy(f.Item2);
                    }
                    yield return null;
                }
                MelonLogger.Msg(ConsoleColor.Cyan, Strings.ParticleLimitPrefix() + PlayerUtils.GetDisplayName(a) + Strings.NameSuffix() + String.Format(Strings.ParticleCountFormat(), Environment.NewLine, c) + String.Format(Strings.MeshParticleCountFormat(), Environment.NewLine, d) + String.Format(Strings.ParticleSystemCountFormat(), Environment.NewLine, e));
                // Slot 0 of the player's nameplate labels belongs to particles. Every coroutine
                // below writes its own fixed slot, so labels never overwrite each other.
                SetNameLabel(a, 0, Strings.ParticleLabel());
            }
            yield break;
        }

        /// <summary>
        /// Acts only on the flag set during collection. It hides the name tag and reports the
        /// polygon count, and removes nothing from the avatar.
        /// </summary>
        public static IEnumerator ApplyAvatarBlockCoroutine(Player a, AvatarComponentCache b)
        {
            if (b.avatarFlagged) {
                PlayerUtils.HideNameTag(a, true);
                MelonLogger.Msg(ConsoleColor.Cyan, Strings.PolygonLimitPrefix() + PlayerUtils.GetDisplayName(a) + Strings.NameSuffix() + String.Format(Strings.PolygonCountFormat(), Environment.NewLine, b.totalPolygons));
                SetNameLabel(a, 1, Strings.PolygonLabel());
            }
            yield break;
        }

        /// <summary>
        /// Receives only materials whose shader matched the blacklist. Each non-null one is
        /// switched to the fallback shader, one per frame.
        /// </summary>
        public static IEnumerator ResetShadersCoroutine(Player a, List<Material> b)
        {
            List<string> c = new List<string>();
            for (int i = 0; i < b.Count; i++) {
                Material d = b[i];
                if (d != null) {
                    d.shader = GetFallbackShader();
                    // The name is read after the swap, so the collected list holds the shader now
                    // assigned, each name once.
                    if (!c.Contains(d.shader.name)) {
                        c.Add(d.shader.name);
                    }
                    yield return null;
                }
            }

            // Labels and logs only when at least one non-null material was changed. An empty or
            // all-null list leaves no trace.
            if (c.Any<string>()) {
                SetNameLabel(a, 2, Strings.ShaderLabel());
                MelonLogger.Msg(ConsoleColor.Cyan, Strings.ShaderLimitPrefix() + PlayerUtils.GetDisplayName(a) + Strings.NameSuffix() + Environment.NewLine + string.Join(Environment.NewLine, c.Select(x => Strings.ShaderNamePrefix() + x + Strings.NameSuffix())));
            }
            yield break;
        }

        /// <summary>
        /// All-or-nothing: with 76 filters against a limit of 75, all 76 are destroyed, one per
        /// frame, and with 75 none are.
        /// </summary>
        public static IEnumerator ClearMeshesCoroutine(Player a, List<MeshFilter> b)
        {
            if (b.Count > maxMeshFilters) {
                IEnumerator<MeshFilter> enumerator = b.GetEnumerator();
                while (enumerator.MoveNext()) {
                    UnityEngine.Object.Destroy(enumerator.Current);
                    yield return null;
                }
                MelonLogger.Msg(ConsoleColor.Cyan, Strings.MeshLimitPrefix() + PlayerUtils.GetDisplayName(a) + Strings.NameSuffix() + String.Format(Strings.MeshCountFormat(), Environment.NewLine, b.Count));
                SetNameLabel(a, 3, Strings.MeshLabel());
            }
            yield break;
        }

        /// <summary>
        /// Counts distinct materials by instance ID. Over the limit, every material gets the
        /// fallback shader and has its alpha forced to 1 while red, green and blue are kept. This
        /// loop has no yield, so it all happens in one frame.
        /// </summary>
        public static IEnumerator ResetMaterialColorsCoroutine(Player a, Dictionary<int, Material> b)
        {
            if (b.Count > maxMaterials) {
                foreach (KeyValuePair<int, Material> keyValuePair in b) {
                    if (keyValuePair.Value != null) {
                        Material value = keyValuePair.Value;
                        value.shader = GetFallbackShader();
                        value.color = new Color(value.color.r, value.color.g, value.color.b, 1f);
                    }
                }

                MelonLogger.Msg(ConsoleColor.Cyan, Strings.MaterialLimitPrefix() + PlayerUtils.GetDisplayName(a) + Strings.NameSuffix() + String.Format(Strings.MaterialCountFormat(), Environment.NewLine, b.Count));
                SetNameLabel(a, 4, Strings.MaterialLabel());
            }
            yield break;
        }

        /// <summary>
        /// The threshold looks only at the number of audio sources. When it is crossed, low-pass
        /// filters are destroyed first and then every source, one component per frame.
        /// </summary>
        public static IEnumerator ClearAudioCoroutine(Player a, List<AudioSource> b, List<AudioLowPassFilter> c)
        {
            if (b.Count > maxAudioSources) {
                IEnumerator<AudioLowPassFilter> enumerator = c.GetEnumerator();
                while (enumerator.MoveNext()) {
                    UnityEngine.Object.Destroy(enumerator.Current);
                    yield return null;
                }

                enumerator = null;
                foreach (AudioSource audioSource in b) {
                    UnityEngine.Object.Destroy(audioSource);
                    yield return null;
                }

                MelonLogger.Msg(ConsoleColor.Cyan, Strings.AudioLimitPrefix() + PlayerUtils.GetDisplayName(a) + Strings.NameSuffix() + String.Format(Strings.AudioCountFormat(), Environment.NewLine, b.Count));
                SetNameLabel(a, 5, Strings.AudioLabel());
            }
            yield break;
        }

        /// <summary>
        /// Triggered by physicsExceeded rather than by the number of dynamic bones. It destroys all
        /// of them and logs the four stats that fed the flag.
        /// </summary>
        public static IEnumerator ClearDynamicBonesCoroutine(Player a, AvatarComponentCache b)
        {
            if (b.physicsExceeded) {
                IEnumerator<DynamicBone> enumerator = b.dynamicBones.GetEnumerator();
                while (enumerator.MoveNext()) {
                    UnityEngine.Object.Destroy(enumerator.Current);
                    yield return null;
                }

                enumerator = null;
                MelonLogger.Msg(ConsoleColor.Cyan, Strings.DynamicBoneLimitPrefix() + PlayerUtils.GetDisplayName(a) + Strings.NameSuffix() +
                    String.Format(Strings.BoneStatFormat(), Environment.NewLine, b.boneCount) +
                    String.Format(Strings.MaterialStatFormat(), Environment.NewLine, b.materialCount) +
                    String.Format(Strings.MeshStatFormat(), Environment.NewLine, b.meshCount) +
                    String.Format(Strings.LightStatFormat(), Environment.NewLine, b.lightCount));
                SetNameLabel(a, 6, Strings.DynamicBoneLabel());
            }
            yield break;
        }

        /// <summary>
        /// Either test is enough. Two cloths of 300000 vertices each sum to 600000, which is over
        /// 500000, so both are destroyed although the count of 2 is within limits.
        /// </summary>
        public static IEnumerator ClearClothCoroutine(Player a, List<Cloth> b, int c)
        {
            if (b.Count > maxClothCount || c > maxClothVertices) {
                foreach (Cloth cloth in b) {
                    UnityEngine.Object.Destroy(cloth);
                    yield return null;
                }
                MelonLogger.Msg(ConsoleColor.Cyan, Strings.ClothLimitPrefix() + PlayerUtils.GetDisplayName(a) + Strings.NameSuffix() +
                    String.Format(Strings.ClothCountFormat(), Environment.NewLine, b.Count) +
                    String.Format(Strings.ClothVertexFormat(), Environment.NewLine, c));
                SetNameLabel(a, 7, Strings.ClothLabel());
            }
            yield break;
        }

        /// <summary>
        /// Same all-or-nothing pattern for lights, with slot 8.
        /// </summary>
        public static IEnumerator ClearLightsCoroutine(Player a, List<Light> b)
        {
            if (b.Count > maxLightCount) {
                foreach (Light light in b) {
                    UnityEngine.Object.Destroy(light);
                    yield return null;
                }
                MelonLogger.Msg(ConsoleColor.Cyan, Strings.LightLimitPrefix() + PlayerUtils.GetDisplayName(a) + Strings.NameSuffix() + String.Format(Strings.LightCountFormat(), Environment.NewLine, b.Count));
                SetNameLabel(a, 8, Strings.LightLabel());
            }
            yield break;
        }

        /// <summary>
        /// Same pattern for colliders, with slot 9. The collider list includes inactive children.
        /// </summary>
        public static IEnumerator ClearCollidersCoroutine(Player a, List<Collider> b)
        {
            if (b.Count > maxColliders) {
                IEnumerator<Collider> enumerator = b.GetEnumerator();
                while (enumerator.MoveNext()) {
                    UnityEngine.Object.Destroy(enumerator.Current);
                    yield return null;
                }
                MelonLogger.Msg(ConsoleColor.Cyan, Strings.ColliderLimitPrefix() + PlayerUtils.GetDisplayName(a) + Strings.NameSuffix() + String.Format(Strings.ColliderCountFormat(), Environment.NewLine, b.Count));
                SetNameLabel(a, 9, Strings.ColliderLabel());
            }
            yield break;
        }

        /// <summary>
        /// Destroys nothing. An over-limit transform count only hides the name tag and writes slot
        /// 10. The list already excludes the animator's bone transforms.
        /// </summary>
        public static IEnumerator ClampTransformsCoroutine(Player a, List<Transform> b)
        {
            if (b.Count > maxTransforms) {
                PlayerUtils.HideNameTag(a, true);
                MelonLogger.Msg(ConsoleColor.Cyan, Strings.TransformLimitPrefix() + PlayerUtils.GetDisplayName(a) + Strings.NameSuffix() + String.Format(Strings.TransformCountFormat(), Environment.NewLine, b.Count));
                SetNameLabel(a, 10, Strings.TransformLabel());
            }
            yield break;
        }

        /// <summary>
        /// Same pattern for animators, with slot 11.
        /// </summary>
        public static IEnumerator ClearAnimatorsCoroutine(Player a, List<Animator> b)
        {
            if (b.Count > maxAnimators) {
                IEnumerator<Animator> enumerator = b.GetEnumerator();
                while (enumerator.MoveNext()) {
                    UnityEngine.Object.Destroy(enumerator.Current);
                    yield return null;
                }
                MelonLogger.Msg(ConsoleColor.Cyan, Strings.AnimatorLimitPrefix() + PlayerUtils.GetDisplayName(a) + Strings.NameSuffix() + String.Format(Strings.AnimatorCountFormat(), Environment.NewLine, b.Count));
                SetNameLabel(a, 11, Strings.AnimatorLabel());
            }
            yield break;
        }

        /// <summary>
        /// IConstraint is an interface, so each item is cast through the Il2Cpp object base to
        /// Behaviour before destruction. DestroyImmediate removes it right away instead of at the
        /// end of the frame.
        /// </summary>
        public static IEnumerator ClearConstraintsCoroutine(Player a, List<IConstraint> b)
        {
            if (b.Count > maxConstraints) {
                IEnumerator<IConstraint> enumerator = b.GetEnumerator();
                while (enumerator.MoveNext()) {
                    UnityEngine.Object.DestroyImmediate(((Il2CppObjectBase)enumerator.Current).Cast<Behaviour>(), true);
                    yield return null;
                }
                MelonLogger.Msg(ConsoleColor.Cyan, Strings.ConstraintLimitPrefix() + PlayerUtils.GetDisplayName(a) + Strings.NameSuffix() +
                    String.Format(Strings.ConstraintCountFormat(), Environment.NewLine, b.Count));
                SetNameLabel(a, 12, Strings.ConstraintLabel());
            }
            yield break;
        }

        /// <summary>
        /// Same pattern for rigidbodies, with slot 13.
        /// </summary>
        public static IEnumerator ClearRigidbodiesCoroutine(Player a, List<Rigidbody> b)
        {
            if (b.Count > maxRigidbodies) {
                IEnumerator<Rigidbody> enumerator = b.GetEnumerator();
                while (enumerator.MoveNext()) {
                    UnityEngine.Object.Destroy(enumerator.Current);
                    yield return null;
                }
                MelonLogger.Msg(ConsoleColor.Cyan, Strings.RigidbodyLimitPrefix() + PlayerUtils.GetDisplayName(a) + Strings.NameSuffix() + String.Format(Strings.RigidbodyCountFormat(), Environment.NewLine, b.Count));
                SetNameLabel(a, 13, Strings.RigidbodyLabel());
            }
            yield break;
        }

        /// <summary>
        /// Only lowers maxIterations down to the cap and never raises it. A null list is skipped,
        /// and everything runs in the first frame.
        /// </summary>
        public static IEnumerator ClampIkHeuristicsCoroutine(List<IKSolverHeuristic> a)
        {
            a?.ForEach(delegate (IKSolverHeuristic x) {
                if (x != null && x.maxIterations > maxIkIterations) {
                    x.maxIterations = maxIkIterations;
                }
            });
            yield break;
        }

        /// <summary>
        /// Same cap, applied to each AimIK's solver. Components without a solver are passed over.
        /// </summary>
        public static IEnumerator ClampAimIkCoroutine(List<AimIK> a)
        {
            a?.ForEach(delegate (AimIK x) {
                if (x ?.solver != null &&
                    x.solver.maxIterations > maxIkIterations) {
                    x.solver.maxIterations = maxIkIterations;
                }
            });
            yield break;
        }

        /// <summary>
        /// Caps each dynamic bone's update rate. Rates already at or below the limit are left
        /// alone.
        /// </summary>
        public static IEnumerator ClampDynamicBonesCoroutine(List<DynamicBone> a)
        {
            a?.ForEach(delegate (DynamicBone x) {
                if (x != null &&
                    x.m_UpdateRate > maxDynamicBoneRate) {
                    x.m_UpdateRate = maxDynamicBoneRate;
                }
            });
            yield break;
        }

        /// <summary>
        /// Caps the cloth solver frequency. A value of 31 becomes 30, and 30 stays.
        /// </summary>
        public static IEnumerator ClampClothCoroutine(List<Cloth> a)
        {
            a?.ForEach(delegate (Cloth x) {
                if (x != null &&
                    x.clothSolverFrequency > maxClothSolverFrequency) {
                    x.clothSolverFrequency = maxClothSolverFrequency;
                }
            });
            yield break;
        }

        /// <summary>
        /// Started for every processed player before the friend and block checks. It stops and
        /// removes each source that is enabled, sits on an active object and plays on awake, and
        /// logs one line per source removed.
        /// </summary>
        public static IEnumerator CleanupAudioSourcesCoroutine(Player a, IList<AudioSource> b)
        {
            if (cleanupAudioEnabled) {
                if (b != null) {
                    ListUtil.ForEach(b, delegate (AudioSource c) {
                        if (c.enabled && c.gameObject.activeSelf && c.playOnAwake) {
                            c.Stop();
                            UnityEngine.Object.Destroy(c);
                            MelonLogger.Msg(ConsoleColor.Cyan, Strings.AudioStoppedPrefix() + a.Method_Internal_get_APIUser_0().displayName + Strings.NameSuffix());
                        }
                    });
                }
            }
            yield break;
        }

        /// <summary>
        /// Order matters here. Labels are cleared first so that stale labels from a previous avatar
        /// go away. Collection runs to completion before anything reads the cache. The limit
        /// coroutines are then all started together and run side by side over the same cache.
        /// </summary>
        private static IEnumerator ProcessPlayerCoroutine(Player a)
        {
            ClearNameLabels(a);
            AvatarComponentCache cache = new AvatarComponentCache();
            IEnumerator enumerator = CollectComponentsCoroutine(a, cache);
            while (enumerator.MoveNext()) {
                yield return null;
            }

            MelonCoroutines.Start(CleanupAudioSourcesCoroutine(a, cache.audioSources));
            bool isLocal = PlayerUtils.IsLocalPlayer(a);
            // With the default settings, a player for whom IsLocalPlayer is false is processed
            // because limitOtherAvatars is true. A player for whom it is true is skipped
            // because limitOwnAvatar is false.
            if ((isLocal && limitOwnAvatar) || (!isLocal && limitOtherAvatars)) {
                // Friends are exempt even when the gate above passes.
                if (a != null && !FriendStore.IsFriend(a.Method_Internal_get_APIUser_0().id)) {
                    // Clamps are started before removals, but they all run in their first frame,
                    // while the removals then spread over many frames.
                    MelonCoroutines.Start(ClampIkHeuristicsCoroutine(cache.ikHeuristics));
                    MelonCoroutines.Start(ClampAimIkCoroutine(cache.aimIkComponents));
                    MelonCoroutines.Start(ClampDynamicBonesCoroutine(cache.dynamicBones));
                    MelonCoroutines.Start(ClampClothCoroutine(cache.clothComponents));
                    MelonCoroutines.Start(ClearParticlesCoroutine(a, cache.particleSystems));
                    MelonCoroutines.Start(ClearMeshesCoroutine(a, cache.meshFilters));
                    MelonCoroutines.Start(ResetMaterialColorsCoroutine(a, cache.materialById));
                    MelonCoroutines.Start(ClearAudioCoroutine(a, cache.audioSources, cache.audioLowPassFilters));
                    MelonCoroutines.Start(ResetShadersCoroutine(a, cache.materials));
                    MelonCoroutines.Start(ClearDynamicBonesCoroutine(a, cache));
                    MelonCoroutines.Start(ApplyAvatarBlockCoroutine(a, cache));
                    MelonCoroutines.Start(ClearClothCoroutine(a, cache.clothComponents, cache.clothVertexCount));
                    MelonCoroutines.Start(ClearConstraintsCoroutine(a, cache.constraints));
                    MelonCoroutines.Start(ClearRigidbodiesCoroutine(a, cache.rigidbodies));
                    MelonCoroutines.Start(ClampTransformsCoroutine(a, cache.transforms));
                    MelonCoroutines.Start(ClearAnimatorsCoroutine(a, cache.animators));
                    MelonCoroutines.Start(ClearCollidersCoroutine(a, cache.colliders));
                    MelonCoroutines.Start(ClearLightsCoroutine(a, cache.lights));
                }
            }

            yield break;
        }

        /// <summary>
        /// Goes from any object up to its root and finds the Player below it. When none is found,
        /// it ends without doing anything.
        /// </summary>
        public static IEnumerator ProcessPlayerObjectCoroutine(GameObject a)
        {
            Player c = a?.transform?.root?.GetComponentInChildren<Player>();
            if (c == null) {
                yield break;
            }
            bool isLocal = PlayerUtils.IsLocalPlayer(c);
            // With hideOwnTag set and the local-player check true, the name tag is only
            // hidden and the avatar is not processed at all.
            if (isLocal && hideOwnTag) {
                PlayerUtils.HideNameTag(c, true);
            } else {
                IEnumerator enumerator = ProcessPlayerCoroutine(c);
                while (enumerator.MoveNext()) {
                    yield return null;
                }
            }
            yield break;
        }

        /// <summary>
        /// Needs the name tag transform. If it is missing, the cache stays empty with every flag
        /// false, so none of the limit coroutines acts.
        /// </summary>
        private static IEnumerator CollectComponentsCoroutine(Player a, AvatarComponentCache b)
        {
            Transform transform = PlayerUtils.GetNameTagTransform(a);
            if (transform != null) {
                IEnumerable<Task> tasks = new List<Task>
                {
                    new Task(delegate {
                        // GetComponentsInChildren includes the object itself as well as inactive
                        // children, and GetComponents adds the object's own components again.
                        // Components on that object therefore appear in both results, and the same
                        // pattern repeats in the tasks below.
                        List<ParticleSystem> particleSystems = ((IEnumerable<ParticleSystem>)transform.GetComponentsInChildren<ParticleSystem>(true)).Concat(transform.GetComponents<ParticleSystem>()).ToList<ParticleSystem>();
                        if (particleSystems != null) {
                            for (int i = 0; i < particleSystems.Count; i++) {
                                ParticleSystem particleSystem = particleSystems[i];
                                if (particleSystem != null) {
                                    ParticleSystemRenderer component = particleSystem.GetComponent<ParticleSystemRenderer>();
                                    if (component != null) {
                                        // A particle system with no renderer is still added with a
                                        // null second item. ClearParticlesCoroutine checks each
                                        // item for null before using it.
                                        b.particleSystems.Add(new Tuple<ParticleSystem, ParticleSystemRenderer>(particleSystem, component));
                                    } else {
                                        b.particleSystems.Add(new Tuple<ParticleSystem, ParticleSystemRenderer>(particleSystem, null));
                                    }
                                }
                            }
                        }
                    }),
                    new Task(delegate {
                        b.renderers = ((IEnumerable<Renderer>)transform.GetComponentsInChildren<Renderer>(true)).Concat(transform.GetComponents<Renderer>()).ToList<Renderer>();
                    }),
                    new Task(delegate {
                        // Materials are not components: they are read from the renderers.
                        List<Material> materialList = ((IEnumerable<Renderer>)transform.GetComponentsInChildren<Renderer>(true)).Concat(transform.GetComponents<Renderer>()).SelectMany(x => x.sharedMaterials).Where(x => x != null).ToList<Material>();
                        foreach (Material material in materialList) {
                            int instanceID = material.GetInstanceID();
                            // Only the first sighting of each material is stored and tested
                            // against the shader blacklist.
                            if (!b.materialById.ContainsKey(instanceID)) {
                                b.materialById.Add(instanceID, material);
                                // Blank shader names are skipped before the blacklist lookup.
                                if (!string.IsNullOrWhiteSpace(material.shader.name) && IsBlacklistedShader(material.shader.name)) {
                                    b.materials.Add(material);
                                }
                            }
                        }
                    }),
                    new Task(delegate {
                        b.meshFilters = ((IEnumerable<MeshFilter>)transform.GetComponentsInChildren<MeshFilter>(true)).Concat(transform.GetComponents<MeshFilter>()).ToList<MeshFilter>();
                    }),
                    new Task(delegate {
                        b.audioLowPassFilters = ((IEnumerable<AudioLowPassFilter>)transform.GetComponentsInChildren<AudioLowPassFilter>(true)).Concat(transform.GetComponents<AudioLowPassFilter>()).ToList<AudioLowPassFilter>();
                    }),
                    new Task(delegate {
                        var childSources = transform.GetComponentsInChildren<AudioSource>(true);
                        // Child sources whose lowercase name contains the excluded string are left
                        // out. Sources on the object itself come from GetComponents and are added
                        // without that filter.
                        b.audioSources = childSources == null ? null : ((IEnumerable<AudioSource>)childSources).Where(delegate (AudioSource source) {
                            return !source.name.ToLower().Contains(Strings.ExcludedAudioName());
                        }).Concat(transform.GetComponents<AudioSource>()).ToList<AudioSource>();
                    }),
                    new Task(delegate {
                        b.dynamicBones = ((IEnumerable<DynamicBone>)transform.GetComponentsInChildren<DynamicBone>(true)).Concat(transform.GetComponents<DynamicBone>()).ToList<DynamicBone>();
                    }),
                    new Task(delegate {
                        b.clothComponents = ((IEnumerable<Cloth>)transform.GetComponentsInChildren<Cloth>(true)).Concat(transform.GetComponents<Cloth>()).ToList<Cloth>();
                        // Reset before summing, so the total covers only this collection.
                        b.clothVertexCount = 0;
                        b.clothComponents.ForEach(delegate (Cloth x) {
                            // A cloth with no SkinnedMeshRenderer on its own object, or with no
                            // shared mesh, adds nothing to the vertex total.
                            Mesh sharedMesh = x.gameObject.GetComponent<SkinnedMeshRenderer>()?.sharedMesh;
                            if (sharedMesh != null) {
                                b.clothVertexCount += sharedMesh.vertexCount;
                            }
                        });
                    }),
                    new Task(delegate {
                        b.constraints = ((IEnumerable<IConstraint>)transform.GetComponentsInChildren<IConstraint>(true)).Concat(transform.GetComponents<IConstraint>()).ToList<IConstraint>();
                    }),
                    new Task(delegate {
                        b.rigidbodies = ((IEnumerable<Rigidbody>)transform.GetComponentsInChildren<Rigidbody>(true)).Concat(transform.GetComponents<Rigidbody>()).ToList<Rigidbody>();
                    }),
                    new Task(delegate {
                        Animator animator = transform.GetComponent<Animator>();
                        // Drops transforms that the object's Animator reports as bones. With no
                        // Animator the comparison null != true holds, so every transform is kept.
                        b.transforms = ((IEnumerable<Transform>)transform.GetComponentsInChildren<Transform>(true)).Concat(transform.GetComponents<Transform>()).Where(delegate (Transform x) {
                            return animator?.IsBoneTransform(x) != true;
                        }).ToList<Transform>();
                    }),
                    new Task(delegate {
                        // Solvers are not components: they are read from the IK components.
                        b.ikHeuristics = ((IEnumerable<IK>)transform.GetComponentsInChildren<IK>(true)).Concat(transform.GetComponents<IK>()).Select(x => x.GetIKSolver()).OfType<IKSolverHeuristic>().ToList<IKSolverHeuristic>();
                    }),
                    new Task(delegate {
                        b.aimIkComponents = ((IEnumerable<AimIK>)transform.GetComponentsInChildren<AimIK>(true)).Concat(transform.GetComponents<AimIK>()).ToList<AimIK>();
                    }),
                    new Task(delegate {
                        b.animators = ((IEnumerable<Animator>)transform.GetComponentsInChildren<Animator>(true)).Concat(transform.GetComponents<Animator>()).ToList<Animator>();
                    }),
                    new Task(delegate {
                        b.colliders = ((IEnumerable<Collider>)transform.GetComponentsInChildren<Collider>(true)).Concat(transform.GetComponents<Collider>()).ToList<Collider>();
                    }),
                    new Task(delegate {
                        b.lights = ((IEnumerable<Light>)transform.GetComponentsInChildren<Light>(true)).Concat(transform.GetComponents<Light>()).ToList<Light>();
                    }),
                    new Task(delegate {
                        // Uses AvatarStats for the player instead of the cached lists. It sets
                        // avatarFlagged when the polygon count is over the limit and records the
                        // four stats.
                        int polygons = AvatarStats.GetPolygonCount(a);
                        b.totalPolygons = polygons;
                        if (polygons > maxPolygons) {
                            b.avatarFlagged = true;
                        }
                        b.boneCount = AvatarStats.GetBoneCount(a);
                        b.materialCount = AvatarStats.GetMaterialCount(a);
                        b.meshCount = AvatarStats.GetMeshCount(a);
                        b.lightCount = AvatarStats.GetLightCount(a);
                        // Each stat is tested against the limit named here. For example, a
                        // boneCount of 33 against maxAnimatorBones of 32 is enough to set
                        // physicsExceeded.
                        if (b.boneCount > maxAnimatorBones || b.materialCount > maxCollisionBodies || b.meshCount > maxLightBudget || b.lightCount > maxPhysicsTransforms) {
                            b.physicsExceeded = true;
                        }
                    })
                };
                // Steps the task runner and yields a frame per step, so collection can span
                // several frames. The cache is complete only after this loop ends.
                IEnumerator enumerator = TaskRunner.RunAll(tasks, null, -1);
                while (enumerator.MoveNext()) {
                    yield return null;
                }
            }
            yield break;
        }

        /// <summary>
        /// Blanks every label text for this player's nameplate entry. A player with no entry is
        /// left untouched.
        /// </summary>
        private static void ClearNameLabels(Player a)
        {
            if (NameplateManager.playerEntries.ContainsKey(a.Method_Internal_get_APIUser_0().id)) {
                foreach (var label in NameplateManager.playerEntries[a.Method_Internal_get_APIUser_0().id].StatLabels) {
                    label.text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Writes the given text, with a fixed prefix, into the given label slot of the player's
        /// nameplate entry. If the player has no entry, nothing happens.
        /// </summary>
        public static void SetNameLabel(Player player, int slot, string text)
        {
            if (NameplateManager.playerEntries.ContainsKey(player.Method_Internal_get_APIUser_0().id)) {
                NameplateManager.playerEntries[player.Method_Internal_get_APIUser_0().id].StatLabels[slot].text = Strings.NameLabelPrefix() + text;
            }
        }

        /// <summary>
        /// A match on any one of three tests counts: exact, lowercase, or invariant-culture
        /// lowercase. So "MyShader" matches the blacklist entry "myshader" on the second test.
        /// </summary>
        private static bool IsBlacklistedShader(string a)
        {
            return shaderBlacklist.Any(x => x == a || x.ToLower() == a.ToLower() || x.ToLowerInvariant() == a.ToLowerInvariant());
        }
    }
}
