/*
 * Holds the predicates that run whenever the game finishes instantiating a player's avatar, and
 * applies the add-on's patches on the game's methods: the avatar hooks (predicates, avatar limits,
 * shader swap, module 4, the avatar index and preview), later-spawned world objects (and module 8),
 * the event guard on VRC and Photon events, the menu placement, the trust colour, the tracker
 * calibration and LoaderPatches' two gated loader patches. A false result from any
 * predicate, like a false prefix, stops the game's own handling.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using App.Ui;
using ExitGames.Client.Photon;
using HarmonyLib;
using MelonLoader;
using UnityEngine;
using VRC;
using VRC.Core;
using VRC.SDKBase;

namespace App.Core
{
    public static class PatchRegistry
    {
        public delegate bool GameObjectPredicate(GameObject gameObject);

        public static List<GameObjectPredicate> Predicates = new List<GameObjectPredicate>();

        /// <summary>
        /// Patches the game's methods with the hooks below.
        /// </summary>
        public static void ApplyPatches(Harmony harmony)
        {
            Patch(harmony, typeof(VRCAvatarManager).GetMethod(nameof(VRCAvatarManager.Method_Private_Void_GameObject_0)), nameof(OnAvatarInstantiated), null);
            Patch(harmony, typeof(VRCPlayer).GetMethod(nameof(VRCPlayer.Method_Private_Void_ApiAvatar_GameObject_0)), null, nameof(OnAvatarWorn));
            Patch(harmony, typeof(ObjectInstantiator).GetMethod(nameof(ObjectInstantiator.Method_Public_GameObject_GameObject_Vector3_Quaternion_0)), null, nameof(OnObjectInstantiated));
            Patch(harmony, typeof(VRC_EventDispatcherRFC).GetMethod(nameof(VRC_EventDispatcherRFC.Method_Public_Void_Player_VrcEvent_0)), nameof(OnVrcEvent), null);
            Patch(harmony, typeof(VRCNetworkingClient).GetMethod(nameof(VRCNetworkingClient.OnEvent)), nameof(OnPhotonEvent), null);
            Patch(harmony, typeof(VRCUiManager).GetMethod(nameof(VRCUiManager.Method_Public_Void_Boolean_0)), nameof(OnMenuPlaced), null);
            Patch(harmony, typeof(VRCPlayer).GetMethod(nameof(VRCPlayer.Method_Public_Static_Color_APIUser_0)), nameof(OnTrustColor), null);
            Patch(harmony, typeof(VRCTrackingSteam).GetMethod(nameof(VRCTrackingSteam.Method_Public_Void_0)), null, nameof(OnCalibrated));
            Patch(harmony, typeof(VRCTrackingSteam).GetMethod(nameof(VRCTrackingSteam.Method_Public_Void_String_0)), nameof(OnCalibrationRestored), null);
            Patch(harmony, typeof(VRCAvatarManager).GetMethod(nameof(VRCAvatarManager.Method_Private_Void_GameObject_0)), nameof(LoaderPatches.AvatarLoadPrefix), null, typeof(LoaderPatches));
            Patch(harmony, typeof(ObjectInstantiator).GetMethod(nameof(ObjectInstantiator.Method_Public_GameObject_GameObject_Vector3_Quaternion_0)), nameof(LoaderPatches.ObjectLoadPrefix), null, typeof(LoaderPatches));
        }

        /// <summary>
        /// Patches target with the named static methods of hooks (this class unless given).
        /// </summary>
        private static void Patch(Harmony harmony, MethodInfo target, string prefix, string postfix, Type hooks = null)
        {
            hooks = hooks ?? typeof(PatchRegistry);
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            harmony.Patch(target,
                prefix == null ? null : new HarmonyMethod(hooks.GetMethod(prefix, flags)),
                postfix == null ? null : new HarmonyMethod(hooks.GetMethod(postfix, flags)));
        }

        /// <summary>
        /// Every predicate runs, even after one returns false, and the avatar limits start for the
        /// avatar's player.
        /// </summary>
        private static bool OnAvatarInstantiated(GameObject __0)
        {
            bool runOriginal = true;
            foreach (GameObjectPredicate predicate in Predicates.ToArray())
            {
                runOriginal &= predicate(__0);
            }
            MelonCoroutines.Start(AvatarOptimizer.ProcessPlayerObjectCoroutine(__0));
            PlayerShaderSwapper.SwapAvatar(__0);
            MelonCoroutines.Start(ModuleFour.CheckAvatarRoutine(__0));
            return runOriginal;
        }

        private static void OnAvatarWorn(VRCPlayer __instance)
        {
            Player player = __instance.Method_Public_get_Player_0();
            MelonCoroutines.Start(AvatarSearch.RecordAvatarIndexEntry(player));
            MelonCoroutines.Start(PlayerPreview.ShowPlayer(player));
        }

        private static void OnObjectInstantiated(GameObject __result)
        {
            if (__result == null)
            {
                return;
            }
            MelonCoroutines.Start(AvatarOptimizer.ProcessObjectCoroutine(__result));
            ModuleEight.Hold(__result);
        }

        private static bool OnVrcEvent(Player __0, VRC_EventHandler.VrcEvent __1)
        {
            return EventGuard.ShouldAllowVrcEvent(__0, __1);
        }

        private static bool OnPhotonEvent(EventData __0)
        {
            return EventGuard.ShouldAllowPhotonEvent(__0);
        }

        private static bool OnMenuPlaced(VRCUiManager __instance)
        {
            return NameplateManager.UpdateMenuCursor(__instance);
        }

        private static bool OnTrustColor(APIUser __0, ref Color __result)
        {
            return PlayerHighlights.TryGetUserColor(__0, ref __result);
        }

        private static void OnCalibrated(VRCTrackingSteam __instance)
        {
            MelonCoroutines.Start(CalibrationStore.CaptureSteamCalibration(__instance));
        }

        private static bool OnCalibrationRestored(VRCTrackingSteam __instance, string __0)
        {
            return CalibrationStore.TryApplyCalibration(__instance, __0);
        }
    }
}
