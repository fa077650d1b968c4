/*
 * Snapshots the main camera's settings into DefaultStates when Begin runs, keeps an editable copy
 * in ActiveStates, and writes one of them back onto cameras after the local player spawns. Each
 * scene load starts a coroutine that records every active terrain's detail and tree distances,
 * which ApplyCameraState later multiplies by the state's TerrainScale. Setup registers
 * HandlePlayerSpawn as a PatchRegistry predicate; when the spawned object belongs to the local
 * user, it calls ScheduleCameraApply, which passes ApplyCameraStates to ColorUtil.RunAfter with
 * 0.1f. Begin needs the main camera to exist, and ApplyCameraStates does nothing until both
 * dictionaries hold the Default key.
 */
using App.Core;
using Localization;
using MelonLoader;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnhollowerBaseLib;
using UnityEngine;

namespace App.Ui
{
    public class CameraTweaks : ModuleBase
    {
        public override string ModuleName()
        {
            return Strings.fcw;
        }

        public override string ModuleId()
        {
            return Strings.fcx;
        }

        /// <summary>
        /// When true, every apply writes ActiveStates; when false, only a forced apply writes
        /// anything, and it writes DefaultStates.
        /// </summary>
        public static bool UseAltSettings = false;

        /// <summary>
        /// Filled once by Begin from the live main camera, so it holds the values the game started
        /// with.
        /// </summary>
        public static Dictionary<SharedEnums.DefaultOption, CameraState> DefaultStates = new Dictionary<SharedEnums.DefaultOption, CameraState>();

        /// <summary>
        /// Entries here may already exist before Begin runs; Begin keeps them and only fills
        /// missing or null ones.
        /// </summary>
        public static Dictionary<SharedEnums.DefaultOption, CameraState> ActiveStates = new Dictionary<SharedEnums.DefaultOption, CameraState>();

        /// <summary>
        /// Baseline terrain distances captured at scan time; scaling always multiplies these stored
        /// values, so repeated applies do not compound.
        /// </summary>
        private static List<TerrainState> terrainStates = new List<TerrainState>();

        private static Camera mainCamera = null;

        public static Camera GetMainCamera
        {
            get
            {
                // Unity's overloaded == also treats a destroyed camera as null, so the lookup
                // repeats after the camera is destroyed.
                if (mainCamera == null)
                {
                    mainCamera = VRCVrCamera.Method_Public_Static_VRCVrCamera_0()?.field_Public_Camera_0;
                }

                return mainCamera;
            }
        }

        /// <summary>
        /// Treats the main camera and the camera under CameraSwitcher.activeState?.CloneRoot the
        /// same way: ActiveStates if UseAltSettings, DefaultStates if only force is set, and
        /// nothing otherwise.
        /// </summary>
        private static void ApplyCameraStates(bool force)
        {
            // Without a Default entry in both dictionaries, the indexers below would throw, so the
            // method returns without touching any camera.
            if (!DefaultStates.ContainsKey(SharedEnums.DefaultOption.Default) || !ActiveStates.ContainsKey(SharedEnums.DefaultOption.Default))
            {
                return;
            }

            if (UseAltSettings)
            {
                ApplyCameraState(GetMainCamera, ActiveStates[SharedEnums.DefaultOption.Default]);
            }
            else if (force)
            {
                ApplyCameraState(GetMainCamera, DefaultStates[SharedEnums.DefaultOption.Default]);
            }

            // Null-conditionals make this null when there is no active state, so only the main
            // camera is updated in that case.
            Camera camera = CameraSwitcher.activeState?.CloneRoot?.GetComponentInChildren<Camera>();
            if (camera != null)
            {
                if (UseAltSettings)
                {
                    ApplyCameraState(camera, ActiveStates[SharedEnums.DefaultOption.Default]);
                }
                else if (force)
                {
                    ApplyCameraState(camera, DefaultStates[SharedEnums.DefaultOption.Default]);
                }
            }
        }

        public override void OnSceneLoaded(int buildIndex, string sceneName)
        {
            MelonCoroutines.Start(ScanTerrainsRoutine());
        }

