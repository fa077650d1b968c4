/*
 * A height limit for other players' avatars. While Enabled, an avatar whose head stands more than
 * maxHeadHeight metres above its feet (the level set on the component limits page) is hidden, or,
 * with the extra option shrinkInstead, shrunk until its head is at that height. Friends on the
 * local list and the local player are left alone. Activate checks the avatars worn now, the avatar
 * hook (CheckAvatarRoutine) checks each avatar that loads while the module is on, Deactivate puts
 * back every avatar the module changed, and Reapply puts them back and checks again, so a new extra
 * option takes effect. Each change is logged with the player's name and the head height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Localization;
using MelonLoader;
using UnityEngine;
using VRC;

namespace App.Core
{
    public static class ModuleFour
    {
        public static bool Enabled;

        /// <summary>
        /// The highest head height allowed, in metres.
        /// </summary>
        public static float maxHeadHeight = 5f;

        /// <summary>
        /// Shrink too tall avatars instead of hiding them.
        /// </summary>
        public static bool shrinkInstead;

        /// <summary>
        /// Every avatar the module changed, with its scale before the change.
        /// </summary>
        private static readonly Dictionary<GameObject, Vector3> changed = new Dictionary<GameObject, Vector3>();

        public static void Activate()
        {
            var players = PlayerUtils.GetPlayerList();
            if (players == null)
            {
                return;
            }
            foreach (Player player in players)
            {
                Check(player, player?.GetNameTagTransform()?.gameObject);
            }
        }

        public static void Deactivate()
        {
            int count = 0;
            foreach (KeyValuePair<GameObject, Vector3> entry in changed)
            {
                if (entry.Key != null)
                {
                    entry.Key.transform.localScale = entry.Value;
                    entry.Key.SetActive(true);
                    count++;
                }
            }
            changed.Clear();
            if (count > 0)
            {
                MelonLogger.Msg(ConsoleColor.Cyan, string.Format(Strings.ModuleFourRestored(), count));
            }
        }

        public static void Reapply()
        {
            Deactivate();
            if (Enabled)
            {
                Activate();
            }
        }

        /// <summary>
        /// Started when an avatar has been instantiated; waits a frame, so the game has shown it,
        /// then checks it.
        /// </summary>
        public static IEnumerator CheckAvatarRoutine(GameObject avatar)
        {
            yield return null;
            Check(avatar?.transform?.root?.GetComponentInChildren<Player>(), avatar);
        }

        /// <summary>
        /// Height of the avatar's head bone above the avatar's own position; 0 without a humanoid
        /// head.
        /// </summary>
        private static float HeadHeight(GameObject avatar)
        {
            Transform head = avatar.GetComponent<Animator>()?.GetBoneTransform(HumanBodyBones.Head);
            return head == null ? 0f : head.position.y - avatar.transform.position.y;
        }

        private static void Check(Player player, GameObject avatar)
        {
            if (!Enabled || player == null || avatar == null || !avatar.activeSelf || changed.ContainsKey(avatar) || player.IsLocalPlayer() || FriendStore.IsFriend(player.GetUserId()))
            {
                return;
            }
            float height = HeadHeight(avatar);
            if (height <= maxHeadHeight)
            {
                return;
            }
            changed.Add(avatar, avatar.transform.localScale);
            if (shrinkInstead)
            {
                avatar.transform.localScale = avatar.transform.localScale * (maxHeadHeight / height);
            }
            else
            {
                avatar.SetActive(false);
            }
            MelonLogger.Msg(ConsoleColor.Cyan, (shrinkInstead ? Strings.ModuleFourShrankPrefix() : Strings.ModuleFourHidPrefix()) + player.GetDisplayName() + Strings.NameSuffix() + string.Format(Strings.ModuleFourHeightFormat(), Environment.NewLine, height, maxHeadHeight));
        }
    }
}
