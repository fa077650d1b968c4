/*
 * Records other players joining the current world, newest first, along with the world and
 * instance, and writes the 60 newest to a JSON file. LoadJoins must run first, because until then
 * joins are ignored and saves do nothing. The local player's own join only stamps worldJoinTime,
 * which is shared by later entries. Saving is gated by a dirty flag and a five-second throttle.
 */
using Newtonsoft.Json;
using AlnoRo.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using VRC;
using VRC.Core;

namespace App.Core
{
    public class JoinLogger
    {
        internal static List<UserJoin> UserJoins = new List<UserJoin>();
        private static readonly string joinsFilePath = SettingsManager.DataFolder + Localization.Strings.evi();
        private static DateTime worldJoinTime;
        private static bool loaded;
        private static bool dirty = false;
        public static bool LogJoins = true;
        private static float nextSaveTime = 0f;

        public static IEnumerator UserJoinRoutine(Player player)
        {
            APIUser user = player.Method_Internal_get_APIUser_0();
            // Polls once per frame until the player's user and id exist.
            while (user == null || user.id == null)
            {
                yield return null;
                user = player.Method_Internal_get_APIUser_0();
            }
            if (user.id == PlayerUtils.GetLocalUserId())
            {
                worldJoinTime = DateTime.Now;
                yield break;
            }
            else
            {
                // Waits once per frame until both the world and its instance are known, so the
                // entry can be filled in.
                while (RoomManager.field_Internal_Static_ApiWorld_0 == null || RoomManager.field_Internal_Static_ApiWorldInstance_0 == null)
                {
                    yield return null;
                }
                // Joins seen while logging is off or before loading are dropped, not added later.
                if (LogJoins && loaded)
                {
                    ColorUtil.AnnounceJoin(Localization.Strings.elp() + user.displayName + Localization.Strings.eul() + user.id + Localization.Strings.fgn(), Localization.Strings.elp() + user.displayName + Localization.Strings.fgo());
                    UserJoin join = new UserJoin()
                    {
                        worldDate = worldJoinTime,
                        worldName = RoomManager.field_Internal_Static_ApiWorld_0.name,
                        worldId = RoomManager.field_Internal_Static_ApiWorld_0.id,
                        instId = PlayerUtils.GetInstanceBaseId(RoomManager.field_Internal_Static_ApiWorldInstance_0),
                        userDate = DateTime.Now,
                        userName = user.displayName,
                        userId = user.id
                    };
                    // Inserting at the front keeps the list newest first, so Take(60) in SaveJoins
                    // keeps the newest entries.
                    UserJoins.Insert(0, join);
                    dirty = true;
                }
            }
        }

        /// <summary>
        /// Resetting the throttle lets the next SaveJoins write the empty list at once.
        /// </summary>
        public static void ResetJoins()
        {
            UserJoins.Clear();
            nextSaveTime = Time.time;
            dirty = true;
        }

        /// <summary>
        /// Writes immediately, but only if LoadJoins has already run.
        /// </summary>
        public static void ForceSave()
        {
            dirty = true;
            nextSaveTime = Time.time;
            SaveJoins();
        }

        public static IEnumerator SaveJoinsRoutine()
        {
            SaveJoins();
            yield break;
        }

        /// <summary>
        /// While the throttle is active, dirty stays set, so a later call still writes the change.
        /// </summary>
        private static void SaveJoins()
        {
            float now = Time.time;
            if (!loaded || !dirty || now < nextSaveTime)
            {
                return;
            }
            nextSaveTime = now + 5f;
            File.WriteAllText(joinsFilePath, JsonConvert.SerializeObject(UserJoins?.Take(60) ?? new List<UserJoin>(), Formatting.Indented));
            dirty = false;
        }

        public static void LoadJoins()
        {
            // Set even when the file is missing. In that case dirty is set so the current list is
            // written on the next save.
            loaded = true;
            if (!File.Exists(joinsFilePath))
            {
                dirty = true;
                return;
            }
            UserJoins.Clear();
            // Replaces the list wholesale with the file's contents, discarding any entries held in
            // memory.
            UserJoins = JsonConvert.DeserializeObject<List<UserJoin>>(File.ReadAllText(joinsFilePath));
        }
    }
}
