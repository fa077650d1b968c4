/*
 * Builds the add-on's main paged menu and two quick-menu buttons when Setup runs. Setup creates
 * the shared MainControl, places it at Origin, then passes it to each menu builder in turn, so
 * their buttons are added in that order, with AddSaveButtons' buttons last. Button hotkeys come
 * from MergeKeys, which puts BaseKeys in front of each button's own keys. Each quick-menu button
 * opens an input popup, and the instance button may open a second popup from a coroutine after a
 * half-second wait.
 */
using App.Menu;
using App.Ui;
using MelonLoader;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace App.Core
{
    public class HotkeyBinder
    {
        public static ModLoader.ModuleMode DefaultMode = default(ModLoader.ModuleMode);

        /// <summary>
        /// Shared prefix for every hotkey built with MergeKeys, so changing it changes all of those
        /// bindings at once.
        /// </summary>
        public static List<KeyCode> BaseKeys = new List<KeyCode> { KeyCode.B };

        public static Vector3 Origin = new Vector3(0f, 0f);

        /// <summary>
        /// Returns a new list with BaseKeys first and then a, leaving both inputs unchanged. For
        /// example, { LeftControl, Delete } becomes { B, LeftControl, Delete }. The argument a must
        /// not be null, because Concat throws on null.
        /// </summary>
        public static List<KeyCode> MergeKeys(List<KeyCode> a)
        {
            return BaseKeys.Concat(a).ToList();
        }

        /// <summary>
        /// Null until Setup assigns it, and Setup then passes it to every builder below.
        /// </summary>
        internal static PagedMenu MainControl = null;

        public static void Setup()
        {
            MainControl = new PagedMenu(Localization.Strings.eno(), 5, -1, Localization.Strings.fas() + ModLoader.ModVersion, Localization.Strings.etk(), null, Color.cyan, null, null, null, null, null);

            MainControl.SetButtonPosition(Origin.x, Origin.y);
            WorldToolsMenu.BuildWorldToolsMenu(MainControl);
            HotkeyBindings.RegisterBindings(MainControl);
            SettingsMenu.BuildMainPanel(MainControl);
            MenuActions.BuildMenu(MainControl);
            StoredDataMenu.BuildStoredDataMenu(MainControl);
            ModerationMenu.BuildModerationMenu(MainControl);
            HelpMenu.BuildHelpMenu(MainControl);
            ConfigMenuBuilder.Build(MainControl);
            AddSaveButtons(MainControl);

            CreateAvatarButton();
            CreateInstanceButton();
        }

        private static void AddSaveButtons(PagedMenu mainWindow)
        {
            // Settings are saved before colours and camera states refresh and before the panel
            // redraws, and the rejoin of the current session comes last.
            mainWindow.AddButton(Localization.Strings.fat(), delegate
            {
                SettingsManager.SaveSettings();
                PlayerHighlights.RefreshColors();
                CameraTweaks.RefreshCameraStates();
                mainWindow.Refresh(true);
                PlayerUtils.PortalToCurrentInstance();
            }, Localization.Strings.fau(), null, true, true, null, Color.cyan, MergeKeys(new List<KeyCode> { KeyCode.LeftControl, KeyCode.Delete }));

            mainWindow.AddSpacer();
            mainWindow.AddSpacer();

            mainWindow.AddButton(Localization.Strings.fav(),
                SettingsManager.SaveAllSettings,
                Localization.Strings.faw(), null, true, true, null, Color.cyan, MergeKeys(new List<KeyCode> { KeyCode.LeftControl, KeyCode.Insert }));
        }

        private static void CreateAvatarButton()
        {
            string buttonLangString = Localization.Strings.fax();
            _ = ButtonItem.Create(QuickMenuNavigator.GetAvatarScreen().transform.Find(Localization.Strings.exc()), buttonLangString, 550f, 0f, false, delegate
            {
                InputPopupHelper.ShowInputPopup(buttonLangString, Localization.Strings.fqr(), delegate (string a)
                {
                    // The input goes through ParseWorldId. A null result counts as rejected input,
                    // so the message is passed to ListUtil.AnnounceError and shown in a popup, and
                    // no avatar change happens.
                    string avatarID_ = PlayerUtils.ParseWorldId(a);
                    if (avatarID_ == null)
                    {
                        string noAccessString = Localization.Strings.fqs();
                        ListUtil.AnnounceError(noAccessString, null);
                        PopupManager.ShowPopup(buttonLangString, noAccessString);
                        return;
                    }
                    PlayerUtils.ChangeAvatarById(avatarID_);
                });
            });
        }

        private static void CreateInstanceButton()
        {
            string buttonLangString = Localization.Strings.fay();
            _ = ButtonItem.Create(QuickMenuNavigator.GetWorldInfoScreen().transform.Find(Localization.Strings.faz()), buttonLangString, 550f, 0f, false, delegate
            {
                InputPopupHelper.ShowInputPopup(buttonLangString + Localization.Strings.fqt(), Localization.Strings.fqu(), delegate (string a)
                {
                    string noAccessString = Localization.Strings.fqv();
                    // Input with exactly one colon, such as "abc:123", splits into a user part and
                    // an instance part and joins directly. Any other split count falls through to
                    // parsing the whole text as a user ID, so text with two or more colons is
                    // parsed whole.
                    string[] splits = a.Split(new char[] { ':' });
                    if (splits.Length == 2)
                    {
                        string userID_ = PlayerUtils.ParseUserId(splits[0]);
                        if (userID_ == null)
                        {
                            ListUtil.AnnounceError(noAccessString, null);
                            PopupManager.ShowPopupDelayed(0.5f, buttonLangString, noAccessString);
                            return;
                        }
                        PlayerUtils.PortalToInstance(userID_, splits[1]);
                        return;
                    }
                    string parsedID_ = PlayerUtils.ParseUserId(a);
                    if (parsedID_ == null)
                    {
                        ListUtil.AnnounceError(noAccessString, null);
                        PopupManager.ShowPopupDelayed(0.5f, buttonLangString, noAccessString);
                        return;
                    }
                    // With only a user ID given, a coroutine asks for the instance in a second
                    // popup.
                    MelonCoroutines.Start(JoinInstanceDelayed(buttonLangString, parsedID_));
                });
            });
        }

        private static IEnumerator JoinInstanceDelayed(string buttonTexString, string userID_)
        {
            // Waits 0.5 seconds before opening the next popup. Whatever the user types there is
            // passed as is to PortalToInstance as the instance.
            yield return new WaitForSeconds(0.5f);
            InputPopupHelper.ShowInputPopup(buttonTexString + Localization.Strings.fqw(), Localization.Strings.fqx(), delegate (string a)
            {
                PlayerUtils.PortalToInstance(userID_, a);
            });
        }
    }
}
