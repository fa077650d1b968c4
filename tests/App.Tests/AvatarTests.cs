// Jobs of the avatar page: the favourites row and its button, favouriting the selected player's
// avatar, showing and hiding the row, the avatar search and its cooldown, the author's avatars, the
// compact page and reloading avatars after a filter switch; then the rules they rest on (which
// avatars may be favourited, what a search matches).
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using StandIn.Game;
using Xunit;

namespace App.Tests
{
    public class AvatarTests
    {
        private const string Rows = "tree UserInterface/MenuContent/Screens/Avatar/Vertical Scroll View/Viewport/Content";
        private const string Favorites = Rows + "/Mod Favorites";
        private const string Search = Rows + "/Avatar Search";
        private const string Buttons = "tree UserInterface/MenuContent/Screens/Avatar/AvatarButtons";

        private static string[] Cmds(params object[] parts)
            => parts.SelectMany(p => p is string s ? new[] { s } : (IEnumerable<string>)p).ToArray();

        private static string[] Hold(string keys) => Enumerable.Repeat("keys " + keys, 20).ToArray();

        /// <summary>Searches the seen avatars for text and picks the avatar named pick in the results.</summary>
        private static string[] SearchAndPick(string text, string pick) => new[] { "click Search", "type " + text, "frames 2", "click " + pick, "frames 2" };

