// Jobs of the nameplates, highlights and cursor: the extra nameplate labels and their switches
// (on/off, overlay, ping, master, name size, distance hiding), the pulsing highlight, the trust-rank
// colours, the custom cursor, hiding the mod's UI and the menu following the camera; then the rules
// they rest on (trust ranks, labels kept off for players joining later).
using System.Collections.Generic;
using System.Linq;
using App.Core;
using VRC.Core;
using Xunit;

namespace App.Tests
{
    public class NameplateTests
    {
        private const string Bob = "tree VRCPlayer[Remote] Bob/Player Nameplate/Canvas/Nameplate";
        private const string Reticle = "tree UserInterface/UnscaledUI/HudContent/Hud/ReticleParent/Reticle";

        /// <summary>The commands, with nested arrays flattened.</summary>
        private static string[] Cmds(params object[] parts)
            => parts.SelectMany(p => p is string s ? new[] { s } : (IEnumerable<string>) p).ToArray();

        /// <summary>Opens the switches' page (1 to 6) of the mod menu.</summary>
        private static string[] Toggles(int page)
            => Cmds("click Mod Menu v1.0.0", "click Toggles", Enumerable.Repeat("click Next page", page - 1));

        private static string[] Hold(string keys) => Enumerable.Repeat("keys " + keys, 20).ToArray();

        [Fact]
        public void LabelsAddedOnJoinRemovedOnLeaveAndRebuiltOnWorldChange()
        {
            string output = new HostSession().Run("join Bob Robot", "wait 1", Bob,
                "leave Bob", Bob, "world Park", "join Bob", "wait 1", Bob + "/Contents");
            string[] trees = output.Split("> " + Bob + "\n");
            string joined = trees[1];
            foreach (string label in new[] { "ModTitleLabel", "ModStatLabel_0", "ModStatLabel_13", "ModPingLabel", "ModHostLabel" })
                Assert.Contains("    " + label + " ", joined);
            Assert.Contains("  ModNameLabel TextMeshProUGUI(off) \"Bob\"", joined);
            Assert.StartsWith("[Host] nothing at", trees[2]);
            string rebuilt = HostSession.After(output, Bob + "/Contents");
            Assert.Single(rebuilt.Split('\n'), l => l.Contains("ModTitleLabel"));
        }

        [Fact]
        public void NameplatesSwitchOffAndOn()
        {
            string output = new HostSession().Run(Cmds("join Bob Robot", "wait 1", Toggles(5),
                "click Nameplates OFF", "show", "wait 1", Bob, "click Nameplates ON", "show", "wait 1", "tree VRCPlayer[Remote] Bob"));
            Assert.Contains("switch [off]: Nameplates ON", HostSession.After(output, "click Nameplates OFF\n> show"));
            string off = HostSession.After(output, Bob);
            Assert.Contains("ModTitleLabel (inactive)", off);
            Assert.Contains("ModStatLabel_5 (inactive)", off);
            Assert.Contains("ModNameLabel (inactive)", off);
            Assert.Contains("switch [on]: Nameplates ON", HostSession.After(output, "click Nameplates ON\n> show"));
            string on = HostSession.After(output, "tree VRCPlayer[Remote] Bob");
            Assert.Contains("ModTitleLabel TextMeshProUGUI", on);
            Assert.Contains("ModNameLabel TextMeshProUGUI", on);
        }

        [Fact]
        public void OverlayMaterialsAppliedAndTakenOff()
        {
            string output = new HostSession().Run(Cmds("join Bob:veteran Robot", "wait 1", Toggles(1),
                "click Nameplate Overlay ON", "wait 1", Bob + "/Contents", "click Nameplate Overlay OFF", "wait 1", Bob + "/Contents/Main"));
            string on = HostSession.After(output, Bob + "/Contents");
            Assert.Contains("Background ImageThreeSlice #000000 material UI/Overlay", on);
            Assert.Contains("Glow Image #000000 material UI/Overlay", on);
            Assert.Contains("font 36 overlay", on);
            Assert.Contains("User Image RawImage #FFFFFF material UI/Default", on);
            string off = HostSession.After(output, Bob + "/Contents/Main");
            Assert.Contains("Background ImageThreeSlice #FFD100\n", off);
            Assert.DoesNotContain("overlay", off);
        }

