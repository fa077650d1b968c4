/*
 * Builds one submenu of on/off switches and binds most of them to a two-key shortcut.
 * RegisterBindings takes the parent menu, creates a submenu under it, and then makes one AddToggle
 * call per switch, in the order shown. Each toggle gets an on-label and action, an off-label and
 * action, an info text, and a getter that reads a static member of another class. The actions
 * assign that member, and many of them then call or start a routine that applies the new value.
 * All switch state lives in those static members, so this class keeps none of its own.
 */
using System;
using System.Collections.Generic;
using App.Core;
using App.Ui;
using Localization;
using MelonLoader;
using UnityEngine;

namespace App.Menu
{
    /// <summary>
    /// The class holds no fields. MergeKeys, used by nearly every toggle below, is reached through
    /// the HotkeyBinder base rather than declared here.
    /// </summary>
    public class HotkeyBindings : HotkeyBinder
    {
        /// <summary>
        /// RegisterBindings must be called once with the parent menu. Calling it again would run
        /// AddSubMenu and every AddToggle again. Each call has the same shape: label and action for
        /// on, label and action for off, info text, state getter, true, true, null, null, then the
        /// shortcut keys (or null).
        /// </summary>
        public static void RegisterBindings(PagedMenu menu)
        {
            // Every toggle below goes into this returned subMenu, not into the parent menu. A
            // switch added to menu instead would appear outside the hotkey page.
            PagedMenu subMenu = menu.AddSubMenu(Strings.HotkeyMenuTitle(), 2, 0, Strings.HotkeyMenuInfo(), null, true, true, null, null, null, null, null, null, null);

            // The getter is a lambda that reads PulseEnabled each time it is called, not a value
            // captured here. A change made elsewhere is therefore what the getter returns on its
            // next call.
            subMenu.AddToggle(
                Strings.HighlightPulseOn(), () => PlayerHighlights.PulseEnabled = true,
                Strings.HighlightPulseOff(), () => PlayerHighlights.PulseEnabled = false,
                Strings.HighlightPulseInfo(), () => PlayerHighlights.PulseEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.H, KeyCode.R }));

