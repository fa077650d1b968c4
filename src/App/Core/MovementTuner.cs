/*
 * Gives the local player other movement speeds. While useAlternateSpeeds is on, ApplyMovementSpeeds
 * writes alternateWalkSpeed as the walk speed and alternateStrafeSpeed as the strafe speed onto the
 * local player's LocomotionInputController; the speeds the game had are kept from the first apply,
 * and switching off puts them back. The menu calls it after the switch or either slider changes.
 */
using UnityEngine;

namespace App.Core
{
    public static class MovementTuner
    {
        public static bool useAlternateSpeeds;

        /// <summary>
        /// Strafe speed in force while useAlternateSpeeds is on.
        /// </summary>
        public static float alternateStrafeSpeed = 6f;

        /// <summary>
        /// Walk speed in force while useAlternateSpeeds is on.
        /// </summary>
        public static float alternateWalkSpeed = 3f;

        /// <summary>
        /// The locomotion the original speeds were read from, and those speeds.
        /// </summary>
        private static LocomotionInputController tuned;

        private static float originalWalkSpeed;

        private static float originalStrafeSpeed;

        /// <summary>
        /// Puts the alternate speeds on the local player, or its own speeds back when they are
        /// off. Without a local player it does nothing.
        /// </summary>
        public static void ApplyMovementSpeeds()
        {
            LocomotionInputController locomotion = VRCPlayer.field_Internal_Static_VRCPlayer_0?.GetComponent<LocomotionInputController>();
            if (locomotion == null)
            {
                return;
            }

            if (locomotion != tuned)
            {
                tuned = locomotion;
                originalWalkSpeed = locomotion.walkSpeed;
                originalStrafeSpeed = locomotion.strafeSpeed;
            }

            locomotion.walkSpeed = useAlternateSpeeds ? alternateWalkSpeed : originalWalkSpeed;
            locomotion.strafeSpeed = useAlternateSpeeds ? alternateStrafeSpeed : originalStrafeSpeed;
        }
    }
}