        [Fact]
        public void PingAndFrameRateShownWithinHalfASecond()
        {
            string output = new HostSession().Run(Cmds("join Bob Robot", "wait 1", Toggles(5),
                "click Ping Text ON", "wait 0.5", Bob + "/Contents/ModPingLabel", "tree VRCPlayer[Local] LocalUser/Player Nameplate/Canvas/Nameplate/Contents/ModPingLabel",
                "click Ping Text OFF", "wait 0.5", Bob + "/Contents"));
            Assert.Contains("ModPingLabel TextMeshProUGUI \"FPS: <color=#00FF00>90</color> | Ping: <color=#00FF00>44</color>\"",
                HostSession.After(output, Bob + "/Contents/ModPingLabel"));
            Assert.Contains("ModPingLabel (inactive)", HostSession.After(output, "tree VRCPlayer[Local] LocalUser/Player Nameplate/Canvas/Nameplate/Contents/ModPingLabel"));
            Assert.Contains("ModPingLabel (inactive) TextMeshProUGUI \"\"", HostSession.After(output, Bob + "/Contents"));
        }

        [Fact]
        public void MasterLabelOnTheInstanceMaster()
        {
            const string local = "tree VRCPlayer[Local] LocalUser/Player Nameplate/Canvas/Nameplate/Contents/ModHostLabel";
            string output = new HostSession().Run(Cmds("join Bob Robot", "wait 1", Toggles(6),
                "click Master Label ON", "wait 2", local, Bob + "/Contents/ModHostLabel", "click Master Label OFF", "wait 2", "tree VRCPlayer[Local] LocalUser"));
            Assert.Contains("ModHostLabel TextMeshProUGUI \"Master\"", HostSession.After(output, local));
            Assert.Contains("ModHostLabel TextMeshProUGUI \"\"", HostSession.After(output, Bob + "/Contents/ModHostLabel"));
            Assert.Contains("ModHostLabel (inactive)", HostSession.After(output, "tree VRCPlayer[Local] LocalUser"));
        }

        [Fact]
        public void NameLabelScaledByFontSize()
        {
            string output = new HostSession().Run(Cmds("join Bob Robot", "wait 1", Toggles(1), "click Name Labels ON", "wait 1", Bob + "/ModNameLabel",
                "click Back", "click Settings", "click Next page", "wait 1", "slide Name Font Size 100", "wait 1", "tree VRCPlayer[Remote] Bob",
                "click Back", "click Toggles", "click Name Labels OFF", "wait 1", Bob));
            Assert.Contains("ModNameLabel TextMeshProUGUI \"Bob\"", HostSession.After(output, Bob + "/ModNameLabel"));
            Assert.Matches("font 20\\b", HostSession.After(output, Bob + "/ModNameLabel"));
            Assert.Matches("ModNameLabel TextMeshProUGUI \"Bob\" #\\w+ font 40\\b", HostSession.After(output, "tree VRCPlayer[Remote] Bob"));
            Assert.Contains("ModNameLabel TextMeshProUGUI(off) \"Bob\"", output.Split("> " + Bob + "\n").Last());
        }

        [Fact]
        public void FarPlayersHiddenAndShownAgainWhenNear()
        {
            const string tree = "tree VRCPlayer[Remote] Bob";
            string output = new HostSession().Run(Cmds("join Bob Robot", "wait 1", Toggles(5), "click Name Tag Culling ON", "click Nameplate Culling ON",
                "event Bob TeleportPlayer at=30,0,0", "wait 1", tree,
                "event Bob TeleportPlayer at=15,0,0", "wait 1", tree,
                "event Bob TeleportPlayer at=0,0,0", "wait 1", tree,
                "event Bob TeleportPlayer at=30,0,0", "click Back", "click Settings", "click Next page", "click Next page", "wait 1",
                "slide Name Tag Range 40", "slide Nameplate Range 40", "wait 1", tree));
            string[] trees = output.Split("> " + tree + "\n").Skip(1).ToArray();
            Assert.Equal(4, trees.Length);
            Assert.Contains("Contents (inactive)", trees[0]);
            Assert.Contains("Avatar (inactive) Animator", trees[0]);
            Assert.DoesNotContain("Contents (inactive)", trees[1]);
            Assert.Contains("Avatar (inactive) Animator", trees[1]);
            for (int i = 2; i < 4; i++)
            {
                Assert.DoesNotContain("Contents (inactive)", trees[i]);
                Assert.Contains("Avatar Animator", trees[i]);
            }
        }

