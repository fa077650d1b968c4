/*
 * Keeps a local list of user IDs marked as friends, each with the time it was added, and mirrors
 * it to a JSON file. LoadFriends must run before AddFriend or RemoveFriend do anything and before
 * any save reaches disk. Every change is written to the file immediately.
 */
using Newtonsoft.Json;
using AlnoRo.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace App.Core
{
    public class FriendStore
    {
        internal static List<friend> friends = new List<friend>();
        private static readonly string friendsPath = SettingsManager.DataFolder + Localization.Strings.esp();

        private static bool loaded = false;

        //-------------------------------------------------------------------------

        public static bool IsFriend(string userId)
        {
            // Exact, case-sensitive comparison, and it answers from memory even before loading.
            return friends.Any(f => f.UserId == userId);
        }

        public static void AddFriend(string userId)
        {
            // Blank IDs, IDs already present and calls before loading are ignored, so each ID
            // appears at most once.
            if (string.IsNullOrWhiteSpace(userId) || friends.Any(f => f.UserId == userId) || !loaded) return;
            friends.Add(new friend()
            {
                UserId = userId,
                Added = DateTime.Now
            });
            SaveFriends();
        }

        public static void RemoveFriend(string userId)
        {
            if (string.IsNullOrWhiteSpace(userId) || !friends.Any(f => f.UserId == userId) || !loaded) return;
            // Builds a new list without the ID instead of removing in place.
            friends = friends.Where(f => f.UserId != userId).ToList();
            SaveFriends();
        }

        public static void ClearFriends()
        {
            // Memory is emptied even before loading, but the file is only written once loaded.
            friends.Clear();
            SaveFriends();
        }

        internal static void SaveFriends()
        {
            if (!loaded) return;
            File.WriteAllText(friendsPath, JsonConvert.SerializeObject(ListUtil.CopyList<friend>(friends), Formatting.Indented));
        }

        public static void LoadFriends()
        {
            loaded = true;
            if (!File.Exists(friendsPath))
            {
                SaveFriends();
                return;
            }
            friends.Clear();
            // The file's contents replace the in-memory list wholesale.
            friends = JsonConvert.DeserializeObject<List<friend>>(File.ReadAllText(friendsPath));
        }
    }
}