        /// <summary>
        /// Yields one frame per terrain; with no active terrains, the list is replaced by an empty
        /// one so later applies skip terrain scaling. Terrains that are gone are dropped, and a
        /// terrain already recorded keeps its first, unscaled distances.
        /// </summary>
        public static IEnumerator ScanTerrainsRoutine()
        {
            Il2CppReferenceArray<Terrain> terrains = Terrain.activeTerrains;
            if (terrains != null && terrains.Count > 0)
            {
                terrainStates.RemoveAll(state => state.Terrain == null);
                foreach (Terrain terrain in terrains)
                {
                    if (terrainStates.Any(state => state.Terrain == terrain)) continue;
                    // Entries are appended to the existing list, so the values recorded here
                    // become the base that TerrainScale multiplies.
                    terrainStates.Add(new TerrainState
                    {
                        Terrain = terrain,
                        DetailDistance = terrain.detailObjectDistance,
                        TreeDistance = terrain.treeDistance,
                        TreeBillboardDistance = terrain.treeBillboardDistance
                    });
                    yield return null;
                }
            }
            else
            {
                terrainStates = new List<TerrainState>();
            }

            yield break;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so Begin may run only once, and GetMainCamera
        /// must be non-null at that point.
        /// </summary>
        public override void Begin()
        {
            // OverrideAspect is false so applying the default calls ResetAspect, and TerrainScale
            // 1 restores the scanned terrain distances unchanged.
            DefaultStates.Add(SharedEnums.DefaultOption.Default, new CameraState
            {
                FarClip = GetMainCamera.farClipPlane,
                NearClip = GetMainCamera.nearClipPlane,
                FieldOfView = GetMainCamera.fieldOfView,
                Aspect = GetMainCamera.aspect,
                Depth = GetMainCamera.depth,
                FocalLength = GetMainCamera.focalLength,
                StereoConvergence = GetMainCamera.stereoConvergence,
                StereoSeparation = GetMainCamera.stereoSeparation,
                SensorSize = GetMainCamera.sensorSize,
                LensShift = GetMainCamera.lensShift,
                UsePhysicalProperties = GetMainCamera.usePhysicalProperties,
                AllowHDR = GetMainCamera.allowHDR,
                AllowMSAA = GetMainCamera.allowMSAA,
                AllowDynamicResolution = GetMainCamera.allowDynamicResolution,
                UseOcclusionCulling = GetMainCamera.useOcclusionCulling,
                LayerCullSpherical = GetMainCamera.layerCullSpherical,
                GateFit = GetMainCamera.gateFit,
                OverrideAspect = false,
                TerrainScale = new float?(1f)
            });
            // Ensures every default key has a non-null active state, giving ApplyCameraStates
            // something to write even when no saved state was loaded.
            using (Dictionary<SharedEnums.DefaultOption, CameraState>.Enumerator enumerator = DefaultStates.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<SharedEnums.DefaultOption, CameraState> keyValuePair = enumerator.Current;
                    if (!ActiveStates.ContainsKey(keyValuePair.Key))
                    {
                        ActiveStates.Add(keyValuePair.Key, ColorUtil.DeepCopy<CameraState>(keyValuePair.Value));
                    }
                    else if (ActiveStates[keyValuePair.Key] == null)
                    {
                        ActiveStates[keyValuePair.Key] = ColorUtil.DeepCopy<CameraState>(keyValuePair.Value);
                    }

                    // ApplyCameraState reads TerrainScale.Value, which would throw on a state
                    // without a scale, so a missing scale is set to 1.
                    if (!ActiveStates[keyValuePair.Key].TerrainScale.HasValue)
                    {
                        ActiveStates[keyValuePair.Key].TerrainScale = new float?(1f);
                    }
                }
            }
        }

        public override void Setup()
        {
            // The predicate runs with spawned GameObjects; HandlePlayerSpawn always returns true
            // whatever it finds.
            PatchRegistry.Predicates.Add(new PatchRegistry.GameObjectPredicate(HandlePlayerSpawn));
        }

        /// <summary>
        /// Walks from the object's root to a child Player; objects without one, or without a user
        /// id, are ignored.
        /// </summary>
        private static bool HandlePlayerSpawn(GameObject gameObject)
        {
            try
            {
                VRC.Player player = gameObject?.transform?.root?.GetComponentInChildren<VRC.Player>();
                string userId;
                if ((object)player == null)
                {
                    userId = null;
                }
                else
                {
                    userId = PlayerUtils.GetUserId(player);
                }

                if (player == null || userId == null)
                {
                    return true;
                }

                // Only the local user's spawn triggers an apply, and it is unforced, so cameras
                // change only while UseAltSettings is on. The movement speeds go onto the local
                // player too, since the game makes it anew in each world.
                if (userId == PlayerUtils.GetLocalUserId())
                {
                    ScheduleCameraApply(false);
                    MovementTuner.ApplyMovementSpeeds();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed; they are logged only once SettingsManager.IsMigrated
                // is true.
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }
            }

            return true;
        }

