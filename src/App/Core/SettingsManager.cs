/*
 * Keeps the add-on's settings in the active profile of ConfigManager2, whose file lies in
 * DataFolder. LoadSettings creates DataFolder, loads the profiles (making a first one when there is
 * none), seeds every setting the profile lacks with its built-in default, and copies the stored
 * values into SettingsStore's typed dictionaries and into the static fields the menu pages edit.
 * SaveSettings writes those fields, the rank colours and the camera state back into the profile
 * and saves the file; SaveAllSettings also writes every other store. SavePathSettings keeps
 * ExitGuardModule's pending target, position and rotation for the next start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlnoRo.Util;
using App.Ui;
using UnityEngine;

namespace App.Core
{
    public static class SettingsManager
    {
        /// <summary>
        /// The add-on's data folder under the folder the game runs in, ending with a separator so
        /// file names can be appended directly.
        /// </summary>
        public static string DataFolder = Path.Combine(Environment.CurrentDirectory, "UserData", "App") + Path.DirectorySeparatorChar;

        /// <summary>
        /// Set once the settings are loaded in the current profile format; caught errors are only
        /// logged from then on.
        /// </summary>
        public static bool IsMigrated = false;

        /// <summary>
        /// Id of the profile whose values are in force.
        /// </summary>
        public static int ActiveProfile => ConfigManager2.CurrentConfigs.activeConfig;

        /// <summary>
        /// Keys of every stored setting and the values in force, read by the settings pages as the
        /// default of each slider and reset button.
        /// </summary>
        public static class SettingsStore
        {
            public const string bpy = "maxParticles";
            public const string bpz = "maxParticleSystems";
            public const string bqa = "maxPolygons";
            public const string bqb = "maxMeshFilters";
            public const string bqc = "maxMaterials";
            public const string bqd = "maxAudioSources";
            public const string bqe = "maxAnimatorBones";
            public const string bqf = "maxCollisionBodies";
            public const string bqg = "maxLightBudget";
            public const string bqh = "maxPhysicsTransforms";
            public const string bqi = "maxClothCount";
            public const string bqj = "maxClothVertices";
            public const string bqk = "maxClothSolverFrequency";
            public const string bql = "maxConstraints";
            public const string bqm = "maxRigidbodies";
            public const string bqn = "maxTransforms";
            public const string bqo = "maxDynamicBoneRate";
            public const string bqp = "maxIkIterations";
            public const string bqq = "maxLightCount";
            public const string bqr = "maxColliders";
            public const string bqs = "maxAnimators";
            public const string bqt = "eventMaxStringLength";
            public const string bqu = "eventMaxByteArrayLength";
            public const string bqv = "eventMaxCustomDataSize";
            public const string bqw = "nameplateFontSize";
            public const string bqx = "cappedFrameRate";
            public const string bqy = "cursorFrame";
            public const string bqz = "limiterFrameRate";
            public const string bra = "limiterMaxFrameRate";
            public const string brx = "movementSpeed";
            public const string bry = "strafeSpeed";
            public const string brz = "effectsFirstValue";
            public const string bsa = "effectsSecondValue";
            public const string bsb = "headLightIntensity";
            public const string bsc = "headLightRange";
            public const string bsd = "previewOrthographicSize";
            public const string bse = "previewSize";
            public const string bsg = "moduleFourValue";
            public const string bsh = "eventMaxPerWindow";
            public const string bsi = "eventMinGapSeconds";
            public const string bsj = "autoDistanceRange";
            public const string bsk = "distanceHideRange";
            public const string bsm = "previewCameraOffset";
            public const string bsn = "previewPanelPosition";
            public const string bso = "thirdPersonOffset";
            public const string bsp = "launcherPosition";
            public const string bsq = "mirrorOffset";
            public const string bsr = "mirrorScale";
            public const string bss = "previewCameraRotation";
            public const string bst = "thirdPersonRotation";

            public static Dictionary<string, int> IntSettings = Ints.ToDictionary(x => x.Key, x => x.Value.Default);

            public static Dictionary<string, float> FloatSettings = Floats.ToDictionary(x => x.Key, x => x.Value.Default);

            public static Dictionary<string, Vector3> Vector3Settings = Vectors.ToDictionary(x => x.Key, x => x.Value.Default);

            public static Dictionary<string, Quaternion> QuaternionSettings = Quaternions.ToDictionary(x => x.Key, x => x.Value.Default);
        }

        /// <summary>
        /// One stored setting: its built-in default and the static field it is copied into.
        /// </summary>
        private class Setting<T>
        {
            public T Default;
            public Func<T> Get;
            public Action<T> Set;

            public Setting(T defaultValue, Func<T> get, Action<T> set)
            {
                Default = defaultValue;
                Get = get;
                Set = set;
            }
        }

        private static readonly Dictionary<string, Setting<int>> Ints = new Dictionary<string, Setting<int>>
        {
            { SettingsStore.bpy, new Setting<int>(50000, () => AvatarOptimizer.maxParticles, v => AvatarOptimizer.maxParticles = v) },
            { SettingsStore.bpz, new Setting<int>(50, () => AvatarOptimizer.maxParticleSystems, v => AvatarOptimizer.maxParticleSystems = v) },
            { SettingsStore.bqa, new Setting<int>(500000, () => AvatarOptimizer.maxPolygons, v => AvatarOptimizer.maxPolygons = v) },
            { SettingsStore.bqb, new Setting<int>(75, () => AvatarOptimizer.maxMeshFilters, v => AvatarOptimizer.maxMeshFilters = v) },
            { SettingsStore.bqc, new Setting<int>(75, () => AvatarOptimizer.maxMaterials, v => AvatarOptimizer.maxMaterials = v) },
            { SettingsStore.bqd, new Setting<int>(32, () => AvatarOptimizer.maxAudioSources, v => AvatarOptimizer.maxAudioSources = v) },
            { SettingsStore.bqe, new Setting<int>(32, () => AvatarOptimizer.maxAnimatorBones, v => AvatarOptimizer.maxAnimatorBones = v) },
            { SettingsStore.bqf, new Setting<int>(256, () => AvatarOptimizer.maxCollisionBodies, v => AvatarOptimizer.maxCollisionBodies = v) },
            { SettingsStore.bqg, new Setting<int>(32, () => AvatarOptimizer.maxLightBudget, v => AvatarOptimizer.maxLightBudget = v) },
            { SettingsStore.bqh, new Setting<int>(256, () => AvatarOptimizer.maxPhysicsTransforms, v => AvatarOptimizer.maxPhysicsTransforms = v) },
            { SettingsStore.bqi, new Setting<int>(100, () => AvatarOptimizer.maxClothCount, v => AvatarOptimizer.maxClothCount = v) },
            { SettingsStore.bqj, new Setting<int>(500000, () => AvatarOptimizer.maxClothVertices, v => AvatarOptimizer.maxClothVertices = v) },
            { SettingsStore.bqk, new Setting<int>(30, () => AvatarOptimizer.maxClothSolverFrequency, v => AvatarOptimizer.maxClothSolverFrequency = v) },
            { SettingsStore.bql, new Setting<int>(25, () => AvatarOptimizer.maxConstraints, v => AvatarOptimizer.maxConstraints = v) },
            { SettingsStore.bqm, new Setting<int>(250, () => AvatarOptimizer.maxRigidbodies, v => AvatarOptimizer.maxRigidbodies = v) },
            { SettingsStore.bqn, new Setting<int>(500, () => AvatarOptimizer.maxTransforms, v => AvatarOptimizer.maxTransforms = v) },
            { SettingsStore.bqo, new Setting<int>(30, () => AvatarOptimizer.maxDynamicBoneRate, v => AvatarOptimizer.maxDynamicBoneRate = v) },
            { SettingsStore.bqp, new Setting<int>(32, () => AvatarOptimizer.maxIkIterations, v => AvatarOptimizer.maxIkIterations = v) },
            { SettingsStore.bqq, new Setting<int>(32, () => AvatarOptimizer.maxLightCount, v => AvatarOptimizer.maxLightCount = v) },
            { SettingsStore.bqr, new Setting<int>(175, () => AvatarOptimizer.maxColliders, v => AvatarOptimizer.maxColliders = v) },
            { SettingsStore.bqs, new Setting<int>(250, () => AvatarOptimizer.maxAnimators, v => AvatarOptimizer.maxAnimators = v) },
            { SettingsStore.bqt, new Setting<int>(75, () => EventGuard.MaxStringLength, v => EventGuard.MaxStringLength = v) },
            { SettingsStore.bqu, new Setting<int>(300, () => EventGuard.MaxByteArrayLength, v => EventGuard.MaxByteArrayLength = v) },
            { SettingsStore.bqv, new Setting<int>(6000, () => EventGuard.MaxCustomDataSize, v => EventGuard.MaxCustomDataSize = v) },
            { SettingsStore.bqw, new Setting<int>(50, () => NameplateManager.baseFontSize, v => NameplateManager.baseFontSize = v) },
            { SettingsStore.bqx, new Setting<int>(240, () => FrameRateSettings.cappedFrameRate, v => FrameRateSettings.cappedFrameRate = v) },
            { SettingsStore.bqy, new Setting<int>(0, () => NameplateManager.cursorFrameIndex, v => NameplateManager.cursorFrameIndex = v) },
            { SettingsStore.bqz, new Setting<int>(PerformanceLimiter.abs, () => PerformanceLimiter.abs, v => PerformanceLimiter.abs = v) },
            { SettingsStore.bra, new Setting<int>(PerformanceLimiter.maxFrameRate, () => PerformanceLimiter.maxFrameRate, v => PerformanceLimiter.maxFrameRate = v) }
        };

        private static readonly Dictionary<string, Setting<float>> Floats = new Dictionary<string, Setting<float>>
        {
            { SettingsStore.bry, new Setting<float>(MovementTuner.alternateStrafeSpeed, () => MovementTuner.alternateStrafeSpeed, v => MovementTuner.alternateStrafeSpeed = v) },
            { SettingsStore.brx, new Setting<float>(MovementTuner.cmd, () => MovementTuner.cmd, v => MovementTuner.cmd = v) },
            { SettingsStore.brz, new Setting<float>(CameraEffects.cgd, () => CameraEffects.cgd, v => CameraEffects.cgd = v) },
            { SettingsStore.bsa, new Setting<float>(CameraEffects.cge, () => CameraEffects.cge, v => CameraEffects.cge = v) },
            { SettingsStore.bsg, new Setting<float>(ModuleFour.ue, () => ModuleFour.ue, v => ModuleFour.ue = v) },
            { SettingsStore.bse, new Setting<float>(200f, () => PlayerPreview.PreviewSize, v => PlayerPreview.PreviewSize = v) },
            { SettingsStore.bsd, new Setting<float>(12f, () => PlayerPreview.OrthographicSize, v => PlayerPreview.OrthographicSize = v) },
            { SettingsStore.bsh, new Setting<float>(10f, () => EventGuard.MaxEventsPerWindow, v => EventGuard.MaxEventsPerWindow = v) },
            { SettingsStore.bsi, new Setting<float>(0.5f, () => EventGuard.MinEventGapSeconds, v => EventGuard.MinEventGapSeconds = v) },
            { SettingsStore.bsj, new Setting<float>(10f, () => NameplateManager.autoDistanceRange, v => NameplateManager.autoDistanceRange = v) },
            { SettingsStore.bsk, new Setting<float>(20f, () => NameplateManager.distanceHideRange, v => NameplateManager.distanceHideRange = v) },
            { SettingsStore.bsb, new Setting<float>(2f, () => LightBoost.Intensity, v => LightBoost.Intensity = v) },
            { SettingsStore.bsc, new Setting<float>(200f, () => LightBoost.Range, v => LightBoost.Range = v) }
        };

        private static readonly Dictionary<string, Setting<Vector3>> Vectors = new Dictionary<string, Setting<Vector3>>
        {
            { SettingsStore.bsn, new Setting<Vector3>(new Vector3(400f, 400f, 0f), () => PlayerPreview.PanelPosition, v => PlayerPreview.PanelPosition = v) },
            { SettingsStore.bsm, new Setting<Vector3>(new Vector3(0f, 2f, 0f), () => PlayerPreview.CameraOffset, v => PlayerPreview.CameraOffset = v) },
            { SettingsStore.bso, new Setting<Vector3>(new Vector3(-2f, 0f, 0f), () => CameraSwitcher.CameraOffset, v => CameraSwitcher.CameraOffset = v) },
            { SettingsStore.bsp, new Setting<Vector3>(new Vector3(0f, 0f, 0f), () => HotkeyBinder.Origin, v => HotkeyBinder.Origin = v) },
            { SettingsStore.bsr, new Setting<Vector3>(new Vector3(2f, 1.5f, 1f), () => MirrorManager.baseScale, v => MirrorManager.baseScale = v) },
            { SettingsStore.bsq, new Setting<Vector3>(new Vector3(1f, 0f, 0f), () => MirrorManager.followOffset, v => MirrorManager.followOffset = v) }
        };

        private static readonly Dictionary<string, Setting<Quaternion>> Quaternions = new Dictionary<string, Setting<Quaternion>>
        {
            { SettingsStore.bss, new Setting<Quaternion>(new Quaternion(90f, 0f, 0f, 0f), () => PlayerPreview.CameraRotation, v => PlayerPreview.CameraRotation = v) },
            { SettingsStore.bst, new Setting<Quaternion>(new Quaternion(0f, 0f, 0f, 0f), () => CameraSwitcher.CameraRotation, v => CameraSwitcher.CameraRotation = v) }
        };

        private const string CameraKey = "camera";
        private const string ColorKeyPrefix = "color.";
        private const string CursorColorKey = "cursorColor";
        private const string PendingTargetKey = "pendingTarget";
        private const string PendingPositionKey = "pendingPosition";
        private const string PendingRotationKey = "pendingRotation";

        /// <summary>
        /// Loads the profiles and puts the active profile's values in force.
        /// </summary>
        public static void LoadSettings()
        {
            Directory.CreateDirectory(DataFolder);
            ConfigManager2.LoadConfigs();
            if (!ConfigManager2.CurrentConfigs.configurations.Any())
            {
                ConfigManager2.AddConfig();
            }
            if (!ConfigManager2.CurrentConfigs.configurations.Any(c => c.id == ActiveProfile))
            {
                ConfigManager2.CurrentConfigs.activeConfig = ConfigManager2.CurrentConfigs.configurations.First().id;
            }
            ApplyProfile();
            IsMigrated = true;
        }

        /// <summary>
        /// Copies the active profile into SettingsStore and the static fields, seeding what the
        /// profile lacks with the built-in defaults first.
        /// </summary>
        public static void ApplyProfile()
        {
            int id = ActiveProfile;
            Config profile = ConfigManager2.CurrentConfigs.configurations.First(c => c.id == id);
            Apply(Ints, SettingsStore.IntSettings, ConfigManager2.AddInteger, (i, key) => ConfigManager2.GetInteger(i, key));
            Apply(Floats, SettingsStore.FloatSettings, ConfigManager2.AddFloat, ConfigManager2.GetFloat);
            Apply(Vectors, SettingsStore.Vector3Settings, ConfigManager2.AddPosition, ConfigManager2.GetPosition);
            Apply(Quaternions, SettingsStore.QuaternionSettings, ConfigManager2.AddRotation, ConfigManager2.GetRotation);
            // Stored rank colours and the camera state become the active ones; PlayerHighlights
            // and CameraTweaks keep them when they fill in what is missing.
            foreach (SharedEnums.InputPhase rank in Enum.GetValues(typeof(SharedEnums.InputPhase)))
            {
                if (profile.colors.ContainsKey(ColorKeyPrefix + rank))
                {
                    PlayerHighlights.ColorOverrides[rank] = ConfigManager2.GetColor(id, ColorKeyPrefix + rank);
                }
            }
            if (profile.colors.ContainsKey(CursorColorKey))
            {
                NameplateManager.cursorColor = ConfigManager2.GetColor(id, CursorColorKey) ?? NameplateManager.cursorColor;
            }
            CameraTweaks.CameraState camera = ConfigManager2.GetCamera(id, CameraKey);
            if (camera != null)
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main] = camera;
            }
            ExitGuardModule.pendingTarget = ConfigManager2.GetString(id, PendingTargetKey);
            if (profile.positions.ContainsKey(PendingPositionKey))
            {
                ExitGuardModule.pendingPosition = ConfigManager2.GetPosition(id, PendingPositionKey);
                ExitGuardModule.pendingRotation = ConfigManager2.GetPosition(id, PendingRotationKey);
            }
        }

        /// <summary>
        /// Seeds each setting the active profile lacks with its default, then copies the stored
        /// value into SettingsStore and into its field.
        /// </summary>
        private static void Apply<T>(Dictionary<string, Setting<T>> settings, Dictionary<string, T> store, Action<int, string, T> add, Func<int, string, T> get)
        {
            foreach (KeyValuePair<string, Setting<T>> setting in settings)
            {
                add(ActiveProfile, setting.Key, setting.Value.Default);
                store[setting.Key] = get(ActiveProfile, setting.Key);
                setting.Value.Set(store[setting.Key]);
            }
        }

        /// <summary>
        /// Copies each field's value into SettingsStore and into the active profile.
        /// </summary>
        private static void Save<T>(Dictionary<string, Setting<T>> settings, Dictionary<string, T> store, Action<int, string, T> set)
        {
            foreach (KeyValuePair<string, Setting<T>> setting in settings)
            {
                store[setting.Key] = setting.Value.Get();
                set(ActiveProfile, setting.Key, store[setting.Key]);
            }
        }

        /// <summary>
        /// Writes the values in force into the active profile and saves the profile file.
        /// </summary>
        public static void SaveSettings()
        {
            if (ConfigManager2.CurrentConfigs == null)
            {
                return;
            }
            int id = ActiveProfile;
            Save(Ints, SettingsStore.IntSettings, ConfigManager2.SetInteger);
            Save(Floats, SettingsStore.FloatSettings, ConfigManager2.SetFloat);
            Save(Vectors, SettingsStore.Vector3Settings, ConfigManager2.SetPosition);
            Save(Quaternions, SettingsStore.QuaternionSettings, ConfigManager2.SetRotation);
            foreach (KeyValuePair<SharedEnums.InputPhase, Color?> color in PlayerHighlights.ColorOverrides)
            {
                ConfigManager2.SetColor(id, ColorKeyPrefix + color.Key, color.Value);
            }
            ConfigManager2.SetColor(id, CursorColorKey, NameplateManager.cursorColor);
            if (CameraTweaks.ActiveStates.ContainsKey(SharedEnums.DefaultOption.Main))
            {
                ConfigManager2.SetCamera(id, CameraKey, CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main]);
            }
            ConfigManager2.SaveConfigs();
        }

        /// <summary>
        /// Saves the settings and then every store the add-on keeps.
        /// </summary>
        public static void SaveAllSettings()
        {
            SaveSettings();
            AvatarStore.Save();
            FriendStore.SaveFriends();
            JoinLogger.ForceSave();
            JoinLog.SaveToFile();
            CalibrationStore.SaveCalibrations();
        }

        /// <summary>
        /// Stores ExitGuardModule's pending target, position and rotation in the active profile and
        /// saves the profile file.
        /// </summary>
        public static void SavePathSettings()
        {
            if (ConfigManager2.CurrentConfigs == null)
            {
                return;
            }
            int id = ActiveProfile;
            ConfigManager2.SetString(id, PendingTargetKey, ExitGuardModule.pendingTarget ?? string.Empty);
            if (ExitGuardModule.pendingPosition.HasValue)
            {
                ConfigManager2.SetPosition(id, PendingPositionKey, ExitGuardModule.pendingPosition.Value);
                ConfigManager2.SetPosition(id, PendingRotationKey, ExitGuardModule.pendingRotation ?? Vector3.zero);
            }
            ConfigManager2.SaveConfigs();
        }
    }
}
