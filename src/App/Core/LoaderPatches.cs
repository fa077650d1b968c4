/*
 * Two optional patches on the game's loaders, each gated by its switch and taking effect the next
 * time the game runs the patched method; PatchRegistry applies both. The first sits on the avatar
 * loader (VRCAvatarManager.Method_Private_Void_GameObject_0): while firstPatchEnabled, the game
 * does not take up and show another player's newly loaded avatar, so it stays hidden. The second
 * sits on the loader of networked objects
 * (ObjectInstantiator.Method_Public_GameObject_GameObject_Vector3_Quaternion_0): while
 * secondPatchEnabled, objects spawned over the network are not created. Each refusal is logged.
 */
using System;
using Localization;
using MelonLoader;
using UnityEngine;
using VRC;

namespace App.Core
{
    public static class LoaderPatches
    {
        public static bool firstPatchEnabled;
        public static bool secondPatchEnabled;

        /// <summary>
        /// Prefix on the avatar loader: false skips the game's own handling for other players'
        /// avatars while the first patch is on.
        /// </summary>
        public static bool AvatarLoadPrefix(VRCAvatarManager __instance)
        {
            Player player = __instance?.GetComponent<Player>();
            if (!firstPatchEnabled || player == null || player.IsLocalPlayer())
            {
                return true;
            }
            MelonLogger.Msg(ConsoleColor.Cyan, Strings.PatchOneHeldPrefix() + player.GetDisplayName() + Strings.NameSuffix());
            return false;
        }

        /// <summary>
        /// Prefix on the networked object loader: while the second patch is on, nothing is created
        /// and the game gets null back.
        /// </summary>
        public static bool ObjectLoadPrefix(GameObject __0, ref GameObject __result)
        {
            if (!secondPatchEnabled)
            {
                return true;
            }
            __result = null;
            MelonLogger.Msg(ConsoleColor.Cyan, Strings.PatchTwoRefusedPrefix() + __0?.name);
            return false;
        }
    }
}
