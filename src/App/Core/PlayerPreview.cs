/*
 * Renders one tracked player into a shared render texture that is shown on two quick-menu panels.
 * Initialize builds the panels and then calls ResizePreviews, which creates the texture every
 * camera draws into, so it must run before any entry is created. Each PreviewEntry owns a Camera
 * parented under its player. CreateEntry builds or rebuilds an entry, and currentEntry picks which
 * one is live. The routines started by StartRoutines throttle visibility and head-target updates
 * to every half second and rotate currentEntry among non-local players, while CameraLoop moves the
 * live camera on each pass. All of this state is static and shared between the routines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MelonLoader;
using UnityEngine;
using UnityEngine.UI;
using App.Ui;

namespace App.Core
{
    public class PlayerPreview
    {
        /// <summary>
        /// Per-player record; PlayerName holds the user id from PlayerUtils.GetUserId and is the
        /// key every lookup in this class matches on.
        /// </summary>
        private class PreviewEntry
        {
            public string PlayerName;
            public GameObject CameraObject;
            public Camera Camera;
            public VRC.Player Player;
            public Transform PlayerTransform;
            /// <summary>
            /// Records which projection the camera was built with, so UpdateTarget can detect when
            /// FirstPerson has been toggled since then.
            /// </summary>
            public CameraMode Mode;
            /// <summary>
            /// Point the camera follows; filled by UpdateTarget, and CameraLoop skips the entry
            /// while it is null.
            /// </summary>
            public Transform Target;
        }

        private enum CameraMode
        {
            Orthographic,
            Perspective
        }

        public static bool Enabled = false;
        public static bool FirstPerson = false;
        public static Vector3 CameraOffset = new Vector3(0f, 2f, 0f);
        public static float OrthographicSize = 12f;
        public static float PreviewSize = 200f;
        public static Vector3 PanelPosition = new Vector3(400f, 400f, 0f);
        /// <summary>
        /// CameraLoop reads only the x, y and z fields, as Euler angles in degrees, so x = 90 means
        /// looking straight down.
        /// </summary>
        public static Quaternion CameraRotation = new Quaternion(90f, 0f, 0f, 0f);
        /// <summary>
        /// Time.time thresholds; each routine returns early until its threshold passes, so the
        /// throttling only matters if the routines are started repeatedly.
        /// </summary>
        private static float nextCycleTime = 0f;
        private static float nextVisibilityTime = 0f;
        private static float nextTargetTime = 0f;
        private static RenderTexture renderTexture;
        private static GameObject previewPanel;
        private static GameObject secondaryPanel;
        private static PreviewEntry currentEntry = null;
        private static CyclicList<PreviewEntry> entries = new CyclicList<PreviewEntry>();

        /// <summary>
        /// The panels must exist before ResizePreviews, which dereferences both and sizes the first
        /// one.
        /// </summary>
        public static void Initialize()
        {
            var rootTransform = QuickMenuNavigator.GetHud();
            previewPanel = CreatePanel(Localization.Strings.ewc(), rootTransform);

            var childTransform = QuickMenuNavigator.GetVoiceDotParent();
            secondaryPanel = CreatePanel(Localization.Strings.ewd(), childTransform);

            // The secondary image keeps a fixed 250x250 size and position; ResizePreviews later
            // changes only its texture.
            var imageRect = secondaryPanel.GetComponentInChildren<RawImage>().GetComponent<RectTransform>();
            imageRect.sizeDelta = new Vector2(250f, 250f);
            imageRect.position = Vector3.zeroVector;
            imageRect.anchoredPosition = Vector3.zeroVector;
            imageRect.localPosition = new Vector3(-890f, 387f);

            ResizePreviews();
            ApplyPanelTransform();
        }

        private static GameObject CreatePanel(string name, Transform parent)
        {
            // A null name falls back to a localized default for the root, while the child names
            // still concatenate the null name.
            var root = new GameObject(name ?? Localization.Strings.elj());
            root.transform.SetParent(parent, false);
            root.AddComponent<RectTransform>();
            // Each object is marked DontDestroyOnLoad individually so the panel survives scene
            // changes along with its parent.
            UnityEngine.Object.DontDestroyOnLoad(root);

            var frame = new GameObject(name + Localization.Strings.ewe());
            frame.transform.SetParent(root.transform, false);
            UnityEngine.Object.DontDestroyOnLoad(frame);

            var image = new GameObject(name + Localization.Strings.ewf());
            image.transform.SetParent(frame.transform, false);
            UnityEngine.Object.DontDestroyOnLoad(image);
            image.AddComponent<RectTransform>();
            image.AddComponent<RawImage>();
            return root;
        }

        /// <summary>
        /// Only drops the references; camera objects stay alive, so DestroyRoutine must run first
        /// if they are to be removed, because after clearing they are unreachable.
        /// </summary>
        public static IEnumerator ResetRoutine()
        {
            entries.Clear();
            currentEntry = null;
            yield break;
        }

        /// <summary>
        /// Destroys the Unity objects but leaves the entries listed; their Camera fields then
        /// compare equal to null under Unity's null check.
        /// </summary>
        public static IEnumerator DestroyRoutine()
        {
            if (entries.Any())
            {
                foreach (PreviewEntry entry in entries)
                {
                    DestroyEntry(entry);
                }
            }

            yield break;
        }

        private static void DestroyEntry(PreviewEntry entry)
        {
            // The component and its GameObject are destroyed separately, each guarded so a
            // half-built entry is handled.
            if (entry?.Camera != null)
            {
                UnityEngine.Object.Destroy(entry.Camera);
            }

            if (entry?.CameraObject != null)
            {
                UnityEngine.Object.Destroy(entry.CameraObject);
            }
        }

        /// <summary>
        /// A null player gives a null id, so CreateEntry falls back to the local player, but
        /// SelectEntry matches nothing and leaves currentEntry null until UpdateTarget rebuilds it.
        /// </summary>
        public static IEnumerator SelectPlayerCoroutine(VRC.Player player)
        {
            var userId = player is null ? null : PlayerUtils.GetUserId(player);
            CreateEntry(userId);
            SelectEntry(userId, true);
            yield break;
        }

        private static PreviewEntry CreateEntry(string userId)
        {
            // Returns null when disabled, when no player is found or when the player has no id;
            // callers such as UpdateTarget receive that null.
            if (!Enabled)
            {
                return null;
            }

            // A missing or unknown id resolves to the local player.
            var found = PlayerUtils.FindPlayerById(userId) ?? PlayerUtils.GetLocalVrcPlayer()?.Method_Public_get_Player_0();
            var player = found;
            if (player == null)
            {
                return null;
            }

            string playerName = PlayerUtils.GetUserId(player);
            if (playerName == null)
            {
                return null;
            }

            // An entry for the same id is rebuilt rather than duplicated: its old camera is
            // destroyed and the new entry is passed with it to ListUtil.ReplaceOrAdd instead of
            // being appended.
            var existing = entries.FirstOrDefault(entry => entry.PlayerName == playerName);
            if (existing != null)
            {
                DestroyEntry(existing);
            }

            var created = new PreviewEntry
            {
                PlayerName = playerName,
                Player = player,
                PlayerTransform = player.transform,
            };
            SetupCamera(created, player);

            if (existing != null)
            {
                ListUtil.ReplaceOrAdd(entries, existing, created);
            }
            else
            {
                entries.Add(created);
            }

            return created;
        }

        private static void SetupCamera(PreviewEntry entry, VRC.Player player)
        {
            if (entry == null || player == null)
            {
                return;
            }

            entry.CameraObject = new GameObject(Localization.Strings.ewg());
            // Passing false keeps local coordinates, so the camera starts at the player's origin
            // and moves with the player between CameraLoop passes.
            entry.CameraObject.transform.SetParent(player.transform, false);

            entry.Camera = entry.CameraObject.AddComponent<Camera>();
            entry.Camera.allowDynamicResolution = true;
            entry.Camera.useOcclusionCulling = true;
            entry.Camera.allowHDR = false;
            entry.Camera.allowMSAA = false;
            // All cameras share one texture; UpdateVisibility keeps only the current entry's
            // camera object active, so only that camera should be drawing into it.
            entry.Camera.targetTexture = renderTexture;
            entry.Camera.farClipPlane = 300f;

            if (FirstPerson)
            {
                entry.Camera.nearClipPlane = 0.1f;
                entry.Camera.orthographic = false;
                entry.Mode = CameraMode.Perspective;
            }
            else
            {
                // The near plane comes from the active CameraTweaks state, then the default state,
                // then 0.01.
                entry.Camera.nearClipPlane = CameraTweaks.ActiveStates?[SharedEnums.DefaultOption.Main]?.NearClip ?? CameraTweaks.DefaultStates?[SharedEnums.DefaultOption.Main]?.NearClip ?? 0.01f;
                entry.Camera.orthographic = true;
                entry.Camera.orthographicSize = OrthographicSize;
                entry.Mode = CameraMode.Orthographic;
            }
        }

        public static void ResizePreviews()
        {
            var vector = new Vector2(PreviewSize, PreviewSize);
            previewPanel.GetComponent<RectTransform>().sizeDelta = vector;

            // The texture side is PreviewSize rounded away from zero, for example 200.5 gives 201;
            // the third argument requests a 24-bit depth buffer.
            int num = (int)Math.Round(PreviewSize, MidpointRounding.AwayFromZero);
            // A new texture is created on each call, so existing cameras and both panels are
            // re-pointed to it below, and the one it replaces is destroyed.
            if (renderTexture != null) UnityEngine.Object.Destroy(renderTexture);
            renderTexture = new RenderTexture(num, num, 24)
            {
                dimension = UnityEngine.Rendering.TextureDimension.Tex2D
            };
            UnityEngine.Object.DontDestroyOnLoad(renderTexture);

            // CreatePanel adds no Image, so this resize applies only if some other code adds one.
            var component = previewPanel.GetComponentInChildren<Image>();
            if (component != null)
            {
                component.GetComponent<RectTransform>().sizeDelta = vector;
            }

            var component2 = previewPanel.GetComponentInChildren<RawImage>();
            if (component2 != null)
            {
                component2.texture = renderTexture;
                component2.GetComponent<RectTransform>().sizeDelta = vector;
            }

            var component3 = secondaryPanel.GetComponentInChildren<RawImage>();
            if (component3 != null)
            {
                component3.texture = renderTexture;
            }

            entries.ForEach(delegate (PreviewEntry entry)
            {
                if (entry?.Camera != null)
                {
                    entry.Camera.targetTexture = renderTexture;
                }
            });
        }

        private static void ApplyPanelTransform()
        {
            RectTransform component = previewPanel.GetComponent<RectTransform>();
            component.anchoredPosition = new Vector2(PanelPosition.x, PanelPosition.y);
            // Reapplied from CameraLoop on every pass, so the panel returns to PanelPosition,
            // which defaults to (400, 400), even if something else moves it.
            component.rotation = Quaternion.identity;
            component.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>
        /// Each routine performs one check and ends rather than looping; the caller decides how
        /// often they run.
        /// </summary>
        public static IEnumerator StartRoutines()
        {
            MelonCoroutines.Start(UpdateVisibility());
            MelonCoroutines.Start(UpdateTarget());
            MelonCoroutines.Start(CycleEntry());
            yield break;
        }

        private static IEnumerator UpdateVisibility()
        {
            if (Time.time < nextVisibilityTime)
            {
                yield break;
            }

            nextVisibilityTime = Time.time + 0.5f;
            try
            {
                previewPanel?.SetActive(Enabled);
                foreach (PreviewEntry entry in entries)
                {
                    if (Enabled)
                    {
                        // Compared by player id, so at most the camera of the selected player is
                        // active; with no selection, only entries whose name is null would match.
                        entry?.CameraObject?.SetActive(entry?.PlayerName == currentEntry?.PlayerName);
                    }
                    else
                    {
                        entry?.CameraObject?.SetActive(false);
                    }
                }
            }
            catch (Exception arg)
            {
                // Errors are logged only when SettingsManager.IsMigrated is true and are otherwise
                // swallowed.
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(arg.Message + Environment.NewLine + arg.StackTrace);
                }
            }
        }

        private static IEnumerator UpdateTarget()
        {
            if (!Enabled || Time.time < nextTargetTime)
            {
                yield break;
            }

            nextTargetTime = Time.time + 0.5f;
            try
            {
                // An entry built for the other projection is rebuilt; for example, setting
                // FirstPerson while an Orthographic camera is live leads to a Perspective rebuild
                // here.
                if (currentEntry == null || (currentEntry.Mode == CameraMode.Orthographic && FirstPerson) || (currentEntry.Mode == CameraMode.Perspective && !FirstPerson) || currentEntry.Player == null || currentEntry.PlayerTransform == null || currentEntry.Camera == null)
                {
                    // CreateEntry can return null, such as when the player has left and the local
                    // player cannot be found, and the next line then throws into the catch below.
                    currentEntry = CreateEntry(currentEntry?.Player is null ? null : PlayerUtils.GetUserId(currentEntry.Player));
                }

                // Prefers a named child of the avatar's head bone, then a named child of the
                // player, then the player transform itself.
                currentEntry.Target = currentEntry.PlayerTransform.GetComponentInChildren<Animator>()?.GetBoneTransform(HumanBodyBones.Head)?.FindChild(Localization.Strings.fgr())?.transform ?? currentEntry.PlayerTransform?.Find(Localization.Strings.fgs()) ?? currentEntry.PlayerTransform;
            }
            catch (Exception arg)
            {
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(arg.Message + Environment.NewLine + arg.StackTrace);
                }
            }
        }

        private static void SelectEntry(string playerName, bool advance = false)
        {
            currentEntry = entries.FirstOrDefault(entry => entry.PlayerName == playerName);

            // Gives the selection five seconds before CycleEntry may move on; this also overrides
            // the ten seconds that CycleEntry sets just before calling here.
            nextCycleTime = Time.time + 5f;

            if (advance)
            {
                entries.Advance();
            }
        }

        private static IEnumerator CycleEntry()
        {
            if (!Enabled)
            {
                yield break;
            }

            if (Time.time < nextCycleTime)
            {
                yield break;
            }

            // Early exits below keep this ten-second delay; a successful switch replaces it
            // through SelectEntry, so at t = 100 the next switch is due at 105.
            nextCycleTime = Time.time + 10f;
            try
            {
                if (!entries.Any())
                {
                    yield break;
                }

                var localUserId = PlayerUtils.GetLocalUserId();
                // When every other entry is the local player or has lost its player, the local
                // entry is selected; it may be null if the local player was never tracked.
                if (entries.Where(entry => entry.PlayerName != localUserId && entry.Player != null).ToList().Count == 0)
                {
                    var localEntry = entries.FirstOrDefault(entry => entry.PlayerName == localUserId);
                    SelectEntry(localEntry?.PlayerName, false);
                    yield break;
                }

                // The loop stops when CursorIndex() reports the value recorded here again, or when
                // Next() returns an entry that has a player and is not the local one.
                int count = entries.CursorIndex();
                PreviewEntry next;
                do
                {
                    next = entries.Next();
                }
                while (entries.CursorIndex() != count && (next.Player == null || next.PlayerName == localUserId));

                // If the loop exhausted its stop condition, next can still be the local entry or
                // one without a player, and it is selected anyway.
                SelectEntry(next.PlayerName, false);
            }
            catch (Exception arg)
            {
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(arg.Message + Environment.NewLine + arg.StackTrace);
                }
            }
        }

        /// <summary>
        /// Rebuilds the camera only for a player already in entries; players not yet tracked are
        /// ignored here.
        /// </summary>
        public static IEnumerator ShowPlayer(VRC.Player player)
        {
            if (!Enabled)
            {
                yield break;
            }

            string lookupName = player is null ? null : PlayerUtils.GetUserId(player);

            if (lookupName == null || entries.FirstOrDefault(entry => entry.PlayerName == lookupName) == null)
            {
                yield break;
            }

            CreateEntry(lookupName);
        }

        public static IEnumerator CameraLoop()
        {
            try
            {
                if (!Enabled || previewPanel == null)
                {
                    yield break;
                }

                // Copies the field so a concurrent reassignment of currentEntry cannot change the
                // entry halfway through this pass.
                PreviewEntry entry = currentEntry;
                if (entry == null || (entry.Player == null || entry.PlayerTransform == null || entry.Camera == null || entry.Target == null))
                {
                    yield break;
                }

                Transform transform = entry.Camera.transform;
                // First person copies the target's position and angles directly, placing the
                // camera at the head point.
                if (FirstPerson)
                {
                    transform.position = entry.Target.position;
                    transform.eulerAngles = entry.Target.eulerAngles;
                }
                else if (entry.Mode == CameraMode.Orthographic)
                {
                    // With the default rotation, the camera sits at the player position plus
                    // CameraOffset, 2 units above by default, looks down and turns with the
                    // player's yaw.
                    if (CameraRotation.x == 90f)
                    {
                        entry.Camera.orthographic = true;
                        transform.position = new Vector3(entry.PlayerTransform.position.x + CameraOffset.x, entry.PlayerTransform.position.y + CameraOffset.y, entry.PlayerTransform.position.z + CameraOffset.z);
                        transform.rotation = Quaternion.Euler(CameraRotation.x, entry.PlayerTransform.eulerAngles.y + CameraRotation.y, CameraRotation.z);
                    }
                    else
                    {
                        // Any other x rotation switches to perspective, scales the offset by
                        // avatar size, derives a point from the target's angles shifted by -75
                        // degrees through ListUtil.RotateAround, then faces the target.
                        entry.Camera.orthographic = false;
                        var player = entry.Player;
                        var vector = (player is null) ? Vector3.oneVector : PlayerUtils.GetAvatarScale(player);
                        transform.position = new Vector3(entry.PlayerTransform.position.x + (CameraOffset.x * vector.x), entry.PlayerTransform.position.y + (CameraOffset.y * vector.y), entry.PlayerTransform.position.z + (CameraOffset.z * vector.z));
                        Vector3 vector2 = new Vector3(entry.Target.eulerAngles.x + CameraRotation.x - 75f, entry.Target.eulerAngles.y + CameraRotation.y, entry.Target.eulerAngles.z + CameraRotation.z);
                        transform.position = ListUtil.RotateAround(transform.position, entry.Target.position, vector2);
                        transform.rotation = Quaternion.LookRotation(entry.Target.position - transform.position);
                    }
                }

                // Runs only after the camera has been placed; an early exit above leaves the panel
                // where it was.
                ApplyPanelTransform();
            }
            catch (Exception arg)
            {
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(arg.Message + Environment.NewLine + arg.StackTrace);
                }
            }
        }
    }
}
