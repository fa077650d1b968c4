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
            public const string MaxParticles = "maxParticles";
            public const string MaxParticleSystems = "maxParticleSystems";
            public const string MaxPolygons = "maxPolygons";
            public const string MaxMeshFilters = "maxMeshFilters";
            public const string MaxMaterials = "maxMaterials";
            public const string MaxAudioSources = "maxAudioSources";
            public const string MaxAnimatorBones = "maxAnimatorBones";
            public const string MaxCollisionBodies = "maxCollisionBodies";
            public const string MaxLightBudget = "maxLightBudget";
            public const string MaxPhysicsTransforms = "maxPhysicsTransforms";
            public const string MaxClothCount = "maxClothCount";
            public const string MaxClothVertices = "maxClothVertices";
            public const string MaxClothSolverFrequency = "maxClothSolverFrequency";
            public const string MaxConstraints = "maxConstraints";
            public const string MaxRigidbodies = "maxRigidbodies";
            public const string MaxTransforms = "maxTransforms";
            public const string MaxDynamicBoneRate = "maxDynamicBoneRate";
            public const string MaxIkIterations = "maxIkIterations";
            public const string MaxLightCount = "maxLightCount";
            public const string MaxColliders = "maxColliders";
            public const string MaxAnimators = "maxAnimators";
            public const string EventMaxStringLength = "eventMaxStringLength";
            public const string EventMaxByteArrayLength = "eventMaxByteArrayLength";
            public const string EventMaxCustomDataSize = "eventMaxCustomDataSize";
            public const string NameplateFontSize = "nameplateFontSize";
            public const string CappedFrameRate = "cappedFrameRate";
            public const string CursorFrame = "cursorFrame";
            public const string LimiterFrameRate = "limiterFrameRate";
            public const string LimiterMaxFrameRate = "limiterMaxFrameRate";
            public const string MovementSpeed = "movementSpeed";
            public const string StrafeSpeed = "strafeSpeed";
            public const string EffectsFirstValue = "effectsFirstValue";
            public const string EffectsSecondValue = "effectsSecondValue";
            public const string HeadLightIntensity = "headLightIntensity";
            public const string HeadLightRange = "headLightRange";
            public const string PreviewOrthographicSize = "previewOrthographicSize";
            public const string PreviewSize = "previewSize";
            public const string ModuleFourValue = "moduleFourValue";
            public const string EventMaxPerWindow = "eventMaxPerWindow";
            public const string EventMinGapSeconds = "eventMinGapSeconds";
            public const string AutoDistanceRange = "autoDistanceRange";
            public const string DistanceHideRange = "distanceHideRange";
            public const string PreviewCameraOffset = "previewCameraOffset";
            public const string PreviewPanelPosition = "previewPanelPosition";
            public const string ThirdPersonOffset = "thirdPersonOffset";
            public const string LauncherPosition = "launcherPosition";
            public const string MirrorOffset = "mirrorOffset";
            public const string MirrorScale = "mirrorScale";
            public const string PreviewCameraRotation = "previewCameraRotation";
            public const string ThirdPersonRotation = "thirdPersonRotation";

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
            { SettingsStore.MaxParticles, new Setting<int>(50000, () => AvatarOptimizer.maxParticles, v => AvatarOptimizer.maxParticles = v) },
            { SettingsStore.MaxParticleSystems, new Setting<int>(50, () => AvatarOptimizer.maxParticleSystems, v => AvatarOptimizer.maxParticleSystems = v) },
            { SettingsStore.MaxPolygons, new Setting<int>(500000, () => AvatarOptimizer.maxPolygons, v => AvatarOptimizer.maxPolygons = v) },
            { SettingsStore.MaxMeshFilters, new Setting<int>(75, () => AvatarOptimizer.maxMeshFilters, v => AvatarOptimizer.maxMeshFilters = v) },
            { SettingsStore.MaxMaterials, new Setting<int>(75, () => AvatarOptimizer.maxMaterials, v => AvatarOptimizer.maxMaterials = v) },
            { SettingsStore.MaxAudioSources, new Setting<int>(32, () => AvatarOptimizer.maxAudioSources, v => AvatarOptimizer.maxAudioSources = v) },
            { SettingsStore.MaxAnimatorBones, new Setting<int>(32, () => AvatarOptimizer.maxAnimatorBones, v => AvatarOptimizer.maxAnimatorBones = v) },
            { SettingsStore.MaxCollisionBodies, new Setting<int>(256, () => AvatarOptimizer.maxCollisionBodies, v => AvatarOptimizer.maxCollisionBodies = v) },
            { SettingsStore.MaxLightBudget, new Setting<int>(32, () => AvatarOptimizer.maxLightBudget, v => AvatarOptimizer.maxLightBudget = v) },
            { SettingsStore.MaxPhysicsTransforms, new Setting<int>(256, () => AvatarOptimizer.maxPhysicsTransforms, v => AvatarOptimizer.maxPhysicsTransforms = v) },
            { SettingsStore.MaxClothCount, new Setting<int>(100, () => AvatarOptimizer.maxClothCount, v => AvatarOptimizer.maxClothCount = v) },
            { SettingsStore.MaxClothVertices, new Setting<int>(500000, () => AvatarOptimizer.maxClothVertices, v => AvatarOptimizer.maxClothVertices = v) },
            { SettingsStore.MaxClothSolverFrequency, new Setting<int>(30, () => AvatarOptimizer.maxClothSolverFrequency, v => AvatarOptimizer.maxClothSolverFrequency = v) },
            { SettingsStore.MaxConstraints, new Setting<int>(25, () => AvatarOptimizer.maxConstraints, v => AvatarOptimizer.maxConstraints = v) },
            { SettingsStore.MaxRigidbodies, new Setting<int>(250, () => AvatarOptimizer.maxRigidbodies, v => AvatarOptimizer.maxRigidbodies = v) },
            { SettingsStore.MaxTransforms, new Setting<int>(500, () => AvatarOptimizer.maxTransforms, v => AvatarOptimizer.maxTransforms = v) },
            { SettingsStore.MaxDynamicBoneRate, new Setting<int>(30, () => AvatarOptimizer.maxDynamicBoneRate, v => AvatarOptimizer.maxDynamicBoneRate = v) },
            { SettingsStore.MaxIkIterations, new Setting<int>(32, () => AvatarOptimizer.maxIkIterations, v => AvatarOptimizer.maxIkIterations = v) },
            { SettingsStore.MaxLightCount, new Setting<int>(32, () => AvatarOptimizer.maxLightCount, v => AvatarOptimizer.maxLightCount = v) },
            { SettingsStore.MaxColliders, new Setting<int>(175, () => AvatarOptimizer.maxColliders, v => AvatarOptimizer.maxColliders = v) },
            { SettingsStore.MaxAnimators, new Setting<int>(250, () => AvatarOptimizer.maxAnimators, v => AvatarOptimizer.maxAnimators = v) },
            { SettingsStore.EventMaxStringLength, new Setting<int>(75, () => EventGuard.MaxStringLength, v => EventGuard.MaxStringLength = v) },
            { SettingsStore.EventMaxByteArrayLength, new Setting<int>(300, () => EventGuard.MaxByteArrayLength, v => EventGuard.MaxByteArrayLength = v) },
            { SettingsStore.EventMaxCustomDataSize, new Setting<int>(6000, () => EventGuard.MaxCustomDataSize, v => EventGuard.MaxCustomDataSize = v) },
            { SettingsStore.NameplateFontSize, new Setting<int>(50, () => NameplateManager.baseFontSize, v => NameplateManager.baseFontSize = v) },
            { SettingsStore.CappedFrameRate, new Setting<int>(240, () => FrameRateSettings.cappedFrameRate, v => FrameRateSettings.cappedFrameRate = v) },
            { SettingsStore.CursorFrame, new Setting<int>(0, () => NameplateManager.cursorFrameIndex, v => NameplateManager.cursorFrameIndex = v) },
            { SettingsStore.LimiterFrameRate, new Setting<int>(PerformanceLimiter.minFrameRate, () => PerformanceLimiter.minFrameRate, v => PerformanceLimiter.minFrameRate = v) },
            { SettingsStore.LimiterMaxFrameRate, new Setting<int>(PerformanceLimiter.maxFrameRate, () => PerformanceLimiter.maxFrameRate, v => PerformanceLimiter.maxFrameRate = v) }
        };

        private static readonly Dictionary<string, Setting<float>> Floats = new Dictionary<string, Setting<float>>
        {
            { SettingsStore.StrafeSpeed, new Setting<float>(MovementTuner.alternateStrafeSpeed, () => MovementTuner.alternateStrafeSpeed, v => MovementTuner.alternateStrafeSpeed = v) },
            { SettingsStore.MovementSpeed, new Setting<float>(MovementTuner.alternateWalkSpeed, () => MovementTuner.alternateWalkSpeed, v => MovementTuner.alternateWalkSpeed = v) },
            { SettingsStore.EffectsFirstValue, new Setting<float>(CameraEffects.zoomInDegrees, () => CameraEffects.zoomInDegrees, v => CameraEffects.zoomInDegrees = v) },
            { SettingsStore.EffectsSecondValue, new Setting<float>(CameraEffects.zoomOutDegrees, () => CameraEffects.zoomOutDegrees, v => CameraEffects.zoomOutDegrees = v) },
            { SettingsStore.ModuleFourValue, new Setting<float>(ModuleFour.maxHeadHeight, () => ModuleFour.maxHeadHeight, v => ModuleFour.maxHeadHeight = v) },
            { SettingsStore.PreviewSize, new Setting<float>(200f, () => PlayerPreview.PreviewSize, v => PlayerPreview.PreviewSize = v) },
            { SettingsStore.PreviewOrthographicSize, new Setting<float>(12f, () => PlayerPreview.OrthographicSize, v => PlayerPreview.OrthographicSize = v) },
            { SettingsStore.EventMaxPerWindow, new Setting<float>(10f, () => EventGuard.MaxEventsPerWindow, v => EventGuard.MaxEventsPerWindow = v) },
            { SettingsStore.EventMinGapSeconds, new Setting<float>(0.5f, () => EventGuard.MinEventGapSeconds, v => EventGuard.MinEventGapSeconds = v) },
            { SettingsStore.AutoDistanceRange, new Setting<float>(10f, () => NameplateManager.autoDistanceRange, v => NameplateManager.autoDistanceRange = v) },
            { SettingsStore.DistanceHideRange, new Setting<float>(20f, () => NameplateManager.distanceHideRange, v => NameplateManager.distanceHideRange = v) },
            { SettingsStore.HeadLightIntensity, new Setting<float>(2f, () => LightBoost.Intensity, v => LightBoost.Intensity = v) },
            { SettingsStore.HeadLightRange, new Setting<float>(200f, () => LightBoost.Range, v => LightBoost.Range = v) }
        };

        private static readonly Dictionary<string, Setting<Vector3>> Vectors = new Dictionary<string, Setting<Vector3>>
        {
            { SettingsStore.PreviewPanelPosition, new Setting<Vector3>(new Vector3(400f, 400f, 0f), () => PlayerPreview.PanelPosition, v => PlayerPreview.PanelPosition = v) },
            { SettingsStore.PreviewCameraOffset, new Setting<Vector3>(new Vector3(0f, 2f, 0f), () => PlayerPreview.CameraOffset, v => PlayerPreview.CameraOffset = v) },
            { SettingsStore.ThirdPersonOffset, new Setting<Vector3>(new Vector3(-2f, 0f, 0f), () => CameraSwitcher.CameraOffset, v => CameraSwitcher.CameraOffset = v) },
            { SettingsStore.LauncherPosition, new Setting<Vector3>(new Vector3(0f, 0f, 0f), () => HotkeyBinder.Origin, v => HotkeyBinder.Origin = v) },
            { SettingsStore.MirrorScale, new Setting<Vector3>(new Vector3(2f, 1.5f, 1f), () => MirrorManager.baseScale, v => MirrorManager.baseScale = v) },
            { SettingsStore.MirrorOffset, new Setting<Vector3>(new Vector3(1f, 0f, 0f), () => MirrorManager.followOffset, v => MirrorManager.followOffset = v) }
        };

        private static readonly Dictionary<string, Setting<Quaternion>> Quaternions = new Dictionary<string, Setting<Quaternion>>
        {
            { SettingsStore.PreviewCameraRotation, new Setting<Quaternion>(new Quaternion(90f, 0f, 0f, 0f), () => PlayerPreview.CameraRotation, v => PlayerPreview.CameraRotation = v) },
            { SettingsStore.ThirdPersonRotation, new Setting<Quaternion>(new Quaternion(0f, 0f, 0f, 0f), () => CameraSwitcher.CameraRotation, v => CameraSwitcher.CameraRotation = v) }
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
            foreach (SharedEnums.TrustRank rank in Enum.GetValues(typeof(SharedEnums.TrustRank)))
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
            foreach (KeyValuePair<SharedEnums.TrustRank, Color?> color in PlayerHighlights.ColorOverrides)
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
