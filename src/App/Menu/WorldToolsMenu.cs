/*
 * Builds the world tools sub-menu: three mirror quality presets that MirrorManager applies to every
 * mirror captured when the world loaded, and a button that places a seat station where the local
 * player stands. Each button announces what it did on the console and the on-screen log.
 */
using App.Core;
using Localization;
using UnityEngine;

namespace App.Menu
{
    public static class WorldToolsMenu
    {
        /// <summary>
        /// Adds the world tools sub-menu to the given menu: one page of four buttons.
        /// </summary>
        public static void BuildWorldToolsMenu(PagedMenu menu)
        {
            PagedMenu subMenu = menu.AddSubMenu(Strings.WorldToolsTitle(), 1, 0, Strings.WorldToolsInfo(), null, true, true);

            subMenu.AddButton(Strings.MirrorsCustomLabel(), () =>
            {
                MirrorManager.ApplyCustomSettings();
                AnnouncePreset(Strings.MirrorsCustomLabel());
            }, Strings.MirrorsCustomInfo());

            subMenu.AddButton(Strings.MirrorsMaxLabel(), () =>
            {
                MirrorManager.ApplyMaxSettings();
                AnnouncePreset(Strings.MirrorsMaxLabel());
            }, Strings.MirrorsMaxInfo());

            subMenu.AddButton(Strings.MirrorsOriginalLabel(), () =>
            {
                MirrorManager.RestoreOriginalSettings();
                AnnouncePreset(Strings.MirrorsOriginalLabel());
            }, Strings.MirrorsOriginalInfo());

            // The station takes the local player's position and rotation at the moment of the
            // click; nothing happens without a local player.
            subMenu.AddButton(Strings.SpawnStationLabel(), () =>
            {
                Transform player = PlayerUtils.GetLocalVrcPlayer()?.transform;
                if (player == null)
                {
                    return;
                }
                StationSpawner.SpawnStation(player.position, player.rotation);
                ColorUtil.Announce(string.Format(Strings.StationSpawned(), ColorUtil.Vector3Display(player.position)));
            }, Strings.SpawnStationInfo());

            subMenu.FillPage();
            subMenu.Descriptions.Add(Strings.WorldToolsInfo());
        }

        private static void AnnouncePreset(string preset)
        {
            ColorUtil.Announce(string.Format(Strings.MirrorsPresetDone(), preset, MirrorManager.mirrorStates.Count));
        }
    }
}