        /// <summary>
        /// force is captured by the delegate, so the value at scheduling time is the one
        /// ApplyCameraStates sees.
        /// </summary>
        public static void ScheduleCameraApply(bool force = false)
        {
            ColorUtil.RunAfter(delegate
            {
                ApplyCameraStates(force);
            }, 0.1f);
        }

        /// <summary>
        /// Discards every customised active state for keys in DefaultStates and rebuilds it from
        /// the default through ColorUtil.DeepCopy; keys found only in ActiveStates are left as they
        /// are.
        /// </summary>
        public static void RefreshCameraStates()
        {
            if (DefaultStates == null || ActiveStates == null)
            {
                return;
            }

            foreach (KeyValuePair<SharedEnums.DefaultOption, CameraState> keyValuePair in DefaultStates)
            {
                if (ActiveStates.ContainsKey(keyValuePair.Key))
                {
                    ActiveStates.Remove(keyValuePair.Key);
                }

                ActiveStates.Add(keyValuePair.Key, ColorUtil.DeepCopy<CameraState>(keyValuePair.Value));
            }
        }

        /// <summary>
        /// Copies every stored property onto the camera, then rescales all recorded terrains with
        /// this state's TerrainScale; a null camera or state changes nothing.
        /// </summary>
        private static void ApplyCameraState(Camera camera, CameraState state)
        {
            if (camera == null || state == null)
            {
                return;
            }

            camera.farClipPlane = state.FarClip;
            camera.nearClipPlane = state.NearClip;
            camera.fieldOfView = state.FieldOfView;
            // Without OverrideAspect, ResetAspect lets Unity derive the aspect from the screen
            // instead of using the stored value.
            if (state.OverrideAspect)
            {
                camera.aspect = state.Aspect;
            }
            else
            {
                camera.ResetAspect();
            }

            camera.depth = state.Depth;
            camera.focalLength = state.FocalLength;
            camera.stereoConvergence = state.StereoConvergence;
            camera.stereoSeparation = state.StereoSeparation;
            camera.sensorSize = state.SensorSize;
            camera.lensShift = state.LensShift;
            camera.usePhysicalProperties = state.UsePhysicalProperties;
            camera.allowHDR = state.AllowHDR;
            camera.allowMSAA = state.AllowMSAA;
            camera.allowDynamicResolution = state.AllowDynamicResolution;
            camera.useOcclusionCulling = state.UseOcclusionCulling;
            camera.layerCullSpherical = state.LayerCullSpherical;
            camera.gateFit = state.GateFit;
            // Terrain scaling is global: applying a state to either camera rewrites the same
            // terrains.
            if (terrainStates != null && terrainStates.Any())
            {
                terrainStates.ForEach(delegate(TerrainState terrainState)
                {
                    // Entries whose terrain is gone or whose recorded detail distance is 0 are
                    // skipped, leaving all three distances on that terrain as they are.
                    if (terrainState == null || terrainState.Terrain == null || terrainState.DetailDistance == 0f)
                    {
                        return;
                    }

                    // For example, with a recorded detail distance of 80 and TerrainScale 1.5,
                    // detailObjectDistance becomes 120; at scale 1 it returns to 80.
                    terrainState.Terrain.detailObjectDistance = terrainState.DetailDistance * state.TerrainScale.Value;
                    terrainState.Terrain.treeDistance = terrainState.TreeDistance * state.TerrainScale.Value;
                    terrainState.Terrain.treeBillboardDistance = terrainState.TreeBillboardDistance * state.TerrainScale.Value;
                });
            }
        }

        /// <summary>
        /// One terrain and the three distances read from it when the scene was scanned.
        /// </summary>
        public class TerrainState
        {
            public float DetailDistance;

            public float TreeDistance;

            public float TreeBillboardDistance;

            public Terrain Terrain;
        }

        /// <summary>
        /// Values copied to or from a Camera by Begin and ApplyCameraState; OverrideAspect decides
        /// whether Aspect is used at all.
        /// </summary>
        public class CameraState
        {
            public float FarClip;

            public float NearClip;

            public float FieldOfView;

            public float Aspect;

            public float Depth;

            public float FocalLength;

            public float StereoConvergence;

            public float StereoSeparation;

            public Vector2 SensorSize;

            public Vector2 LensShift;

            public bool OverrideAspect;

            public bool UsePhysicalProperties;

            public bool AllowHDR;

            public bool AllowMSAA;

            public bool AllowDynamicResolution;

            public bool UseOcclusionCulling;

            public bool LayerCullSpherical;

            public Camera.GateFitMode GateFit;

            /// <summary>
            /// Nullable so Begin can detect states that lack a scale; ApplyCameraState requires it
            /// to hold a value.
            /// </summary>
            public float? TerrainScale;
        }
    }
}
