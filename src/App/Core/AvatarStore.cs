/*
 * Keeps the favourite-avatar list in the static Avatars field and writes it to an indented JSON
 * file at FilePath. Load must run first because it creates Instance, which Save checks before
 * writing anything. When no file exists, Load writes the current list, empty at startup.
 */
using AlnoRo.Util;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Localization;

namespace App.Core
{
    public class AvatarStore
    {
        public static AvatarStore Instance;

        public static void Save()
        {
            if (Instance == null)
            {
                return;
            }

            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Avatars, Formatting.Indented));
        }

        public static void Load()
        {
            if (!File.Exists(FilePath))
            {
                Instance = new AvatarStore();
                Save();
                return;
            }
            if (Instance == null)
            {
                Instance = new AvatarStore();
            }
            Avatars.Clear();
            // The file's contents replace the list object entirely, so code still holding the old
            // list stops seeing updates.
            Avatars = JsonConvert.DeserializeObject<List<avatar_struct>>(File.ReadAllText(FilePath));
        }

        public static List<avatar_struct> Avatars = new List<avatar_struct>();

        private static string FilePath = SettingsManager.DataFolder + Strings.ery();
    }
}
