/*
 * Builds the player actions sub-menu: buttons that act on the player selected in the quick menu.
 * They add that player's avatar to the mod's favourites, reload it, block, unblock or mute the
 * player, open their user page, and add or remove them as a local friend. Each
 * button looks the selection up when it is pressed; with nobody selected it shows a popup instead.
 */
using System;
using App.Core;
using Localization;
using VRC;

namespace App.Menu
{
    public static class MenuActions
    {
        /// <summary>
        /// Adds the player actions sub-menu to the given menu: one page of eight buttons.
        /// </summary>
        public static void BuildMenu(PagedMenu menu)
        {
            PagedMenu subMenu = menu.AddSubMenu(Strings.PlayerActionsTitle(), 4, 0, Strings.PlayerActionsInfo(), null, true, true);

            subMenu.AddButton(Strings.FavoriteAvatarLabel(), () => OnSelected(Strings.FavoriteAvatarLabel(), player => AvatarPanel.ShowCurrentPlayerAvatar()),
                Strings.FavoriteAvatarInfo());

            subMenu.AddButton(Strings.ReloadAvatarLabel(), () => OnSelected(Strings.ReloadAvatarLabel(), player => player.ReloadAvatar()),
                Strings.ReloadAvatarInfo());

            // Block and unblock go through the Try helpers, which only act when the block is not
            // (or is) already recorded; otherwise the popup says why nothing changed.
            subMenu.AddButton(Strings.BlockPlayerLabel(), () => OnSelected(Strings.BlockPlayerLabel(), player =>
            {
                if (!PlayerUtils.TryBlockUser(player.GetUserId()))
                {
                    PopupManager.ShowPopup(Strings.BlockPlayerLabel(), Strings.AlreadyBlocked());
                }
            }), Strings.BlockPlayerInfo());

            subMenu.AddButton(Strings.UnblockPlayerLabel(), () => OnSelected(Strings.UnblockPlayerLabel(), player =>
            {
                if (!PlayerUtils.TryUnblockUser(player.GetUserId()))
                {
                    PopupManager.ShowPopup(Strings.UnblockPlayerLabel(), Strings.NotBlocked());
                }
            }), Strings.UnblockPlayerInfo());

            subMenu.AddButton(Strings.MutePlayerLabel(), () => OnSelected(Strings.MutePlayerLabel(), player => PlayerUtils.ToggleMuteUser(player.GetUserId())),
                Strings.MutePlayerInfo());

            subMenu.AddButton(Strings.UserPageLabel(), () => OnSelected(Strings.UserPageLabel(), player => player.OpenUserPage()),
                Strings.UserPageInfo());

            subMenu.AddButton(Strings.AddFriendLabel(), () => OnSelected(Strings.AddFriendLabel(), player => FriendStore.AddFriend(player.GetUserId())),
                Strings.AddFriendInfo());

            subMenu.AddButton(Strings.RemoveFriendLabel(), () => OnSelected(Strings.RemoveFriendLabel(), player => FriendStore.RemoveFriend(player.GetUserId())),
                Strings.RemoveFriendInfo());

            subMenu.FillPage();
            subMenu.Descriptions.Add(Strings.PlayerActionsInfo());
        }

        /// <summary>
        /// Runs the action on the selected player, or shows a popup titled with the button's label
        /// when no player in the room is selected.
        /// </summary>
        private static void OnSelected(string title, Action<Player> action)
        {
            Player player = PlayerUtils.GetSelectedPlayer();
            if (player == null)
            {
                PopupManager.ShowPopup(title, Strings.NoPlayerSelected());
                return;
            }
            action(player);
        }
    }
}
