/*
 * Keeps where the local player should be put back after a rejoin or after the game is started
 * again. The portal and quit helpers in PlayerUtils store the target (world id, separator, tagged
 * instance id), the position and the rotation here first; SettingsManager keeps them across a
 * restart.
 */
using UnityEngine;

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
        }
    }
}