        /// <summary>The id of the row entry showing name.</summary>
        private static string IdOf(string tree, string name)
        {
            Match m = Regex.Match(tree, @"(avtr_[0-9a-f-]+) Text """ + name + @"""");
            Assert.True(m.Success, tree);
            return m.Groups[1].Value;
        }

        [Fact]
        public void FavouriteButtonAddsAndRemovesAndListIsLoadedAtNextStart()
        {
            var session = new HostSession();
            string output = session.Run(Cmds("join Bob Fox", "frames 2", SearchAndPick("fox", "Fox"),
                "click Add Favorite", Favorites, Buttons, "click Remove Favorite", Favorites + "/Button", "click Add Favorite"));
            string added = HostSession.After(output, Favorites);
            string fox = IdOf(added, "Fox");
            Assert.Contains("Text \"Mod Favorites (1)\"", added);
            Assert.Contains("Text \"Remove Favorite\"", HostSession.After(output, Buttons));
            Assert.Contains("Text \"Mod Favorites (0)\"", HostSession.After(output, Favorites + "/Button"));
            Assert.Contains(fox, session.ReadData("FavoriteAvatars.json"));

            string next = session.Run(Favorites);
            Assert.Contains(fox + " Text", HostSession.After(next, Favorites));
        }

        [Fact]
        public void FavouriteSelectedPlayersAvatarGoesToTop()
        {
            var session = new HostSession();
            string output = session.Run("join Bob Fox", "join Cara Owl", "frames 2", "select Bob", "click Mod Menu v1.0.0", "click Player Actions",
                "click Favorite Avatar", "select Cara", "click Favorite Avatar", "frames 2", Favorites);
            string row = HostSession.After(output, Favorites);
            Assert.True(row.IndexOf("Text \"Owl\"") >= 0 && row.IndexOf("Text \"Owl\"") < row.IndexOf("Text \"Fox\""), row);
            string file = session.ReadData("FavoriteAvatars.json");
            Assert.True(file.IndexOf("\"Owl\"") < file.IndexOf("\"Fox\"") && file.IndexOf("\"Owl\"") >= 0, file);
        }

        [Fact]
        public void FavouritesRowHidesAndShowsWithItsSwitch()
        {
            string output = new HostSession().Run(Cmds("wait 16", Hold("B F P"), Rows, Buttons, "wait 2", Hold("B F P"), Favorites));
            Assert.Contains("  Mod Favorites (inactive) UiAvatarList", HostSession.After(output, Rows));
            Assert.Contains("(inactive) Image #FFFFFF Button at -560,0", HostSession.After(output, Buttons));
            Assert.StartsWith("Mod Favorites UiAvatarList", HostSession.After(output, Favorites));
        }

        [Fact]
        public void SearchShowsHitsRefusesWithinCooldownAndReportsNoHits()
        {
            string output = new HostSession().Run("join Bob Fox", "join Cara Owl", "avatar Cara Cat", "join Dan Elk", "frames 2",
                "click Search", "type FOX", "frames 2", Search, "click Search", "show",
                "wait 15", "click Search", "type cara", "frames 2", Search + "/Button",
                "wait 15", "click Search", "type " + GameWorld.UserId("Dan"), "frames 2", Search + "/ViewPort",
                "wait 15", "click Search", "type nothing-like-it", "wait 1", "show", "click Search", "show");
            string first = HostSession.After(output, Search);
            Assert.Contains("Text \"Results for \"fox\" (1)\"", first);
            Assert.Contains("Text \"Fox\"", first);
            Assert.Contains("popup Please wait: You can search again in 14 seconds.", MenuShellTests.Nth(output, "show", 0));
            Assert.Contains("Text \"Results for \"cara\" (2)\"", HostSession.After(output, Search + "/Button"));
            string byWearerId = HostSession.After(output, Search + "/ViewPort");
            Assert.Contains("Text \"Elk\"", byWearerId);
            Assert.Single(Regex.Matches(byWearerId, " Text "));
            Assert.Contains("popup No results: No seen avatar matches the search.", MenuShellTests.Nth(output, "show", 1));
            Assert.Contains("input popup is open", MenuShellTests.Nth(output, "show", 2));
        }

        [Fact]
        public void AuthorButtonListsTheAuthorsKnownAvatars()
        {
            string output = new HostSession().Run(Cmds("join Bob Fox:author=Zed", "join Cara Owl:author=Zed", "join Dan Cat:author=Yan", "frames 2",
                SearchAndPick("bob", "Fox"), "click Author's Avatars", "frames 3", Search));
            string row = HostSession.After(output, Search);
            Assert.Contains("Text \"Avatars by Zed (2)\"", row);
            Assert.Contains("Text \"Fox\"", row);
            Assert.Contains("Text \"Owl\"", row);
            Assert.DoesNotContain("Text \"Cat\"", row);
        }

        [Fact]
        public void CompactPageHidesGameRowsResizesModRowsAndGameButtonKeepsItCompact()
        {
            string output = new HostSession().Run(Cmds("join Bob Fox", "frames 2", SearchAndPick("fox", "Fox"), "wait 16", Hold("B D L"), "wait 4", Rows,
                "click Favorite", "wait 1", Rows + "/Favorite Avatar List", "wait 2", Hold("B D L"), "wait 4", Rows + "/Public Avatar List"));
            string compact = HostSession.After(output, Rows);
            Assert.Contains("  Public Avatar List (inactive) UiAvatarList", compact);
            Assert.Contains("  Legacy Avatar List (inactive) UiAvatarList", compact);
            Assert.Matches(@"  Avatar Search UiAvatarList\n.*\n.*\n    ViewPort at 570,0", compact);
            Assert.Contains("Favorite Avatar List (inactive)", HostSession.After(output, Rows + "/Favorite Avatar List"));
            Assert.StartsWith("Public Avatar List UiAvatarList", HostSession.After(output, Rows + "/Public Avatar List"));
        }

        [Fact]
        public void FilterSwitchReloadsEveryAvatar()
        {
            string output = new HostSession().Run("join Bob Fox", "frames 2", "click Mod Menu v1.0.0", "click Toggles", "click Limit Others OFF", "frames 2");
            Assert.Contains("[VRChat] Reloading all avatars (False)", HostSession.After(output, "click Limit Others OFF"));
        }

        [Fact]
        public void OnlyPublicOrOwnAvatarsCanBeFavourited()
        {
            var session = new HostSession();
            string output = session.Run(Cmds("join Bob Fox:status=private", "join Cara Owl:status=private,author=LocalUser", "frames 2",
                SearchAndPick("fox", "Fox"), "click Add Favorite", Favorites, "wait 15", SearchAndPick("owl", "Owl"), "click Add Favorite"));
            Assert.DoesNotContain("Text \"Fox\"", HostSession.After(output, Favorites));
            string file = session.ReadData("FavoriteAvatars.json");
            Assert.DoesNotContain("\"Fox\"", file);
            Assert.Contains("\"Owl\"", file);
        }
    }
}
