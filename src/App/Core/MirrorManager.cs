/*
 * Spawns a personal mirror near the local player, and saves and switches the quality settings of
 * every scene mirror. CaptureMirrors must run first. It fills mirrorStates with each mirror's
 * original settings. ApplyCustomSettings, ApplyMaxSettings and RestoreOriginalSettings read that
 * list and do nothing while it is empty. The personal mirror is the single shared mirrorObject,
 * driven by public flags: RunMirrorLifecycle creates or destroys it to match isEnabled.
 * RunFollowLoop and PositionMirror move it relative to the player, using followOffset and
 * baseScale multiplied by the player's scale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Localization;
using MelonLoader;
using UnityEngine;
using VRC.SDKBase;

namespace App.Core
{
    public static class MirrorManager
    {
        public static void CaptureMirrors()
        {
            // Replaces any earlier snapshot instead of adding to it, so calling this twice leaves
            // no duplicate entries.
            MirrorManager.mirrorStates = new List<MirrorManager.MirrorState>();
            // FindObjectsOfTypeAll also returns inactive objects, so mirrors that are switched off
            // are captured too.
            foreach (VRC_MirrorReflection vrc_MirrorReflection in Resources.FindObjectsOfTypeAll<VRC_MirrorReflection>())
            {
                List<MirrorManager.MirrorState> states = MirrorManager.mirrorStates;
                MirrorManager.MirrorState item = new MirrorManager.MirrorState();
                item.Mirror = vrc_MirrorReflection;
                item.Layers = vrc_MirrorReflection.m_ReflectLayers;
                item.Antialiasing = vrc_MirrorReflection.maximumAntialiasing;
                item.Resolution = vrc_MirrorReflection.mirrorResolution;
                // These resolution limits are static, so every entry stores the same values as
                // they were at capture time.
                item.DesktopHeight = VRC_MirrorReflection.MAX_AUTO_DESKTOP_RESOLUTION_HEIGHT;
                item.DesktopWidth = VRC_MirrorReflection.MAX_AUTO_DESKTOP_RESOLUTION_WIDTH;
                item.VrHeight = VRC_MirrorReflection.MAX_AUTO_VR_RESOLUTION_HEIGHT;
                item.VrWidth = VRC_MirrorReflection.MAX_AUTO_VR_RESOLUTION_WIDTH;
                states.Add(item);
            }
            // Turning the personal mirror off here makes the next RunMirrorLifecycle destroy it if
            // one exists.
            MirrorManager.isEnabled = false;
        }

        public static void ApplyCustomSettings()
        {
            if (MirrorManager.mirrorStates.Count == 0)
            {
                return;
            }
            foreach (MirrorManager.MirrorState state in MirrorManager.mirrorStates)
            {
                // Sets a fixed layer mask but keeps each mirror's captured antialiasing and
                // resolution. It also puts the static limits back to their captured values.
                state.Mirror.m_ReflectLayers = 263680;
                state.Mirror.maximumAntialiasing = state.Antialiasing;
                state.Mirror.mirrorResolution = state.Resolution;
                VRC_MirrorReflection.MAX_AUTO_DESKTOP_RESOLUTION_HEIGHT = state.DesktopHeight;
                VRC_MirrorReflection.MAX_AUTO_DESKTOP_RESOLUTION_WIDTH = state.DesktopWidth;
                VRC_MirrorReflection.MAX_AUTO_VR_RESOLUTION_HEIGHT = state.VrHeight;
                VRC_MirrorReflection.MAX_AUTO_VR_RESOLUTION_WIDTH = state.VrWidth;
            }
        }

        public static void ApplyMaxSettings()
        {
            if (MirrorManager.mirrorStates.Count == 0)
            {
                return;
            }
            foreach (MirrorManager.MirrorState state in MirrorManager.mirrorStates)
            {
                // A mask of -1 has every bit set, so the mirror reflects all layers. The static
                // limits are raised to 8192 and are rewritten with the same values on every pass.
                state.Mirror.m_ReflectLayers = -1;
                state.Mirror.maximumAntialiasing = VRC_MirrorReflection.AntialiasingSamples.X1;
                state.Mirror.mirrorResolution = VRC_MirrorReflection.Dimension.Auto;
                VRC_MirrorReflection.MAX_AUTO_DESKTOP_RESOLUTION_HEIGHT = 8192;
                VRC_MirrorReflection.MAX_AUTO_DESKTOP_RESOLUTION_WIDTH = 8192;
                VRC_MirrorReflection.MAX_AUTO_VR_RESOLUTION_HEIGHT = 8192;
                VRC_MirrorReflection.MAX_AUTO_VR_RESOLUTION_WIDTH = 8192;
            }
        }

        public static void RestoreOriginalSettings()
        {
            if (MirrorManager.mirrorStates.Count == 0)
            {
                return;
            }
            foreach (MirrorManager.MirrorState state in MirrorManager.mirrorStates)
            {
                // Writes back exactly what CaptureMirrors saved, undoing either of the two modes
                // above.
                state.Mirror.m_ReflectLayers = state.Layers;
                state.Mirror.maximumAntialiasing = state.Antialiasing;
                state.Mirror.mirrorResolution = state.Resolution;
                VRC_MirrorReflection.MAX_AUTO_DESKTOP_RESOLUTION_HEIGHT = state.DesktopHeight;
                VRC_MirrorReflection.MAX_AUTO_DESKTOP_RESOLUTION_WIDTH = state.DesktopWidth;
                VRC_MirrorReflection.MAX_AUTO_VR_RESOLUTION_HEIGHT = state.VrHeight;
                VRC_MirrorReflection.MAX_AUTO_VR_RESOLUTION_WIDTH = state.VrWidth;
            }
        }

        /// <summary>
        /// All the work happens before the first yield, so a single step of the coroutine runs the
        /// whole pass.
        /// </summary>
        public static IEnumerator RunMirrorLifecycle()
        {
            try
            {
                if (MirrorManager.isEnabled && MirrorManager.mirrorObject == null)
                {
                    MirrorManager.mirrorObject = MirrorManager.CreateMirror();
                    MirrorManager.PositionMirror();
                }
                else if (!MirrorManager.isEnabled && MirrorManager.mirrorObject != null)
                {
                    // The field is not cleared, but Unity's overloaded null comparison treats the
                    // destroyed object as null. A later enable therefore creates a new mirror.
                    UnityEngine.Object.Destroy(MirrorManager.mirrorObject);
                    yield break;
                }
                if (!MirrorManager.isEnabled)
                {
                    yield break;
                }
                MirrorManager.ApplyScaleAndPickup();
                Rigidbody component = MirrorManager.mirrorObject.GetComponent<Rigidbody>();
                if (component != null)
                {
                    // The body is non-kinematic and has no gravity. Zeroing its velocity on each
                    // pass stops a released or pushed mirror from drifting away.
                    component.velocity = Vector3.zero;
                    component.angularVelocity = Vector3.zero;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged only when SettingsManager.IsMigrated is true; otherwise they
                // are swallowed.
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }
            }
            yield break;
        }

        private static void ApplyScaleAndPickup()
        {
            if (MirrorManager.isEnabled && MirrorManager.mirrorObject != null)
            {
                Vector3 vector = PlayerUtils.GetLocalScale();
                // Multiplies baseScale by the player's scale, axis by axis. For example baseScale
                // (2,1.5,1) with player scale (0.5,0.5,0.5) gives (1,0.75,0.5). baseScale starts
                // as zero, so it must be set before enabling, or the mirror has no size.
                MirrorManager.mirrorObject.transform.localScale = new Vector3(MirrorManager.baseScale.x * vector.x, MirrorManager.baseScale.y * vector.y, MirrorManager.baseScale.z * vector.z);
                VRC_Pickup component = MirrorManager.mirrorObject.GetComponent<VRC_Pickup>();
                if (component != null)
                {
                    component.pickupable = MirrorManager.pickupEnabled;
                }
            }
        }

        /// <summary>
        /// Repositions the mirror once per run, and only when follow mode is on.
        /// </summary>
        public static IEnumerator RunFollowLoop()
        {
            if (MirrorManager.isEnabled && MirrorManager.mirrorObject != null && MirrorManager.followEnabled)
            {
                MirrorManager.PositionMirror();
            }
            yield break;
        }

        public static void PositionMirror()
        {
            VRCPlayer vrcplayer = PlayerUtils.GetLocalVrcPlayer();
            if (vrcplayer == null || MirrorManager.mirrorObject == null)
            {
                return;
            }
            MirrorManager.ApplyScaleAndPickup();
            Vector3 localScale = PlayerUtils.GetLocalScale();
            Vector3 position = vrcplayer.transform.position;
            Vector3 eulerAngles = vrcplayer.transform.eulerAngles;
            // Each offset axis is scaled by one player-scale axis: x moves along forward, y along
            // right and z along up. Up adds a fixed 1.5 lift. With offset (1,0,0) and scale 1, the
            // mirror sits 1 unit ahead and 1.5 up.
            position += vrcplayer.transform.forward * localScale.x * MirrorManager.followOffset.x;
            position += vrcplayer.transform.right * localScale.y * MirrorManager.followOffset.y;
            position += vrcplayer.transform.up * localScale.z * (MirrorManager.followOffset.z + 1.5f);
            MirrorManager.mirrorObject.transform.position = position;
            // The mirror takes the player's full rotation.
            MirrorManager.mirrorObject.transform.eulerAngles = eulerAngles;
        }

        private static GameObject CreateMirror()
        {
            GameObject gameObject = GameObject.CreatePrimitive(PrimitiveType.Quad);
            gameObject.name = Strings.Helpers_lq_cho;
            // The quad's own collider is replaced by a thin trigger box. The pickup can still be
            // grabbed, but the mirror never pushes other physics bodies.
            UnityEngine.Object.Destroy(gameObject.GetComponent<Collider>());
            BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
            boxCollider.size = new Vector3(1f, 1f, 0.05f);
            boxCollider.isTrigger = true;
            // Gravity is off so the mirror floats where it is placed.
            Rigidbody rigidbody = gameObject.AddComponent<Rigidbody>();
            rigidbody.useGravity = false;
            rigidbody.isKinematic = false;
            gameObject.GetComponent<MeshRenderer>().material = NameplateManager.GetFadeMaterial();
            VRCSDK2.VRC_MirrorReflection vrc_MirrorReflection = gameObject.AddComponent<VRCSDK2.VRC_MirrorReflection>();
            // A new mirror starts with the same settings ApplyMaxSettings uses: all layers, X1
            // antialiasing and automatic resolution.
            vrc_MirrorReflection.m_ReflectLayers = -1;
            vrc_MirrorReflection.maximumAntialiasing = VRC_MirrorReflection.AntialiasingSamples.X1;
            vrc_MirrorReflection.mirrorResolution = VRC_MirrorReflection.Dimension.Auto;
            VRCSDK2.VRC_Pickup vrc_Pickup = gameObject.AddComponent<VRCSDK2.VRC_Pickup>();
            // The mirror can only be grabbed from very close, and it cannot be adjusted while
            // held.
            vrc_Pickup.proximity = 0.1f;
            vrc_Pickup.pickupable = true;
            vrc_Pickup.allowManipulationWhenEquipped = false;
            return gameObject;
        }

        /// <summary>
        /// The desired state that RunMirrorLifecycle brings the scene into line with.
        /// </summary>
        public static bool isEnabled = false;

        public static bool pickupEnabled = false;

        public static bool followEnabled = false;

        /// <summary>
        /// Per-axis distances in front, to the right and above the player, before scaling by the
        /// player's size.
        /// </summary>
        public static Vector3 followOffset;

        public static Vector3 baseScale;

        public static List<MirrorManager.MirrorState> mirrorStates = new List<MirrorManager.MirrorState>();

        /// <summary>
        /// The one personal mirror; CreateMirror is only called while this is null.
        /// </summary>
        private static GameObject mirrorObject;

        /// <summary>
        /// Snapshot of one scene mirror together with the global resolution limits that were in
        /// force at capture.
        /// </summary>
        public class MirrorState
        {
            public VRC_MirrorReflection Mirror;

            public LayerMask Layers;

            public VRC_MirrorReflection.AntialiasingSamples Antialiasing;

            public VRC_MirrorReflection.Dimension Resolution;

            public int DesktopHeight;

            public int DesktopWidth;

            public int VrHeight;

            public int VrWidth;
        }
    }
}
