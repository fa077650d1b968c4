/*
 * Builds the help sub-menu: three buttons that each open a popup. "Switches" lists every switch of
 * the Toggles page with its info text, gathered from the string table (each switch has an On label
 * and an Info text of the same name), "Hotkeys" says how the hotkeys work, and "Menu" gives the info
 * text of each part of the main menu.
 */
using System;
using System.Linq;
using System.Reflection;
using App.Core;
using Localization;

namespace App.Menu
{
    public static class HelpMenu
    {
        /// <summary>
        /// Adds the help sub-menu to the given menu: one page of three buttons.
        /// </summary>
        public static void BuildHelpMenu(PagedMenu menu)
        {
            PagedMenu subMenu = menu.AddSubMenu(Strings.HelpTitle(), 3, 1, Strings.HelpInfo(), null, true, true);

            subMenu.AddButton(Strings.HelpSwitchesLabel(), () => PopupManager.ShowPopup(Strings.HelpSwitchesLabel(), SwitchesText()), Strings.HelpSwitchesInfo());

            subMenu.AddButton(Strings.HelpHotkeysLabel(), () => PopupManager.ShowPopup(Strings.HelpHotkeysLabel(), Strings.HelpHotkeysText()), Strings.HelpHotkeysInfo());

            subMenu.AddButton(Strings.HelpMenuLabel(), () => PopupManager.ShowPopup(Strings.HelpMenuLabel(), string.Join(Environment.NewLine, new[]
            {
                Strings.HotkeyMenuTitle() + Strings.HelpSeparator() + Strings.HotkeyMenuInfo(),
                Strings.fqy() + Strings.HelpSeparator() + Strings.fqz(),
                Strings.WorldToolsTitle() + Strings.HelpSeparator() + Strings.WorldToolsInfo(),
                Strings.PlayerActionsTitle() + Strings.HelpSeparator() + Strings.PlayerActionsInfo(),
                Strings.StoredDataTitle() + Strings.HelpSeparator() + Strings.StoredDataInfo(),
                Strings.ModerationTitle() + Strings.HelpSeparator() + Strings.ModerationInfo(),
                Strings.ProfilesTitle() + Strings.HelpSeparator() + Strings.ProfilesInfo(),
                Strings.fat() + Strings.HelpSeparator() + Strings.fau(),
                Strings.fav() + Strings.HelpSeparator() + Strings.faw()
            })), Strings.HelpMenuInfo());

            subMenu.FillPage();
            subMenu.Descriptions.Add(Strings.HelpInfo());
        }

        /// <summary>
        /// One line per switch, "Name: info", where Name is the switch's On label without its
        /// state suffix. A switch is every string method XOn that has a matching XInfo.
        /// </summary>
        private static string SwitchesText()
        {
            MethodInfo[] methods = typeof(Strings).GetMethods(BindingFlags.Public | BindingFlags.Static);
            return string.Join(Environment.NewLine,
                from label in methods
                where label.Name.EndsWith("On") && label.GetParameters().Length == 0 && label.ReturnType == typeof(string)
                let info = methods.FirstOrDefault(m => m.Name == label.Name.Substring(0, label.Name.Length - 2) + "Info" && m.GetParameters().Length == 0)
                where info != null
                select TrimSuffix((string)label.Invoke(null, null)) + Strings.HelpSeparator() + (string)info.Invoke(null, null));
        }

        private static string TrimSuffix(string label)
        {
            return label.EndsWith(Strings.HelpSwitchSuffix()) ? label.Substring(0, label.Length - Strings.HelpSwitchSuffix().Length) : label;
        }
    }
}
