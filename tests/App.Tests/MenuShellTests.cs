// Jobs of the menu shell: hotkeys and their hints, moving the launcher, save & rejoin, save all,
// settings in force after a restart, avatar and instance by id; then the rule they rest on (id
// parsing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using App.Core;
using UnityEngine;
using Xunit;

namespace App.Tests
{
    public class MenuShellTests
    {
        private const string Launcher = "tree UserInterface/QuickMenu/ShortcutMenu";
        private const string AvatarId = "avtr_11111111-2222-3333-4444-555555555555";
        private const string WorldId = "wrld_11111111-2222-3333-4444-555555555555";

        private static string[] Cmds(params object[] parts)
            => parts.SelectMany(p => p is string s ? new[] { s } : (IEnumerable<string>)p).ToArray();

        /// <summary>Waits out the watcher's warm-up, then holds the keys for frames frames.</summary>
        private static string[] Hold(string keys, int frames = 20)
            => Cmds("wait 16", Enumerable.Repeat("keys " + keys, frames));

        /// <summary>What the n-th (from 0) run of command printed.</summary>
        internal static string Nth(string output, string command, int n)
        {
            string[] parts = output.Split("\n> " + command + "\n");
            return HostSession.After("> " + command + "\n" + parts[n + 1], command);
        }

        private static readonly string[] InterfacePage = { "click Mod Menu v1.0.0", "click Settings", "click Next page", "frames 3" };

        /// <summary>The launcher button's position as a tree prints it.</summary>
        internal static Vector2 LauncherAt(string tree)
        {
            Match m = Regex.Match(tree, @"Button\(5,-1\) .* at (-?[\d.]+),(-?[\d.]+)");
            Assert.True(m.Success, tree);
            return new Vector2(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value));
        }

        [Fact]
        public void HotkeyFlipsSwitchOnceAndHintsShowKeys()
        {
            string output = new HostSession().Run(Cmds("click Mod Menu v1.0.0", "click Toggles", "tree UserInterface/QuickMenu/ShortcutMenu_5_-1_2_0",
                Hold("B H E"), "frames 5", "show",
                "click Next page", "click Next page", "click Key Hints ON", "click Previous page", "click Previous page",
                "tree UserInterface/QuickMenu/ShortcutMenu_5_-1_2_0/ShortcutMenu_5_-1_2_0_Toggle(4,1)"));
            Assert.Contains("\"Adds a spot light to your avatar's head\\nKeys: B + H + E\"", HostSession.After(output, "tree UserInterface/QuickMenu/ShortcutMenu_5_-1_2_0"));
            Assert.Single(Regex.Matches(output, @"Hotkey \(B \+ H \+ E\)"));
            Assert.Contains("switch [on]: Head Light ON", HostSession.After(output, "frames 5\n> show"));
            string noHints = HostSession.After(output, "tree UserInterface/QuickMenu/ShortcutMenu_5_-1_2_0/ShortcutMenu_5_-1_2_0_Toggle(4,1)");
            Assert.Contains("UiTooltip \"Adds a spot light to your avatar's head\"", noHints);
        }

        [Fact]
        public void LauncherMovesWithSlidersAndResetHotkeyPutsItBack()
        {
            string output = new HostSession().Run(Cmds(Launcher, InterfacePage, "slide Menu Button X -500", "slide Menu Button Y -300",
                Launcher, Hold("B LeftControl M", 25), "frames 2", Launcher, "show"));
            Vector2 start = LauncherAt(Nth(output, Launcher, 0));
            Assert.Equal(start + new Vector2(-500f, -300f), LauncherAt(Nth(output, Launcher, 1)));
            Assert.Equal(start, LauncherAt(Nth(output, Launcher, 2)));
            string page = HostSession.After(output, "show");
            Assert.Contains("slider: Menu Button X (0)", page);
            Assert.Contains("slider: Menu Button Y (0)", page);
        }