            // Both actions set renderersVisible before starting UpdateRendererVisibility, so
            // whatever the routine reads already holds the new value. On and off start the same
            // routine, which leaves that routine to act on the flag.
            subMenu.AddToggle(
                Strings.RenderersOn(), () => { NameplateManager.renderersVisible = true; MelonCoroutines.Start(NameplateManager.UpdateRendererVisibility()); },
                Strings.RenderersOff(), () => { NameplateManager.renderersVisible = false; MelonCoroutines.Start(NameplateManager.UpdateRendererVisibility()); },
                Strings.RenderersInfo(), () => NameplateManager.renderersVisible,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.E, KeyCode.Alpha1 }));

            // This switch and the next only assign a flag and start nothing. Any effect of the new
            // value depends on code elsewhere reading fontScaleEnabled or overlayEnabled.
            subMenu.AddToggle(
                Strings.FontScaleOn(), () => NameplateManager.fontScaleEnabled = true,
                Strings.FontScaleOff(), () => NameplateManager.fontScaleEnabled = false,
                Strings.FontScaleInfo(), () => NameplateManager.fontScaleEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.E, KeyCode.Alpha2 }));

            subMenu.AddToggle(
                Strings.NameplateOverlayOn(), () => NameplateManager.overlayEnabled = true,
                Strings.NameplateOverlayOff(), () => NameplateManager.overlayEnabled = false,
                Strings.NameplateOverlayInfo(), () => NameplateManager.overlayEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.E, KeyCode.Alpha3 }));

            // The info text is two strings joined by Environment.NewLine, so the note shows on its
            // own line below the main text. The same pattern is used for PatchTwo, ModuleFour and
            // GroupEvents.
            subMenu.AddToggle(
                Strings.PatchOneOn(), () => LoaderPatches.firstPatchEnabled = true,
                Strings.PatchOneOff(), () => LoaderPatches.firstPatchEnabled = false,
                Strings.PatchOneInfo() + Environment.NewLine + Strings.PatchOneNote(), () => LoaderPatches.firstPatchEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.P, KeyCode.Alpha1 }));

            subMenu.AddToggle(
                Strings.PatchTwoOn(), () => LoaderPatches.secondPatchEnabled = true,
                Strings.PatchTwoOff(), () => LoaderPatches.secondPatchEnabled = false,
                Strings.PatchTwoInfo() + Environment.NewLine + Strings.PatchTwoNote(), () => LoaderPatches.secondPatchEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.P, KeyCode.Alpha2 }));

            // Both on and off call PlayerUtils.HideLocalAvatar after assigning the flag. Leaving
            // either call out would make one direction change only limitOtherAvatars without
            // that follow-up step.
            subMenu.AddToggle(
                Strings.LimitOthersOn(), () => { AvatarOptimizer.limitOtherAvatars = true; PlayerUtils.HideLocalAvatar(); },
                Strings.LimitOthersOff(), () => { AvatarOptimizer.limitOtherAvatars = false; PlayerUtils.HideLocalAvatar(); },
                Strings.LimitOthersInfo(), () => AvatarOptimizer.limitOtherAvatars,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.A, KeyCode.C }));

            // Both directions pass false to ApplyLightBoost and differ only in the IsBoostEnabled
            // value set just before.
            subMenu.AddToggle(
                Strings.LightBoostOn(), () => { LightBoost.IsBoostEnabled = true; MelonCoroutines.Start(LightBoost.ApplyLightBoost(false)); },
                Strings.LightBoostOff(), () => { LightBoost.IsBoostEnabled = false; MelonCoroutines.Start(LightBoost.ApplyLightBoost(false)); },
                Strings.LightBoostInfo(), () => LightBoost.IsBoostEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.H, KeyCode.E }));

            // The master effects switch starts two routines in both directions. ApplyModesRoutine
            // is the same routine the two mode switches below use, so changing the master flag
            // also sends the current mode state through that routine.
            subMenu.AddToggle(
                Strings.CameraEffectsOn(), () =>
                {
                    // effectsEnabled is set before either routine starts, so both routines read
                    // the new value from their start.
                    CameraEffects.effectsEnabled = true;
                    MelonCoroutines.Start(CameraEffects.ApplyModesRoutine());
                    MelonCoroutines.Start(CameraEffects.ApplyEffectsRoutine());
                },
                Strings.CameraEffectsOff(), () =>
                {
                    CameraEffects.effectsEnabled = false;
                    MelonCoroutines.Start(CameraEffects.ApplyModesRoutine());
                    MelonCoroutines.Start(CameraEffects.ApplyEffectsRoutine());
                },
                Strings.CameraEffectsInfo(), () => CameraEffects.effectsEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.N, KeyCode.O }));

            // Mode one and mode two turn each other off. Turning one on clears the other flag
            // first, so at most one of firstModeEnabled and secondModeEnabled is true after either
            // on-action. Example: with mode two on, pressing the mode one shortcut sets second to
            // false, then first to true, then starts ApplyModesRoutine once.
            subMenu.AddToggle(
                Strings.EffectModeOneOn(), () =>
                {
                    // The other mode is cleared before this one is set. Dropping this line would
                    // let both mode flags be true at the same time.
                    CameraEffects.secondModeEnabled = false;
                    CameraEffects.firstModeEnabled = true;
                    MelonCoroutines.Start(CameraEffects.ApplyModesRoutine());
                },
                Strings.EffectModeOneOff(), () =>
                {
                    // Turning a mode off touches only its own flag. It does not switch the other
                    // mode on, so both can end up false.
                    CameraEffects.firstModeEnabled = false;
                    MelonCoroutines.Start(CameraEffects.ApplyModesRoutine());
                },
                Strings.EffectModeOneInfo(), () => CameraEffects.firstModeEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.F, KeyCode.Alpha1 }));

            // This mirrors the mode one switch with the flags swapped. It is bound to F with
            // Alpha2, next to mode one's F with Alpha1.
            subMenu.AddToggle(
                Strings.EffectModeTwoOn(), () =>
                {
                    // Clearing firstModeEnabled here is what keeps the two modes exclusive when
                    // this one is switched on.
                    CameraEffects.firstModeEnabled = false;
                    CameraEffects.secondModeEnabled = true;
                    MelonCoroutines.Start(CameraEffects.ApplyModesRoutine());
                },
                Strings.EffectModeTwoOff(), () =>
                {
                    CameraEffects.secondModeEnabled = false;
                    MelonCoroutines.Start(CameraEffects.ApplyModesRoutine());
                },
                Strings.EffectModeTwoInfo(), () => CameraEffects.secondModeEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.F, KeyCode.Alpha2 }));

            // ApplyMovementSpeeds is called directly, not through MelonCoroutines, and it runs
            // right after the flag changes in either direction.
            subMenu.AddToggle(
                Strings.AltSpeedsOn(), () => { MovementTuner.useAlternateSpeeds = true; MovementTuner.ApplyMovementSpeeds(); },
                Strings.AltSpeedsOff(), () => { MovementTuner.useAlternateSpeeds = false; MovementTuner.ApplyMovementSpeeds(); },
                Strings.AltSpeedsInfo(), () => MovementTuner.useAlternateSpeeds,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.S, KeyCode.UpArrow }));

            // This switch and the next four set their own flag and then start the same
            // ScanScenesCoroutine. Each press of any of these five starts a fresh run of that
            // routine, whichever flag changed.
            subMenu.AddToggle(
                Strings.HidePickupsOn(), () => { AvatarOptimizer.hidePickups = true; MelonCoroutines.Start(AvatarOptimizer.ScanScenesCoroutine()); },
                Strings.HidePickupsOff(), () => { AvatarOptimizer.hidePickups = false; MelonCoroutines.Start(AvatarOptimizer.ScanScenesCoroutine()); },
                Strings.HidePickupsInfo(), () => AvatarOptimizer.hidePickups,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.P, KeyCode.I }));

            subMenu.AddToggle(
                Strings.HidePedestalsOn(), () => { AvatarOptimizer.hidePedestals = true; MelonCoroutines.Start(AvatarOptimizer.ScanScenesCoroutine()); },
                Strings.HidePedestalsOff(), () => { AvatarOptimizer.hidePedestals = false; MelonCoroutines.Start(AvatarOptimizer.ScanScenesCoroutine()); },
                Strings.HidePedestalsInfo(), () => AvatarOptimizer.hidePedestals,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.A, KeyCode.P }));

            subMenu.AddToggle(
                Strings.HideVideoPlayersOn(), () => { AvatarOptimizer.hideVideoPlayers = true; MelonCoroutines.Start(AvatarOptimizer.ScanScenesCoroutine()); },
                Strings.HideVideoPlayersOff(), () => { AvatarOptimizer.hideVideoPlayers = false; MelonCoroutines.Start(AvatarOptimizer.ScanScenesCoroutine()); },
                Strings.HideVideoPlayersInfo(), () => AvatarOptimizer.hideVideoPlayers,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.A, KeyCode.V }));

            subMenu.AddToggle(
                Strings.HideStationsOn(), () => { AvatarOptimizer.hideStations = true; MelonCoroutines.Start(AvatarOptimizer.ScanScenesCoroutine()); },
                Strings.HideStationsOff(), () => { AvatarOptimizer.hideStations = false; MelonCoroutines.Start(AvatarOptimizer.ScanScenesCoroutine()); },
                Strings.HideStationsInfo(), () => AvatarOptimizer.hideStations,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.A, KeyCode.H }));

            subMenu.AddToggle(
                Strings.HideUdonObjectsOn(), () => { AvatarOptimizer.hideUdonObjects = true; MelonCoroutines.Start(AvatarOptimizer.ScanScenesCoroutine()); },
                Strings.HideUdonObjectsOff(), () => { AvatarOptimizer.hideUdonObjects = false; MelonCoroutines.Start(AvatarOptimizer.ScanScenesCoroutine()); },
                Strings.HideUdonObjectsInfo(), () => AvatarOptimizer.hideUdonObjects,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.A, KeyCode.U }));

            // The URL filter and audio cleanup switches on AvatarOptimizer only set a flag. Unlike
            // the clear-particles, meshes, audio, colliders and lights switches above, they start
            // no scan.
            subMenu.AddToggle(
                Strings.UrlFilterOn(), () => AvatarOptimizer.urlFilterEnabled = true,
                Strings.UrlFilterOff(), () => AvatarOptimizer.urlFilterEnabled = false,
                Strings.UrlFilterInfo(), () => AvatarOptimizer.urlFilterEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.A, KeyCode.I }));

            subMenu.AddToggle(
                Strings.AudioCleanupOn(), () => AvatarOptimizer.cleanupAudioEnabled = true,
                Strings.AudioCleanupOff(), () => AvatarOptimizer.cleanupAudioEnabled = false,
                Strings.AudioCleanupInfo(), () => AvatarOptimizer.cleanupAudioEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.A, KeyCode.S }));

            // This follows the non-friend block switch: assign the flag, then call HideLocalAvatar
            // in both directions. It is bound to A with R.
            subMenu.AddToggle(
                Strings.LimitSelfOn(), () => { AvatarOptimizer.limitOwnAvatar = true; PlayerUtils.HideLocalAvatar(); },
                Strings.LimitSelfOff(), () => { AvatarOptimizer.limitOwnAvatar = false; PlayerUtils.HideLocalAvatar(); },
                Strings.LimitSelfInfo(), () => AvatarOptimizer.limitOwnAvatar,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.A, KeyCode.R }));

            // ModuleFour's on and off paths call two different methods, Activate and Deactivate.
            // This differs from the switches that run one routine for both directions. Enabled is
            // set before each call.
            subMenu.AddToggle(
                Strings.ModuleFourOn(), () => { ModuleFour.Enabled = true; ModuleFour.Activate(); },
                Strings.ModuleFourOff(), () => { ModuleFour.Enabled = false; ModuleFour.Deactivate(); },
                Strings.ModuleFourInfo() + Environment.NewLine + Strings.ModuleFourNote(), () => ModuleFour.Enabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.D, KeyCode.Y }));

            // JoinTextHud.ShowOnJoin here and ShowOnLeave in the next switch are separate flags.
            // Either can be on without the other.
            subMenu.AddToggle(
                Strings.JoinTextOn(), () => JoinTextHud.ShowOnJoin = true,
                Strings.JoinTextOff(), () => JoinTextHud.ShowOnJoin = false,
                Strings.JoinTextInfo(), () => JoinTextHud.ShowOnJoin,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.N, KeyCode.J }));

            subMenu.AddToggle(
                Strings.LeaveTextOn(), () => JoinTextHud.ShowOnLeave = true,
                Strings.LeaveTextOff(), () => JoinTextHud.ShowOnLeave = false,
                Strings.LeaveTextInfo(), () => JoinTextHud.ShowOnLeave,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.N, KeyCode.L }));

            // DestroyRoutine and then ResetRoutine are started in both directions after Enabled is
            // assigned, so the cameras are removed before their references are dropped.
            subMenu.AddToggle(
                Strings.PreviewOn(), () => { PlayerPreview.Enabled = true; MelonCoroutines.Start(PlayerPreview.DestroyRoutine()); MelonCoroutines.Start(PlayerPreview.ResetRoutine()); },
                Strings.PreviewOff(), () => { PlayerPreview.Enabled = false; MelonCoroutines.Start(PlayerPreview.DestroyRoutine()); MelonCoroutines.Start(PlayerPreview.ResetRoutine()); },
                Strings.PreviewInfo(), () => PlayerPreview.Enabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.M, KeyCode.C }));

            // The frame limit switch uses LeftControl with F. That pair differs from the
            // F-plus-digit shortcuts used by the camera and performance switches.
            subMenu.AddToggle(
                Strings.FrameLimitOn(), () => { FrameRateSettings.limitFrameRate = true; FrameRateSettings.ApplyFrameRateSettings(); },
                Strings.FrameLimitOff(), () => { FrameRateSettings.limitFrameRate = false; FrameRateSettings.ApplyFrameRateSettings(); },
                Strings.FrameLimitInfo(), () => FrameRateSettings.limitFrameRate,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.LeftControl, KeyCode.F }));

            // The last argument is null, so this switch has no shortcut and can only be changed
            // through the menu. It toggles PagedMenu.ShowKeyHints, a static member of the menu
            // type itself.
            subMenu.AddToggle(
                Strings.KeyHintsOn(), () => PagedMenu.ShowKeyHints = true,
                Strings.KeyHintsOff(), () => PagedMenu.ShowKeyHints = false,
                Strings.KeyHintsInfo(), () => PagedMenu.ShowKeyHints,
                true, true, null, null, null);

            // Only the on-action calls HideLocalAvatar after RebuildOverlay. The off-action
            // rebuilds the overlay and stops there.
            subMenu.AddToggle(
                Strings.PlayerOverlayOn(), () => { PlayerOverlayMod.IsEnabled = true; PlayerOverlayMod.RebuildOverlay(); PlayerUtils.HideLocalAvatar(); },
                Strings.PlayerOverlayOff(), () => { PlayerOverlayMod.IsEnabled = false; PlayerOverlayMod.RebuildOverlay(); },
                Strings.PlayerOverlayInfo(), () => PlayerOverlayMod.IsEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.I, KeyCode.R }));

            // JoinLog.RecordEnabled here and JoinLogger.LogJoins in the next switch belong to two
            // different classes. Each has its own shortcut, J with H and U with H.
            subMenu.AddToggle(
                Strings.JoinRecordOn(), () => JoinLog.RecordEnabled = true,
                Strings.JoinRecordOff(), () => JoinLog.RecordEnabled = false,
                Strings.JoinRecordInfo(), () => JoinLog.RecordEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.J, KeyCode.H }));

            subMenu.AddToggle(
                Strings.JoinLoggingOn(), () => JoinLogger.LogJoins = true,
                Strings.JoinLoggingOff(), () => JoinLogger.LogJoins = false,
                Strings.JoinLoggingInfo(), () => JoinLogger.LogJoins,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.U, KeyCode.H }));

            // This switch has no shortcut (null keys). It only assigns PerformanceLimiter.isReady,
            // the same class whose isLimitEnabled and isDynamicEnabled flags are toggled further
            // down.
            subMenu.AddToggle(
                Strings.LimiterReadyOn(), () => PerformanceLimiter.isReady = true,
                Strings.LimiterReadyOff(), () => PerformanceLimiter.isReady = false,
                Strings.LimiterReadyInfo(), () => PerformanceLimiter.isReady,
                true, true, null, null, null);

            // The top and bottom label switches share C as their first key, with Alpha1 and Alpha2
            // as the second.
            subMenu.AddToggle(
                Strings.TopLabelOn(), () => OverlayLabels.showTopLabel = true,
                Strings.TopLabelOff(), () => OverlayLabels.showTopLabel = false,
                Strings.TopLabelInfo(), () => OverlayLabels.showTopLabel,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.C, KeyCode.Alpha1 }));

            subMenu.AddToggle(
                Strings.BottomLabelOn(), () => OverlayLabels.showBottomLabel = true,
                Strings.BottomLabelOff(), () => OverlayLabels.showBottomLabel = false,
                Strings.BottomLabelInfo(), () => OverlayLabels.showBottomLabel,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.C, KeyCode.Alpha2 }));

            // RefreshPanelVisibility runs right after hideAvatarsEnabled changes, in both directions.
            subMenu.AddToggle(
                Strings.AvatarListOn(), () => { AvatarListController.hideAvatarsEnabled = true; AvatarListController.RefreshPanelVisibility(); },
                Strings.AvatarListOff(), () => { AvatarListController.hideAvatarsEnabled = false; AvatarListController.RefreshPanelVisibility(); },
                Strings.AvatarListInfo(), () => AvatarListController.hideAvatarsEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.D, KeyCode.L }));

            // The UI-hidden flag and ApplyUiHiddenState both live on NameplateManager, and the
            // apply call follows the assignment in both directions.
            subMenu.AddToggle(
                Strings.HideUiOn(), () => { NameplateManager.uiHidden = true; NameplateManager.ApplyUiHiddenState(); },
                Strings.HideUiOff(), () => { NameplateManager.uiHidden = false; NameplateManager.ApplyUiHiddenState(); },
                Strings.HideUiInfo(), () => NameplateManager.uiHidden,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.LeftControl, KeyCode.S }));

            subMenu.AddToggle(
                Strings.LogOverlayOn(), () => LogOverlay.Enabled = true,
                Strings.LogOverlayOff(), () => LogOverlay.Enabled = false,
                Strings.LogOverlayInfo(), () => LogOverlay.Enabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.L, KeyCode.H }));

            // Only the off-action calls Cleanup. Turning ModuleEight on just sets Enabled, so no
            // matching setup call runs from this switch.
            subMenu.AddToggle(
                Strings.ModuleEightOn(), () => ModuleEight.Enabled = true,
                Strings.ModuleEightOff(), () => { ModuleEight.Enabled = false; ModuleEight.Cleanup(); },
                Strings.ModuleEightInfo(), () => ModuleEight.Enabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.F, KeyCode.C }));

            subMenu.AddToggle(
                Strings.EventGuardOn(), () => EventGuard.Enabled = true,
                Strings.EventGuardOff(), () => EventGuard.Enabled = false,
                Strings.EventGuardInfo(), () => EventGuard.Enabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.N, KeyCode.F }));

            // This switch writes a property on PlayerCommands and nothing else, bound to E with X.
            subMenu.AddToggle(
                Strings.TrustFilterOn(), () => PlayerCommands.IsTrustFilterEnabled = true,
                Strings.TrustFilterOff(), () => PlayerCommands.IsTrustFilterEnabled = false,
                Strings.TrustFilterInfo(), () => PlayerCommands.IsTrustFilterEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.E, KeyCode.X }));

            subMenu.AddToggle(
                Strings.CameraAdjustOn(), () => CameraSwitcher.AdjustMode = true,
                Strings.CameraAdjustOff(), () => CameraSwitcher.AdjustMode = false,
                Strings.CameraAdjustInfo(), () => CameraSwitcher.AdjustMode,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.T, KeyCode.P }));

            // This follows the limit-self switch: set hideOwnTag, then call
            // HideLocalAvatar either way.
            subMenu.AddToggle(
                Strings.HideOwnTagOn(), () => { AvatarOptimizer.hideOwnTag = true; PlayerUtils.HideLocalAvatar(); },
                Strings.HideOwnTagOff(), () => { AvatarOptimizer.hideOwnTag = false; PlayerUtils.HideLocalAvatar(); },
                Strings.HideOwnTagInfo(), () => AvatarOptimizer.hideOwnTag,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.H, KeyCode.M }));

            // UpdatePanelVisibility is called after panelEnabled changes, in both directions, like
            // the avatar list switch above.
            subMenu.AddToggle(
                Strings.AvatarPanelOn(), () => { AvatarPanel.panelEnabled = true; AvatarPanel.UpdatePanelVisibility(); },
                Strings.AvatarPanelOff(), () => { AvatarPanel.panelEnabled = false; AvatarPanel.UpdatePanelVisibility(); },
                Strings.AvatarPanelInfo(), () => AvatarPanel.panelEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.F, KeyCode.P }));

            // UpdateCursorAnimation is started as a coroutine in both directions, after
            // animateCursor is assigned.
            subMenu.AddToggle(
                Strings.CursorAnimationOn(), () => { NameplateManager.animateCursor = true; MelonCoroutines.Start(NameplateManager.UpdateCursorAnimation()); },
                Strings.CursorAnimationOff(), () => { NameplateManager.animateCursor = false; MelonCoroutines.Start(NameplateManager.UpdateCursorAnimation()); },
                Strings.CursorAnimationInfo(), () => NameplateManager.animateCursor,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.C, KeyCode.H }));

            // The seven renderer-group switches from here on all use E plus a digit, continuing
            // from E with Alpha1 to Alpha3 above. Each one only sets its own flag.
            subMenu.AddToggle(
                Strings.RendererGroup0On(), () => NameplateManager.showRendererGroup0 = true,
                Strings.RendererGroup0Off(), () => NameplateManager.showRendererGroup0 = false,
                Strings.RendererGroup0Info(), () => NameplateManager.showRendererGroup0,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.E, KeyCode.Alpha4 }));

            subMenu.AddToggle(
                Strings.RendererGroup1On(), () => NameplateManager.showRendererGroup1 = true,
                Strings.RendererGroup1Off(), () => NameplateManager.showRendererGroup1 = false,
                Strings.RendererGroup1Info(), () => NameplateManager.showRendererGroup1,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.E, KeyCode.Alpha5 }));

            subMenu.AddToggle(
                Strings.RendererGroup2On(), () => NameplateManager.showRendererGroup2 = true,
                Strings.RendererGroup2Off(), () => NameplateManager.showRendererGroup2 = false,
                Strings.RendererGroup2Info(), () => NameplateManager.showRendererGroup2,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.E, KeyCode.Alpha6 }));

            subMenu.AddToggle(
                Strings.RendererGroup3On(), () => NameplateManager.showRendererGroup3 = true,
                Strings.RendererGroup3Off(), () => NameplateManager.showRendererGroup3 = false,
                Strings.RendererGroup3Info(), () => NameplateManager.showRendererGroup3,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.E, KeyCode.Alpha7 }));

            // These switches are added out of numeric order. Group 5 comes before group 4, so
            // group 5 gets E with Alpha8 and group 4 gets E with Alpha9.
            subMenu.AddToggle(
                Strings.RendererGroup5On(), () => NameplateManager.showRendererGroup5 = true,
                Strings.RendererGroup5Off(), () => NameplateManager.showRendererGroup5 = false,
                Strings.RendererGroup5Info(), () => NameplateManager.showRendererGroup5,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.E, KeyCode.Alpha8 }));

            subMenu.AddToggle(
                Strings.RendererGroup4On(), () => NameplateManager.showRendererGroup4 = true,
                Strings.RendererGroup4Off(), () => NameplateManager.showRendererGroup4 = false,
                Strings.RendererGroup4Info(), () => NameplateManager.showRendererGroup4,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.E, KeyCode.Alpha9 }));

            // Group 6 takes E with Alpha0, the last digit in the row.
            subMenu.AddToggle(
                Strings.RendererGroup6On(), () => NameplateManager.showRendererGroup6 = true,
                Strings.RendererGroup6Off(), () => NameplateManager.showRendererGroup6 = false,
                Strings.RendererGroup6Info(), () => NameplateManager.showRendererGroup6,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.E, KeyCode.Alpha0 }));

            // CalibrationEnabled is only assigned. It has its own shortcut, C with S.
            subMenu.AddToggle(
                Strings.CalibrationOn(), () => CalibrationStore.CalibrationEnabled = true,
                Strings.CalibrationOff(), () => CalibrationStore.CalibrationEnabled = false,
                Strings.CalibrationInfo(), () => CalibrationStore.CalibrationEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.C, KeyCode.S }));

            // Two separate flags control the shader swap for the local player and for others. They
            // are bound to W with Alpha1 and W with Alpha2.
            subMenu.AddToggle(
                Strings.ShaderSelfOn(), () => PlayerShaderSwapper.ApplyToSelf = true,
                Strings.ShaderSelfOff(), () => PlayerShaderSwapper.ApplyToSelf = false,
                Strings.ShaderSelfInfo(), () => PlayerShaderSwapper.ApplyToSelf,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.W, KeyCode.Alpha1 }));

            subMenu.AddToggle(
                Strings.ShaderOthersOn(), () => PlayerShaderSwapper.ApplyToOthers = true,
                Strings.ShaderOthersOff(), () => PlayerShaderSwapper.ApplyToOthers = false,
                Strings.ShaderOthersInfo(), () => PlayerShaderSwapper.ApplyToOthers,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.W, KeyCode.Alpha2 }));

            subMenu.AddToggle(
                Strings.ShutdownGuardOn(), () => ShutdownGuard.Enabled = true,
                Strings.ShutdownGuardOff(), () => ShutdownGuard.Enabled = false,
                Strings.ShutdownGuardInfo(), () => ShutdownGuard.Enabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.F, KeyCode.S }));

            // Only the off-action calls HideLocalAvatar. Turning distance culling on just sets
            // autoDistanceCulling. The distance-hide switch below has the same shape.
            subMenu.AddToggle(
                Strings.DistanceCullingOn(), () => NameplateManager.autoDistanceCulling = true,
                Strings.DistanceCullingOff(), () => { NameplateManager.autoDistanceCulling = false; PlayerUtils.HideLocalAvatar(); },
                Strings.DistanceCullingInfo(), () => NameplateManager.autoDistanceCulling,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.H, KeyCode.Alpha1 }));

            // As with distance culling, only the off path calls HideLocalAvatar after clearing the
            // flag.
            subMenu.AddToggle(
                Strings.DistanceHideOn(), () => NameplateManager.distanceHideEnabled = true,
                Strings.DistanceHideOff(), () => { NameplateManager.distanceHideEnabled = false; PlayerUtils.HideLocalAvatar(); },
                Strings.DistanceHideInfo(), () => NameplateManager.distanceHideEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.H, KeyCode.Alpha2 }));

            subMenu.AddToggle(
                Strings.CameraFollowOn(), () => NameplateManager.cameraFollowEnabled = true,
                Strings.CameraFollowOff(), () => NameplateManager.cameraFollowEnabled = false,
                Strings.CameraFollowInfo(), () => NameplateManager.cameraFollowEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.C, KeyCode.O }));

            subMenu.AddToggle(
                Strings.PingTextOn(), () => NameplateManager.showPingText = true,
                Strings.PingTextOff(), () => NameplateManager.showPingText = false,
                Strings.PingTextInfo(), () => NameplateManager.showPingText,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.S, KeyCode.T }));

            // This switch does more than flip a flag. On calls SaveLocationAndPortal, and off
            // calls QuitWithSavedLocation with false. The info text also carries a note on a
            // second line.
            subMenu.AddToggle(
                Strings.RejoinHereOn(), () => { NameplateManager.rejoinHereEnabled = true; PlayerUtils.SaveLocationAndPortal(); },
                Strings.RejoinHereOff(), () => { NameplateManager.rejoinHereEnabled = false; PlayerUtils.QuitWithSavedLocation(false); },
                Strings.RejoinHereInfo() + Environment.NewLine + Strings.RejoinHereNote(), () => NameplateManager.rejoinHereEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.C, KeyCode.N }));

            // Nameplates use a method in place of a field. Enabled(true) and Enabled(false) set
            // the state, and the no-argument Enabled() is the getter.
            subMenu.AddToggle(
                Strings.NameplatesOn(), () => NameplateManager.Enabled(true),
                Strings.NameplatesOff(), () => NameplateManager.Enabled(false),
                Strings.NameplatesInfo(), () => NameplateManager.Enabled(),
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.M, KeyCode.N }));

            subMenu.AddToggle(
                Strings.MirrorsOn(), () => MirrorManager.isEnabled = true,
                Strings.MirrorsOff(), () => MirrorManager.isEnabled = false,
                Strings.MirrorsInfo(), () => MirrorManager.isEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.M, KeyCode.I }));

            // The performance limit and dynamic limit switches use F with Alpha0 and F with
            // Alpha9. Those pairs are distinct from the E-plus-digit pairs on the renderer groups.
            subMenu.AddToggle(
                Strings.PerformanceLimitOn(), () => PerformanceLimiter.isLimitEnabled = true,
                Strings.PerformanceLimitOff(), () => PerformanceLimiter.isLimitEnabled = false,
                Strings.PerformanceLimitInfo(), () => PerformanceLimiter.isLimitEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.F, KeyCode.Alpha0 }));

            subMenu.AddToggle(
                Strings.DynamicLimitOn(), () => PerformanceLimiter.isDynamicEnabled = true,
                Strings.DynamicLimitOff(), () => PerformanceLimiter.isDynamicEnabled = false,
                Strings.DynamicLimitInfo(), () => PerformanceLimiter.isDynamicEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.F, KeyCode.Alpha9 }));

            // extraEffectEnabled is only assigned. Unlike the master effects switch and the two
            // mode switches, it starts no CameraEffects routine.
            subMenu.AddToggle(
                Strings.ExtraEffectOn(), () => CameraEffects.extraEffectEnabled = true,
                Strings.ExtraEffectOff(), () => CameraEffects.extraEffectEnabled = false,
                Strings.ExtraEffectInfo(), () => CameraEffects.extraEffectEnabled,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.F, KeyCode.Alpha3 }));

            // This switch sets PickupProtection.ProtectPickups and nothing else, bound to A with
            // E.
            subMenu.AddToggle(
                Strings.PickupProtectionOn(), () => PickupProtection.ProtectPickups = true,
                Strings.PickupProtectionOff(), () => PickupProtection.ProtectPickups = false,
                Strings.PickupProtectionInfo(), () => PickupProtection.ProtectPickups,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.A, KeyCode.E }));

            subMenu.AddToggle(
                Strings.MasterLabelsOn(), () => NameplateManager.showMasterLabels = true,
                Strings.MasterLabelsOff(), () => NameplateManager.showMasterLabels = false,
                Strings.MasterLabelsInfo(), () => NameplateManager.showMasterLabels,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.S, KeyCode.M }));

            // ScheduleCameraApply is called with true in both directions after UseAltSettings is
            // set. Each press therefore schedules an apply whichever way the switch moved.
            subMenu.AddToggle(
                Strings.CameraTweaksOn(), () => { CameraTweaks.UseAltSettings = true; CameraTweaks.ScheduleCameraApply(true); },
                Strings.CameraTweaksOff(), () => { CameraTweaks.UseAltSettings = false; CameraTweaks.ScheduleCameraApply(true); },
                Strings.CameraTweaksInfo(), () => CameraTweaks.UseAltSettings,
                true, true, null, null, MergeKeys(new List<KeyCode> { KeyCode.C, KeyCode.T }));
        }
    }
}
