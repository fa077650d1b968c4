/*
 * Swaps the shaders of avatars for the plain fallback shader (AvatarOptimizer.GetFallbackShader):
 * the local player's avatar while ApplyToSelf is on, every other player's while ApplyToOthers is
 * on. Turning a switch on swaps the avatars worn now, and the avatar hook (SwapAvatar) swaps every
 * avatar that loads while it is on; turning it off gives those avatars their own shaders back. Each
 * change is logged with the player's name and the number of materials changed.
 */
using System;
using System.Collections.Generic;
using Localization;
using MelonLoader;
using UnityEngine;
using VRC;

namespace App.Core
{
    public static class PlayerShaderSwapper
    {
        private static bool applyToSelf;
        private static bool applyToOthers;

        /// <summary>
        /// The own shader of every material swapped, to give it back.
        /// </summary>
        private static readonly Dictionary<Material, Shader> originals = new Dictionary<Material, Shader>();

        public static bool ApplyToSelf
        {
            get { return applyToSelf; }
            set { applyToSelf = value; ApplyToPlayers(true); }
        }

        public static bool ApplyToOthers
        {
            get { return applyToOthers; }
            set { applyToOthers = value; ApplyToPlayers(false); }
        }

        /// <summary>
        /// Applies the switch to the avatar of every player in the room who is (or is not) the local
        /// player.
        /// </summary>
        private static void ApplyToPlayers(bool local)
        {
            var players = PlayerUtils.GetPlayerList();
            if (players == null)
            {
                return;
            }
            foreach (Player player in players)
            {
                if (player != null && player.IsLocalPlayer() == local)
                {
                    Apply(player, player.GetNameTagTransform()?.gameObject);
                }
            }
        }

        /// <summary>
        /// Called when an avatar has been instantiated on a player.
        /// </summary>
        public static void SwapAvatar(GameObject avatar)
        {
            Player player = avatar?.transform?.root?.GetComponentInChildren<Player>();
            if (player != null)
            {
                Apply(player, avatar);
            }
        }

        /// <summary>
        /// Swaps every material of the avatar that does not use the fallback shader yet, or, with the
        /// player's switch off, gives the swapped ones their shader back.
        /// </summary>
        private static void Apply(Player player, GameObject avatar)
        {
            Shader fallback = AvatarOptimizer.GetFallbackShader();
            if (avatar == null || fallback == null)
            {
                return;
            }
            bool swap = player.IsLocalPlayer() ? applyToSelf : applyToOthers;
            int changed = 0;
            foreach (Renderer renderer in avatar.GetComponentsInChildren<Renderer>(true))
            {
                foreach (Material material in renderer.sharedMaterials)
                {
                    if (material == null)
                    {
                        continue;
                    }
                    if (swap && material.shader != fallback)
                    {
                        if (!originals.ContainsKey(material))
                        {
                            originals.Add(material, material.shader);
                        }
                        material.shader = fallback;
                        changed++;
                    }
                    else if (!swap && originals.TryGetValue(material, out Shader shader))
                    {
                        material.shader = shader;
                        originals.Remove(material);
                        changed++;
                    }
                }
            }
            if (changed > 0)
            {
                MelonLogger.Msg(ConsoleColor.Cyan, (swap ? Strings.ShaderSwapPrefix() : Strings.ShaderRestorePrefix()) + player.GetDisplayName() + Strings.NameSuffix() + String.Format(Strings.MaterialCountFormat(), Environment.NewLine, changed));
            }
        }
    }
}
