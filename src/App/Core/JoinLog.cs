/*
 * Keeps a newest-first log of visited worlds in memory and mirrors it to a JSON file in the data
 * folder. RecordJoinCoroutine waits until the room manager reports both a world and an instance,
 * announces the world name, then prepends an entry and rewrites the file if recording is on and
 * the log is loaded. LoadFromFile must run before any save takes effect. Until it sets isLoaded,
 * SaveToFile does nothing, so an empty startup list cannot overwrite the stored log. Only the
 * first 60 entries are ever written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using App.Core;
using Newtonsoft.Json;
using AlnoRo.Util;
using UnityEngine;

namespace App.Core
{
    public class JoinLog
    {
        public static bool RecordEnabled;
        /// <summary>
        /// Newest entry first. LoadFromFile clears this list object and then replaces it, so a
        /// reference taken before loading ends up holding the emptied old list.
        /// </summary>
        internal static List<AlnoRo.Util.Join> Entries;
        private static readonly string filePath;

        public static IEnumerator RecordJoinCoroutine()
        {
            // Polls once per frame until both the world and the instance are known, because both
            // are read below.
            while ((RoomManager.field_Internal_Static_ApiWorld_0 == null || RoomManager.field_Internal_Static_ApiWorldInstance_0 == null))
            {
                yield return null;
            }
            ColorUtil.Announce(Localization.Strings.fgp() + RoomManager.field_Internal_Static_ApiWorld_0.name);
            // The world announcement above happens even when recording is off or the log is not
            // loaded; only the entry is skipped.
            if ((!JoinLog.RecordEnabled || !JoinLog.isLoaded))
            {
                yield break;
            }
            AlnoRo.Util.Join item = new AlnoRo.Util.Join()
            {
                join_date = DateTime.Now,
                join_worldName = RoomManager.field_Internal_Static_ApiWorld_0.name,
                join_worldId = ((VRC.Core.ApiModel)RoomManager.field_Internal_Static_ApiWorld_0).id,
                join_instId = PlayerUtils.GetInstanceBaseId(RoomManager.field_Internal_Static_ApiWorldInstance_0),
                join_instIdWithTags = RoomManager.field_Internal_Static_ApiWorldInstance_0.instanceId
            };
            // Inserting at index 0 keeps the newest visit first, so the 60-entry cap in SaveToFile
            // drops the oldest ones.
            JoinLog.Entries.Insert(0, item);
            JoinLog.SaveToFile();
        }

        private static bool isLoaded;

        public static void ClearAndSave()
        {
            JoinLog.Entries.Clear();
            JoinLog.SaveToFile();
        }

        public static void SaveToFile()
        {
            if (!JoinLog.isLoaded)
            {
                return;
            }
            // A null list is written as an empty JSON array. For example, with 75 entries only the
            // first 60 are written, while all 75 stay in memory.
            File.WriteAllText(JoinLog.filePath, JsonConvert.SerializeObject(JoinLog.Entries?.Take(60) ?? new List<AlnoRo.Util.Join>(), Formatting.Indented));
        }

        public static void LoadFromFile()
        {
            // This is set first so that, when the file is missing, the SaveToFile call below
            // actually writes an empty log.
            JoinLog.isLoaded = true;
            if ((!File.Exists(JoinLog.filePath)))
            {
                JoinLog.SaveToFile();
                return;
            }
            JoinLog.Entries.Clear();
            JoinLog.Entries = JsonConvert.DeserializeObject<List<AlnoRo.Util.Join>>(File.ReadAllText(JoinLog.filePath));
        }

        static JoinLog()
        {
            JoinLog.RecordEnabled = true;
            JoinLog.Entries = new List<AlnoRo.Util.Join>();
            JoinLog.filePath = new StringBuilder().Append(SettingsManager.DataFolder).Append(Localization.Strings.evj()).ToString();
        }
    }
}
namespace AlnoRo.Util
{
    /// <summary>
    /// One visited world: join time, world name and id, the instance id with tags stripped, and the
    /// full instance id.
    /// </summary>
    public class Join
    {
        public DateTime join_date;
        public string join_worldName;
        public string join_worldId;
        public string join_instId;
        public string join_instIdWithTags;
    }
}
