/*
 * Zoom effects on the main camera's field of view. While effectsEnabled is on, mode one narrows the
 * view by zoomInDegrees degrees (zoom in) and mode two widens it by zoomOutDegrees degrees (zoom
 * out); the menu keeps the two modes exclusive. With no mode, or with the effects off, the camera
 * has its own field of view back. ApplyModesRoutine puts the camera at the value for the current
 * switches at once. ApplyEffectsRoutine runs while the effects are on and holds the camera at that
 * value every frame, so the strength sliders act as they move; with extraEffectEnabled it moves the
 * field of view there by one degree a frame (a smooth zoom) instead of jumping. The camera's own
 * field of view is read again whenever something else (CameraTweaks) has changed it.
 */
using System.Collections;
using App.Ui;
using UnityEngine;

namespace App.Core
{
    public static class CameraEffects
    {
        public static bool effectsEnabled;
        public static bool firstModeEnabled;
        public static bool secondModeEnabled;
        public static bool extraEffectEnabled;

        /// <summary>
        /// Degrees mode one takes off the field of view.
        /// </summary>
        public static float zoomInDegrees = 8f;

        /// <summary>
        /// Degrees mode two adds to the field of view.
        /// </summary>
        public static float zoomOutDegrees = 8f;

        /// <summary>
        /// The camera's own field of view while an effect changes it; null when none does.
        /// </summary>
        private static float? baseFieldOfView;

        private static float appliedFieldOfView;

        private static bool effectsRunning;

        /// <summary>
        /// Sets the field of view the current switches ask for. With the effects and the extra
        /// effect on, the running ApplyEffectsRoutine moves it there instead.
        /// </summary>
        public static IEnumerator ApplyModesRoutine()
        {
            if (!(effectsEnabled && extraEffectEnabled))
            {
                ApplyFieldOfView(false);
            }
            yield break;
        }

        /// <summary>
        /// Holds the field of view while the effects are on (one loop at a time), then puts the
        /// camera's own value back.
        /// </summary>
        public static IEnumerator ApplyEffectsRoutine()
        {
            if (effectsRunning)
            {
                yield break;
            }
            effectsRunning = true;
            try
            {
                while (effectsEnabled)
                {
                    ApplyFieldOfView(extraEffectEnabled);
                    yield return null;
                }
            }
            finally
            {
                effectsRunning = false;
            }
            ApplyFieldOfView(false);
        }

        /// <summary>
        /// The field of view for the switches, from the camera's own value.
        /// </summary>
        private static float TargetFieldOfView(float own, bool enabled, bool first, bool second, float zoomIn, float zoomOut)
        {
            if (!enabled)
            {
                return own;
            }
            if (first)
            {
                return own - zoomIn;
            }
            if (second)
            {
                return own + zoomOut;
            }
            return own;
        }

        private static void ApplyFieldOfView(bool ease)
        {
            Camera camera = CameraTweaks.GetMainCamera;
            if (camera == null)
            {
                return;
            }
            // A value this class did not set is the camera's own one from now on.
            if (!baseFieldOfView.HasValue || camera.fieldOfView != appliedFieldOfView)
            {
                baseFieldOfView = camera.fieldOfView;
            }
            float target = TargetFieldOfView(baseFieldOfView.Value, effectsEnabled, firstModeEnabled, secondModeEnabled, zoomInDegrees, zoomOutDegrees);
            float next = ease ? camera.fieldOfView + Mathf.Clamp(target - camera.fieldOfView, -1f, 1f) : target;
            camera.fieldOfView = appliedFieldOfView = next;
            if (next == baseFieldOfView.Value)
            {
                baseFieldOfView = null;
            }
        }
    }
}
