// Jobs of the join log, the world log, the join and leave text, the player list overlay, the
// on-screen log and the clocks, driven through the Host as a person would.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace App.Tests
{
    public class JoinOverlayTests
    {
        private const string Hud = "UserInterface/UnscaledUI/HudContent/Hud";
        private const string Page = "UserInterface/QuickMenu/QuickMenu_NewElements";
        private static readonly string[] ThirdTogglePage = { "click Mod Menu v1.0.0", "click Toggles", "click Next page", "click Next page" };

        private static string[] Cmds(params object[] parts)
        {
            return parts.SelectMany(p => p is string[] many ? many : new[] { (string)p }).ToArray();
        }

        /// <summary>
        /// What the n-th (from 0) run of the command printed.
        /// </summary>
        private static string Nth(string output, string command, int n)
        {
            return output.Split("\n> ").Where(b => b.StartsWith(command + "\n")).ElementAt(n).Substring(command.Length + 1);
        }

        private static JArray Data(HostSession s, string file)
        {
            return JArray.Parse(s.ReadData(file));
        }

        [Fact]
        public void OtherPlayersJoinsAreLoggedNewestFirstAndLoadedAtNextStart()
        {
            var s = new HostSession();
            string output = s.Run("join Bob", "join Carl");
            Assert.Contains("\"Bob\" (usr_", output);
            JArray joins = Data(s, "PlayerJoins.json");
            Assert.Equal(new[] { "Carl", "Bob" }, joins.Select(j => (string)j["userName"]));
            Assert.Equal("Home", (string)joins[0]["worldName"]);
            Assert.Equal("10000", (string)joins[0]["instId"]);
            Assert.NotNull(joins[0]["userDate"]);

            s.Run("world Beach", "join Dan");
            joins = Data(s, "PlayerJoins.json");
            Assert.Equal(new[] { "Dan", "Carl", "Bob" }, joins.Select(j => (string)j["userName"]));
            Assert.Equal("Beach", (string)joins[0]["worldName"]);
        }

        [Fact]
        public void JoinLogKeepsNewestSixtyAndStopsWhenSwitchedOff()
        {
            var s = new HostSession();
            Directory.CreateDirectory(s.DataFolder);
            var old = new JArray(Enumerable.Range(0, 60).Select(i => new JObject { ["userName"] = "Old" + i, ["userId"] = "usr_" + i }));
            File.WriteAllText(Path.Combine(s.DataFolder, "PlayerJoins.json"), old.ToString());
            s.Run(Cmds("join Bob", ThirdTogglePage, "click Join Log OFF", "join Carl"));
            JArray joins = Data(s, "PlayerJoins.json");
            Assert.Equal(60, joins.Count);
            Assert.Equal("Bob", (string)joins[0]["userName"]);
            Assert.Equal("Old58", (string)joins[59]["userName"]);
            Assert.DoesNotContain(joins, j => (string)j["userName"] == "Carl" || (string)j["userName"] == "LocalUser");
        }

        [Fact]
        public void LoadingAWorldAnnouncesAndRecordsItUnlessSwitchedOff()
        {
            var s = new HostSession();
            string output = s.Run(Cmds("world Beach", ThirdTogglePage, "click World History OFF", "world Cave"));
            Assert.Contains("Entered world: Beach", HostSession.After(output, "world Beach"));
            Assert.Contains("Entered world: Cave", HostSession.After(output, "world Cave"));
            JArray worlds = Data(s, "WorldHistory.json");
            Assert.Equal(new[] { "Beach", "Home" }, worlds.Select(w => (string)w["join_worldName"]));
            Assert.StartsWith("10001~", (string)worlds[0]["join_instIdWithTags"]);
            Assert.Equal("10001", (string)worlds[0]["join_instId"]);
        }

        [Fact]
        public void JoinAndLeaveTextShowsStyledLabelsForTheDisplayTime()
        {
            string output = new HostSession().Run(
                "join Bob:friend", "join Carl:mod", "join Dan", "leave Dan", "leave Bob", "tree " + Hud + "/NotificationDotParent",
                "wait 6", "tree " + Hud + "/NotificationDotParent");
            string shown = Nth(output, "tree " + Hud + "/NotificationDotParent", 0);
            Assert.Contains("<color=#FFFF00>- Bob</color>\\n<color=#A0A0A0>- Dan</color>\\n<color=#00FF00>+ Dan</color>\\n"
                + "<color=#FF4040>+ Carl</color>\\n<color=#FFFF00>+ Bob</color>", shown);
            Assert.Contains("JoinLeaveText_Text Text \"\"", Nth(output, "tree " + Hud + "/NotificationDotParent", 1));
        }

        [Fact]
        public void JoinAndLeaveSwitchesSilenceTheirText()
        {
            string output = new HostSession().Run(Cmds(ThirdTogglePage.Take(3).ToArray(),
                "click Join Text OFF", "join Bob", "click Leave Text OFF", "leave Bob", "click Leave Text ON", "join Carl:mod", "leave Carl",
                "tree " + Hud + "/NotificationDotParent"));
            string shown = HostSession.After(output, "tree " + Hud + "/NotificationDotParent");
            Assert.DoesNotContain("Bob", shown);
            Assert.DoesNotContain("+ Carl", shown);
            Assert.Contains("<color=#FF4040>- Carl</color>", shown);
        }

        [Fact]
        public void PlayerOverlayListsRoomWithThumbnailsAndClearsOnWorldChange()
        {
            var s = new HostSession();
            string thumb = Path.Combine(s.GameFolder, "UserData", "thumb.png");
            Directory.CreateDirectory(Path.GetDirectoryName(thumb));
            // A PNG header of 4 by 3 pixels.
            File.WriteAllBytes(thumb, new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 4, 0, 0, 0, 3, 8, 2, 0, 0, 0 });
            string output = s.Run(Cmds("join Bob Robot:thumb=" + thumb, ThirdTogglePage, "click Player Overlay ON",
                "join Carl Cat", "wait 1", "tree " + Page + "/PlayerOverlay",
                "leave Carl", "avatar Bob Dog", "wait 1", "tree " + Page,
                "world Beach", "wait 6", "tree " + Page));
            string full = Nth(output, "tree " + Page + "/PlayerOverlay", 0);
            Assert.Contains("\"Players in the room: 3\"", full);
            Assert.Matches("_Tile_0_0 RawImage #FFFFFF texture 4x3 .*\n +\\S+ Text \"Bob\" #", full);
            Assert.Matches("_Tile_2_0 RawImage .*\n +\\S+ Text \"LocalUser\" #8242E6", full);
            string after = Nth(output, "tree " + Page, 0);
            Assert.Contains("\"Players in the room: 2\"", after);
            Assert.DoesNotContain("Carl", after);
            Assert.DoesNotContain("texture 4x3", after);
            string beach = Nth(output, "tree " + Page, 1);
            Assert.Contains("\"Players in the room: 1\"", beach);
            Assert.DoesNotContain("Bob", beach);
        }

        [Fact]
        public void PlayerOverlaySwitchListsPlayersAlreadyInTheRoomAndOffRemovesIt()
        {
            string output = new HostSession().Run(Cmds("join Bob", "tree " + Page, ThirdTogglePage,
                "click Player Overlay ON", "tree " + Page + "/PlayerOverlay", "click Player Overlay OFF", "join Carl", "tree " + Page));
            Assert.DoesNotContain("PlayerOverlay", HostSession.After(output, "tree " + Page));
            string shown = HostSession.After(output, "tree " + Page + "/PlayerOverlay");
            Assert.Contains("\"Players in the room: 2\"", shown);
            Assert.Contains("Text \"Bob\"", shown);
            Assert.DoesNotContain("PlayerOverlay", Nth(output, "tree " + Page, 1));
        }

        [Fact]
        public void OnScreenLogShowsNewestAnnouncementsUpToItsCountAndHidesWhenSwitchedOff()
        {
            string[] joins = Enumerable.Range(1, 11).Select(i => "join P" + i).ToArray();
            string log = "tree " + Hud + "/LogOverlay";
            string output = new HostSession().Run(Cmds("wait 2", joins, "wait 1", log, ThirdTogglePage, "click Log Overlay OFF", "wait 1", log));
            string shown = Nth(output, log, 0);
            string text = Regex.Match(shown, "LogOverlay_Text TextMeshProUGUI \"(.*?)\" #").Groups[1].Value;
            string[] entries = text.Split("\\n");
            Assert.Equal(10, entries.Length);
            Assert.Matches("^<color=#00FF00>\\d\\d:\\d\\d:\\d\\d \"P11\" joined</color>$", entries[0]);
            Assert.Contains("\"P2\" joined", entries[9]);
            Assert.DoesNotContain("LogOverlay (inactive)", shown);
            Assert.StartsWith("LogOverlay (inactive)", Nth(output, log, 1));
        }

        [Fact]
        public void ClocksShowTheTimeAndHideWhenSwitchedOffOrUiHidden()
        {
            string top = "tree " + Hud + "/ClockTop", bottom = "tree " + Page + "/ClockBottom";
            string output = new HostSession().Run(Cmds("wait 1", top, bottom, ThirdTogglePage,
                "click Top Clock OFF", "wait 1", top, bottom, "click Hide Mod UI ON", "wait 1", bottom));
            Assert.Matches("^ClockTop TextMeshProUGUI \"\\[ \\d\\d:\\d\\d \\]\"", Nth(output, top, 0));
            Assert.Matches("^ClockBottom Text \"\\d\\d:\\d\\d\"", Nth(output, bottom, 0));
            string off = Nth(output, top, 1);
            Assert.StartsWith("ClockTop (inactive) TextMeshProUGUI \"\"", off);
            Assert.StartsWith("ClockBottom Text \"", Nth(output, bottom, 1));
            Assert.StartsWith("ClockBottom (inactive)", Nth(output, bottom, 2));
        }
    }
}
