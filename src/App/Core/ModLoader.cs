/*
 * The add-on's entry point, loaded by MelonLoader. At application start it loads the settings and
 * every store, creates the modules and runs their Setup, applies the patches and starts the
 * refresh loop. A coroutine then waits for the game's interface and builds everything that hangs
 * on it: the modules' Begin (CameraTweaks first, because the camera pages read its defaults), the
 * menu, the avatar rows, overlays, HUD text, preview, nameplates and the player join and leave
 * callbacks. After each scene load it resets the per-world state, every frame it starts the
 * one-pass update coroutines, and at quit it writes the join log.
 */
using System.Collections;
using System.Collections.Generic;
using App.Core;
using App.Ui;
using MelonLoader;
using UnityEngine;
using VRC;

[assembly: MelonInfo(typeof(ModLoader), "App", ModLoader.ModVersion, "App")]
[assembly: MelonGame("VRChat", "VRChat")]

namespace App.Core
{
    public class ModLoader : MelonMod
    {
        public const string ModVersion = "1.0.0";

        public enum ModuleMode
        {
            Default
        }

        /// <summary>
        /// Every module, in the order their Begin runs.
        /// </summary>
        public static List<ModuleBase> Modules = new List<ModuleBase>();

        /// <summary>
        /// True once the interface-dependent parts are built.
        /// </summary>
        public static bool UiReady;

        private static float nextNameplateRefresh;

        public override void OnApplicationStart()
        {
            SettingsManager.LoadSettings();
            AvatarStore.Load();
            FriendStore.LoadFriends();
            JoinLogger.LoadJoins();
            JoinLog.LoadFromFile();
            CalibrationStore.LoadCalibrations();
            AvatarOptimizer.LoadBlacklist();
            FrameRateSettings.ApplyFrameRateSettings();

            Modules.Add(new CameraTweaks());
            Modules.Add(new CameraSwitcher());
            Modules.Add(new PlayerHighlights());
            Modules.Add(new LogOverlay());
            Modules.Add(new PlayerOverlayMod());
            foreach (ModuleBase module in Modules)
            {
                module.Setup();
            }

            PatchRegistry.ApplyPatches(HarmonyInstance);
            MelonCoroutines.Start(AvatarOptimizer.RunRefreshLoop());
            MelonCoroutines.Start(WaitForUi());
        }

        private static IEnumerator WaitForUi()
        {
            while (QuickMenuNavigator.GetQuickMenu() == null || QuickMenuNavigator.GetUiManager() == null || VRCVrCamera.Method_Public_Static_VRCVrCamera_0()?.field_Public_Camera_0 == null)
            {
                yield return null;
            }
            foreach (ModuleBase module in Modules)
            {
                module.Begin();
            }
            HotkeyBinder.Setup();
            AvatarPanel.InitializePanel();
            AvatarSearch.ResetSearchPanel();
            AvatarListController.WireButtonHandlers();
            AvatarListController.RefreshPanelVisibility();
            OverlayLabels.CreateOverlays();
            JoinTextHud.SetupHud();
            PlayerPreview.Initialize();
            NameplateManager.ResetNameplates();
            MelonCoroutines.Start(NameplateManager.UpdateCursorAnimation());

            PlayerEventHub.JoinCallbacks.Add(new PlayerEventHub.PlayerCallback(OnPlayerJoined));
            PlayerEventHub.LeaveCallbacks.Add(new PlayerEventHub.PlayerCallback(OnPlayerLeft));
            PlayerEventHub.Register();
            ExitGuardModule.ResumeAfterRestart();
            UiReady = true;
        }

        private static void OnPlayerJoined(Player player)
        {
            MelonCoroutines.Start(NameplateManager.CreateNameplate(player));
            MelonCoroutines.Start(JoinLogger.UserJoinRoutine(player));
            MelonCoroutines.Start(PlayerPreview.SelectPlayerCoroutine(player));
            MelonCoroutines.Start(EventGuard.CreateAddLabelRoutine(player.GetPhotonId(), player.Method_Internal_get_APIUser_0()?.displayName, PlayerUtils.GetUserId(player)));
        }

        private static void OnPlayerLeft(Player player)
        {
            string userId = PlayerUtils.GetUserId(player);
            NameplateManager.RemoveNameplate(userId);
            EventGuard.RemoveLabelsByText(userId);
        }

        public override void OnSceneWasLoaded(int buildIndex, string sceneName)
        {
            foreach (ModuleBase module in Modules)
            {
                module.OnSceneLoaded(buildIndex, sceneName);
            }
            MirrorManager.CaptureMirrors();
            MelonCoroutines.Start(ExitGuardModule.RestoreAfterLoad());
            AvatarOptimizer.Initialize();
            MelonCoroutines.Start(JoinLog.RecordJoinCoroutine());
            EventGuard.ClearAll();
            if (UiReady)
            {
                NameplateManager.ResetNameplates();
                MelonCoroutines.Start(PlayerPreview.DestroyRoutine());
                MelonCoroutines.Start(PlayerPreview.ResetRoutine());
                PlayerEventHub.Register();
            }
        }

        public override void OnUpdate()
        {
            foreach (ModuleBase module in Modules)
            {
                module.Tick();
            }
            MelonCoroutines.Start(JoinLogger.SaveJoinsRoutine());
            MelonCoroutines.Start(EventGuard.CleanupRoutine());
            MelonCoroutines.Start(MirrorManager.RunMirrorLifecycle());
            MelonCoroutines.Start(MirrorManager.RunFollowLoop());
            MelonCoroutines.Start(PerformanceLimiter.LimitRoutine());
            if (!UiReady)
            {
                return;
            }
            MelonCoroutines.Start(PlayerPreview.StartRoutines());
            MelonCoroutines.Start(NameplateManager.UpdatePingLabels());
            MelonCoroutines.Start(NameplateManager.UpdateMasterLabels());
            MelonCoroutines.Start(NameplateManager.UpdateDistanceFade());
            // The materials and font sizes have no throttle of their own, so they run every
            // NameplateManager.refreshInterval seconds.
            if (Time.time >= nextNameplateRefresh)
            {
                nextNameplateRefresh = Time.time + NameplateManager.refreshInterval;
                MelonCoroutines.Start(NameplateManager.UpdateNameplateMaterials());
                MelonCoroutines.Start(NameplateManager.UpdateFontSizes());
            }
        }

        public override void OnLateUpdate()
        {
            if (UiReady)
            {
                MelonCoroutines.Start(PlayerPreview.CameraLoop());
            }
        }

        public override void OnApplicationQuit()
        {
            ShutdownGuard.OnApplicationQuit();
            JoinLogger.ForceSave();
        }
    }
}
