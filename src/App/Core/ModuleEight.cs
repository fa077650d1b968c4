/*
 * Holds back the world objects players spawn while the game runs. While Enabled, every object the
 * game instantiates over the network (the object hook calls Hold) is hidden at once and logged.
 * Cleanup, run when the module is switched off, removes every object it held back, so the spawned
 * objects never show, and logs how many it removed.
 */
using System;
using System.Collections.Generic;
using Localization;
using MelonLoader;
using UnityEngine;

namespace App.Core
{
    public static class ModuleEight
    {
        public static bool Enabled;

        /// <summary>
        /// The objects hidden since the module was last cleaned up.
        /// </summary>
        private static readonly List<GameObject> held = new List<GameObject>();

        /// <summary>
        /// Hides a newly spawned object while the module is on.
        /// </summary>
        public static void Hold(GameObject spawned)
        {
            if (!Enabled || spawned == null)
            {
                return;
            }
            spawned.SetActive(false);
            held.Add(spawned);
            MelonLogger.Msg(ConsoleColor.Cyan, Strings.ModuleEightHeldPrefix() + spawned.name);
        }

        public static void Cleanup()
        {
            int count = 0;
            foreach (GameObject spawned in held)
            {
                if (spawned != null)
                {
                    UnityEngine.Object.Destroy(spawned);
                    count++;
                }
            }
            held.Clear();
            if (count > 0)
            {
                MelonLogger.Msg(ConsoleColor.Cyan, string.Format(Strings.ModuleEightRemoved(), count));
            }
        }
    }
}
