/*
 * Keeps the world's pickups where the world put them. The first time a rescan finds a tracked
 * pickup (SceneObjectManager's Pickup category) active, its position and rotation are recorded.
 * While ProtectPickups is on, every rescan (five seconds apart) puts a recorded pickup that someone
 * moved back in its place, and shows again one that was switched off, unless the mod hides the
 * pickups itself (AvatarOptimizer.hidePickups) or the local player holds it. Restored
 * pickups are counted in a notice. ClearPickupState forgets the records when a world loads.
 */
using System.Collections;
using System.Collections.Generic;
using Localization;
using UnityEngine;

namespace App.Core
{
    public static class PickupProtection
    {
        public static bool ProtectPickups;

        /// <summary>
        /// Where a pickup was first seen, keyed by the pickup's instance id.
        /// </summary>
        private static readonly Dictionary<int, KeyValuePair<Vector3, Quaternion>> places = new Dictionary<int, KeyValuePair<Vector3, Quaternion>>();

        public static void ClearPickupState()
        {
            places.Clear();
        }

        /// <summary>
        /// Records newly seen pickups and, while protection is on, restores the moved or switched
        /// off ones. All the work happens on the first step.
        /// </summary>
        public static IEnumerator RestorePickupsRoutine()
        {
            int restored = 0;
            foreach (GameObject pickup in SceneObjectManager.GetTrackedObjects(SceneObjectManager.ObjectCategory.Pickup))
            {
                if (pickup == null)
                {
                    continue;
                }
                int id = pickup.GetInstanceID();
                if (!places.ContainsKey(id))
                {
                    if (pickup.activeSelf)
                    {
                        places.Add(id, new KeyValuePair<Vector3, Quaternion>(pickup.transform.position, pickup.transform.rotation));
                    }
                    continue;
                }
                if (!ProtectPickups || pickup.GetComponent<VRC.SDKBase.VRC_Pickup>()?.currentPlayer?.isLocal == true)
                {
                    continue;
                }
                bool moved = pickup.transform.position != places[id].Key || pickup.transform.rotation != places[id].Value;
                bool hidden = !pickup.activeSelf && !AvatarOptimizer.hidePickups;
                if (moved)
                {
                    pickup.transform.position = places[id].Key;
                    pickup.transform.rotation = places[id].Value;
                }
                if (hidden)
                {
                    pickup.SetActive(true);
                }
                if (moved || hidden)
                {
                    restored++;
                }
            }
            if (restored > 0)
            {
                ColorUtil.Notify_IndFPS_Optimizer(string.Format(Strings.PickupsRestoredNotification(), restored), null);
            }
            yield break;
        }
    }
}