        [Fact]
        public void HighlightPulsesAndStaysWhenOff()
        {
            const string eye = "tree _Application/TrackingVolume/PlayerObjects/Camera (eye)";
            string output = new HostSession().Run(Cmds("join Bob Robot", Toggles(1), "click Name Labels ON", "wait 1", eye, Bob + "/ModNameLabel",
                "wait 3", eye, Bob + "/ModNameLabel", "click Highlight Pulse OFF", "wait 1", eye, Bob + "/ModNameLabel", "wait 3", eye, Bob + "/ModNameLabel"));
            string[] highlights = output.Split("> " + eye + "\n").Skip(1).Select(t => t.Substring(t.IndexOf("highlight #"), 17)).ToArray();
            string[] labels = output.Split("> " + Bob + "/ModNameLabel\n").Skip(1).Select(t => t.Substring(t.IndexOf('#'), 7)).ToArray();
            Assert.NotEqual(highlights[0], highlights[1]);
            Assert.NotEqual(labels[0], labels[1]);
            Assert.Equal("highlight #0092FF", highlights[2]);
            Assert.Equal(highlights[2], highlights[3]);
            Assert.Equal("#0092FF", labels[2]);
            Assert.Equal(labels[2], labels[3]);
        }

        [Fact]
        public void TrustRankColourReplacedByChosenColourAndReset()
        {
            string output = new HostSession().Run(Cmds(Toggles(4), "click Trust Filter ON", "click Back", "click Settings", "click Highlight Colors", "wait 1",
                "show", "slide Known User Blue: 1", "click Known User Apply", "join Bob:known", "join Cat:friend", "wait 1", Bob + "/Contents/Main", "tree VRCPlayer[Remote] Cat",
                "click Known User Reset", "wait 1", Bob + "/Contents/Main/Text Container",
                "select Cat", "click Mute", "wait 1", "tree VRCPlayer[Remote] Cat/Player Nameplate/Canvas/Nameplate/Contents/Main/Text Container"));
            string page = HostSession.After(output, "show");
            Assert.Contains("slider: Moderator | ", page);
            Assert.Contains("Red: 255 | Green: 0 | Blue: 255", page);
            string chosen = HostSession.After(output, Bob + "/Contents/Main");
            Assert.Contains("Background ImageThreeSlice #FF7AFF", chosen);
            Assert.Contains("Name TextMeshProUGUI \"Bob\" #FF7AFF", chosen);
            Assert.Contains("Background ImageThreeSlice #FFA300", HostSession.After(output, "tree VRCPlayer[Remote] Cat"));
            Assert.Contains("Name TextMeshProUGUI \"Bob\" #FF7A42", HostSession.After(output, Bob + "/Contents/Main/Text Container"));
            Assert.Contains("Name TextMeshProUGUI \"Cat\" #808080", HostSession.After(output, "tree VRCPlayer[Remote] Cat/Player Nameplate/Canvas/Nameplate/Contents/Main/Text Container"));
        }

        [Fact]
        public void CursorShowsChosenFrameAndColour()
        {
            string output = new HostSession().Run(Cmds(Toggles(4), "click Cursor Animation ON", "wait 1", Reticle,
                "click Back", "click Settings", "click Next page", "wait 1", "slide Cursor Frame 2", "slide Cursor Color Red: 0.5", "click Cursor Color Apply", "wait 1", Reticle,
                "click Back", "click Toggles", Enumerable.Repeat("click Next page", 3), "click Cursor Animation OFF", "wait 1", Reticle));
            string[] trees = output.Split("> " + Reticle + "\n").Skip(1).ToArray();
            Assert.StartsWith("Reticle Image #00FFFF sprite Reticle size 50x55", trees[0]);
            Assert.StartsWith("Reticle Image #80FFFF sprite 320x64@64,0 size 50x55", trees[1]);
            Assert.StartsWith("Reticle Image #FFFFFF sprite Reticle size 25x25", trees[2]);
        }

        [Fact]
        public void HideAllModUiAndShowItAgain()
        {
            const string menu = "tree UserInterface/QuickMenu/ShortcutMenu";
            const string hud = "tree UserInterface/UnscaledUI/HudContent/Hud";
            string output = new HostSession().Run(Cmds("wait 16", "click Mod Menu v1.0.0", Hold("B LeftControl S"), "wait 1", "show", menu, hud,
                Hold("B LeftControl S"), "wait 1", menu + "/ShortcutMenu_Button(5,-1)", hud + "/LogOverlay"));
            Assert.Equal(2, output.Split('\n').Count(l => l.Contains("Runs: \"Hides everything the mod draws\"")));
            Assert.DoesNotContain("button: ", HostSession.After(output, "show"));
            Assert.Contains("Button(5,-1) (inactive)", HostSession.After(output, menu));
            string hidden = HostSession.After(output, hud);
            Assert.Contains("LogOverlay (inactive)", hidden);
            Assert.Contains("ClockTop (inactive)", hidden);
            Assert.Contains("ShortcutMenu_Button(5,-1) Button", HostSession.After(output, menu + "/ShortcutMenu_Button(5,-1)"));
            Assert.Contains("LogOverlay at", HostSession.After(output, hud + "/LogOverlay"));
        }

