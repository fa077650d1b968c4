/*
 * Keeps the frame rate up by limiting other players' avatars. Nothing happens until isReady is set.
 * While isLimitEnabled is on, LimitRoutine (started every frame by ModLoader) measures the frame
 * rate over each second: below minFrameRate, every other player's avatar is hidden; at minFrameRate
 * or above, the avatars it hid are shown again. With isDynamicEnabled the limit follows the frame
 * rate step by step instead: each second below minFrameRate hides one more avatar (the farthest one
 * still shown), and each second at minFrameRate or above shows one again (the nearest one it hid).
 * While the limiter is on it also caps the target frame rate at maxFrameRate (vSync off; 0 leaves
 * the frame rate alone) and gives back the values it found once it is off. Avatars hidden by
 * anything else are left alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Localization;
using MelonLoader;
using UnityEngine;
using VRC;

namespace App.Core
{
    public static class PerformanceLimiter
    {
        public static bool isReady;
        public static bool isLimitEnabled;
        public static bool isDynamicEnabled;

        /// <summary>
        /// Frames per second below which avatars are hidden.
        /// </summary>
        public static int minFrameRate = 30;

        /// <summary>
        /// Highest target frame rate while the limiter is on; 0 for no cap.
        /// </summary>
        public static int maxFrameRate = 90;

        private static float windowStart = -1f;

        private static int windowFrame;

        /// <summary>
        /// Avatar objects this class made inactive, in the order it hid them.
        /// </summary>
        private static List<GameObject> hidden = new List<GameObject>();

        /// <summary>
        /// The target frame rate and vSync count found before the cap; null while not capping.
        /// </summary>
        private static (int TargetFrameRate, int VSyncCount)? saved;

        private static int cappedAt;

        /// <summary>
        /// One pass: the frame-rate cap, and once a second the avatar limit.
        /// </summary>
        public static IEnumerator LimitRoutine()
        {
            try
            {
                bool active = isReady && isLimitEnabled;
                ApplyFrameRateCap(active && maxFrameRate > 0);
                if (!active)
                {
                    windowStart = -1f;
                    ShowAvatars(hidden.Count);
                    yield break;
                }
                if (windowStart < 0f)
                {
                    windowStart = Time.time;
                    windowFrame = Time.frameCount;
                    yield break;
                }
                float elapsed = Time.time - windowStart;
                if (elapsed < 1f)
                {
                    yield break;
                }
                float frameRate = (Time.frameCount - windowFrame) / elapsed;
                windowStart = Time.time;
                windowFrame = Time.frameCount;
                int change = AvatarChange(frameRate, minFrameRate, isDynamicEnabled);
                if (change > 0)
                {
                    HideAvatars(change);
                }
                else
                {
                    ShowAvatars(-change);
                }
            }
            catch (Exception ex)
            {
                if (SettingsManager.IsMigrated)
                {
                    MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// How many avatars to hide (positive) or show again (negative) at this frame rate: all of
        /// them, or one at a time when dynamic.
        /// </summary>
        private static int AvatarChange(float frameRate, int minFrameRate, bool dynamic)
        {
            int step = dynamic ? 1 : int.MaxValue;
            return frameRate < minFrameRate ? step : -step;
        }

        /// <summary>
        /// The other players' avatar objects, nearest first.
        /// </summary>
        private static List<GameObject> RemoteAvatars()
        {
            Player local = PlayerUtils.GetLocalVrcPlayer()?.Method_Public_get_Player_0();
            List<Player> players = new List<Player>();
            Il2CppSystem.Collections.Generic.List<Player> list = PlayerUtils.GetPlayerList();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null && !list[i].IsLocalPlayer())
                {
                    players.Add(list[i]);
                }
            }
            return players
                .OrderBy(p => local == null ? 0f : Vector3.Distance(p.transform.position, local.transform.position))
                .Select(p => p.transform.Find(Strings.evl())?.gameObject)
                .Where(a => a != null)
                .ToList();
        }

        private static void HideAvatars(int count)
        {
            foreach (GameObject avatar in RemoteAvatars().Where(a => a.activeSelf && !hidden.Contains(a)).Reverse().Take(count).ToList())
            {
                avatar.SetActive(false);
                hidden.Add(avatar);
            }
        }

        private static void ShowAvatars(int count)
        {
            hidden.RemoveAll(a => a == null);
            if (hidden.Count == 0)
            {
                return;
            }
            List<GameObject> order = RemoteAvatars();
            foreach (GameObject avatar in hidden.OrderBy(a => order.IndexOf(a) < 0 ? int.MaxValue : order.IndexOf(a)).Take(count).ToList())
            {
                avatar.SetActive(true);
                hidden.Remove(avatar);
            }
        }

        /// <summary>
        /// Holds the target frame rate at maxFrameRate at most, re-reading the values in force
        /// whenever something else changed them, and puts them back when capping stops.
        /// </summary>
        private static void ApplyFrameRateCap(bool capping)
        {
            if (!capping)
            {
                if (saved.HasValue && Application.targetFrameRate == cappedAt)
                {
                    Application.targetFrameRate = saved.Value.TargetFrameRate;
                    QualitySettings.vSyncCount = saved.Value.VSyncCount;
                }
                saved = null;
                return;
            }
            if (!saved.HasValue || Application.targetFrameRate != cappedAt)
            {
                saved = (Application.targetFrameRate, QualitySettings.vSyncCount);
            }
            int original = saved.Value.TargetFrameRate;
            bool lower = original <= 0 || original > maxFrameRate;
            Application.targetFrameRate = cappedAt = lower ? maxFrameRate : original;
            QualitySettings.vSyncCount = lower ? 0 : saved.Value.VSyncCount;
        }
    }
}
