/*
 * Builds the settings profiles sub-menu and rebuilds its entries after every change: a button that
 * makes a new profile from the active one, a button that deletes the active profile, and one button
 * per profile that makes it the active one. The values in force are first written into the profile
 * being left (or copied), then the active profile's values are put in force through
 * SettingsManager.ApplyProfile and the appliers of the frame rate, speeds, launcher, head light and
 * camera, and the profile file is saved, so the choice survives a restart.
 */
using System.Linq;
using App.Core;
using App.Ui;
using Localization;
using MelonLoader;

namespace App.Menu
{
    public static class ConfigMenuBuilder
    {
        /// <summary>
        /// Adds the profiles sub-menu to the given menu and fills it.
        /// </summary>
        public static void Build(PagedMenu menu)
        {
            PagedMenu subMenu = menu.AddSubMenu(Strings.ProfilesTitle(), 4, 1, Strings.ProfilesInfo(), null, true, true);
            Fill(subMenu);
        }

        /// <summary>
        /// Replaces the page's entries with the two profile buttons and one button per profile, in
        /// id order, the active one marked.
        /// </summary>
        private static void Fill(PagedMenu page)
        {
            page.ClearEntries();
            page.AddButton(Strings.NewProfileLabel(), () =>
            {
                // The copy is made from the profile as saved, so the values in force are saved
                // into it first.
                SettingsManager.SaveSettings();
                ConfigManager2.AddConfig(SettingsManager.ActiveProfile);
                ConfigManager2.SaveConfigs();
                Rebuild(page);
            }, Strings.NewProfileInfo());
            page.AddButton(Strings.DeleteProfileLabel(), () =>
            {
                if (ConfigManager2.CurrentConfigs.configurations.Count < 2)
                {
                    PopupManager.ShowPopup(Strings.DeleteProfileLabel(), Strings.LastProfileText());
                    return;
                }
                int deleted = SettingsManager.ActiveProfile;
                ConfigManager2.RemoveConfig(deleted);
                SwitchTo(ConfigManager2.CurrentConfigs.configurations.First().id, false);
                Rebuild(page);
            }, Strings.DeleteProfileInfo());
            foreach (int id in ConfigManager2.CurrentConfigs.configurations.Select(c => c.id).OrderBy(i => i).ToList())
            {
                bool active = id == SettingsManager.ActiveProfile;
                page.AddButton(string.Format(active ? Strings.ProfileActiveLabel() : Strings.ProfileLabel(), id), () =>
                {
                    if (id != SettingsManager.ActiveProfile)
                    {
                        SwitchTo(id, true);
                        Rebuild(page);
                    }
                }, Strings.ProfileSwitchInfo());
            }
            page.FillPage();
            page.Descriptions.Add(Strings.ProfilesInfo());
        }

        private static void Rebuild(PagedMenu page)
        {
            Fill(page);
            page.Refresh(false);
        }

        /// <summary>
        /// Makes the profile active and puts its values in force. With keepCurrent the values in
        /// force are saved into the profile being left first; SaveSettings then writes the new
        /// profile's values and the active id to the file.
        /// </summary>
        private static void SwitchTo(int id, bool keepCurrent)
        {
            if (keepCurrent)
            {
                SettingsManager.SaveSettings();
            }
            ConfigManager2.CurrentConfigs.activeConfig = id;
            SettingsManager.ApplyProfile();
            // The values that reach the game only through an apply step are applied again.
            FrameRateSettings.ApplyFrameRateSettings();
            MovementTuner.ApplyMovementSpeeds();
            HotkeyBinder.MainControl.SetButtonPosition(HotkeyBinder.Origin.x, HotkeyBinder.Origin.y);
            if (LightBoost.IsBoostEnabled)
            {
                MelonCoroutines.Start(LightBoost.ApplyLightBoost(false));
            }
            CameraTweaks.ScheduleCameraApply(false);
            SettingsManager.SaveSettings();
            ColorUtil.Announce(Strings.ProfileSwitched() + string.Format(Strings.ProfileLabel(), id));
        }
    }
}