        [Fact]
        public void MenuTurnedToFaceTheViewWhenPlaced()
        {
            const string tabs = "tree UserInterface/QuickMenu/QuickModeTabs";
            string output = new HostSession().Run(Cmds("keys Escape", "frames 2", tabs, Toggles(5), "click Menu Follow OFF",
                "keys Escape", "frames 1", "keys Escape", "frames 2", tabs));
            string[] trees = output.Split("> " + tabs + "\n").Skip(1).ToArray();
            Assert.Contains("QuickModeTabs at (0, 1.488, 0) rotation (330, 0, 0)", trees[0]);
            Assert.Contains("QuickModeTabs at (0, 1.488, 0) rotation (0, 0, 0)", trees[1]);
        }

        [Fact]
        public void NameplatesOffHoldsForLaterJoinsAndPingText()
        {
            string output = new HostSession().Run(Cmds(Toggles(5), "click Ping Text ON", "click Nameplates OFF", "join Bob Robot", "wait 1", Bob,
                "click Nameplates ON", "wait 1", Bob + "/Contents/ModPingLabel"));
            string off = HostSession.After(output, Bob);
            Assert.Contains("ModTitleLabel (inactive)", off);
            Assert.Contains("ModPingLabel (inactive)", off);
            Assert.Contains("ModPingLabel TextMeshProUGUI \"FPS:", HostSession.After(output, Bob + "/Contents/ModPingLabel"));
        }

        private static APIUser User(string id, params string[] tags)
        {
            var user = new APIUser { id = id };
            foreach (string tag in tags) user.tags.Add(tag);
            return user;
        }

        [Fact]
        public void TrustRankFromTagsAndSocialFlags()
        {
            const string basic = "system_trust_basic", known = "system_trust_known", trusted = "system_trust_trusted",
                veteran = "system_trust_veteran", legend = "system_trust_legend";
            Assert.Equal(SharedEnums.TrustRank.Visitor, PlayerCommands.GetTrustRank(User("a"), false));
            Assert.Equal(SharedEnums.TrustRank.Visitor, PlayerCommands.GetTrustRank(null, false));
            Assert.Equal(SharedEnums.TrustRank.NewUser, PlayerCommands.GetTrustRank(User("a", basic), false));
            Assert.Equal(SharedEnums.TrustRank.User, PlayerCommands.GetTrustRank(User("a", basic, known), false));
            Assert.Equal(SharedEnums.TrustRank.Known, PlayerCommands.GetTrustRank(User("a", basic, known, trusted), false));
            Assert.Equal(SharedEnums.TrustRank.Trusted, PlayerCommands.GetTrustRank(User("a", basic, known, trusted, veteran), false));
            Assert.Equal(SharedEnums.TrustRank.Veteran, PlayerCommands.GetTrustRank(User("a", basic, known, trusted, veteran, legend), false));
            Assert.Equal(SharedEnums.TrustRank.Legendary, PlayerCommands.GetTrustRank(User("a", basic, legend, "system_legend"), false));

            APIUser friend = User("a", basic, known);
            friend.isFriend = true;
            Assert.Equal(SharedEnums.TrustRank.Friend, PlayerCommands.GetTrustRank(friend, false));
            friend.hasModerationPowers = true;
            Assert.Equal(SharedEnums.TrustRank.Moderator, PlayerCommands.GetTrustRank(friend, false));
            friend.tags.Add("system_probable_troll");
            Assert.Equal(SharedEnums.TrustRank.Nuisance, PlayerCommands.GetTrustRank(friend, false));
        }

        [Fact]
        public void BlockedRanksAboveMutedAndBothOverTrust()
        {
            const string text = "tree VRCPlayer[Remote] Bob/Player Nameplate/Canvas/Nameplate/Contents/Main/Text Container/Name";
            string output = new HostSession().Run(Cmds(Toggles(4), "click Trust Filter ON", "join Bob:legend,friend", "wait 1", text,
                "select Bob", "click Block", "click Mute", "wait 1", text, "click Block", "wait 1", text, "click Trust Filter OFF", "wait 1", text));
            string[] trees = output.Split("> " + text + "\n").Skip(1).ToArray();
            Assert.StartsWith("Name TextMeshProUGUI \"Bob\" #FFA300", trees[0]);
            Assert.StartsWith("Name TextMeshProUGUI \"Bob\" #000000", trees[1]);
            Assert.StartsWith("Name TextMeshProUGUI \"Bob\" #808080", trees[2]);
            Assert.StartsWith("Name TextMeshProUGUI \"Bob\" #FFD100", trees[3]);
        }
    }
}
