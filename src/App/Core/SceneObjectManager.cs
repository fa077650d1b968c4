/*
 * Builds and maintains per-category lists of scene GameObjects that carry known pickup, video,
 * seat, pedestal, trigger, interactable or Udon components, so a whole category can be hidden in
 * one scene and restored later. InitializeCoroutine rebuilds all shared static dictionaries, scans
 * for every listed component type in parallel tasks, merges the results into the master list one
 * object per frame, then starts ParseObjects to gather renderers per RendererGroup.
 * RegisterObjectCoroutine adds single objects later without a rescan. SetCategoryHiddenCoroutine
 * hides tracked objects and records them in the active list, and later re-enables exactly those
 * recorded objects. Initialization must run first, because the other members index the
 * dictionaries it fills.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Localization;
using MelonLoader;
using UnhollowerRuntimeLib;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace App.Core
{
    internal partial class SceneObjectManager
    {
        public enum ObjectCategory
        {
            Pickup,
            Video,
            Station,
            Pedestal,
            Trigger,
            Interactable,
            Udon
        }
        /// <summary>
        /// Maps each category to every component type whose presence puts a GameObject in that
        /// category. Both scanning and RegisterObjectCoroutine walk this table, so adding a type
        /// here makes it tracked in both places.
        /// </summary>
        private static readonly Dictionary<ObjectCategory, List<Type>> FPSToggleAssociatedTypes = new Dictionary<ObjectCategory, List<Type>>
        {
            {
                ObjectCategory.Pickup,
                new List<Type>
                {
                    typeof(VRC.SDKBase.VRC_Pickup),
                    typeof(VRCSDK2.VRC_Pickup),
                    typeof(VRC.SDK3.Components.VRCPickup)
                }
            },
            {
                ObjectCategory.Video,
                new List<Type>
                {
                    typeof(UnityEngine.Video.VideoPlayer),
                    typeof(VRCSDK2.VRC_SyncVideoPlayer),
                    typeof(SyncVideoPlayer),
                    typeof(RenderHeads.Media.AVProVideo.MediaPlayer),
                    typeof(VRCSDK2.VRC_SyncVideoStream),
                    typeof(SyncVideoStream),
                    typeof(VRCSDK2.VRC_VideoScreen),
                    typeof(VRC_YouTubeSync),
                    typeof(VRC.YoutubeDL),
                    typeof(VRC.SDK3.Video.Components.VRCUnityVideoPlayer),
                    typeof(VRC.SDK3.Video.Components.AVPro.VRCAVProVideoPlayer),
                    typeof(VRC.SDK3.Video.Components.AVPro.VRCAVProVideoScreen),
                    typeof(VRC.SDK3.Video.Components.AVPro.VRCAVProVideoSpeaker),
                    typeof(VRC.SDK3.Video.Components.Base.BaseVRCVideoPlayer),
                    typeof(VRC.SDKBase.VRC_WebPanel)
                }
            },
            {
                ObjectCategory.Pedestal,
                new List<Type>
                {
                    typeof(VRC.SDKBase.VRC_AvatarPedestal),
                    typeof(VRCSDK2.VRC_AvatarPedestal),
                    typeof(VRC.SDK3.Components.VRCAvatarPedestal)
                }
            },
            {
                ObjectCategory.Station,
                new List<Type>
                {
                    typeof(VRC.SDKBase.VRCStation),
                    typeof(VRCSDK2.VRC_Station),
                    typeof(VRC.SDK3.Components.VRCStation)
                }
            },
            {
                ObjectCategory.Trigger,
                new List<Type>
                {
                    typeof(VRC.SDKBase.VRC_Trigger),
                    typeof(VRCSDK2.VRC_Trigger)
                }
            },
            {
                ObjectCategory.Udon,
                new List<Type>
                {
                    typeof(VRC.Udon.UdonBehaviour)
                }
            },
            {
                ObjectCategory.Interactable,
                new List<Type>
                {
                    typeof(VRC.SDKBase.VRC_Interactable),
                    typeof(VRCSDK2.VRC_Interactable),
                    typeof(VRC.SDK3.Components.VRCInteractable)
                }
            }
        };
        /// <summary>
        /// Localized category names used only to fill the hide and restore notifications, one for
        /// every category.
        /// </summary>
        private static readonly Dictionary<ObjectCategory, string> Names = new Dictionary<ObjectCategory, string>
        {
            {
                ObjectCategory.Pickup, Strings.FpsOptimizerPickups()
            },
            {
                ObjectCategory.Video, Strings.FpsOptimizerVideo()
            },
            {
                ObjectCategory.Pedestal, Strings.FpsOptimizerPedestals()
            },
            {
                ObjectCategory.Station, Strings.FpsOptimizerStations()
            },
            {
                ObjectCategory.Udon, Strings.FpsOptimizerUdon()
            },
            {
                ObjectCategory.Trigger, Strings.FpsOptimizerTriggers()
            },
            {
                ObjectCategory.Interactable, Strings.FpsOptimizerInteractables()
            }
        };
        /// <summary>
        /// Video has no counterpart here, so video objects are tracked and toggled but no renderers
        /// are gathered for them.
        /// </summary>
        public enum RendererGroup
        {
            PickupGroup,
            StationGroup,
            PedestalGroup,
            TriggerGroup,
            InteractableGroup,
            UdonGroup
        }
        /// <summary>
        /// Decides which categories get renderer collection: ParseObjects and
        /// AppendCategoryRenderers both skip any category that is not a key here.
        /// </summary>
        private static readonly Dictionary<ObjectCategory, RendererGroup> FPS_Optimizer_Mesh_Indexer = new Dictionary<ObjectCategory, RendererGroup>
        {
            {
                ObjectCategory.Pickup,
                RendererGroup.PickupGroup
            },
            {
                ObjectCategory.Pedestal,
                RendererGroup.PedestalGroup
            },
            {
                ObjectCategory.Station,
                RendererGroup.StationGroup
            },
            {
                ObjectCategory.Trigger,
                RendererGroup.TriggerGroup
            },
            {
                ObjectCategory.Interactable,
                RendererGroup.InteractableGroup
            },
            {
                ObjectCategory.Udon,
                RendererGroup.UdonGroup
            }
        };

        /// <summary>
        /// Snapshot of one tracked GameObject, taken when it is registered. InstanceId is the
        /// identity used to find duplicates across all lists.
        /// </summary>
        private class ObjectState
        {
            public int InstanceId;
            public GameObject GameObject;
            public Transform Transform;
            /// <summary>
            /// Position and Rotation are captured once at creation and stay null when the object
            /// had no transform; later movement does not update them.
            /// </summary>
            public Vector3? Position;
            public Vector3? Rotation;
            public string Label;
        }

        /// <summary>
        /// Every tracked object per category, regardless of scene or active state, with no
        /// duplicate InstanceId within a category.
        /// </summary>
        private static Dictionary<ObjectCategory, List<ObjectState>> _FPS_OPTIMIZER_MASTER_LIST = new Dictionary<ObjectCategory, List<ObjectState>>();

        /// <summary>
        /// Objects this class itself deactivated per category; only these are re-enabled when the
        /// category is shown again.
        /// </summary>
        private static Dictionary<ObjectCategory, List<ObjectState>> _FPS_OPTIMIZER_ACTIVE_OBJECTS = new Dictionary<ObjectCategory, List<ObjectState>>();


        /// <summary>
        /// Per renderer group, renderers gathered for tracked objects, each paired with the
        /// ObjectState it came from and keyed by an int.
        /// </summary>
        private static Dictionary<RendererGroup, Dictionary<int, Tuple<ObjectState, Renderer>>> _FPS_OPTIMIZER_RENDERER_LIST = new Dictionary<RendererGroup, Dictionary<int, Tuple<ObjectState, Renderer>>>();

        private static List<int> _FPS_OPTIMIZER_IGNORE_INSTANCE_ID = new List<int>();

        /// <summary>
        /// Rebuilds all tracking state from scratch. Each dictionary is cleared and refilled with
        /// an empty entry for every enum value, so later lookups by category or group never miss a
        /// key.
        /// </summary>
        public static IEnumerator InitializeCoroutine()
        {
            _FPS_OPTIMIZER_MASTER_LIST.Clear();
            _FPS_OPTIMIZER_ACTIVE_OBJECTS.Clear();
            foreach (var b in Enum.GetValues(typeof(ObjectCategory)))
            {
                _FPS_OPTIMIZER_MASTER_LIST.Add((ObjectCategory)b, new List<ObjectState>());
                _FPS_OPTIMIZER_ACTIVE_OBJECTS.Add((ObjectCategory)b, new List<ObjectState>());
            }
            _FPS_OPTIMIZER_RENDERER_LIST.Clear();
            foreach (var b in Enum.GetValues(typeof(RendererGroup)))
            {
                _FPS_OPTIMIZER_RENDERER_LIST.Add((RendererGroup)b, new Dictionary<int, Tuple<ObjectState, Renderer>>());
            }

            // Results land in a ConcurrentBag per category because the scanning tasks below may
            // add to the same category concurrently.
            var _FPS_OPTIMIZER_TYPE_LIST = new Dictionary<ObjectCategory, ConcurrentBag<ObjectState>>();
            foreach (var FPS_OPTIMIZER_TYPE in FPSToggleAssociatedTypes)
            {
                _FPS_OPTIMIZER_TYPE_LIST.Add(FPS_OPTIMIZER_TYPE.Key, new ConcurrentBag<ObjectState>());
            }

            List<Task> threads = new List<Task>();
            foreach (var FPS_OPTIMIZER_TYPE in FPSToggleAssociatedTypes)
            {
                foreach (var FPS_OPTIMIZER_TYPE_Child in FPS_OPTIMIZER_TYPE.Value)
                {
                    // One task per component type, so a category with three types produces three
                    // tasks feeding the same bag.
                    threads.Add(new Task(() =>
                    {
                        // FindObjectsOfTypeAll also returns inactive objects; each result is cast
                        // to Component to reach its GameObject, and a null result chain becomes an
                        // empty array.
                        var x = Resources.FindObjectsOfTypeAll(Il2CppType.From(FPS_OPTIMIZER_TYPE_Child))?.Select(o => o.Cast<Component>().gameObject)?.ToArray() ?? new GameObject[0];
                        if (x == null)
                        {
                            return;
                        }
                        else if (x.Length == 0)
                        {
                            return;
                        }
                        foreach (GameObject item in x)
                        {
                            _FPS_OPTIMIZER_TYPE_LIST[FPS_OPTIMIZER_TYPE.Key].Add(CreateState(item));
                        }
                    }));
                }
            }

            // The tasks are handed to IEnumeratorManager.TileTask and its enumerator is stepped
            // once per frame; the bags are only read after it reports completion.
            var runner = IEnumeratorManager.TileTask(threads, null, -1);
            while (runner.MoveNext())
            {
                yield return null;
            }
            foreach (var item in _FPS_OPTIMIZER_TYPE_LIST)
            {
                foreach (var item_child in item.Value)
                {
                    // Merging one object per frame spreads the work across frames. Objects found
                    // through several component types arrive here more than once and are
                    // deduplicated by InstanceId.
                    AppendMasterList(item.Key, item_child);
                    yield return null;
                }
            }
            // Started only after the master list is complete, because ParseObjects takes a
            // snapshot of it when it begins.
            MelonCoroutines.Start(ParseObjects());
            MelonCoroutines.Start(AvatarOptimizer.ScanScenesCoroutine());
        }

        /// <summary>
        /// Registers one object after initialization. It checks every listed type, so an object
        /// matching two types of one category is appended twice; the master list drops the repeat.
        /// The body runs entirely on the first MoveNext.
        /// </summary>
        public static IEnumerator RegisterObjectCoroutine(GameObject target)
        {
            foreach (var FPS_OPTIMIZER_TYPE in FPSToggleAssociatedTypes)
            {
                foreach (var FPS_OPTIMIZER_TYPE_Child in FPS_OPTIMIZER_TYPE.Value)
                {
                    if (target.GetComponent(Il2CppType.From(FPS_OPTIMIZER_TYPE_Child)))
                    {
                        var copy = CreateState(target);
                        AppendMasterList(FPS_OPTIMIZER_TYPE.Key, copy);
                        AppendCategoryRenderers(FPS_OPTIMIZER_TYPE.Key, copy);
                    }
                }
            }
            yield break;
        }

        /// <summary>
        /// Label comes from ColorUtil.GetTransformPath, and both vectors pass through
        /// ColorUtil.Vector3Display before being stored.
        /// </summary>
        private static ObjectState CreateState(GameObject item)
        {
            return new ObjectState()
            {
                InstanceId = item.GetInstanceID(),
                GameObject = item,
                Transform = item.transform,
                Position = item.transform is null ? (Vector3?)null : ColorUtil.Vector3Display(item.transform.position),
                Rotation = item.transform is null ? (Vector3?)null : ColorUtil.Vector3Display(item.transform.rotation.eulerAngles),
                Label = ColorUtil.GetTransformPath(item.transform)
            };
        }

        /// <summary>
        /// Linear scan by InstanceId before adding, so duplicates are silently ignored. Any
        /// exception, such as a category key missing before initialization, is caught and only
        /// logged when SettingsManager.IsMigrated is true.
        /// </summary>
        private static void AppendMasterList(ObjectCategory type, ObjectState copy)
        {
            try
            {
                if (!_FPS_OPTIMIZER_MASTER_LIST[type].Any(x => x.InstanceId == copy.InstanceId))
                {
                    _FPS_OPTIMIZER_MASTER_LIST[type].Add(copy);
                }
            }
            catch (Exception e)
            {
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(e.Message + Environment.NewLine + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Null states and categories without a renderer group, such as Video, return without doing
        /// anything.
        /// </summary>
        private static void AppendCategoryRenderers(ObjectCategory type, ObjectState copy)
        {
            if (copy == null || !FPS_Optimizer_Mesh_Indexer.ContainsKey(type))
            {
                return;
            }
            AppendRendererList(FPS_Optimizer_Mesh_Indexer[type], copy);
        }

        /// <summary>
        /// Returns false when any bounds extent exceeds 4; otherwise true unless the renderer's
        /// Il2Cpp type name equals Strings.ParticleSystem(). Extents (5,1,1) give false, while
        /// (2,2,2) on a mesh renderer gives true.
        /// </summary>
        private static bool IsSmallNonParticleRenderer(Renderer renderer)
        {
            if (HasLargeExtent(renderer.bounds))
            {
                return false;
            }
            return renderer?.GetIl2CppType().Name != Strings.ParticleSystem();
        }

        /// <summary>
        /// Extents are half-sizes, so 4 on any axis means the bounds span more than 8 units along
        /// it.
        /// </summary>
        private static bool HasLargeExtent(Bounds bounds)
        {
            if (bounds.extents.x > 4 || bounds.extents.y > 4 || bounds.extents.z > 4)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// hide true hides the category in the given scene and hide false restores it; the false
        /// branch ignores the scene and re-enables everything recorded for the category. All work
        /// finishes on the first MoveNext.
        /// </summary>
        public static IEnumerator SetCategoryHiddenCoroutine(bool hide, ObjectCategory type, Scene scene)
        {
            try
            {
                if (!hide)
                {
                    // Only objects this class deactivated are re-enabled, so objects that were
                    // already inactive when hiding stay inactive.
                    var active = _FPS_OPTIMIZER_ACTIVE_OBJECTS[type] ?? new List<ObjectState>();
                    foreach (var item in active)
                    {
                        item?.GameObject?.SetActive(true);
                    }
                    if (active.Count > 0)
                    {
                        ColorUtil.Notify_IndFPS_Optimizer(string.Format(Strings.ObjectEnabledNotification(), active.Count, Names[type]), null);
                    }
                    // Clearing after restoring means a second restore call finds nothing and sends
                    // no notification.
                    _FPS_OPTIMIZER_ACTIVE_OBJECTS[type].Clear();
                }
                else
                {
                    int count = 0;
                    foreach (var item in _FPS_OPTIMIZER_MASTER_LIST[type] ?? new List<ObjectState>())
                    {
                        if (item?.GameObject == null)
                        {
                            continue;
                        }
                        else if (item.GameObject.scene.name == scene.name)
                        {
                            // Skipping objects that are already inactive in the hierarchy keeps
                            // them out of the active list, so restoring never turns on something
                            // that was off before hiding.
                            if (!item.GameObject.activeInHierarchy)
                            {
                                continue;
                            }
                            else
                            {
                                count++;
                                item.GameObject.SetActive(false);

                                // Guard against recording the same object twice when hiding is
                                // requested again before a restore.
                                if (!_FPS_OPTIMIZER_ACTIVE_OBJECTS[type].Any(i => i.InstanceId == item.InstanceId))
                                {
                                    _FPS_OPTIMIZER_ACTIVE_OBJECTS[type].Add(item);
                                }
                            }
                        }
                    }
                    // With 3 objects hidden, the disabled notification is formatted with 3 and the
                    // category's name; hiding nothing sends no notification.
                    if (count > 0)
                    {
                        ColorUtil.Notify_IndFPS_Optimizer(string.Format(Strings.ObjectDisabledNotification(), count, Names[type]), null);
                    }
                }
            }
            catch (Exception e)
            {
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(e.Message + Environment.NewLine + e.StackTrace);
                }
            }


            yield break;
        }

        /// <summary>
        /// Returns a new list of the GameObject references, or an empty list when the category has
        /// no entry, so callers can change the result without touching tracking state.
        /// </summary>
        public static List<GameObject> GetTrackedObjects(ObjectCategory type)
        {
            if (!(_FPS_OPTIMIZER_MASTER_LIST?.ContainsKey(type) ?? false))
            {
                return new List<GameObject>();
            }
            return _FPS_OPTIMIZER_MASTER_LIST[type].Select(x => x.GameObject).ToList();
        }

        /// <summary>
        /// Flattens a group into GameObject and Renderer pairs, dropping the int keys; an unknown
        /// group yields an empty list.
        /// </summary>
        public static List<Tuple<GameObject, Renderer>> GetRenderers(RendererGroup group)
        {
            if (!(_FPS_OPTIMIZER_RENDERER_LIST?.ContainsKey(group) ?? false))
            {
                return new List<Tuple<GameObject, Renderer>>();
            }
            return _FPS_OPTIMIZER_RENDERER_LIST[group].Select(x => new Tuple<GameObject, Renderer>(x.Value.Item1.GameObject, x.Value.Item2)).ToList();
        }


        /// <summary>
        /// Collects renderers for every tracked object whose category has a renderer group,
        /// handling one object per frame. ToList takes a snapshot first so that objects registered
        /// during the yields cannot disturb the enumeration.
        /// </summary>
        private static IEnumerator ParseObjects()
        {
            foreach (var item in _FPS_OPTIMIZER_MASTER_LIST.Where(x => x.Value != null && FPS_Optimizer_Mesh_Indexer.ContainsKey(x.Key)).SelectMany(x => x.Value.Select(y => new KeyValuePair<ObjectCategory, ObjectState>(x.Key, y))).ToList())
            {
                if (item.Value == null)
                {
                    continue;
                }
                AppendRendererList(FPS_Optimizer_Mesh_Indexer[item.Key], item.Value);
                yield return null;
            }
        }
    }
}