        [Fact]
        public void SaveAndRejoinWritesSettingsResetsCameraAndPortalsToSameInstance()
        {
            var session = new HostSession();
            string output = session.Run(Cmds(InterfacePage, "slide Menu Button X -500", "click Back", "click Settings",
                "click Camera", "frames 3", "slide Field of View 90", "click Back", "click Back",
                "click Save & Rejoin", "frames 3", "click Settings", "click Camera", "frames 3", "show"));
            string rejoin = HostSession.After(output, "click Save & Rejoin");
            Assert.Matches(@"Portal requested to wrld_[0-9a-f-]+:10000~region\(eu\)", rejoin);
            Assert.Contains("[VRChat] Loading Home", rejoin);
            Assert.Contains("slider: Field of View (60)", HostSession.After(output, "show"));
            string settings = session.ReadData("Settings.json");
            Assert.Matches(@"""launcherPosition"": \{\s*""X"": -500\.0", settings);
            Assert.Matches(@"""FieldOfView"": 90\.0", settings);
        }

        [Fact]
        public void SaveAllHotkeyWritesEveryStore()
        {
            var session = new HostSession();
            session.Run();
            string[] stores = { "Settings.json", "FavoriteAvatars.json", "Friends.json", "PlayerJoins.json", "WorldHistory.json", "Calibrations.json" };
            DateTime old = new DateTime(2001, 1, 1);
            foreach (string store in stores.Where(f => File.Exists(Path.Combine(session.DataFolder, f))))
                File.SetLastWriteTime(Path.Combine(session.DataFolder, store), old);
            string output = session.Run(Hold("B LeftControl Insert"));
            Assert.Contains("Runs: \"Save the settings of every profile\"", output);
            foreach (string store in stores)
                Assert.True(File.Exists(Path.Combine(session.DataFolder, store)) && File.GetLastWriteTime(Path.Combine(session.DataFolder, store)) > old, store);
        }

        [Fact]
        public void SavedSliderIsInForceAfterRestart()
        {
            var session = new HostSession();
            Vector2 start = LauncherAt(session.Run(Cmds(Launcher, InterfacePage, "slide Menu Button X -500", "click Back", "click Save All")));
            string output = session.Run(Cmds(Launcher, InterfacePage, "show"));
            Assert.Equal(start + new Vector2(-500f, 0f), LauncherAt(HostSession.After(output, Launcher)));
            Assert.Contains("slider: Menu Button X (-500) | < | > = -500", HostSession.After(output, "show"));
        }

        [Fact]
        public void AvatarByIdChangesAvatarOnlyForWellFormedIds()
        {
            string output = new HostSession().Run("click Avatar by ID", "type " + AvatarId.ToUpper(), "frames 2",
                "click Avatar by ID", "type avtr_hello", "show", "click Avatar by ID", "type", "frames 2");
            Assert.Contains("Popup \"Avatar by ID\": avtr_00000000-0000-0000-0000-000000000000", output);
            Assert.Single(Regex.Matches(output, "Switching into avatar"));
            Assert.Contains("Switching into avatar " + AvatarId, output);
            Assert.Contains("popup Avatar by ID: That is not an avatar id (avtr_ followed by a GUID).", HostSession.After(output, "show"));
            Assert.Equal(2, Regex.Matches(output, "Popup \"Avatar by ID\": That is not an avatar id").Count);
        }

        [Fact]
        public void JoinByIdPortalsAtOnceOrAsksForTheInstance()
        {
            string output = new HostSession().Run("click Join by ID", "type " + WorldId + ":777~region(us)", "frames 2",
                "click Join by ID", "type " + WorldId, "frames 5", "show", "wait 0.5", "show", "type 888", "frames 2",
                "click Join by ID", "type " + WorldId + ":1:2", "wait 1");
            Assert.Contains("Portal requested to " + WorldId + ":777~region(us)", output);
            Assert.Contains("[VRChat] Loading World 11111111", output);
            Assert.DoesNotContain("input popup is open", Nth(output, "show", 0));
            Assert.Contains("popup Join by ID: instance id: 12345~private(usr_<guid>)~region(eu)", Nth(output, "show", 1));
            Assert.Contains("Portal requested to " + WorldId + ":888", HostSession.After(output, "type 888"));
            Assert.Contains("Popup \"Join by ID\": That is not a world id (wrld_ followed by a GUID).", HostSession.After(output, "wait 1"));
        }

        [Theory]
        [InlineData(" AVTR_11111111-2222-3333-4444-555555555555 ", "avtr_11111111-2222-3333-4444-555555555555")]
        [InlineData("wrld_11111111-2222-3333-4444-555555555555", null)]
        [InlineData("avtr_1111", null)]
        [InlineData(null, null)]
        public void AvatarIdsNeedPrefixAndGuid(string input, string expected)
        {
            Assert.Equal(expected, PlayerUtils.ParseWorldId(input));
        }
    }
}
