// Jobs of the world tools, player actions, stored data, moderation, help and profile pages, the
// portable mirror, the return to a saved place and the tracker calibrations, driven through the
// Host as a person would; then the rules and error paths they rest on.
using System.Collections.Generic;
using System.Linq;
using App.Core;
using StandIn.Game;
using Xunit;

namespace App.Tests
{
    public class WorldToolsTests
    {
        private const string Hip = "tree _Application/TrackingVolume/TrackingSteam/HipTracker";
        private const string Local = "tree VRCPlayer[Local] LocalUser";

        /// <summary>Opens the Toggles page that holds calibration, shutdown guard, rejoin and mirror.</summary>
        private static readonly string[] ToggleTools =
        {
            "click Mod Menu v1.0.0", "click Toggles", "click Next page", "click Next page", "click Next page", "click Next page"
        };

        private static string[] Steps(params object[] steps)
        {
            return steps.SelectMany(s => s is string[] many ? many : new[] { (string)s }).ToArray();
        }

        /// <summary>What each run of the command printed, in order.</summary>
        private static List<string> All(string output, string command)
        {
            List<string> found = new List<string>();
            for (int i = output.IndexOf("> " + command + "\n"); i >= 0; i = output.IndexOf("> " + command + "\n", i + 1))
            {
                found.Add(HostSession.After(output.Substring(i), command));
            }
            return found;
        }

        [Fact]
        public void PortableMirrorAppearsInFrontFollowsWhenAskedAndGoesWhenOffOrOnWorldChange()
        {
            string output = new HostSession().Run(Steps(ToggleTools,
                "click Portable Mirror ON", "frames 2", "tree PortableMirror",
                "join Bob", "event Bob TeleportPlayer at=5,0,5", "frames 2", "tree PortableMirror",
                "click Back", "click Settings", "click Mirror", "wait 1", "click Mirror Follow ON", "click Mirror Pickup ON",
                "slide Mirror Width 4", "frames 2", "tree PortableMirror", "click Back", "click Back", ToggleTools.Skip(1).ToArray(),
                "click Portable Mirror OFF", "frames 2", "tree PortableMirror",
                "click Portable Mirror ON", "world Club", "frames 2", "tree PortableMirror"));
            List<string> mirror = All(output, "tree PortableMirror");
            Assert.Contains("VRC_Pickup pickupable=False", mirror[0]);
            Assert.Contains("PortableMirror at (0, 1.5, 1) rotation (0, 0, 0) scale (2, 1.5, 1)", mirror[0]);
            // Follow off: the player moved, the mirror stayed.
            Assert.Contains("PortableMirror at (0, 1.5, 1)", mirror[1]);
            Assert.Contains("VRC_Pickup pickupable=True", mirror[2]);
            Assert.Contains("PortableMirror at (5, 1.5, 6) rotation (0, 0, 0) scale (4, 1.5, 1)", mirror[2]);
            Assert.Contains("nothing at PortableMirror", mirror[3]);
            Assert.Contains("nothing at PortableMirror", mirror[4]);
        }

        [Fact]
        public void MirrorPresetsChangeEveryMirrorOfTheWorldAndOriginalRestoresThem()
        {
            string output = new HostSession().Run(
                "world Hall:mirrors=2", "click Mod Menu v1.0.0", "click World Tools",
                "click Mirrors Max", "tree Hall", "click Mirrors Custom", "tree Hall", "click Mirrors Original", "tree Hall");
            List<string> hall = All(output, "tree Hall");
            Assert.Equal(2, hall[0].Split('\n').Count(l => l.Contains("layers=-1 aa=X1 resolution=Auto max=8192x8192")));
            Assert.Equal(2, hall[1].Split('\n').Count(l => l.Contains("layers=263680 aa=X4 resolution=Auto max=1920x1080")));
            Assert.Equal(2, hall[2].Split('\n').Count(l => l.Contains("layers=-1 aa=X4 resolution=Auto max=1920x1080")));
            Assert.Contains("Mirrors Max for 2 mirror(s)", output);
        }

        [Fact]
        public void SpawnStationPlacesASeatWhereThePlayerStands()
        {
            string output = new HostSession().Run(
                "join Bob", "event Bob TeleportPlayer at=3,0,4", "click Mod Menu v1.0.0", "click World Tools", "click Spawn Station");
            Assert.Contains("Seat station placed at (3.0, 0.0, 4.0)", HostSession.After(output, "click Spawn Station"));
        }

        [Fact]
        public void RejoinHereKeepsThePlaceAndTheQuitComesBackOnTheNextStart()
        {
            HostSession session = new HostSession();
            string first = session.Run(Steps("world Club", "join Bob", "event Bob TeleportPlayer at=5,0,5", ToggleTools,
                "click Rejoin Here ON", "frames 5", Local, "event Bob TeleportPlayer at=1,0,1", "click Rejoin Here OFF"));
            Assert.Contains("Put back at (5.0, 0.0, 5.0)", first);
            Assert.Contains("LocalUser at (5, 0, 5)", HostSession.After(first, Local));
            Assert.Contains("[Host] the game quits", first);
            string next = session.Run("frames 5", Local);
            Assert.Matches(@"Going back to wrld_[0-9a-f-]+:10001~region\(eu\)", next);
            Assert.Contains("LocalUser at (5, 0, 5)", HostSession.After(next, Local));
            // Only the next start goes back.
            Assert.DoesNotContain("Going back", session.Run("frames 2"));
        }

