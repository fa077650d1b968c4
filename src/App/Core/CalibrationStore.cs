/*
 * Keeps an in-memory list of per-avatar tracker calibrations and mirrors it to a JSON file in the
 * data folder. LoadCalibrations must run first, because until it does every save is skipped and
 * the file cannot be overwritten before it has been read. CaptureSteamCalibration waits half a
 * second, reads the local position and rotation of three tracking transforms and stores them for
 * the worn avatar, replacing any earlier Steam entry for it. TryApplyCalibration finds that entry
 * when an avatar is worn and writes it back to the transforms at once and again half a second
 * later.
 */
using MelonLoader;
using Newtonsoft.Json;
using AlnoRo.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using VRC.Core;
using VRCSDK2;

namespace App.Core
{
    public class CalibrationStore
    {
        /// <summary>
        /// Read by both capture and apply; when false, capture stores nothing and
        /// TryApplyCalibration returns true without touching the trackers.
        /// </summary>
        public static bool CalibrationEnabled = true;

        internal static List<Calibration> Calibrations = new List<Calibration>();
        /// <summary>
        /// The file name comes from the localization table, and the path is fixed when the class is
        /// first used.
        /// </summary>
        private static readonly string calibrationPath = SettingsManager.DataFolder + Localization.Strings.esi();

        /// <summary>
        /// Set only by LoadCalibrations and never cleared; SaveCalibrations does nothing while it
        /// is false.
        /// </summary>
        private static bool loaded = false;

        //-------------------------------------------------------------------------

        public static void ClearCalibrations()
        {
            Calibrations.Clear();
            // Memory is emptied unconditionally, but the file is only rewritten once loading has
            // run.
            SaveCalibrations();
        }

        public static void SaveCalibrations()
        {
            if (!loaded) return;
            File.WriteAllText(calibrationPath, JsonConvert.SerializeObject(Calibrations, Formatting.Indented));
        }

        public static void LoadCalibrations()
        {
            loaded = true;
            if (!File.Exists(calibrationPath))
            {
                // A missing file is created from the current list, which is empty unless entries
                // were captured before loading, and that list is kept.
                SaveCalibrations();
                return;
            }
            Calibrations.Clear();
            // Assigns a new list object rather than filling the old one, so the file's entries
            // replace everything held in memory.
            Calibrations = JsonConvert.DeserializeObject<List<Calibration>>(File.ReadAllText(calibrationPath));
        }

        public static IEnumerator CaptureSteamCalibration(VRCTrackingSteam steam)
        {
            // The avatar is looked up only after the wait, so the entry is stored for whichever
            // avatar is worn at that moment.
            yield return new WaitForSeconds(0.5f);
            ApiAvatar avatar = PlayerUtils.GetLocalVrcPlayer()?.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0();
            if (!CalibrationEnabled || avatar == null || steam == null) yield break;

            // Drops only a Steam entry for this avatar, so each avatar keeps at most one Steam
            // calibration while entries of other types survive.
            Calibrations = Calibrations.Where(calibration => calibration.AviId != avatar.id || calibration.Type != CalibType.Steam).ToList();
            // Transforms 12, 11 and 10 are stored under Hip, RightFoot and LeftFoot;
            // ApplyCalibration reads them back with the same mapping.
            Calibrations.Add(new Calibration()
            {
                Type = CalibType.Steam,
                AviId = avatar.id,
                AviName = avatar.name,
                Added = DateTime.Now,
                TracData = new Dictionary<TrackerType, CalibData>()
                {
                    { TrackerType.Hip, ToCalibData(steam.field_Public_Transform_12.localPosition, steam.field_Public_Transform_12.localRotation) },
                    { TrackerType.RightFoot, ToCalibData(steam.field_Public_Transform_11.localPosition , steam.field_Public_Transform_11.localRotation) },
                    { TrackerType.LeftFoot, ToCalibData(steam.field_Public_Transform_10.localPosition , steam.field_Public_Transform_10.localRotation) }
                }
            });
            // Written at once, so after loading the file matches the list after every capture.
            SaveCalibrations();
        }

        public static bool TryApplyCalibration(VRCTrackingSteam steam, string aviId)
        {
            // Returns true whenever nothing is applied: when disabled, when an argument is null,
            // when steam.field_Private_String_0 is null or when no entry matches; false means a
            // calibration was written.
            if (!CalibrationEnabled || steam == null || aviId == null || steam.field_Private_String_0 == null) return true;
            // The first match wins; capture keeps one Steam entry per avatar, but a loaded file
            // may hold more.
            Calibration found = Calibrations.Where(calibration => calibration.Type == CalibType.Steam && calibration.AviId == aviId).FirstOrDefault();
            if (found == null) return true;
            ApplyCalibration(found, steam);
            // Writes the same values again after half a second, so anything that moved these
            // transforms in that interval is overwritten.
            MelonCoroutines.Start(ApplyCalibrationDelayed(found, steam));
            return false;
        }

        private static IEnumerator ApplyCalibrationDelayed(Calibration calibration, VRCTrackingSteam steam)
        {
            yield return new WaitForSeconds(0.5f);
            ApplyCalibration(calibration, steam);
        }

        private static void ApplyCalibration(Calibration calibration, VRCTrackingSteam steam)
        {
            if (calibration == null || steam == null) return;
            // The indexer throws KeyNotFoundException if an entry lacks any of the three keys; a
            // null CalibData under a key instead gives a zero position and zero quaternion.
            CalibData hip = calibration.TracData[TrackerType.Hip];
            steam.field_Public_Transform_12.localPosition = ToPosition(hip);
            steam.field_Public_Transform_12.localRotation = ToRotation(hip);
            CalibData rightFoot = calibration.TracData[TrackerType.RightFoot];
            steam.field_Public_Transform_11.localPosition = ToPosition(rightFoot);
            steam.field_Public_Transform_11.localRotation = ToRotation(rightFoot);
            CalibData leftFoot = calibration.TracData[TrackerType.LeftFoot];
            steam.field_Public_Transform_10.localPosition = ToPosition(leftFoot);
            steam.field_Public_Transform_10.localRotation = ToRotation(leftFoot);
        }

        //-------------------------------------------------------------------------

        private static CalibData ToCalibData(Vector3 position, Quaternion rotation)
        {
            // Copies components into plain objects so Json.NET writes just numbers, e.g. position
            // (0.1, 0.9, 0) becomes Pos {X: 0.1, Y: 0.9, Z: 0}.
            return new CalibData()
            {
                Pos = new Position()
                {
                    X = position.x,
                    Y = position.y,
                    Z = position.z
                },
                Rot = new Rotation()
                {
                    X = rotation.x,
                    Y = rotation.y,
                    Z = rotation.z,
                    W = rotation.w
                }
            };
        }

        private static Vector3 ToPosition(CalibData data)
        {
            // Missing data falls back to the parent's origin.
            if (data?.Pos == null) return new Vector3(0f, 0f, 0f);
            return new Vector3(data.Pos.X, data.Pos.Y, data.Pos.Z);
        }

        private static Quaternion ToRotation(CalibData data)
        {
            // Missing rotation gives an all-zero quaternion, not identity.
            if (data?.Rot == null) return new Quaternion(0f, 0f, 0f, 0f);
            return new Quaternion(data.Rot.X, data.Rot.Y, data.Rot.Z, data.Rot.W);
        }
    }
}
