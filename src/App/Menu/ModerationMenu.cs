/*
 * Builds the moderation sub-menu: block, unblock and mute a user by an id typed into the game's
 * input popup. The typed text must be a user id (prefix and GUID); anything else is rejected with
 * a popup and changes nothing. Blocking a user already blocked, or unblocking one who is not, also
 * only shows a popup.
 */
using System;
using App.Core;
using Localization;

namespace App.Menu
{
    public static class ModerationMenu
    {
        /// <summary>
        /// Adds the moderation sub-menu to the given menu: one page of three buttons.
        /// </summary>
        public static void BuildModerationMenu(PagedMenu menu)
        {
            PagedMenu subMenu = menu.AddSubMenu(Strings.ModerationTitle(), 2, 1, Strings.ModerationInfo(), null, true, true);

            subMenu.AddButton(Strings.BlockByIdLabel(), () => AskForUserId(Strings.BlockByIdLabel(), userId =>
            {
                if (!PlayerUtils.TryBlockUser(userId))
                {
                    PopupManager.ShowPopupDelayed(0.5f, Strings.BlockByIdLabel(), Strings.AlreadyBlocked());
                }
            }), Strings.BlockByIdInfo());

            subMenu.AddButton(Strings.UnblockByIdLabel(), () => AskForUserId(Strings.UnblockByIdLabel(), userId =>
            {
                if (!PlayerUtils.TryUnblockUser(userId))
                {
                    PopupManager.ShowPopupDelayed(0.5f, Strings.UnblockByIdLabel(), Strings.NotBlocked());
                }
            }), Strings.UnblockByIdInfo());

            subMenu.AddButton(Strings.MuteByIdLabel(), () => AskForUserId(Strings.MuteByIdLabel(), PlayerUtils.ToggleMuteUser),
                Strings.MuteByIdInfo());

            subMenu.FillPage();
            subMenu.Descriptions.Add(Strings.ModerationInfo());
        }

        /// <summary>
        /// Opens the input popup and passes the parsed id on. The error popup is delayed like the
        /// instance button's, so it opens after the input popup has closed.
        /// </summary>
        private static void AskForUserId(string title, Action<string> action)
        {
            InputPopupHelper.ShowInputPopup(title, Strings.UserIdPlaceholder(), delegate (string text)
            {
                string userId = PlayerUtils.ParsePlayerId(text);
                if (userId == null)
                {
                    ListUtil.AnnounceError(Strings.UserIdRejected(), null);
                    PopupManager.ShowPopupDelayed(0.5f, title, Strings.UserIdRejected());
                    return;
                }
                action(userId);
            });
        }
    }
}