        [Fact]
        public void ShutdownGuardKeepsThePlaceWhenTheGameIsClosed()
        {
            HostSession session = new HostSession();
            session.Run(Steps("world Club", "join Bob", "event Bob TeleportPlayer at=2,0,3", ToggleTools, "click Shutdown Guard ON"));
            Assert.Contains("LocalUser at (2, 0, 3)", HostSession.After(session.Run("frames 3", Local), Local));
            // Without the guard, closing the game keeps nothing.
            session.Run("world Club", "join Bob", "event Bob TeleportPlayer at=2,0,3");
            Assert.DoesNotContain("Going back", session.Run("frames 2"));
        }

        [Fact]
        public void CalibrationIsSavedPerAvatarAndAppliedWhenItIsWornAgainUnlessSwitchedOff()
        {
            HostSession session = new HostSession();
            string output = session.Run(Steps("calibrate", "wait 1", "avatar LocalUser Giant:height=2", "calibrate", "wait 1",
                "avatar LocalUser Robot", "wait 1", Hip, ToggleTools, "click Save Calibration OFF",
                "avatar LocalUser Giant", "wait 1", "avatar LocalUser Robot", "wait 1", Hip));
            string file = session.ReadData("Calibrations.json");
            Assert.Contains("\"AviName\": \"Robot\"", file);
            Assert.Contains("\"AviName\": \"Giant\"", file);
            Assert.Contains("\"Y\": 0.848", file);
            // Back in Robot after calibrating in Giant: Robot's hip height comes back.
            Assert.Contains("HipTracker at (0, 0.848, -0.04)", All(output, Hip)[0]);
            Assert.DoesNotContain("needs calibrating", HostSession.After(output, "avatar LocalUser Robot"));
            // Switched off: the game's reset stands.
            Assert.Contains("HipTracker at (0, 0, 0)", All(output, Hip)[1]);
            // The next start applies the saved calibration to the worn avatar.
            Assert.Contains("HipTracker at (0, 0.848, -0.04)", session.Run(Hip));
        }

        [Fact]
        public void ActionsOnTheSelectedPlayer()
        {
            HostSession session = new HostSession();
            string output = session.Run("join Bob Knight", "select Bob", "click Mod Menu v1.0.0", "click Player Actions",
                "click Favorite Avatar", "click Reload Avatar", "click Block Player", "click Unblock Player", "click Mute Player",
                "click User Page", "click Add Local Friend");
            string bob = GameWorld.UserId("Bob");
            Assert.Contains("\"avatar_name\": \"Knight\"", session.ReadData("FavoriteAvatars.json"));
            Assert.Contains("Reloading the avatar of Bob", HostSession.After(output, "click Reload Avatar"));
            Assert.Contains("Added Block of " + bob, HostSession.After(output, "click Block Player"));
            Assert.Contains("Removed Block of " + bob, HostSession.After(output, "click Unblock Player"));
            Assert.Contains("Added Mute of " + bob, HostSession.After(output, "click Mute Player"));
            Assert.Contains("[Browser] https://vrchat.com/home/user/" + bob, HostSession.After(output, "click User Page"));
            Assert.Contains(bob, session.ReadData("Friends.json"));
            session.Run("join Bob Knight", "select Bob", "click Mod Menu v1.0.0", "click Player Actions", "click Remove Local Friend");
            Assert.DoesNotContain(bob, session.ReadData("Friends.json"));
        }

        [Fact]
        public void ModerationByTypedUserId()
        {
            string bob = GameWorld.UserId("Bob");
            string output = new HostSession().Run("join Bob", "click Mod Menu v1.0.0", "click Moderation",
                "click Block by ID", "type " + bob.ToUpperInvariant(), "tree VRCPlayer[Remote] Bob/ForwardDirection",
                "click Unblock by ID", "type " + bob, "click Mute by ID", "type " + bob);
            Assert.Contains("Added Block of " + bob, output);
            Assert.Contains("Avatar (inactive)", HostSession.After(output, "tree VRCPlayer[Remote] Bob/ForwardDirection"));
            Assert.Contains("Removed Block of " + bob, output);
            Assert.Contains("Added Mute of " + bob, output);
        }

