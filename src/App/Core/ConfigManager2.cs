/*
 * Holds every settings profile in one static Configs object and converts between Unity values and
 * the plain serializable records stored in each profile. LoadConfigs fills CurrentConfigs from the
 * JSON file at ConfigPath, or with an empty set. AddConfig, RemoveConfig and the typed Add, Set
 * and Get methods then change it in memory, and only SaveConfigs writes it back. Every typed
 * accessor finds its profile by id through GetConfig and works on one dictionary per value type,
 * keyed by a caller-chosen string. The alias below makes Plane mean AlnoRo.Util.Plane rather
 * than UnityEngine's Plane.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Ui;
using Localization;
using Newtonsoft.Json;
using AlnoRo.Util;
using UnityEngine;
using Plane = AlnoRo.Util.Plane;

namespace App.Core
{
    public class ConfigManager2
    {
        /// <summary>
        /// Shared state for every method, and null until LoadConfigs runs. AddConfig, RemoveConfig
        /// and SaveConfigs return quietly while it is null, but GetConfig, and so every typed
        /// accessor, reads it directly, so LoadConfigs must come first.
        /// </summary>
        internal static Configs CurrentConfigs = null;
        /// <summary>
        /// Built once, when the type is first used, by appending the result of Strings.esr() to
        /// SettingsManager.DataFolder as plain text, so no separator is inserted between them.
        /// </summary>
        private static readonly string ConfigPath = string.Concat(SettingsManager.DataFolder, Strings.esr());

        /// <summary>
        /// With no id, or an id that matches no profile, the new profile is blank. Otherwise it
        /// starts from whatever ListUtil.DeepCopy returns for the matching profile, and falls back
        /// to blank if that is null.
        /// </summary>
        public static void AddConfig(int? id = null)
        {
            if (CurrentConfigs == null)
                return;
            var config = new Config();
            if (id.HasValue)
            {
                var source = CurrentConfigs.configurations.FirstOrDefault(c => c.id == id.Value);
                var copy = source == null ? null : ListUtil.DeepCopy<Config>(source);
                config = copy ?? config;
            }
            // New ids are one above the current highest, so ids 0, 2 and 5 give 6 and an empty
            // list gives 0; any id carried over from the source is overwritten here. Only the
            // maximum counts, so removing the highest profile lets its id be handed out again:
            // with ids 0 and 1, removing 1 and then adding gives 1.
            config.id = CurrentConfigs.configurations.Any() ? CurrentConfigs.configurations.Max(c => c.id) + 1 : 0;
            CurrentConfigs.configurations.Add(config);
            // The first profile added to an empty set becomes the active one; later additions
            // leave activeConfig alone.
            if (CurrentConfigs.configurations.Count == 1) 
                CurrentConfigs.activeConfig = CurrentConfigs.configurations.First().id;
        }
        public static void RemoveConfig(int id)
        {
            if (CurrentConfigs == null)
                return;
            // Rebuilds the list without every profile that carries that id. An unknown id leaves
            // the contents unchanged, and activeConfig is not touched.
            CurrentConfigs.configurations = CurrentConfigs.configurations.Where(c => c.id != id).ToList();
        }
        public static void SaveConfigs()
        {
            if (CurrentConfigs == null)
                return;
            // Overwrites the whole file with indented JSON of every profile, including the active
            // id and creation times.
            File.WriteAllText(ConfigPath, JsonConvert.SerializeObject(CurrentConfigs, Formatting.Indented));
        }
        public static void LoadConfigs()
        {
            // A missing file yields an empty set in memory only; nothing is written until
            // SaveConfigs.
            if (!File.Exists(ConfigPath))
            {
                CurrentConfigs = new Configs();
                return;
            }
            // A file holding the JSON literal null deserializes to null, so a fresh empty set is
            // used instead. Fields absent from the JSON keep the values the constructors set. Read
            // or parse failures are not caught and reach the caller.
            CurrentConfigs = JsonConvert.DeserializeObject<Configs>(File.ReadAllText(ConfigPath)) ?? new Configs();
        }

        /// <summary>
        /// Shared lookup for all typed accessors. It returns the first profile with the id, and
        /// when none matches it throws a plain Exception whose message is formatted from
        /// Strings.esq() with the id.
        /// </summary>
        private static Config GetConfig(int id)
        {
            var config = CurrentConfigs.configurations.FirstOrDefault(c => c.id == id);
            if (config == null)
                throw new Exception(string.Format(Strings.esq(), id));
            return config;
        }
        /// <summary>
        /// Add methods write only when the key is absent, so they seed a default without
        /// overwriting a stored value; calling again with another value changes nothing.
        /// </summary>
        public static void AddBoolean(int id, string key, bool value)
        {
            var config = GetConfig(id);
            if (!config.booleans.ContainsKey(key))
                config.booleans.Add(key, value);
        }
        /// <summary>
        /// Set methods replace any existing entry, removing it first because Dictionary.Add throws
        /// on a duplicate key.
        /// </summary>
        public static void SetBoolean(int id, string key, bool value)
        {
            var config = GetConfig(id);
            if (config.booleans.ContainsKey(key))
                config.booleans.Remove(key);
            config.booleans.Add(key, value);
        }
        public static bool GetBoolean(int id, string key, Dictionary<string, bool> defaults = null)
        {
            var config = GetConfig(id);
            if (config.booleans.ContainsKey(key))
                return config.booleans[key];
            // Falls back to the caller's defaults table, and to false when the key is in neither
            // place.
            return defaults != null && defaults.ContainsKey(key) && defaults[key];
        }
        public static void AddInteger(int id, string key, int value)
        {
            var config = GetConfig(id);
            if (!config.integers.ContainsKey(key))
                config.integers.Add(key, value);
        }
        public static void SetInteger(int id, string key, int value)
        {
            var config = GetConfig(id);
            if (config.integers.ContainsKey(key))
                config.integers.Remove(key);
            config.integers.Add(key, value);
        }
        public static int GetInteger(int id, string key, Dictionary<string, int> defaults = null)
        {
            var config = GetConfig(id);
            if (config.integers.ContainsKey(key))
                return config.integers[key];
            // A key missing from both the profile and defaults gives 0.
            return defaults != null && defaults.ContainsKey(key) ? defaults[key] : 0;
        }
        public static void AddString(int id, string key, string value)
        {
            var config = GetConfig(id);
            if (!config.strings.ContainsKey(key))
                config.strings.Add(key, value);
        }
        public static void SetString(int id, string key, string value)
        {
            var config = GetConfig(id);
            if (config.strings.ContainsKey(key))
                config.strings.Remove(key);
            config.strings.Add(key, value);
        }
        public static string GetString(int id, string key, Dictionary<string, string> defaults = null)
        {
            var config = GetConfig(id);
            if (config.strings.ContainsKey(key))
                return config.strings[key];
            // A key missing from both gives an empty string, but a null stored through SetString
            // is returned as null.
            return defaults != null && defaults.ContainsKey(key) ? defaults[key] : string.Empty;
        }
        public static void AddFloat(int id, string key, float value)
        {
            var config = GetConfig(id);
            if (!config.floats.ContainsKey(key))
                config.floats.Add(key, value);
        }
        public static void SetFloat(int id, string key, float value)
        {
            var config = GetConfig(id);
            if (config.floats.ContainsKey(key))
                config.floats.Remove(key);
            config.floats.Add(key, value);
        }
        /// <summary>
        /// Unlike the other typed getters, this one takes no defaults table, so a missing key gives
        /// 0.
        /// </summary>
        public static float GetFloat(int id, string key)
        {
            var config = GetConfig(id);
            if (config.floats.ContainsKey(key))
                return config.floats[key];
            return 0f;
        }
        /// <summary>
        /// Unity colour channels in the 0 to 1 range are stored scaled to 0 to 255, so r 0.5 is
        /// kept as R 127.5. A null colour is stored as a null entry rather than skipped, so the key
        /// then counts as present.
        /// </summary>
        public static void AddColor(int id, string key, Color? value)
        {
            var config = GetConfig(id);
            if (!config.colors.ContainsKey(key))
                config.colors.Add(key, value == null ? null :
                    new ColorSetting { R = value.Value.r * 255f, G = value.Value.g * 255, B = value.Value.b * 255, A = value.Value.a * 255 });
        }
        public static void SetColor(int id, string key, Color? value)
        {
            var config = GetConfig(id);
            if (config.colors.ContainsKey(key))
                config.colors.Remove(key);
            config.colors.Add(key, value == null ? null :
                new ColorSetting { R = value.Value.r * 255f, G = value.Value.g * 255, B = value.Value.b * 255, A = value.Value.a * 255 });
        }
        /// <summary>
        /// Dividing by 255 undoes the scaling, so R 127.5 reads back as 0.5. A stored null entry
        /// returns null, while a key never stored returns white.
        /// </summary>
        public static Color? GetColor(int id, string key)
        {
            var config = GetConfig(id);
            if (config.colors.ContainsKey(key))
            {
                var color = config.colors[key];
                if (color == null)
                    return null;
                return new Color(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
            }
            return Color.white;
        }
        /// <summary>
        /// Copies the three vector components into a Position record so the value serializes as
        /// plain numbers.
        /// </summary>
        public static void AddPosition(int id, string key, Vector3 value)
        {
            var config = GetConfig(id);
            if (!config.positions.ContainsKey(key))
                config.positions.Add(key, new Position { X = value.x, Y = value.y, Z = value.z });
        }
        public static void SetPosition(int id, string key, Vector3 value)
        {
            var config = GetConfig(id);
            if (config.positions.ContainsKey(key))
                config.positions.Remove(key);
            config.positions.Add(key, new Position { X = value.x, Y = value.y, Z = value.z });
        }
        public static Vector3 GetPosition(int id, string key)
        {
            var config = GetConfig(id);
            if (config.positions.ContainsKey(key))
            {
                var position = config.positions[key];
                return new Vector3(position.X, position.Y, position.Z);
            }
            // A missing key gives the zero vector.
            return new Vector3();
        }
        /// <summary>
        /// All four quaternion components are stored exactly as given, with no normalising.
        /// </summary>
        public static void AddRotation(int id, string key, Quaternion value)
        {
            var config = GetConfig(id);
            if (!config.rotations.ContainsKey(key))
                config.rotations.Add(key, new Rotation { X = value.x, Y = value.y, Z = value.z, W = value.w });
        }
        public static void SetRotation(int id, string key, Quaternion value)
        {
            var config = GetConfig(id);
            if (config.rotations.ContainsKey(key))
                config.rotations.Remove(key);
            config.rotations.Add(key, new Rotation { X = value.x, Y = value.y, Z = value.z, W = value.w });
        }
        public static Quaternion GetRotation(int id, string key)
        {
            var config = GetConfig(id);
            if (config.rotations.ContainsKey(key))
            {
                var rotation = config.rotations[key];
                return new Quaternion(rotation.X, rotation.Y, rotation.Z, rotation.W);
            }
            // A missing key gives new Quaternion(), which is all zeros rather than the identity
            // rotation.
            return new Quaternion();
        }
        /// <summary>
        /// Maps each camera field to a CameraSetting field, several under other names:
        /// OverrideAspect to UseFixedAspect, UsePhysicalProperties to PhysicalProperties,
        /// UseOcclusionCulling to OcclusionCulling, LayerCullSpherical to CullingSpherical and
        /// TerrainScale to LodDistMultiplier. The SensorSize and LensShift vectors become Plane
        /// records. GetCamera applies the reverse mapping, so a field added to one of these three
        /// methods must be added to all of them. A null state is kept as a null entry.
        /// </summary>
        public static void AddCamera(int id, string key, CameraTweaks.CameraState value)
        {
            var config = GetConfig(id);
            if (!config.cameras.ContainsKey(key))
                config.cameras.Add(key, value == null ? null : new CameraSetting
                {
                    FarClip = value.FarClip,
                    NearClip = value.NearClip,
                    FieldOfView = value.FieldOfView,
                    Aspect = value.Aspect,
                    Depth = value.Depth,
                    FocalLength = value.FocalLength,
                    StereoConvergence = value.StereoConvergence,
                    StereoSeparation = value.StereoSeparation,
                    SensorSize = new Plane { X = value.SensorSize.x, Y = value.SensorSize.y },
                    LensShift = new Plane { X = value.LensShift.x, Y = value.LensShift.y },
                    UseFixedAspect = value.OverrideAspect,
                    PhysicalProperties = value.UsePhysicalProperties,
                    AllowHDR = value.AllowHDR,
                    AllowMSAA = value.AllowMSAA,
                    AllowDynamicResolution = value.AllowDynamicResolution,
                    OcclusionCulling = value.UseOcclusionCulling,
                    CullingSpherical = value.LayerCullSpherical,
                    GateFit = value.GateFit,
                    LodDistMultiplier = value.TerrainScale
                });
        }
        /// <summary>
        /// Uses the same field mapping as AddCamera but replaces any existing entry.
        /// </summary>
        public static void SetCamera(int id, string key, CameraTweaks.CameraState value)
        {
            var config = GetConfig(id);
            if (config.cameras.ContainsKey(key))
                config.cameras.Remove(key);

            config.cameras.Add(key, value == null ? null : new CameraSetting
            {
                FarClip = value.FarClip,
                NearClip = value.NearClip,
                FieldOfView = value.FieldOfView,
                Aspect = value.Aspect,
                Depth = value.Depth,
                FocalLength = value.FocalLength,
                StereoConvergence = value.StereoConvergence,
                StereoSeparation = value.StereoSeparation,
                SensorSize = new Plane { X = value.SensorSize.x, Y = value.SensorSize.y },
                LensShift = new Plane { X = value.LensShift.x, Y = value.LensShift.y },
                UseFixedAspect = value.OverrideAspect,
                PhysicalProperties = value.UsePhysicalProperties,
                AllowHDR = value.AllowHDR,
                AllowMSAA = value.AllowMSAA,
                AllowDynamicResolution = value.AllowDynamicResolution,
                OcclusionCulling = value.UseOcclusionCulling,
                CullingSpherical = value.LayerCullSpherical,
                GateFit = value.GateFit,
                LodDistMultiplier = value.TerrainScale
            });
        }
        /// <summary>
        /// A stored null entry and a missing key both return null, so callers cannot tell the two
        /// cases apart here.
        /// </summary>
        public static CameraTweaks.CameraState GetCamera(int id, string key)
        {
            var config = GetConfig(id);
            if (config.cameras.ContainsKey(key))
            {
                var setting = config.cameras[key];
                if (setting == null)
                    return null;
                var state = new CameraTweaks.CameraState()
                {
                    FarClip = setting.FarClip,
                    NearClip = setting.NearClip,
                    FieldOfView = setting.FieldOfView,
                    Aspect = setting.Aspect,
                    Depth = setting.Depth,
                    FocalLength = setting.FocalLength,
                    StereoConvergence = setting.StereoConvergence,
                    StereoSeparation = setting.StereoSeparation,
                    SensorSize = new Vector2(setting.SensorSize.X, setting.SensorSize.Y),
                    LensShift = new Vector2(setting.LensShift.X, setting.LensShift.Y),
                    OverrideAspect = setting.UseFixedAspect,
                    UsePhysicalProperties = setting.PhysicalProperties,
                    AllowHDR = setting.AllowHDR,
                    AllowMSAA = setting.AllowMSAA,
                    AllowDynamicResolution = setting.AllowDynamicResolution,
                    UseOcclusionCulling = setting.OcclusionCulling,
                    LayerCullSpherical = setting.CullingSpherical,
                    GateFit = setting.GateFit,
                    TerrainScale = setting.LodDistMultiplier
                };
                return state;
            }
            return null;
        }
    }
}
