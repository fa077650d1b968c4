/*
 * Builds the stored data sub-menu: one button per log or list the mod keeps (the join log, the
 * world log, the tracker calibrations, the avatars seen for the search and the local friends).
 * Each button empties its store through the store's own clear method, which also writes the
 * emptied file where the store has one, and announces what was cleared.
 */
using System;
using App.Core;
using Localization;

namespace App.Menu
{
    public static class StoredDataMenu
    {
        /// <summary>
        /// Adds the stored data sub-menu to the given menu: one page of five buttons.
        /// </summary>
        public static void BuildStoredDataMenu(PagedMenu menu)
        {
            PagedMenu subMenu = menu.AddSubMenu(Strings.StoredDataTitle(), 1, 1, Strings.StoredDataInfo(), null, true, true);

            // The join log is written by the per-frame save once ResetJoins has marked it.
            AddClear(subMenu, Strings.ClearJoinLogLabel(), Strings.ClearJoinLogInfo(), JoinLogger.ResetJoins);
            AddClear(subMenu, Strings.ClearWorldLogLabel(), Strings.ClearWorldLogInfo(), JoinLog.ClearAndSave);
            AddClear(subMenu, Strings.ClearCalibrationsLabel(), Strings.ClearCalibrationsInfo(), CalibrationStore.ClearCalibrations);
            AddClear(subMenu, Strings.ClearSearchLabel(), Strings.ClearSearchInfo(), AvatarSearch.ClearSearchResults);
            AddClear(subMenu, Strings.ClearFriendsLabel(), Strings.ClearFriendsInfo(), FriendStore.ClearFriends);

            subMenu.FillPage();
            subMenu.Descriptions.Add(Strings.StoredDataInfo());
        }

        private static void AddClear(PagedMenu menu, string label, string info, Action clear)
        {
            menu.AddButton(label, () =>
            {
                clear();
                ColorUtil.Announce(Strings.DataCleared() + label);
            }, info);
        }
    }
}