        [Fact]
        public void StoredDataButtonsEmptyTheirStoresAndFiles()
        {
            HostSession session = new HostSession();
            session.Run("join Bob Knight", "world Club", "calibrate", "wait 6");
            string[] files = { "PlayerJoins.json", "WorldHistory.json", "Calibrations.json" };
            Assert.All(files, f => Assert.NotEqual("[]", session.ReadData(f).Trim()));
            string output = session.Run("join Bob Knight", "select Bob", "click Mod Menu v1.0.0", "click Player Actions",
                "click Add Local Friend", "click Back", "click Stored Data", "click Clear Join Log", "click Clear World Log",
                "click Clear Calibrations", "click Clear Search Results", "click Clear Local Friends", "wait 6",
                "click Search", "type Knight", "wait 1");
            Assert.All(files.Concat(new[] { "Friends.json" }), f => Assert.Equal("[]", session.ReadData(f).Trim()));
            Assert.Contains("Done: Clear Search Results", output);
            Assert.Contains("Popup \"No results\"", HostSession.After(output, "wait 1"));
        }

        [Fact]
        public void ProfilesFollowTheActiveOneAndSurviveARestart()
        {
            HostSession session = new HostSession();
            string[] mirrorPage = { "click Back", "click Settings", "click Mirror", "wait 1" };
            string[] profiles = { "click Back", "click Back", "click Profiles" };
            string launcher = "tree UserInterface/QuickMenu/ShortcutMenu";
            string output = session.Run(Steps("click Mod Menu v1.0.0", "click Settings", "click Mirror", "wait 1", "slide Mirror Width 4",
                profiles, "click New Profile", "click Profile 1", "show", mirrorPage, "slide Mirror Width 6",
                "click Back", "click Next page", "wait 1", "slide Frame Rate Cap 90", "slide Menu Button X -500", "click Back", "click Profiles",
                "click Profile 0", launcher, mirrorPage, "show", profiles, "click Profile 1", launcher));
            Assert.Contains("button: Profile 1 (active)", All(output, "show")[0]);
            Assert.Contains("slider: Mirror Width (4)", All(output, "show")[1]);
            // The frame-rate cap and the launcher follow the profile at once.
            Assert.Contains("[Host] target frame rate 240, vSync 0", HostSession.After(output, "click Profile 0"));
            Assert.Contains("[Host] target frame rate 90, vSync 0", All(output, "click Profile 1")[1]);
            List<string> launchers = All(output, launcher);
            Assert.Equal(MenuShellTests.LauncherAt(launchers[0]) - new UnityEngine.Vector2(500f, 0f), MenuShellTests.LauncherAt(launchers[1]));
            string next = session.Run(Steps("click Mod Menu v1.0.0", "click Settings", "click Mirror", "wait 1", "show",
                profiles, "click Delete Profile", mirrorPage, "show", profiles, "click Delete Profile", "show"));
            List<string> shown = All(next, "show");
            Assert.Contains("slider: Mirror Width (6)", shown[0]);
            Assert.Contains("slider: Mirror Width (4)", shown[1]);
            Assert.Contains("popup Delete Profile: The last profile cannot be deleted.", shown[2]);
            Assert.Contains("button: Profile 0 (active)", shown[2]);
        }

        [Fact]
        public void HelpTellsWhatTheSwitchesAndHotkeysDo()
        {
            string output = new HostSession().Run("click Mod Menu v1.0.0", "click Help", "click Switches", "click Close", "click Hotkeys");
            string switches = HostSession.After(output, "click Switches");
            Assert.Contains("Portable Mirror: Turns the portable mirror on or off", switches);
            Assert.Contains("Rejoin Here: ON rejoins this instance where you stand", switches);
            Assert.Contains("Hold B together with an entry's keys", HostSession.After(output, "click Hotkeys"));
        }

        [Fact]
        public void RejoinPutsThePlayerBackOnlyInTheSameInstanceWhileTheSwitchIsOn()
        {
            string output = new HostSession().Run(Steps("world Club", "join Bob", "event Bob TeleportPlayer at=5,0,5", ToggleTools,
                "click Rejoin Here ON", "frames 5", "world Hall", "frames 5", Local));
            Assert.Single(All(output, "frames 5"), o => o.Contains("Put back at"));
            Assert.Contains("LocalUser at (0, 0, 0)", HostSession.After(output, Local));
            // With the switch off, the rejoin of Save & Rejoin leaves the player at the spawn.
            string plain = new HostSession().Run("world Club", "join Bob", "event Bob TeleportPlayer at=5,0,5",
                "click Mod Menu v1.0.0", "click Save & Rejoin", "frames 5", Local);
            Assert.DoesNotContain("Put back at", plain);
            Assert.Contains("LocalUser at (0, 0, 0)", HostSession.After(plain, Local));
        }

        [Fact]
        public void ActionsWithoutAValidTargetOnlyExplainWhy()
        {
            string bob = GameWorld.UserId("Bob");
            string output = new HostSession().Run("join Bob", "click Mod Menu v1.0.0", "click Player Actions", "click Block Player",
                "select Bob", "click Unblock Player", "click Close", "click Back", "click Moderation",
                "click Block by ID", "type bob", "wait 1");
            Assert.Contains("Popup \"Block Player\": Select a player in the quick menu first.", output);
            Assert.Contains("Popup \"Unblock Player\": That user is not blocked.", output);
            Assert.Contains("Popup \"Block by ID\": That is not a user id", HostSession.After(output, "wait 1"));
            Assert.DoesNotContain("Block of " + bob, output);
        }
    }
}
