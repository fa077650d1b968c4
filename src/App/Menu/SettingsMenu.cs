/*
 * Builds a nested settings menu from static page builders. BuildMainPanel adds one sub-menu to the
 * menu it is given, hangs eight child sub-menus off it, and passes each child, or the parent
 * itself, to a Build...Page method. Nearly every entry follows one shape: a default read from a
 * typed dictionary in SettingsManager.SettingsStore when the page is built, a slider whose setter
 * writes a static field on another class and whose getter reads it back, and a compact reset
 * button that writes the captured default and calls Refresh. SettingsMenu holds no state of its
 * own; everything lives in the static fields the lambdas touch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Core;
using App.Ui;
using Localization;
using MelonLoader;
using UnityEngine;

namespace App.Menu
{
    /// <summary>
    /// Every member is static. The class derives from HotkeyBinder but reaches Origin, MainControl
    /// and MergeKeys through the type name, and nothing here creates an instance.
    /// </summary>
    public class SettingsMenu : HotkeyBinder
    {
        /// <summary>
        /// Fills the sub-menu it adds to menu. The eight children take the slots 0,0 through 0,7 in
        /// creation order. Three of them (limitsMenu, previewMenu and cameraMenu) are shared by
        /// several builders, so each builder's entries follow the previous builder's on the same
        /// PagedMenu, in the call order written here. Nothing checks for an earlier call, so each
        /// call builds the whole tree again.
        /// </summary>
        public static void BuildMainPanel(PagedMenu menu)
        {
            // settingsMenu is the root for everything below. Every remaining builder receives
            // either settingsMenu or one of its children.
            var settingsMenu = menu.AddSubMenu(Strings.fqy(), 3, 0, Strings.fqz(), null, true, true);

            BuildMovementPage(settingsMenu.AddSubMenu(Strings.fra(), 0, 0, Strings.frb(), null, true, true));

            // The four limit builders share this sub-menu. Each one ends with FillPage and then
            // its own Descriptions entry, so the sub-menu holds avatar, component, physics and
            // dynamics entries in that order. Swapping these calls changes the order the user
            // sees.
            var limitsMenu =
                settingsMenu.AddSubMenu(Strings.frc(), 0, 1, Strings.frd(), null, true, true);
            BuildAvatarLimitsPage(limitsMenu);
            BuildComponentLimitsPage(limitsMenu);
            BuildPhysicsLimitsPage(limitsMenu);
            BuildDynamicsLimitsPage(limitsMenu);

            // The preview sub-menu gets the player preview page first and then the preview camera
            // page. Both end with FillPage.
            var previewMenu =
                settingsMenu.AddSubMenu(Strings.fre(), 0, 2, Strings.frf(), null, true, true);
            BuildPreviewPage(previewMenu);
            BuildPreviewCameraPage(previewMenu);
            // The camera switcher page has a child of its own and is the only builder passed to
            // it.
            BuildCameraSwitcherPage(settingsMenu.AddSubMenu(Strings.frg(), 0, 3, Strings.frh(), null, true, true));

            BuildEventGuardPage(settingsMenu.AddSubMenu(Strings.fri(), 0, 4, Strings.frj(), null, true, true));

            BuildHighlightColorsPage(settingsMenu.AddSubMenu(Strings.frk(), 0, 5, Strings.frl(), null, true, true));

            // The clipping, lens and toggle builders share this sub-menu. None of the three calls
            // FillPage; each one only appends its own description, unlike the limit builders
            // above.
            var cameraMenu =
                settingsMenu.AddSubMenu(Strings.frm(), 0, 6, Strings.frn(), null, true, true);
            BuildCameraClippingPage(cameraMenu);
            BuildCameraLensPage(cameraMenu);
            BuildCameraTogglesPage(cameraMenu);

            BuildMirrorPage(settingsMenu.AddSubMenu(Strings.fro(), 0, 7, Strings.frp(), null, true, true));

            // The root's description is added before FillPage. Each page builder does the reverse
            // and adds its description after its own FillPage.
            settingsMenu.Descriptions.Add(Strings.frq());

            settingsMenu.FillPage();

            // The interface and nameplate builders write straight into settingsMenu after its
            // FillPage. Their sliders therefore come after the sub-menu buttons instead of inside
            // a child.
            BuildInterfacePage(settingsMenu);

            BuildNameplatePage(settingsMenu);
        }

        /// <summary>
        /// Builds four slider-and-reset pairs. The first two write MovementTuner fields and call
        /// ApplyMovementSpeeds after every change. The last two write CameraEffects fields and call
        /// nothing afterwards. This builder makes no FillPage call.
        /// </summary>
        static void BuildMovementPage(PagedMenu a)
        {
            // The default is read once, here, and captured by both the slider settings and the
            // reset lambda. Later edits to FloatSettings do not reach this page until it is built
            // again. The range scales with the default: a stored 6 gives 2 to 24 in steps of 2.
            var strafeSpeed = SettingsManager.SettingsStore.FloatSettings[SettingsManager.SettingsStore.StrafeSpeed];
            // The setter writes the field before it calls ApplyMovementSpeeds, so that call runs
            // when the field already holds the slider's value.
            a.AddSlider(Strings.frr(), s =>
                {
                    MovementTuner.alternateStrafeSpeed = s;
                    MovementTuner.ApplyMovementSpeeds();
                }, Strings.frs(), () => MovementTuner.alternateStrafeSpeed,
                new SliderWidget.SliderSettings
                    {DefaultValue = strafeSpeed, MinValue = strafeSpeed / 3f, MaxValue = strafeSpeed * 4, WholeNumbers = false, Step = 2f},
                SharedEnums.ToggleState.Default);
            // The reset writes the captured default and reapplies it the same way the slider does.
            // It then calls Refresh(true) so the page shows the restored value. The label is built
            // once: the description string followed by ColorUtil.FormatSliderValue of the default,
            // with false, as for every float default on this page.
            a.AddButton(Strings.ffr(), () =>
            {
                MovementTuner.alternateStrafeSpeed = strafeSpeed;
                MovementTuner.ApplyMovementSpeeds();
                a.Refresh(true);
            }, Strings.frt() + ColorUtil.FormatSliderValue(strafeSpeed, false), SharedEnums.ToggleState.Compact);

            // This range runs from a third of the default to four times it, in steps of 1. For
            // example, a stored 3 gives 1 to 12.
            var walkSpeed = SettingsManager.SettingsStore.FloatSettings[SettingsManager.SettingsStore.MovementSpeed];
            a.AddSlider(Strings.fru(), s =>
                {
                    MovementTuner.alternateWalkSpeed = s;
                    MovementTuner.ApplyMovementSpeeds();
                }, Strings.frv(), () => MovementTuner.alternateWalkSpeed,
                new SliderWidget.SliderSettings
                    {DefaultValue = walkSpeed, MinValue = walkSpeed / 3f, MaxValue = walkSpeed * 4, WholeNumbers = false, Step = 1f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                MovementTuner.alternateWalkSpeed = walkSpeed;
                MovementTuner.ApplyMovementSpeeds();
                a.Refresh(true);
            }, Strings.frw() + ColorUtil.FormatSliderValue(walkSpeed, false), SharedEnums.ToggleState.Compact);

            // zoomInDegrees and zoomOutDegrees use a wider band than the movement pair, a quarter
            // to six times the default. A stored 8 gives 2 to 48 in steps of 2. The setter only
            // stores into CameraEffects.zoomInDegrees, so any visible effect depends on
            // CameraEffects reading that field itself.
            var zoomInDegrees = SettingsManager.SettingsStore.FloatSettings[SettingsManager.SettingsStore.EffectsFirstValue];
            a.AddSlider(Strings.frx(), s => CameraEffects.zoomInDegrees = s, Strings.fry(), () => CameraEffects.zoomInDegrees,
                new SliderWidget.SliderSettings
                    {DefaultValue = zoomInDegrees, MinValue = zoomInDegrees / 4, MaxValue = zoomInDegrees * 6, WholeNumbers = false, Step = 2f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraEffects.zoomInDegrees = zoomInDegrees;
                a.Refresh(true);
            }, Strings.frz() + ColorUtil.FormatSliderValue(zoomInDegrees, false), SharedEnums.ToggleState.Compact);

            // This pair mirrors the previous one for zoomOutDegrees: same quarter-to-six-times
            // band, step 2, and no call after the write.
            var zoomOutDegrees = SettingsManager.SettingsStore.FloatSettings[SettingsManager.SettingsStore.EffectsSecondValue];
            a.AddSlider(Strings.fsa(), s => CameraEffects.zoomOutDegrees = s, Strings.fsb(), () => CameraEffects.zoomOutDegrees,
                new SliderWidget.SliderSettings
                    {DefaultValue = zoomOutDegrees, MinValue = zoomOutDegrees / 4, MaxValue = zoomOutDegrees * 6, WholeNumbers = false, Step = 2f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraEffects.zoomOutDegrees = zoomOutDegrees;
                a.Refresh(true);
            }, Strings.fsc() + ColorUtil.FormatSliderValue(zoomOutDegrees, false), SharedEnums.ToggleState.Compact);

            // The page ends with its description only. Entries are never closed with FillPage
            // here.
            a.Descriptions.Add(Strings.fsd());
        }

        /// <summary>
        /// Builds six integer limits on AvatarOptimizer. Each default comes from IntSettings and is
        /// widened to float to fit SliderSettings. The setter and the reset cast it back with
        /// (int), which truncates toward zero, so 1234.9 becomes 1234. Every range runs from 0 to
        /// six times the default.
        /// </summary>
        static void BuildAvatarLimitsPage(PagedMenu a)
        {
            // Example: a stored limit of 5000 with Step 1000 gives a slider from 0 to 30000.
            // MinValue is 0, so the slider can hand AvatarOptimizer a zero limit.
            float maxParticles = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxParticles];
            // WholeNumbers is not set on these sliders, so the widget's float may carry a
            // fraction. The (int) cast drops it before the field is written. No apply call
            // follows, so AvatarOptimizer picks up the new limit on its own.
            a.AddSlider(Strings.fse(),
                s => AvatarOptimizer.maxParticles = (int) s, Strings.fsf(), () => AvatarOptimizer.maxParticles,
                new SliderWidget.SliderSettings {DefaultValue = maxParticles, MinValue = 0f, MaxValue = maxParticles * 6, Step = 1000f},
                SharedEnums.ToggleState.Default);
            // The reset label passes true to ColorUtil.FormatSliderValue, as every
            // IntSettings-based default in the limit builders does. Float defaults pass false.
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxParticles = (int) maxParticles;
                a.Refresh(true);
            }, Strings.fsg() + ColorUtil.FormatSliderValue(maxParticles, true), SharedEnums.ToggleState.Compact);

            // The particle-system limit moves in steps of 25. A stored 50 spans 0 to 300 in twelve
            // steps.
            float maxParticleSystems = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxParticleSystems];
            a.AddSlider(Strings.fsh(),
                s => AvatarOptimizer.maxParticleSystems = (int) s, Strings.fsi(), () => AvatarOptimizer.maxParticleSystems,
                new SliderWidget.SliderSettings {DefaultValue = maxParticleSystems, MinValue = 0f, MaxValue = maxParticleSystems * 6, Step = 25f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxParticleSystems = (int) maxParticleSystems;
                a.Refresh(true);
            }, Strings.fsj() + ColorUtil.FormatSliderValue(maxParticleSystems, true), SharedEnums.ToggleState.Compact);

            // The polygon limit uses the coarsest step on the page, 10000. A stored 70000 spans 0
            // to 420000 in forty-two steps.
            float maxPolygons = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxPolygons];
            a.AddSlider(Strings.fsk(),
                s => AvatarOptimizer.maxPolygons = (int) s, Strings.fsl(), () => AvatarOptimizer.maxPolygons,
                new SliderWidget.SliderSettings {DefaultValue = maxPolygons, MinValue = 0f, MaxValue = maxPolygons * 6, Step = 10000f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxPolygons = (int) maxPolygons;
                a.Refresh(true);
            }, Strings.fsm() + ColorUtil.FormatSliderValue(maxPolygons, true), SharedEnums.ToggleState.Compact);

            // Mesh filters, materials and audio sources below repeat the same shape with steps of
            // 25, 25 and 15. Only the field and the string getters change.
            float maxMeshFilters = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxMeshFilters];
            a.AddSlider(Strings.fsn(),
                s => AvatarOptimizer.maxMeshFilters = (int) s, Strings.fso(), () => AvatarOptimizer.maxMeshFilters,
                new SliderWidget.SliderSettings {DefaultValue = maxMeshFilters, MinValue = 0f, MaxValue = maxMeshFilters * 6, Step = 25f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxMeshFilters = (int) maxMeshFilters;
                a.Refresh(true);
            }, Strings.fsp() + ColorUtil.FormatSliderValue(maxMeshFilters, true), SharedEnums.ToggleState.Compact);

            float maxMaterials = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxMaterials];
            a.AddSlider(Strings.fsq(),
                s => AvatarOptimizer.maxMaterials = (int) s, Strings.fsr(), () => AvatarOptimizer.maxMaterials,
                new SliderWidget.SliderSettings {DefaultValue = maxMaterials, MinValue = 0f, MaxValue = maxMaterials * 6, Step = 25f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxMaterials = (int) maxMaterials;
                a.Refresh(true);
            }, Strings.fss() + ColorUtil.FormatSliderValue(maxMaterials, true), SharedEnums.ToggleState.Compact);

            // Example for the audio-source limit: a stored 30 gives 0 to 180 in steps of 15.
            float maxAudioSources = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxAudioSources];
            a.AddSlider(Strings.fst(),
                s => AvatarOptimizer.maxAudioSources = (int) s, Strings.fsu(), () => AvatarOptimizer.maxAudioSources,
                new SliderWidget.SliderSettings {DefaultValue = maxAudioSources, MinValue = 0f, MaxValue = maxAudioSources * 6, Step = 15f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxAudioSources = (int) maxAudioSources;
                a.Refresh(true);
            }, Strings.fsv() + ColorUtil.FormatSliderValue(maxAudioSources, true), SharedEnums.ToggleState.Compact);
            // FillPage comes before Descriptions.Add here and in the other three limit builders.
            // Keep that pairing when adding entries, so the next builder on the same sub-menu
            // starts after this one's entries.
            a.FillPage();
            a.Descriptions.Add(Strings.fsw());
        }

        /// <summary>
        /// Builds five integer limits whose ranges reach ten times the default, plus one float
        /// value written to ModuleFour.maxHeadHeight with fixed bounds. The integer entries use the
        /// same cast, truncation and reset pattern as the avatar limits.
        /// </summary>
        static void BuildComponentLimitsPage(PagedMenu a)
        {
            // Example: a stored 20 with Step 5 gives 0 to 200, forty positions.
            float maxAnimatorBones = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxAnimatorBones];
            a.AddSlider(Strings.fsx(),
                s => AvatarOptimizer.maxAnimatorBones = (int) s, Strings.fsy(), () => AvatarOptimizer.maxAnimatorBones,
                new SliderWidget.SliderSettings {DefaultValue = maxAnimatorBones, MinValue = 0f, MaxValue = maxAnimatorBones * 10, Step = 5f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxAnimatorBones = (int) maxAnimatorBones;
                a.Refresh(true);
            }, Strings.fsz() + ColorUtil.FormatSliderValue(maxAnimatorBones, true), SharedEnums.ToggleState.Compact);

            // The collision-body limit uses step 10. A stored 15 spans 0 to 150.
            float maxCollisionBodies = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxCollisionBodies];
            a.AddSlider(Strings.fta(),
                s => AvatarOptimizer.maxCollisionBodies = (int) s, Strings.ftb(), () => AvatarOptimizer.maxCollisionBodies,
                new SliderWidget.SliderSettings {DefaultValue = maxCollisionBodies, MinValue = 0f, MaxValue = maxCollisionBodies * 10, Step = 10f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxCollisionBodies = (int) maxCollisionBodies;
                a.Refresh(true);
            }, Strings.ftc() + ColorUtil.FormatSliderValue(maxCollisionBodies, true), SharedEnums.ToggleState.Compact);

            float maxLightBudget = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxLightBudget];
            a.AddSlider(Strings.ftd(),
                s => AvatarOptimizer.maxLightBudget = (int) s, Strings.fte(), () => AvatarOptimizer.maxLightBudget,
                new SliderWidget.SliderSettings {DefaultValue = maxLightBudget, MinValue = 0f, MaxValue = maxLightBudget * 10, Step = 5f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxLightBudget = (int) maxLightBudget;
                a.Refresh(true);
            }, Strings.ftf() + ColorUtil.FormatSliderValue(maxLightBudget, true), SharedEnums.ToggleState.Compact);

            // The physics-transform limit uses step 100. A stored 300 spans 0 to 3000 in thirty
            // steps.
            float maxPhysicsTransforms = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxPhysicsTransforms];
            a.AddSlider(Strings.ftg(),
                s => AvatarOptimizer.maxPhysicsTransforms = (int) s, Strings.fth(), () => AvatarOptimizer.maxPhysicsTransforms,
                new SliderWidget.SliderSettings {DefaultValue = maxPhysicsTransforms, MinValue = 0f, MaxValue = maxPhysicsTransforms * 10, Step = 100f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxPhysicsTransforms = (int) maxPhysicsTransforms;
                a.Refresh(true);
            }, Strings.fti() + ColorUtil.FormatSliderValue(maxPhysicsTransforms, true), SharedEnums.ToggleState.Compact);

            // This value comes from FloatSettings and reaches ModuleFour.maxHeadHeight without a
            // cast. Its bounds are fixed at 0 to 24 in steps of 0.2, not a multiple of the default,
            // so the default only sets where the slider starts.
            var maxHeadHeight = SettingsManager.SettingsStore.FloatSettings[SettingsManager.SettingsStore.ModuleFourValue];
            a.AddSlider(Strings.ftj(),
                s => ModuleFour.maxHeadHeight = s, Strings.ftk(), () => ModuleFour.maxHeadHeight,
                new SliderWidget.SliderSettings
                    {DefaultValue = maxHeadHeight, MinValue = 0f, MaxValue = 24f, WholeNumbers = false, Step = 0.2f},
                SharedEnums.ToggleState.Default);
            // The reset only stores maxHeadHeight back into ModuleFour.maxHeadHeight and refreshes.
            // No apply call follows, as with the slider itself.
            a.AddButton(Strings.ffr(), () =>
            {
                ModuleFour.maxHeadHeight = maxHeadHeight;
                a.Refresh(true);
            }, Strings.ftl() + ColorUtil.FormatSliderValue(maxHeadHeight, false), SharedEnums.ToggleState.Compact);

            // The last limit on this page also reaches ten times its default, in steps of 10. A
            // stored 12 spans 0 to 120.
            float maxDynamicBoneRate = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxDynamicBoneRate];
            a.AddSlider(Strings.ftm(),
                s => AvatarOptimizer.maxDynamicBoneRate = (int) s, Strings.ftn(), () => AvatarOptimizer.maxDynamicBoneRate,
                new SliderWidget.SliderSettings {DefaultValue = maxDynamicBoneRate, MinValue = 0f, MaxValue = maxDynamicBoneRate * 10, Step = 10f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxDynamicBoneRate = (int) maxDynamicBoneRate;
                a.Refresh(true);
            }, Strings.fto() + ColorUtil.FormatSliderValue(maxDynamicBoneRate, true), SharedEnums.ToggleState.Compact);
            a.FillPage();
            a.Descriptions.Add(Strings.ftp());
        }

        /// <summary>
        /// Builds six integer limits. The first reaches five times its default and the others ten
        /// times. The cast, truncation and reset behaviour matches the other limit pages.
        /// </summary>
        static void BuildPhysicsLimitsPage(PagedMenu a)
        {
            // Example: a stored 10 with Step 10 gives 0 to 50, only five positions above zero.
            float maxClothCount = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxClothCount];
            a.AddSlider(Strings.ftq(),
                s => AvatarOptimizer.maxClothCount = (int) s, Strings.ftr(), () => AvatarOptimizer.maxClothCount,
                new SliderWidget.SliderSettings {DefaultValue = maxClothCount, MinValue = 0f, MaxValue = maxClothCount * 5, Step = 10f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxClothCount = (int) maxClothCount;
                a.Refresh(true);
            }, Strings.fts() + ColorUtil.FormatSliderValue(maxClothCount, true), SharedEnums.ToggleState.Compact);

            // The vertex limit steps by 10000. A stored 20000 spans 0 to 200000 in twenty steps.
            float maxClothVertices = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxClothVertices];
            a.AddSlider(Strings.ftt(),
                s => AvatarOptimizer.maxClothVertices = (int) s, Strings.ftu(), () => AvatarOptimizer.maxClothVertices,
                new SliderWidget.SliderSettings {DefaultValue = maxClothVertices, MinValue = 0f, MaxValue = maxClothVertices * 10, Step = 10000f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxClothVertices = (int) maxClothVertices;
                a.Refresh(true);
            }, Strings.ftv() + ColorUtil.FormatSliderValue(maxClothVertices, true), SharedEnums.ToggleState.Compact);

            // The solver-frequency limit steps by 10. A stored 30 spans 0 to 300.
            float maxClothSolverFrequency = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxClothSolverFrequency];
            a.AddSlider(Strings.ftw(),
                s => AvatarOptimizer.maxClothSolverFrequency = (int) s, Strings.ftx(), () => AvatarOptimizer.maxClothSolverFrequency,
                new SliderWidget.SliderSettings {DefaultValue = maxClothSolverFrequency, MinValue = 0f, MaxValue = maxClothSolverFrequency * 10, Step = 10f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxClothSolverFrequency = (int) maxClothSolverFrequency;
                a.Refresh(true);
            }, Strings.fty() + ColorUtil.FormatSliderValue(maxClothSolverFrequency, true), SharedEnums.ToggleState.Compact);

            // The constraint limit steps by 5. A stored 20 spans 0 to 200 in forty steps.
            float maxConstraints = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxConstraints];
            a.AddSlider(Strings.ftz(),
                s => AvatarOptimizer.maxConstraints = (int) s, Strings.fua(), () => AvatarOptimizer.maxConstraints,
                new SliderWidget.SliderSettings {DefaultValue = maxConstraints, MinValue = 0f, MaxValue = maxConstraints * 10, Step = 5f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxConstraints = (int) maxConstraints;
                a.Refresh(true);
            }, Strings.fub() + ColorUtil.FormatSliderValue(maxConstraints, true), SharedEnums.ToggleState.Compact);

            // The rigidbody limit steps by 100. A stored 200 spans 0 to 2000.
            float maxRigidbodies = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxRigidbodies];
            a.AddSlider(Strings.fuc(),
                s => AvatarOptimizer.maxRigidbodies = (int) s, Strings.fud(), () => AvatarOptimizer.maxRigidbodies,
                new SliderWidget.SliderSettings {DefaultValue = maxRigidbodies, MinValue = 0f, MaxValue = maxRigidbodies * 10, Step = 100f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxRigidbodies = (int) maxRigidbodies;
                a.Refresh(true);
            }, Strings.fue() + ColorUtil.FormatSliderValue(maxRigidbodies, true), SharedEnums.ToggleState.Compact);

            // maxTransforms * 10f is the only multiplier here written as a float literal. The
            // result matches maxTransforms * 10, because maxTransforms is already a float.
            float maxTransforms = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxTransforms];
            a.AddSlider(Strings.fuf(),
                s => AvatarOptimizer.maxTransforms = (int) s, Strings.fug(), () => AvatarOptimizer.maxTransforms,
                new SliderWidget.SliderSettings {DefaultValue = maxTransforms, MinValue = 0f, MaxValue = maxTransforms * 10f, Step = 100f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxTransforms = (int) maxTransforms;
                a.Refresh(true);
            }, Strings.fuh() + ColorUtil.FormatSliderValue(maxTransforms, true), SharedEnums.ToggleState.Compact);
            a.FillPage();
            a.Descriptions.Add(Strings.fui());
        }

        /// <summary>
        /// Builds four integer limits at five times their defaults, followed by an on/off toggle
        /// for ModuleFour.shrinkInstead.
        /// </summary>
        static void BuildDynamicsLimitsPage(PagedMenu a)
        {
            // Example: a stored 8 with Step 5 gives 0 to 40, eight positions.
            float maxIkIterations = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxIkIterations];
            a.AddSlider(Strings.fuj(),
                s => AvatarOptimizer.maxIkIterations = (int) s, Strings.fuk(), () => AvatarOptimizer.maxIkIterations,
                new SliderWidget.SliderSettings {DefaultValue = maxIkIterations, MinValue = 0f, MaxValue = maxIkIterations * 5, Step = 5f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxIkIterations = (int) maxIkIterations;
                a.Refresh(true);
            }, Strings.ful() + ColorUtil.FormatSliderValue(maxIkIterations, true), SharedEnums.ToggleState.Compact);

            // The light-count limit also steps by 5. A stored 4 gives a maximum of 20, which only
            // four steps of 5 cover.
            float maxLightCount = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxLightCount];
            a.AddSlider(Strings.fum(),
                s => AvatarOptimizer.maxLightCount = (int) s, Strings.fun(), () => AvatarOptimizer.maxLightCount,
                new SliderWidget.SliderSettings {DefaultValue = maxLightCount, MinValue = 0f, MaxValue = maxLightCount * 5, Step = 5f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxLightCount = (int) maxLightCount;
                a.Refresh(true);
            }, Strings.fuo() + ColorUtil.FormatSliderValue(maxLightCount, true), SharedEnums.ToggleState.Compact);

            // Colliders and animators below step by 10 with the same five-times range. A stored 20
            // spans 0 to 100.
            float maxColliders = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxColliders];
            a.AddSlider(Strings.fup(),
                s => AvatarOptimizer.maxColliders = (int) s, Strings.fuq(), () => AvatarOptimizer.maxColliders,
                new SliderWidget.SliderSettings {DefaultValue = maxColliders, MinValue = 0f, MaxValue = maxColliders * 5, Step = 10f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxColliders = (int) maxColliders;
                a.Refresh(true);
            }, Strings.fur() + ColorUtil.FormatSliderValue(maxColliders, true), SharedEnums.ToggleState.Compact);

            float maxAnimators = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.MaxAnimators];
            a.AddSlider(Strings.fus(),
                s => AvatarOptimizer.maxAnimators = (int) s, Strings.fut(), () => AvatarOptimizer.maxAnimators,
                new SliderWidget.SliderSettings {DefaultValue = maxAnimators, MinValue = 0f, MaxValue = maxAnimators * 5, Step = 10f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                AvatarOptimizer.maxAnimators = (int) maxAnimators;
                a.Refresh(true);
            }, Strings.fuu() + ColorUtil.FormatSliderValue(maxAnimators, true), SharedEnums.ToggleState.Compact);

            // Both the on and the off action set ModuleFour.shrinkInstead and then call
            // ModuleFour.Reapply(), so Reapply always runs after the flag has changed. The third
            // lambda reads shrinkInstead back to show the current state.
            a.AddToggle(Strings.fuv(), () =>
                {
                    ModuleFour.shrinkInstead = true;
                    ModuleFour.Reapply();
                }, Strings.fuw(), () =>
                {
                    ModuleFour.shrinkInstead = false;
                    ModuleFour.Reapply();
                }, Strings.fux(),
                () => ModuleFour.shrinkInstead,
                true, true);
            // FillPage and the description close this page, as on the other limit pages.
            a.FillPage();
            a.Descriptions.Add(Strings.fuy());
        }

        /// <summary>
        /// Builds the player preview entries: preview size, orthographic size, panel X and Y, and a
        /// first-person toggle with a hotkey.
        /// </summary>
        static void BuildPreviewPage(PagedMenu a)
        {
            // WholeNumbers is true, but the bounds are float expressions. A stored 300 gives 100
            // to 1800 in steps of 50, and previewSize / 3 can be fractional, so 100 gives 33.33.
            var previewSize = SettingsManager.SettingsStore.FloatSettings[SettingsManager.SettingsStore.PreviewSize];
            // Each change stores PreviewSize and then calls ResizePreviews. The reset below
            // repeats both steps in the same order.
            a.AddSlider(Strings.fuz(), s =>
                {
                    PlayerPreview.PreviewSize = s;
                    PlayerPreview.ResizePreviews();
                }, Strings.fva(), () => PlayerPreview.PreviewSize,
                new SliderWidget.SliderSettings
                    {DefaultValue = previewSize, MinValue = previewSize / 3, MaxValue = previewSize * 6, WholeNumbers = true, Step = 50f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                PlayerPreview.PreviewSize = previewSize;
                PlayerPreview.ResizePreviews();
                a.Refresh(true);
            }, Strings.fvb() + ColorUtil.FormatSliderValue(previewSize, true), SharedEnums.ToggleState.Compact);

            // The minimum is pinned at 0.01 rather than derived from the default, so the slider
            // never reaches zero. The top is four times the default: a stored 1.5 gives 0.01 to 6
            // in steps of 0.1.
            var orthographicSize = SettingsManager.SettingsStore.FloatSettings[SettingsManager.SettingsStore.PreviewOrthographicSize];
            // Each change starts a fresh PlayerPreview.DestroyRoutine through
            // MelonCoroutines.Start. Dragging starts one coroutine per reported value, and nothing
            // here waits for or stops an earlier one.
            a.AddSlider(Strings.fvc(), s =>
                {
                    PlayerPreview.OrthographicSize = s;
                    MelonCoroutines.Start(PlayerPreview.DestroyRoutine());
                }, Strings.fvd(), () => PlayerPreview.OrthographicSize,
                new SliderWidget.SliderSettings
                    {DefaultValue = orthographicSize, MinValue = 0.01f, MaxValue = orthographicSize * 4, WholeNumbers = false, Step = 0.1f},
                SharedEnums.ToggleState.Default);
            // The reset follows the slider's sequence: store the default, start DestroyRoutine,
            // then refresh the page.
            a.AddButton(Strings.ffr(), () =>
            {
                PlayerPreview.OrthographicSize = orthographicSize;
                MelonCoroutines.Start(PlayerPreview.DestroyRoutine());
                a.Refresh(true);
            }, Strings.fve() + ColorUtil.FormatSliderValue(orthographicSize, false), SharedEnums.ToggleState.Compact);

            // One Vector3 from Vector3Settings supplies both panel defaults; only its x and y are
            // used. Each axis range is symmetric about zero, with the default at its top end. A
            // stored x of 400 gives -400 to 400, so the default is also the maximum.
            var vector = SettingsManager.SettingsStore.Vector3Settings[SettingsManager.SettingsStore.PreviewPanelPosition];
            // The setter writes one component of PlayerPreview.PanelPosition and calls nothing
            // afterwards, so the panel moves only when PlayerPreview next reads the field.
            a.AddSlider(Strings.fvf(), s => PlayerPreview.PanelPosition.x = s, Strings.fvg(), () => PlayerPreview.PanelPosition.x,
                new SliderWidget.SliderSettings
                    {DefaultValue = vector.x, MinValue = -vector.x, MaxValue = vector.x, WholeNumbers = true, Step = 50f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                PlayerPreview.PanelPosition.x = vector.x;
                a.Refresh(true);
            }, Strings.fvh() + ColorUtil.FormatSliderValue(vector.x, true), SharedEnums.ToggleState.Compact);

            // The Y axis repeats the X pattern: the range runs from minus the stored y to plus it,
            // in steps of 50.
            a.AddSlider(Strings.fvi(), s => PlayerPreview.PanelPosition.y = s, Strings.fvj(), () => PlayerPreview.PanelPosition.y,
                new SliderWidget.SliderSettings
                    {DefaultValue = vector.y, MinValue = -vector.y, MaxValue = vector.y, WholeNumbers = true, Step = 50f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                PlayerPreview.PanelPosition.y = vector.y;
                a.Refresh(true);
            }, Strings.fvk() + ColorUtil.FormatSliderValue(vector.y, true), SharedEnums.ToggleState.Compact);
            // This is the only hotkey on this page. The keys M and V go through
            // HotkeyBinder.MergeKeys and are passed after two nulls, the same call shape used by
            // the mirror toggles and the interface reset buttons.
            a.AddToggle(Strings.fvl(), () => PlayerPreview.FirstPerson = true, Strings.fvm(), () => PlayerPreview.FirstPerson = false, Strings.fvn(), () => PlayerPreview.FirstPerson, true, true, null, null,
                HotkeyBinder.MergeKeys(new List<KeyCode>() {KeyCode.M, KeyCode.V}));
            a.FillPage();
            a.Descriptions.Add(Strings.fvo());
        }

        /// <summary>
        /// Builds three offset sliders interleaved with three rotation sliders, X, Y and Z in turn,
        /// all writing PlayerPreview.CameraOffset and CameraRotation components.
        /// </summary>
        static void BuildPreviewCameraPage(PagedMenu a)
        {
            // The offsets use fixed bounds of -12 to 12 in steps of 0.2, whatever the stored
            // vector holds. Only the starting value comes from it.
            var vector = SettingsManager.SettingsStore.Vector3Settings[SettingsManager.SettingsStore.PreviewCameraOffset];
            a.AddSlider(Strings.fvp(), s => PlayerPreview.CameraOffset.x = s, Strings.fvq(), () => PlayerPreview.CameraOffset.x,
                new SliderWidget.SliderSettings
                    {DefaultValue = vector.x, MinValue = -12f, MaxValue = 12f, WholeNumbers = false, Step = 0.2f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                PlayerPreview.CameraOffset.x = vector.x;
                a.Refresh(true);
            }, Strings.fvr() + ColorUtil.FormatSliderValue(vector.x, false), SharedEnums.ToggleState.Compact);

            // The rotation defaults come from the x, y and z of a stored Quaternion and are used
            // here as plain numbers; w is never read. The sliders run 0 to 360 in whole steps of
            // 15, which gives 24 positions.
            var quaternion = SettingsManager.SettingsStore.QuaternionSettings[SettingsManager.SettingsStore.PreviewCameraRotation];
            // On this page the rotation labels pass true to ColorUtil.FormatSliderValue and the
            // offset labels pass false, matching each slider's WholeNumbers setting.
            a.AddSlider(Strings.fvs(), s => PlayerPreview.CameraRotation.x = s, Strings.fvt(), () => PlayerPreview.CameraRotation.x,
                new SliderWidget.SliderSettings
                    {DefaultValue = quaternion.x, MinValue = 0f, MaxValue = 360f, WholeNumbers = true, Step = 15f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                PlayerPreview.CameraRotation.x = quaternion.x;
                a.Refresh(true);
            }, Strings.fvu() + ColorUtil.FormatSliderValue(quaternion.x, true), SharedEnums.ToggleState.Compact);

            // The Y offset is placed between the X and Y rotations, so the page alternates offset
            // and rotation per axis. Keep that order if more axes are added.
            a.AddSlider(Strings.fvv(), s => PlayerPreview.CameraOffset.y = s, Strings.fvw(), () => PlayerPreview.CameraOffset.y,
                new SliderWidget.SliderSettings
                    {DefaultValue = vector.y, MinValue = -12f, MaxValue = 12f, WholeNumbers = false, Step = 0.2f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                PlayerPreview.CameraOffset.y = vector.y;
                a.Refresh(true);
            }, Strings.fvx() + ColorUtil.FormatSliderValue(vector.y, false), SharedEnums.ToggleState.Compact);

            a.AddSlider(Strings.fvy(), s => PlayerPreview.CameraRotation.y = s, Strings.fvz(), () => PlayerPreview.CameraRotation.y,
                new SliderWidget.SliderSettings
                    {DefaultValue = quaternion.y, MinValue = 0f, MaxValue = 360f, WholeNumbers = true, Step = 15f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                PlayerPreview.CameraRotation.y = quaternion.y;
                a.Refresh(true);
            }, Strings.fwa() + ColorUtil.FormatSliderValue(quaternion.y, true), SharedEnums.ToggleState.Compact);

            a.AddSlider(Strings.fwb(), s => PlayerPreview.CameraOffset.z = s, Strings.fwc(), () => PlayerPreview.CameraOffset.z,
                new SliderWidget.SliderSettings
                    {DefaultValue = vector.z, MinValue = -12f, MaxValue = 12f, WholeNumbers = false, Step = 0.2f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                PlayerPreview.CameraOffset.z = vector.z;
                a.Refresh(true);
            }, Strings.fwd() + ColorUtil.FormatSliderValue(vector.z, false), SharedEnums.ToggleState.Compact);

            // The Z rotation closes the page with the same 0 to 360 range and step 15.
            a.AddSlider(Strings.fwe(), s => PlayerPreview.CameraRotation.z = s, Strings.fwf(), () => PlayerPreview.CameraRotation.z,
                new SliderWidget.SliderSettings
                    {DefaultValue = quaternion.z, MinValue = 0f, MaxValue = 360f, WholeNumbers = true, Step = 15f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                PlayerPreview.CameraRotation.z = quaternion.z;
                a.Refresh(true);
            }, Strings.fwg() + ColorUtil.FormatSliderValue(quaternion.z, true), SharedEnums.ToggleState.Compact);
            a.FillPage();
            a.Descriptions.Add(Strings.fwh());
        }

        /// <summary>
        /// Builds the same offset-and-rotation layout as the preview camera page, but for
        /// CameraSwitcher. All bounds here are fixed and tighter than on the preview camera page.
        /// </summary>
        static void BuildCameraSwitcherPage(PagedMenu a)
        {
            // The offset bounds differ per axis: X runs -2 to 2, Y -1.5 to 1.5 and Z -3 to 3, all
            // in steps of 0.25. X therefore has 16 steps and Y 12.
            var vector = SettingsManager.SettingsStore.Vector3Settings[SettingsManager.SettingsStore.ThirdPersonOffset];
            a.AddSlider(Strings.fwi(), s => CameraSwitcher.CameraOffset.x = s, Strings.fwj(), () => CameraSwitcher.CameraOffset.x,
                new SliderWidget.SliderSettings
                    {DefaultValue = vector.x, MinValue = -2f, MaxValue = 2f, WholeNumbers = false, Step = 0.25f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraSwitcher.CameraOffset.x = vector.x;
                a.Refresh(true);
            }, Strings.fwk() + ColorUtil.FormatSliderValue(vector.x, false), SharedEnums.ToggleState.Compact);

            // Rotation defaults come from a separate stored Quaternion. Each rotation slider runs
            // -45 to 45 in whole steps of 15, seven positions counting zero.
            var quaternion = SettingsManager.SettingsStore.QuaternionSettings[SettingsManager.SettingsStore.ThirdPersonRotation];
            a.AddSlider(Strings.fwl(), s => CameraSwitcher.CameraRotation.x = s, Strings.fwm(), () => CameraSwitcher.CameraRotation.x,
                new SliderWidget.SliderSettings
                    {DefaultValue = quaternion.x, MinValue = -45f, MaxValue = 45f, WholeNumbers = true, Step = 15f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraSwitcher.CameraRotation.x = quaternion.x;
                a.Refresh(true);
            }, Strings.fwn() + ColorUtil.FormatSliderValue(quaternion.x, true), SharedEnums.ToggleState.Compact);

            a.AddSlider(Strings.fwo(), s => CameraSwitcher.CameraOffset.y = s, Strings.fwp(), () => CameraSwitcher.CameraOffset.y,
                new SliderWidget.SliderSettings
                    {DefaultValue = vector.y, MinValue = -1.5f, MaxValue = 1.5f, WholeNumbers = false, Step = 0.25f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraSwitcher.CameraOffset.y = vector.y;
                a.Refresh(true);
            }, Strings.fwq() + ColorUtil.FormatSliderValue(vector.y, false), SharedEnums.ToggleState.Compact);

            a.AddSlider(Strings.fwr(), s => CameraSwitcher.CameraRotation.y = s, Strings.fws(), () => CameraSwitcher.CameraRotation.y,
                new SliderWidget.SliderSettings
                    {DefaultValue = quaternion.y, MinValue = -45f, MaxValue = 45f, WholeNumbers = true, Step = 15f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraSwitcher.CameraRotation.y = quaternion.y;
                a.Refresh(true);
            }, Strings.fwt() + ColorUtil.FormatSliderValue(quaternion.y, true), SharedEnums.ToggleState.Compact);

            // The Z offset has the widest range on this page, 24 steps of 0.25 from -3 to 3.
            a.AddSlider(Strings.fwu(), s => CameraSwitcher.CameraOffset.z = s, Strings.fwv(), () => CameraSwitcher.CameraOffset.z,
                new SliderWidget.SliderSettings
                    {DefaultValue = vector.z, MinValue = -3f, MaxValue = 3f, WholeNumbers = false, Step = 0.25f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraSwitcher.CameraOffset.z = vector.z;
                a.Refresh(true);
            }, Strings.fww() + ColorUtil.FormatSliderValue(vector.z, false), SharedEnums.ToggleState.Compact);

            a.AddSlider(Strings.fwx(), s => CameraSwitcher.CameraRotation.z = s, Strings.fwy(), () => CameraSwitcher.CameraRotation.z,
                new SliderWidget.SliderSettings
                    {DefaultValue = quaternion.z, MinValue = -45f, MaxValue = 45f, WholeNumbers = true, Step = 15f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraSwitcher.CameraRotation.z = quaternion.z;
                a.Refresh(true);
            }, Strings.fwz() + ColorUtil.FormatSliderValue(quaternion.z, true), SharedEnums.ToggleState.Compact);
            a.FillPage();
            a.Descriptions.Add(Strings.fxa());
        }

        /// <summary>
        /// Builds the event-limit entries: four numeric thresholds on EventGuard, two flags, and a
        /// custom-data size. None of the setters calls anything after the write.
        /// </summary>
        static void BuildEventGuardPage(PagedMenu a)
        {
            // MaxEventsPerWindow and MinEventGapSeconds are floats from FloatSettings. Both start
            // at zero and reach ten times the default. A gap default of 0.5 gives 0 to 5 in steps
            // of 0.1.
            var maxEventsPerWindow = SettingsManager.SettingsStore.FloatSettings[SettingsManager.SettingsStore.EventMaxPerWindow];
            a.AddSlider(Strings.fxb(), s => EventGuard.MaxEventsPerWindow = s, Strings.fxc(), () => EventGuard.MaxEventsPerWindow,
                new SliderWidget.SliderSettings
                    {DefaultValue = maxEventsPerWindow, MinValue = 0f, MaxValue = maxEventsPerWindow * 10, WholeNumbers = false, Step = 5f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                EventGuard.MaxEventsPerWindow = maxEventsPerWindow;
                a.Refresh(true);
            }, Strings.fxd() + ColorUtil.FormatSliderValue(maxEventsPerWindow, false), SharedEnums.ToggleState.Compact);

            var minEventGapSeconds = SettingsManager.SettingsStore.FloatSettings[SettingsManager.SettingsStore.EventMinGapSeconds];
            a.AddSlider(Strings.fxe(), s => EventGuard.MinEventGapSeconds = s, Strings.fxf(), () => EventGuard.MinEventGapSeconds,
                new SliderWidget.SliderSettings
                    {DefaultValue = minEventGapSeconds, MinValue = 0f, MaxValue = minEventGapSeconds * 10, WholeNumbers = false, Step = 0.1f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                EventGuard.MinEventGapSeconds = minEventGapSeconds;
                a.Refresh(true);
            }, Strings.fxg() + ColorUtil.FormatSliderValue(minEventGapSeconds, false), SharedEnums.ToggleState.Compact);

            // maxStringLength and maxByteArrayLength are ints read from IntSettings, so the resets
            // assign them with no cast, while the sliders still go through (int) s. The product in
            // MaxValue is computed in int and only then becomes the float bound.
            var maxStringLength = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.EventMaxStringLength];
            a.AddSlider(Strings.fxh(),
                s => EventGuard.MaxStringLength = (int) s, Strings.fxi(), () => EventGuard.MaxStringLength,
                new SliderWidget.SliderSettings
                    {DefaultValue = maxStringLength, MinValue = 0f, MaxValue = maxStringLength * 5, WholeNumbers = true, Step = 25f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                EventGuard.MaxStringLength = maxStringLength;
                a.Refresh(true);
            }, Strings.fxj() + ColorUtil.FormatSliderValue(maxStringLength, true), SharedEnums.ToggleState.Compact);

            // MaxByteArrayLength reaches a hundred times its default, the widest multiplier on
            // this page. A stored 500 gives 0 to 50000 in steps of 50.
            var maxByteArrayLength = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.EventMaxByteArrayLength];
            a.AddSlider(Strings.fxk(),
                s => EventGuard.MaxByteArrayLength = (int) s, Strings.fxl(), () => EventGuard.MaxByteArrayLength,
                new SliderWidget.SliderSettings
                    {DefaultValue = maxByteArrayLength, MinValue = 0f, MaxValue = maxByteArrayLength * 100, WholeNumbers = true, Step = 50f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                EventGuard.MaxByteArrayLength = maxByteArrayLength;
                a.Refresh(true);
            }, Strings.fxm() + ColorUtil.FormatSliderValue(maxByteArrayLength, true), SharedEnums.ToggleState.Compact);

            // The long description is three localized strings joined with Environment.NewLine, so
            // it shows as three lines. The on and off lambdas only set BlockSpecialCodes, so the
            // change applies wherever EventGuard next reads the flag.
            a.AddToggle(Strings.fxn(), () => EventGuard.BlockSpecialCodes = true, Strings.fxo(), () => EventGuard.BlockSpecialCodes = false, Strings.fxp() + Environment.NewLine + Strings.fxq() + Environment.NewLine + Strings.fxr(),
                () => EventGuard.BlockSpecialCodes, true, true);

            // The logging flag follows the same shape: one setter per state and a getter that
            // reads LogBlockedEvents.
            a.AddToggle(Strings.fxs(), () => EventGuard.LogBlockedEvents = true, Strings.fxt(), () => EventGuard.LogBlockedEvents = false, Strings.fxu(),
                () => EventGuard.LogBlockedEvents, true, true);

            var maxCustomDataSize = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.EventMaxCustomDataSize];
            // The minimum is a fixed 3000 instead of zero, and no Step is given, so
            // SliderSettings' own default step applies. The top is a hundred times the stored
            // value, computed in int.
            a.AddSlider(Strings.fxv(),
                s => EventGuard.MaxCustomDataSize = (int) s, Strings.fxw(), () => EventGuard.MaxCustomDataSize,
                new SliderWidget.SliderSettings
                    {DefaultValue = maxCustomDataSize, MinValue = 3000f, MaxValue = maxCustomDataSize * 100, WholeNumbers = true},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                EventGuard.MaxCustomDataSize = maxCustomDataSize;
                a.Refresh(true);
            }, Strings.fxx() + ColorUtil.FormatSliderValue(maxCustomDataSize, true), SharedEnums.ToggleState.Compact);

            a.FillPage();
            a.Descriptions.Add(Strings.fxy());
        }

        /// <summary>
        /// Builds twelve colour entries, one per SharedEnums.TrustRank key, split into two groups
        /// of six by two FillPage calls, each followed by its own description.
        /// </summary>
        static void BuildHighlightColorsPage(PagedMenu a)
        {
            // Each entry works on one key of PlayerHighlights.ColorOverrides. OnColorChanged
            // stores the picked colour through ColorUtil.CopyColor. OnClick puts back that rank's
            // BaseColors value through the same conversion. GetColor reads .Value, so the key must
            // already hold a value when the entry is drawn. All twelve entries share the title fyb
            // and the description fyc.
            a.AddColorPicker(Strings.fxz(), Strings.fya(), new EntryDetails
            {
                Title = Strings.fyb(), Description = Strings.fyc(),
                OnColorChanged = s => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Local] = ColorUtil.CopyColor(s),
                OnClick = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Local] = ColorUtil.CopyColor(PlayerHighlights.BaseColors[SharedEnums.TrustRank.Local]),
                GetColor = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Local].Value
            }, true, true);

            a.AddColorPicker(Strings.fyd(), Strings.fye(), new EntryDetails
            {
                Title = Strings.fyb(), Description = Strings.fyc(),
                OnColorChanged = s => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Nuisance] = ColorUtil.CopyColor(s),
                OnClick = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Nuisance] = ColorUtil.CopyColor(PlayerHighlights.BaseColors[SharedEnums.TrustRank.Nuisance]),
                GetColor = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Nuisance].Value
            }, true, true);

            a.AddColorPicker(Strings.fyf(), Strings.fyg(), new EntryDetails
            {
                Title = Strings.fyb(), Description = Strings.fyc(),
                OnColorChanged = s => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Visitor] = ColorUtil.CopyColor(s),
                OnClick = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Visitor] = ColorUtil.CopyColor(PlayerHighlights.BaseColors[SharedEnums.TrustRank.Visitor]),
                GetColor = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Visitor].Value
            }, true, true);

            a.AddColorPicker(Strings.fyh(), Strings.fyi(), new EntryDetails
            {
                Title = Strings.fyb(), Description = Strings.fyc(),
                OnColorChanged = s => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.NewUser] = ColorUtil.CopyColor(s),
                OnClick = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.NewUser] = ColorUtil.CopyColor(PlayerHighlights.BaseColors[SharedEnums.TrustRank.NewUser]),
                GetColor = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.NewUser].Value
            }, true, true);

            a.AddColorPicker(Strings.fyj(), Strings.fyk(), new EntryDetails
            {
                Title = Strings.fyb(), Description = Strings.fyc(),
                OnColorChanged = s => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.User] = ColorUtil.CopyColor(s),
                OnClick = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.User] = ColorUtil.CopyColor(PlayerHighlights.BaseColors[SharedEnums.TrustRank.User]),
                GetColor = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.User].Value
            }, true, true);

            a.AddColorPicker(Strings.fyl(), Strings.fym(), new EntryDetails
            {
                Title = Strings.fyb(), Description = Strings.fyc(),
                OnColorChanged = s => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Known] = ColorUtil.CopyColor(s),
                OnClick = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Known] = ColorUtil.CopyColor(PlayerHighlights.BaseColors[SharedEnums.TrustRank.Known]),
                GetColor = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Known].Value
            }, true, true);
            // This first FillPage closes the six entries Local through Known and attaches the
            // description fcy. The next six entries follow after it.
            a.FillPage();
            a.Descriptions.Add(Strings.fcy);

            // Trusted through Blocked follow the same shape. A new rank needs its key in both
            // ColorOverrides and BaseColors, since the entry indexes both, and it must sit before
            // the final FillPage to join this group.
            a.AddColorPicker(Strings.fyn(), Strings.fyo(), new EntryDetails
            {
                Title = Strings.fyb(), Description = Strings.fyc(),
                OnColorChanged = s => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Trusted] = ColorUtil.CopyColor(s),
                OnClick = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Trusted] = ColorUtil.CopyColor(PlayerHighlights.BaseColors[SharedEnums.TrustRank.Trusted]),
                GetColor = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Trusted].Value
            }, true, true);

            a.AddColorPicker(Strings.fyp(), Strings.fyq(), new EntryDetails
            {
                Title = Strings.fyb(), Description = Strings.fyc(),
                OnColorChanged = s => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Veteran] = ColorUtil.CopyColor(s),
                OnClick = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Veteran] = ColorUtil.CopyColor(PlayerHighlights.BaseColors[SharedEnums.TrustRank.Veteran]),
                GetColor = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Veteran].Value
            }, true, true);

            a.AddColorPicker(Strings.fyr(), Strings.fys(), new EntryDetails
            {
                Title = Strings.fyb(), Description = Strings.fyc(),
                OnColorChanged = s => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Legend] = ColorUtil.CopyColor(s),
                OnClick = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Legend] = ColorUtil.CopyColor(PlayerHighlights.BaseColors[SharedEnums.TrustRank.Legend]),
                GetColor = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Legend].Value
            }, true, true);

            a.AddColorPicker(Strings.fyt(), Strings.fyu(), new EntryDetails
            {
                Title = Strings.fyb(), Description = Strings.fyc(),
                OnColorChanged = s => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Muted] = ColorUtil.CopyColor(s),
                OnClick = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Muted] = ColorUtil.CopyColor(PlayerHighlights.BaseColors[SharedEnums.TrustRank.Muted]),
                GetColor = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Muted].Value
            }, true, true);

            a.AddColorPicker(Strings.fyv(), Strings.fyw(), new EntryDetails
            {
                Title = Strings.fyb(), Description = Strings.fyc(),
                OnColorChanged = s => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Friend] = ColorUtil.CopyColor(s),
                OnClick = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Friend] = ColorUtil.CopyColor(PlayerHighlights.BaseColors[SharedEnums.TrustRank.Friend]),
                GetColor = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Friend].Value
            }, true, true);

            a.AddColorPicker(Strings.fyx(), Strings.fyy(), new EntryDetails
            {
                Title = Strings.fyb(), Description = Strings.fyc(),
                OnColorChanged = s => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Blocked] = ColorUtil.CopyColor(s),
                OnClick = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Blocked] = ColorUtil.CopyColor(PlayerHighlights.BaseColors[SharedEnums.TrustRank.Blocked]),
                GetColor = () => PlayerHighlights.ColorOverrides[SharedEnums.TrustRank.Blocked].Value
            }, true, true);
            // The second FillPage closes Trusted through Blocked and adds the page's closing
            // description.
            a.FillPage();
            a.Descriptions.Add(Strings.fyz());
        }

        /// <summary>
        /// Builds the interface entries: the frame-rate cap, the base font size, the X and Y of
        /// HotkeyBinder.Origin, the cursor frame index and the cursor colour. BuildMainPanel calls
        /// it on settingsMenu itself.
        /// </summary>
        static void BuildInterfacePage(PagedMenu a)
        {
            // cappedFrameRate is an int. The bounds are fixed at 30 to 400 in steps of 50,
            // independent of the stored default. The setter truncates with (int) before
            // ApplyFrameRateSettings runs.
            var cappedFrameRate = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.CappedFrameRate];
            a.AddSlider(Strings.fza(), s =>
                {
                    FrameRateSettings.cappedFrameRate = (int) s;
                    FrameRateSettings.ApplyFrameRateSettings();
                }, Strings.fzb(), () => FrameRateSettings.cappedFrameRate,
                new SliderWidget.SliderSettings
                    {DefaultValue = cappedFrameRate, MinValue = 30f, MaxValue = 400f, WholeNumbers = true, Step = 50f},
                SharedEnums.ToggleState.Default);
            // The reset repeats the slider's two steps, assigning the int default directly, before
            // it refreshes the page.
            a.AddButton(Strings.ffr(), () =>
            {
                FrameRateSettings.cappedFrameRate = cappedFrameRate;
                FrameRateSettings.ApplyFrameRateSettings();
                a.Refresh(true);
            }, Strings.fzc() + ColorUtil.FormatSliderValue(cappedFrameRate, true), SharedEnums.ToggleState.Compact);

            // The font-size bounds come from the default through float division. A stored 40 gives
            // 8 to 200 in steps of 10. Changes only store baseFontSize and trigger nothing from
            // here.
            var baseFontSize = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.NameplateFontSize];
            a.AddSlider(Strings.fzd(), s => NameplateManager.baseFontSize = (int) s, Strings.fze(), () => NameplateManager.baseFontSize,
                new SliderWidget.SliderSettings
                    {DefaultValue = baseFontSize, MinValue = baseFontSize / 5f, MaxValue = baseFontSize * 5f, WholeNumbers = true, Step = 10f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                NameplateManager.baseFontSize = baseFontSize;
                a.Refresh(true);
            }, Strings.fzf() + ColorUtil.FormatSliderValue(baseFontSize, true), SharedEnums.ToggleState.Compact);

            // X and Y share one stored Vector3. Only the starting values come from it: X spans
            // -2100 to 0 and Y spans -1260 to 0, both in steps of 100.
            var vector = SettingsManager.SettingsStore.Vector3Settings[SettingsManager.SettingsStore.LauncherPosition];
            // After writing one component, the setter passes the whole Origin pair to
            // MainControl.SetButtonPosition. Moving one axis therefore re-sends the other axis
            // unchanged.
            a.AddSlider(Strings.fzg(), s =>
                {
                    HotkeyBinder.Origin.x = s;
                    HotkeyBinder.MainControl.SetButtonPosition(HotkeyBinder.Origin.x, HotkeyBinder.Origin.y);
                }, Strings.fzh(), () => HotkeyBinder.Origin.x,
                new SliderWidget.SliderSettings
                    {DefaultValue = vector.x, MinValue = -2100f, MaxValue = 0f, WholeNumbers = false, Step = 100f},
                SharedEnums.ToggleState.Default);
            // Both origin reset buttons pass the same Left Control and M combination through
            // MergeKeys. The sliders carry no hotkey. The reset restores the captured default,
            // repositions the control, and then refreshes.
            a.AddButton(Strings.ffr(), () =>
            {
                HotkeyBinder.Origin.x = vector.x;
                HotkeyBinder.MainControl.SetButtonPosition(HotkeyBinder.Origin.x, HotkeyBinder.Origin.y);
                a.Refresh(true);
            }, Strings.fzi() + ColorUtil.FormatSliderValue(vector.x, false), SharedEnums.ToggleState.Compact, true, true, null, null,
                HotkeyBinder.MergeKeys(new List<KeyCode>() {KeyCode.LeftControl, KeyCode.M}));

            a.AddSlider(Strings.fzj(), s =>
                {
                    HotkeyBinder.Origin.y = s;
                    HotkeyBinder.MainControl.SetButtonPosition(HotkeyBinder.Origin.x, HotkeyBinder.Origin.y);
                }, Strings.fzk(), () => HotkeyBinder.Origin.y,
                new SliderWidget.SliderSettings
                    {DefaultValue = vector.y, MinValue = -1260f, MaxValue = 0f, WholeNumbers = false, Step = 100f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                HotkeyBinder.Origin.y = vector.y;
                HotkeyBinder.MainControl.SetButtonPosition(HotkeyBinder.Origin.x, HotkeyBinder.Origin.y);
                a.Refresh(true);
            }, Strings.fzl() + ColorUtil.FormatSliderValue(vector.y, false), SharedEnums.ToggleState.Compact, true, true, null, null,
                HotkeyBinder.MergeKeys(new List<KeyCode>() {KeyCode.LeftControl, KeyCode.M}));

            var cursorFrameIndex = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.CursorFrame];
            // Each change stores the int frame index and starts UpdateCursorAnimation as a new
            // coroutine. The range is a fixed 0 to 200 in steps of 1.
            a.AddSlider(Strings.fzm(),
                s =>
                {
                    NameplateManager.cursorFrameIndex = (int) s;
                    MelonCoroutines.Start(NameplateManager.UpdateCursorAnimation());
                }, Strings.fzn(), () => NameplateManager.cursorFrameIndex,
                new SliderWidget.SliderSettings
                    {DefaultValue = cursorFrameIndex, MinValue = 0f, MaxValue = 200f, WholeNumbers = true, Step = 1f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                NameplateManager.cursorFrameIndex = cursorFrameIndex;
                MelonCoroutines.Start(NameplateManager.UpdateCursorAnimation());
                a.Refresh(true);
            }, Strings.fzo() + ColorUtil.FormatSliderValue(cursorFrameIndex, true), SharedEnums.ToggleState.Compact);

            // Unlike the highlight entries, GetColor returns cursorColor directly with no .Value.
            // Each colour change also restarts UpdateCursorAnimation so the running animation uses
            // the new value.
            a.AddColorPicker(Strings.fzp(), Strings.fzq(), new EntryDetails
            {
                Title = Strings.fyb(), Description = Strings.fyc(),
                OnColorChanged = s =>
                {
                    NameplateManager.cursorColor = ColorUtil.CopyColor(s);
                    MelonCoroutines.Start(NameplateManager.UpdateCursorAnimation());
                },
                OnClick = () =>
                {
                    // The reset uses the fixed Color.cyan instead of a value from the settings
                    // store, so this entry has no stored default to edit.
                    NameplateManager.cursorColor = Color.cyan;
                    MelonCoroutines.Start(NameplateManager.UpdateCursorAnimation());
                },
                GetColor = () => NameplateManager.cursorColor
            }, true, true);
            a.FillPage();
            a.Descriptions.Add(Strings.fzr());
        }

        /// <summary>
        /// Builds two NameplateManager distance ranges, two PerformanceLimiter integers and two
        /// LightBoost values. BuildMainPanel adds this directly to settingsMenu, after the
        /// interface page.
        /// </summary>
        static void BuildNameplatePage(PagedMenu a)
        {
            // Both distance sliders use fixed bounds of 0 to 150 in steps of 1. Each change only
            // stores the field.
            var autoDistanceRange = SettingsManager.SettingsStore.FloatSettings[SettingsManager.SettingsStore.AutoDistanceRange];
            a.AddSlider(Strings.fzs(), s => NameplateManager.autoDistanceRange = s, Strings.fzt(), () => NameplateManager.autoDistanceRange,
                new SliderWidget.SliderSettings
                    {DefaultValue = autoDistanceRange, MinValue = 0f, MaxValue = 150f, WholeNumbers = false, Step = 1f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                NameplateManager.autoDistanceRange = autoDistanceRange;
                a.Refresh(true);
            }, Strings.fzu() + ColorUtil.FormatSliderValue(autoDistanceRange, false), SharedEnums.ToggleState.Compact);

            var distanceHideRange = SettingsManager.SettingsStore.FloatSettings[SettingsManager.SettingsStore.DistanceHideRange];
            a.AddSlider(Strings.fzv(), s => NameplateManager.distanceHideRange = s, Strings.fzw(), () => NameplateManager.distanceHideRange,
                new SliderWidget.SliderSettings
                    {DefaultValue = distanceHideRange, MinValue = 0f, MaxValue = 150f, WholeNumbers = false, Step = 1f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                NameplateManager.distanceHideRange = distanceHideRange;
                a.Refresh(true);
            }, Strings.fzx() + ColorUtil.FormatSliderValue(distanceHideRange, false), SharedEnums.ToggleState.Compact);

            // PerformanceLimiter.minFrameRate and maxFrameRate are ints from IntSettings with fixed
            // bounds of 0 to 600 in steps of 10. This maxFrameRate is written separately from
            // FrameRateSettings.cappedFrameRate on the interface page, and nothing here links the
            // two.
            var minFrameRate = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.LimiterFrameRate];
            a.AddSlider(Strings.fzy(),
                s => PerformanceLimiter.minFrameRate = (int) s, Strings.fzz(), () => PerformanceLimiter.minFrameRate,
                new SliderWidget.SliderSettings
                    {DefaultValue = minFrameRate, MinValue = 0f, MaxValue = 600f, WholeNumbers = true, Step = 10f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                PerformanceLimiter.minFrameRate = minFrameRate;
                a.Refresh(true);
            }, Strings.gaa() + ColorUtil.FormatSliderValue(minFrameRate, true), SharedEnums.ToggleState.Compact);

            var maxFrameRate = SettingsManager.SettingsStore.IntSettings[SettingsManager.SettingsStore.LimiterMaxFrameRate];
            a.AddSlider(Strings.gab(),
                s => PerformanceLimiter.maxFrameRate = (int) s, Strings.gac(), () => PerformanceLimiter.maxFrameRate,
                new SliderWidget.SliderSettings
                    {DefaultValue = maxFrameRate, MinValue = 0f, MaxValue = 600f, WholeNumbers = true, Step = 10f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                PerformanceLimiter.maxFrameRate = maxFrameRate;
                a.Refresh(true);
            }, Strings.gad() + ColorUtil.FormatSliderValue(maxFrameRate, true), SharedEnums.ToggleState.Compact);

            var lightIntensity = SettingsManager.SettingsStore.FloatSettings[SettingsManager.SettingsStore.HeadLightIntensity];
            // The light-boost sliders can only lower the value: the minimum is a quarter of the
            // default and the maximum is the default itself. A stored 2 gives 0.5 to 2 in steps of
            // 0.5. Each change starts ApplyLightBoost(false) as a new coroutine.
            a.AddSlider(Strings.gae(),
                s =>
                {
                    LightBoost.Intensity = s;
                    MelonCoroutines.Start(LightBoost.ApplyLightBoost(false));
                }, Strings.gaf(), () => LightBoost.Intensity,
                new SliderWidget.SliderSettings
                    {DefaultValue = lightIntensity, MinValue = lightIntensity / 4, MaxValue = lightIntensity, WholeNumbers = false, Step = 0.5f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                LightBoost.Intensity = lightIntensity;
                MelonCoroutines.Start(LightBoost.ApplyLightBoost(false));
                a.Refresh(true);
            }, Strings.gag() + ColorUtil.FormatSliderValue(lightIntensity, false), SharedEnums.ToggleState.Compact);

            // The range slider follows the intensity slider's shape. A stored 40 gives 10 to 40 in
            // steps of 10, only three steps down from the default.
            var lightRange = SettingsManager.SettingsStore.FloatSettings[SettingsManager.SettingsStore.HeadLightRange];
            a.AddSlider(Strings.gah(),
                s =>
                {
                    LightBoost.Range = s;
                    MelonCoroutines.Start(LightBoost.ApplyLightBoost(false));
                }, Strings.gai(), () => LightBoost.Range,
                new SliderWidget.SliderSettings
                    {DefaultValue = lightRange, MinValue = lightRange / 4, MaxValue = lightRange, WholeNumbers = false, Step = 10f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                LightBoost.Range = lightRange;
                MelonCoroutines.Start(LightBoost.ApplyLightBoost(false));
                a.Refresh(true);
            }, Strings.gaj() + ColorUtil.FormatSliderValue(lightRange, false), SharedEnums.ToggleState.Compact);
            a.FillPage();
            a.Descriptions.Add(Strings.gak());
        }

        /// <summary>
        /// Builds the mirror entries: two scale axes, three follow-offset axes, and the pickup and
        /// follow toggles, both with hotkeys. This builder makes no FillPage call.
        /// </summary>
        static void BuildMirrorPage(PagedMenu a)
        {
            // scale holds the default scale and offset holds the default follow offset. Both are
            // read once and captured by the reset lambdas.
            var scale = SettingsManager.SettingsStore.Vector3Settings[SettingsManager.SettingsStore.MirrorScale];
            var offset = SettingsManager.SettingsStore.Vector3Settings[SettingsManager.SettingsStore.MirrorOffset];

            // Scale changes only store baseScale and call nothing afterwards, while every
            // follow-offset change calls PositionMirror at once. X scale steps by 0.5 and Y by
            // 0.25 across the same 0.25 to 10 range.
            a.AddSlider(Strings.gal(), s => MirrorManager.baseScale.x = s, Strings.gam(), () => MirrorManager.baseScale.x,
                new SliderWidget.SliderSettings
                    {DefaultValue = scale.x, MinValue = 0.25f, MaxValue = 10f, WholeNumbers = false, Step = 0.5f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                MirrorManager.baseScale.x = scale.x;
                a.Refresh(true);
            }, Strings.gan() + ColorUtil.FormatSliderValue(scale.x, false), SharedEnums.ToggleState.Compact);

            // The offset axes share fixed bounds of -2 to 2 in steps of 0.25. The stored offset
            // only sets the starting value.
            a.AddSlider(Strings.gao(), s =>
                {
                    MirrorManager.followOffset.x = s;
                    MirrorManager.PositionMirror();
                }, Strings.gap(), () => MirrorManager.followOffset.x,
                new SliderWidget.SliderSettings
                    {DefaultValue = offset.x, MinValue = -2f, MaxValue = 2f, WholeNumbers = false, Step = 0.25f},
                SharedEnums.ToggleState.Default);
            // The offset resets call Refresh before PositionMirror, the reverse of the order used
            // by the other resets that have an apply step. Both steps still run on every press.
            a.AddButton(Strings.ffr(), () =>
            {
                MirrorManager.followOffset.x = offset.x;
                a.Refresh(true);
                MirrorManager.PositionMirror();
            }, Strings.gaq() + ColorUtil.FormatSliderValue(offset.x, false), SharedEnums.ToggleState.Compact);

            a.AddSlider(Strings.gar(), s => MirrorManager.baseScale.y = s, Strings.gas(), () => MirrorManager.baseScale.y,
                new SliderWidget.SliderSettings
                    {DefaultValue = scale.y, MinValue = 0.25f, MaxValue = 10f, WholeNumbers = false, Step = 0.25f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                MirrorManager.baseScale.y = scale.y;
                a.Refresh(true);
            }, Strings.gat() + ColorUtil.FormatSliderValue(scale.y, false), SharedEnums.ToggleState.Compact);

            a.AddSlider(Strings.gau(), s =>
                {
                    MirrorManager.followOffset.y = s;
                    MirrorManager.PositionMirror();
                }, Strings.gav(), () => MirrorManager.followOffset.y,
                new SliderWidget.SliderSettings
                    {DefaultValue = offset.y, MinValue = -2f, MaxValue = 2f, WholeNumbers = false, Step = 0.25f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                MirrorManager.followOffset.y = offset.y;
                a.Refresh(true);
                MirrorManager.PositionMirror();
            }, Strings.gaw() + ColorUtil.FormatSliderValue(offset.y, false), SharedEnums.ToggleState.Compact);

            // The pickup and follow toggles only set their flag. Their hotkeys are M plus P and M
            // plus E, merged through HotkeyBinder.MergeKeys.
            a.AddToggle(Strings.gax(), () => MirrorManager.pickupEnabled = true, Strings.gay(), () => MirrorManager.pickupEnabled = false, Strings.gaz(),
                () => MirrorManager.pickupEnabled, true, true, null, null,
                HotkeyBinder.MergeKeys(new List<KeyCode>() {KeyCode.M, KeyCode.P}));

            a.AddToggle(Strings.gba(), () => MirrorManager.followEnabled = true, Strings.gbb(), () => MirrorManager.followEnabled = false, Strings.gbc(),
                () => MirrorManager.followEnabled, true, true, null, null,
                HotkeyBinder.MergeKeys(new List<KeyCode>() {KeyCode.M, KeyCode.E}));

            // The Z offset is placed after the two toggles rather than beside X and Y. It uses the
            // same bounds and the same PositionMirror call.
            a.AddSlider(Strings.gbd(), s =>
                {
                    MirrorManager.followOffset.z = s;
                    MirrorManager.PositionMirror();
                }, Strings.gbe(), () => MirrorManager.followOffset.z,
                new SliderWidget.SliderSettings
                    {DefaultValue = offset.z, MinValue = -2f, MaxValue = 2f, WholeNumbers = false, Step = 0.25f},
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                MirrorManager.followOffset.z = offset.z;
                a.Refresh(true);
                MirrorManager.PositionMirror();
            }, Strings.gbf() + ColorUtil.FormatSliderValue(offset.z, false), SharedEnums.ToggleState.Compact);
            a.Descriptions.Add(Strings.gbg());
        }

        /// <summary>
        /// Builds the clipping entries. Unlike the earlier pages, defaults come from
        /// CameraTweaks.DefaultStates and edits go to CameraTweaks.ActiveStates, both indexed by
        /// DefaultOption.Main. Every write is followed by ScheduleCameraApply(false).
        /// </summary>
        static void BuildCameraClippingPage(PagedMenu a)
        {
            // Assigning .FarClip on an indexed entry compiles only because the stored values are a
            // reference type, so the slider edits that stored object in place. The bounds are
            // fixed at 100 to 10000 in steps of 100.
            a.AddSlider(Strings.gbh(), s =>
                {
                    CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].FarClip = s;
                    CameraTweaks.ScheduleCameraApply(false);
                }, Strings.gbi(), () => CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].FarClip,
                new SliderWidget.SliderSettings
                {
                    DefaultValue = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].FarClip, MinValue = 100f,
                    MaxValue = 10000f, WholeNumbers = false, Step = 100f
                },
                SharedEnums.ToggleState.Default);
            // The reset reads DefaultStates when it is pressed, not when the page is built. A
            // later change there is picked up by the reset, while the label text and the slider's
            // DefaultValue keep the build-time figure.
            a.AddButton(Strings.ffr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].FarClip = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].FarClip;
                CameraTweaks.ScheduleCameraApply(false);
                a.Refresh(true);
            }, Strings.gbj() + ColorUtil.FormatSliderValue(CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].FarClip, false), SharedEnums.ToggleState.Compact);

            // This slider has the smallest bounds on the page, 0.0005 to 0.3 in steps of 0.005,
            // with its default taken from DefaultStates.
            a.AddSlider(Strings.gbk(), s =>
                {
                    CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].NearClip = s;
                    CameraTweaks.ScheduleCameraApply(false);
                }, Strings.gbl(), () => CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].NearClip,
                new SliderWidget.SliderSettings
                {
                    DefaultValue = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].NearClip, MinValue = 0.0005f,
                    MaxValue = 0.3f, WholeNumbers = false, Step = 0.005f
                },
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].NearClip = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].NearClip;
                CameraTweaks.ScheduleCameraApply(false);
                a.Refresh(true);
            }, Strings.gbm() + ColorUtil.FormatSliderValue(CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].NearClip, false), SharedEnums.ToggleState.Compact);

            // This one runs 10 to 150 in steps of 5.
            a.AddSlider(Strings.gbn(), s =>
                {
                    CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].FieldOfView = s;
                    CameraTweaks.ScheduleCameraApply(false);
                }, Strings.gbo(), () => CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].FieldOfView,
                new SliderWidget.SliderSettings
                {
                    DefaultValue = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].FieldOfView, MinValue = 10f,
                    MaxValue = 150f, WholeNumbers = false, Step = 5f
                },
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].FieldOfView = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].FieldOfView;
                CameraTweaks.ScheduleCameraApply(false);
                a.Refresh(true);
            }, Strings.gbp() + ColorUtil.FormatSliderValue(CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].FieldOfView, false), SharedEnums.ToggleState.Compact);

            // This one runs 1 to 4 in steps of 0.1, thirty positions.
            a.AddSlider(Strings.gbq(), s =>
                {
                    CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].Aspect = s;
                    CameraTweaks.ScheduleCameraApply(false);
                }, Strings.gbr(), () => CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].Aspect,
                new SliderWidget.SliderSettings
                {
                    DefaultValue = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].Aspect, MinValue = 1f,
                    MaxValue = 4f, WholeNumbers = false, Step = 0.1f
                },
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].Aspect = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].Aspect;
                CameraTweaks.ScheduleCameraApply(false);
                a.Refresh(true);
            }, Strings.gbs() + ColorUtil.FormatSliderValue(CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].Aspect, false), SharedEnums.ToggleState.Compact);

            // This is the only whole-number slider on the page, and its range starts at -1: twelve
            // positions from -1 to 10.
            a.AddSlider(Strings.gbt(), s =>
                {
                    CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].Depth = s;
                    CameraTweaks.ScheduleCameraApply(false);
                }, Strings.gbu(), () => CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].Depth,
                new SliderWidget.SliderSettings
                {
                    DefaultValue = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].Depth, MinValue = -1f,
                    MaxValue = 10f, WholeNumbers = true, Step = 1f
                },
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].Depth = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].Depth;
                CameraTweaks.ScheduleCameraApply(false);
                a.Refresh(true);
            }, Strings.gbv() + ColorUtil.FormatSliderValue(CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].Depth, false), SharedEnums.ToggleState.Compact);
            // The page ends with its description and no FillPage, like the other two builders on
            // this sub-menu.
            a.Descriptions.Add(Strings.gbw());
        }

        /// <summary>
        /// Builds seven lens sliders on the same ActiveStates entry, each followed by
        /// ScheduleCameraApply(false), with resets that read DefaultStates when pressed.
        /// </summary>
        static void BuildCameraLensPage(PagedMenu a)
        {
            // Whole numbers from 1 to 200 in steps of 10.
            a.AddSlider(Strings.gbx(), s =>
                {
                    CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].FocalLength = s;
                    CameraTweaks.ScheduleCameraApply(false);
                }, Strings.gby(), () => CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].FocalLength,
                new SliderWidget.SliderSettings
                {
                    DefaultValue = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].FocalLength, MinValue = 1f,
                    MaxValue = 200f, WholeNumbers = true, Step = 10f
                },
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].FocalLength = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].FocalLength;
                CameraTweaks.ScheduleCameraApply(false);
                a.Refresh(true);
            }, Strings.gbz() + ColorUtil.FormatSliderValue(CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].FocalLength, false), SharedEnums.ToggleState.Compact);

            // Whole numbers from 1 to 100 in steps of 1.
            a.AddSlider(Strings.gca(), s =>
                {
                    CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].StereoConvergence = s;
                    CameraTweaks.ScheduleCameraApply(false);
                }, Strings.gcb(), () => CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].StereoConvergence,
                new SliderWidget.SliderSettings
                {
                    DefaultValue = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].StereoConvergence, MinValue = 1f,
                    MaxValue = 100f, WholeNumbers = true, Step = 1f
                },
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].StereoConvergence = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].StereoConvergence;
                CameraTweaks.ScheduleCameraApply(false);
                a.Refresh(true);
            }, Strings.gcc() + ColorUtil.FormatSliderValue(CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].StereoConvergence, false), SharedEnums.ToggleState.Compact);

            // 0.01 to 0.2 in steps of 0.01, nineteen steps.
            a.AddSlider(Strings.gcd(), s =>
                {
                    CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].StereoSeparation = s;
                    CameraTweaks.ScheduleCameraApply(false);
                }, Strings.gce(), () => CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].StereoSeparation,
                new SliderWidget.SliderSettings
                {
                    DefaultValue = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].StereoSeparation, MinValue = 0.01f,
                    MaxValue = 0.2f, WholeNumbers = false, Step = 0.01f
                },
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].StereoSeparation = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].StereoSeparation;
                CameraTweaks.ScheduleCameraApply(false);
                a.Refresh(true);
            }, Strings.gcf() + ColorUtil.FormatSliderValue(CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].StereoSeparation, false), SharedEnums.ToggleState.Compact);

            // SensorSize.x and SensorSize.y are written as components of the SensorSize field on
            // the stored entry. This works in place because the entry is a reference object that
            // holds SensorSize as a field.
            // Both axes span 10 to 100 in whole steps of 1.
            a.AddSlider(Strings.gcg(), s =>
                {
                    CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].SensorSize.x = s;
                    CameraTweaks.ScheduleCameraApply(false);
                }, Strings.gch(), () => CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].SensorSize.x,
                new SliderWidget.SliderSettings
                {
                    DefaultValue = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].SensorSize.x, MinValue = 10f,
                    MaxValue = 100f, WholeNumbers = true, Step = 1f
                },
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].SensorSize.x = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].SensorSize.x;
                CameraTweaks.ScheduleCameraApply(false);
                a.Refresh(true);
            }, Strings.gci() + ColorUtil.FormatSliderValue(CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].SensorSize.x, false), SharedEnums.ToggleState.Compact);

            a.AddSlider(Strings.gcj(), s =>
                {
                    CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].SensorSize.y = s;
                    CameraTweaks.ScheduleCameraApply(false);
                }, Strings.gck(), () => CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].SensorSize.y,
                new SliderWidget.SliderSettings
                {
                    DefaultValue = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].SensorSize.y, MinValue = 10f,
                    MaxValue = 100f, WholeNumbers = true, Step = 1f
                },
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].SensorSize.y = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].SensorSize.y;
                CameraTweaks.ScheduleCameraApply(false);
                a.Refresh(true);
            }, Strings.gcl() + ColorUtil.FormatSliderValue(CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].SensorSize.y, false), SharedEnums.ToggleState.Compact);

            // The LensShift components span 0 to 0.2 in steps of 0.01, twenty positions each, and
            // unlike the SensorSize axes they can reach zero.
            a.AddSlider(Strings.gcm(), s =>
                {
                    CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].LensShift.x = s;
                    CameraTweaks.ScheduleCameraApply(false);
                }, Strings.gcn(), () => CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].LensShift.x,
                new SliderWidget.SliderSettings
                {
                    DefaultValue = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].LensShift.x, MinValue = 0f,
                    MaxValue = 0.2f, WholeNumbers = false, Step = 0.01f
                },
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].LensShift.x = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].LensShift.x;
                CameraTweaks.ScheduleCameraApply(false);
                a.Refresh(true);
            }, Strings.gco() + ColorUtil.FormatSliderValue(CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].LensShift.x, false), SharedEnums.ToggleState.Compact);

            a.AddSlider(Strings.gcp(), s =>
                {
                    CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].LensShift.y = s;
                    CameraTweaks.ScheduleCameraApply(false);
                }, Strings.gcq(), () => CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].LensShift.y,
                new SliderWidget.SliderSettings
                {
                    DefaultValue = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].LensShift.y, MinValue = 0f,
                    MaxValue = 0.2f, WholeNumbers = false, Step = 0.01f
                },
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].LensShift.y = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].LensShift.y;
                CameraTweaks.ScheduleCameraApply(false);
                a.Refresh(true);
            }, Strings.gcr() + ColorUtil.FormatSliderValue(CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].LensShift.y, false), SharedEnums.ToggleState.Compact);
            a.Descriptions.Add(Strings.gcs());
        }

        /// <summary>
        /// Builds two sliders and seven on/off toggles on the same ActiveStates entry. Every change
        /// calls ScheduleCameraApply(false).
        /// </summary>
        static void BuildCameraTogglesPage(PagedMenu a)
        {
            // The slider value goes through int into Camera.GateFitMode. Its bounds are the
            // smallest and largest enum values, found with Enum.GetValues and LINQ Min and Max, so
            // they follow whatever members the enum defines.
            a.AddSlider(Strings.gct(), s =>
                {
                    CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].GateFit = (Camera.GateFitMode) (int) s;
                    CameraTweaks.ScheduleCameraApply(false);
                }, Strings.gcu(), () => (int) CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].GateFit,
                new SliderWidget.SliderSettings
                {
                    DefaultValue = (int) CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].GateFit,
                    MinValue = (int) Enum.GetValues(typeof(Camera.GateFitMode)).Cast<Camera.GateFitMode>().Min(),
                    MaxValue = (int) Enum.GetValues(typeof(Camera.GateFitMode)).Cast<Camera.GateFitMode>().Max(),
                    WholeNumbers = true, Step = 1f
                },
                SharedEnums.ToggleState.Default);
            // The reset label passes the default enum to string.Format with gcv, so it shows the
            // member's name, while the other labels append ColorUtil.FormatSliderValue output.
            a.AddButton(Strings.ffr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].GateFit = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].GateFit;
                CameraTweaks.ScheduleCameraApply(false);
                a.Refresh(true);
            }, string.Format(Strings.gcv(), CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].GateFit), SharedEnums.ToggleState.Compact);

            // The getter and the default read TerrainScale.Value, while the setter assigns the
            // float directly. The reset copies the whole default value, not just its number.
            a.AddSlider(Strings.gcw(), s =>
                {
                    CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].TerrainScale = s;
                    CameraTweaks.ScheduleCameraApply(false);
                }, Strings.gcx(), () => CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].TerrainScale.Value,
                new SliderWidget.SliderSettings
                {
                    DefaultValue = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].TerrainScale.Value, MinValue = 0f,
                    MaxValue = 100f, WholeNumbers = false, Step = 0.5f
                },
                SharedEnums.ToggleState.Default);
            a.AddButton(Strings.ffr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].TerrainScale = CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].TerrainScale;
                CameraTweaks.ScheduleCameraApply(false);
                a.Refresh(true);
            }, Strings.gcy() + ColorUtil.FormatSliderValue(CameraTweaks.DefaultStates[SharedEnums.DefaultOption.Main].TerrainScale.Value, false), SharedEnums.ToggleState.Compact);

            // Every toggle on this page follows one shape. The on and off lambdas set one bool on
            // the Main entry and then call ScheduleCameraApply(false), and the third lambda
            // returns that bool. UsePhysicalProperties through LayerCullSpherical come first and
            // OverrideAspect comes last.
            a.AddToggle(Strings.gcz(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].UsePhysicalProperties = true;
                CameraTweaks.ScheduleCameraApply(false);
            }, Strings.gda(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].UsePhysicalProperties = false;
                CameraTweaks.ScheduleCameraApply(false);
            }, Strings.gdb(), () =>
            {
                return CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].UsePhysicalProperties;
            }, true, true);

            a.AddToggle(Strings.gdc(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].AllowHDR = true;
                CameraTweaks.ScheduleCameraApply(false);
            }, Strings.gdd(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].AllowHDR = false;
                CameraTweaks.ScheduleCameraApply(false);
            }, Strings.gde(), () =>
            {
                return CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].AllowHDR;
            }, true, true);

            a.AddToggle(Strings.gdf(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].AllowMSAA = true;
                CameraTweaks.ScheduleCameraApply(false);
            }, Strings.gdg(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].AllowMSAA = false;
                CameraTweaks.ScheduleCameraApply(false);
            }, Strings.gdh(), () =>
            {
                return CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].AllowMSAA;
            }, true, true);

            a.AddToggle(Strings.gdi(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].AllowDynamicResolution = true;
                CameraTweaks.ScheduleCameraApply(false);
            }, Strings.gdj(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].AllowDynamicResolution = false;
                CameraTweaks.ScheduleCameraApply(false);
            }, Strings.gdk(), () =>
            {
                return CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].AllowDynamicResolution;
            }, true, true);

            a.AddToggle(Strings.gdl(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].UseOcclusionCulling = true;
                CameraTweaks.ScheduleCameraApply(false);
            }, Strings.gdm(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].UseOcclusionCulling = false;
                CameraTweaks.ScheduleCameraApply(false);
            }, Strings.gdn(), () =>
            {
                return CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].UseOcclusionCulling;
            }, true, true);

            a.AddToggle(Strings.gdo(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].LayerCullSpherical = true;
                CameraTweaks.ScheduleCameraApply(false);
            }, Strings.gdp(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].LayerCullSpherical = false;
                CameraTweaks.ScheduleCameraApply(false);
            }, Strings.gdq(), () =>
            {
                return CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].LayerCullSpherical;
            }, true, true);

            a.AddToggle(Strings.gdr(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].OverrideAspect = true;
                CameraTweaks.ScheduleCameraApply(false);
            }, Strings.gds(), () =>
            {
                CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].OverrideAspect = false;
                CameraTweaks.ScheduleCameraApply(false);
            }, Strings.gdt(), () =>
            {
                return CameraTweaks.ActiveStates[SharedEnums.DefaultOption.Main].OverrideAspect;
            }, true, true);
            // The closing description for the toggle entries. It is added without a FillPage, as
            // in the clipping and lens builders.
            a.Descriptions.Add(Strings.gdu());
        }
    }
}
