/*
 * Keeps where the local player should be put back after a rejoin or after the game is started
 * again. The portal and quit helpers in PlayerUtils store the target (world id, separator, tagged
 * instance id), the position and the rotation here first; SettingsManager keeps them across a
 * restart. After a start, ResumeAfterRestart sends the player to the stored target once; after
 * every scene load, RestoreAfterLoad puts the player back at the stored position when the load
 * was that resumed target, or a rejoin of the same instance while the rejoin-here switch
 * (NameplateManager.rejoinHereEnabled) is on.
 */
using System.Collections;
using UnityEngine;
using VRC.Core;

namespace App.Core
{
    public static class ExitGuardModule
    {
        public static string pendingTarget;

        public static Vector3? pendingPosition;

        public static Vector3? pendingRotation;

        /// <summary>
        /// Set just before the game is asked to quit, so the quit is followed by a new start.
        /// </summary>
        public static bool restartAfterExit;

        /// <summary>
        /// Called once the interface is ready after a start.
        /// </summary>
        public static void ResumeAfterRestart()
        {
            if (string.IsNullOrEmpty(pendingTarget))
            {
                return;
            }
            // The target is split at its first separator, since the tagged instance id may hold
            // more. It is cleared and stored before the portal, so only this start goes back.
            string target = pendingTarget;
            int split = target.IndexOf(Localization.Strings.eox());
            pendingTarget = null;
            SettingsManager.SavePathSettings();
            if (split <= 0)
            {
                return;
            }
            resumedTarget = target;
            ColorUtil.Announce(Localization.Strings.ResumingTarget() + target);
            PlayerUtils.PortalToInstance(target.Substring(0, split), target.Substring(split + 1));
        }

        /// <summary>
        /// The instance of the previous scene load, so a load of the same instance is a rejoin.
        /// </summary>
        private static string lastTarget;

        /// <summary>
        /// The target ResumeAfterRestart went to, until its scene load has come.
        /// </summary>
        private static string resumedTarget;

        /// <summary>
        /// Started on every scene load. Waits until the local player has entered the room, then
        /// sets the stored position and rotation.
        /// </summary>
        public static IEnumerator RestoreAfterLoad()
        {
            ApiWorld world = RoomManager.field_Internal_Static_ApiWorld_0;
            ApiWorldInstance instance = RoomManager.field_Internal_Static_ApiWorldInstance_0;
            string target = world == null || instance == null ? null : world.id + Localization.Strings.eox() + instance.instanceId;
            bool rejoined = target != null && target == lastTarget && NameplateManager.rejoinHereEnabled;
            bool resumed = target != null && target == resumedTarget;
            lastTarget = target;
            if (resumed)
            {
                resumedTarget = null;
            }
            if (!(rejoined || resumed) || !pendingPosition.HasValue)
            {
                yield break;
            }
            while (PlayerUtils.FindPlayerById(PlayerUtils.GetLocalUserId()) == null)
            {
                yield return null;
            }
            Transform transform = PlayerUtils.GetLocalVrcPlayer()?.transform;
            if (transform == null || !pendingPosition.HasValue)
            {
                yield break;
            }
            transform.position = pendingPosition.Value;
            transform.eulerAngles = pendingRotation ?? Vector3.zero;
            ColorUtil.Announce(Localization.Strings.PutBackAt() + ColorUtil.Vector3Display(pendingPosition.Value));
        }
    }
}
