// Jobs of the avatar limits and the protection switches: limits on a joining player's avatar with
// friends exempt, the content URL filter, hiding world object categories and renderer groups,
// objects spawned later, the event guard, pickup protection, the shader swap, modules 4 and 8 and
// the loader patches, driven through the Host as a person would.
using System.IO;
using System.Linq;
using StandIn.Game;
using Xunit;

namespace App.Tests
{
    public class ProtectionTests
    {
        private const string Carol = "VRCPlayer[Remote] Carol";

        /// <summary>
        /// Opens the Toggles sub-menu on its n-th page (from 1).
        /// </summary>
        private static string[] Toggles(int page)
        {
            return new[] { "click Mod Menu v1.0.0", "click Toggles" }.Concat(Enumerable.Repeat("click Next page", page - 1)).ToArray();
        }

        /// <summary>
        /// Opens the n-th page (from 1) of the avatar limit pages from the settings menu, waiting
        /// after each step so every page's sliders have settled before the next one is shown.
        /// </summary>
        private static string[] LimitPage(int page)
        {
            return new[] { "click Avatar Limits", "wait 1" }.Concat(Enumerable.Range(1, page - 1).SelectMany(i => new[] { "click Next page", "wait 1" })).ToArray();
        }

        /// <summary>
        /// What the last run of the command printed.
        /// </summary>
        private static string Last(string output, string command)
        {
            return HostSession.After(output.Substring(output.LastIndexOf("> " + command + "\n")), command);
        }

        private static string[] Cmds(params object[] parts)
        {
            return parts.SelectMany(p => p is string[] many ? many : new[] { (string)p }).ToArray();
        }

        [Fact]
        public void OverLimitPartsAreRemovedLoggedAndTaggedButFriendsAreLeftAlone()
        {
            var s = new HostSession();
            Directory.CreateDirectory(s.DataFolder);
            File.WriteAllText(Path.Combine(s.DataFolder, "Friends.json"), "[{\"UserId\":\"" + GameWorld.UserId("Bob") + "\",\"Added\":\"2024-01-01T00:00:00\"}]");
            string output = s.Run("join Bob Lamp:lights=40,materials=80,particles=60", "join Carol", "wait 1", "avatar Carol Lamp", "wait 10",
                "tree " + Carol + "/Player Nameplate/Canvas/Nameplate", "tree " + Carol + "/ForwardDirection/Avatar/Light_0");
            string limits = HostSession.After(output, "avatar Carol Lamp") + HostSession.After(output, "wait 10");
            Assert.Contains("Light limit on \"Carol\"\n  lights: 40", limits);
            Assert.Contains("Material limit on \"Carol\"\n  materials: 80", limits);
            Assert.Contains("Particle limit on \"Carol\"\n  particles: 60000", limits);
            Assert.DoesNotContain("limit on \"Bob\"", output);
            string plate = HostSession.After(output, "tree " + Carol + "/Player Nameplate/Canvas/Nameplate");
            Assert.Contains("\"- Particles removed\"", plate);
            Assert.Contains("\"- Lights removed\"", plate);
            Assert.StartsWith("Light_0\n", HostSession.After(output, "tree " + Carol + "/ForwardDirection/Avatar/Light_0"));
        }

        [Fact]
        public void LimitSwitchesAndPagesChangeWhatIsLimited()
        {
            string output = new HostSession().Run(Cmds("click Mod Menu v1.0.0", "click Settings", LimitPage(4), "slide Max Lights 10", "click Back", "click Back",
                "join Ann Ten:lights=10", "join Bea Eleven:lights=11,audio=1", "wait 4",
                "click Toggles", "click Limit Others OFF", "click Next page", "click Audio Cleanup OFF", "join Cid Eleven", "wait 4",
                "avatar LocalUser Eleven", "click Limit Self ON", "wait 4",
                "click Next page", "click Next page", "click Hide Own Tag ON", "wait 2", "tree VRCPlayer[Local] LocalUser/ForwardDirection"));
            Assert.DoesNotContain("limit on \"Ann\"", output);
            Assert.Contains("Light limit on \"Bea\"\n  lights: 11", output);
            Assert.Contains("Stopped auto-playing audio on \"Bea\"", output);
            Assert.DoesNotContain("on \"Cid\"", output);
            Assert.DoesNotContain("on \"LocalUser\"", output.Substring(0, output.IndexOf("> click Limit Self ON")));
            Assert.Contains("Light limit on \"LocalUser\"", output.Substring(output.IndexOf("> click Limit Self ON")));
            Assert.Equal("ForwardDirection\n", HostSession.After(output, "tree VRCPlayer[Local] LocalUser/ForwardDirection").Split('[')[0]);
        }

        [Fact]
        public void UrlFilterLoadsAllowedThumbnailsAndRefusesForeignOnesWhileOn()
        {
            var s = new HostSession();
            string thumb = Path.Combine(s.GameFolder, "UserData", "thumb.png");
            Directory.CreateDirectory(Path.GetDirectoryName(thumb));
            // A PNG header of 32 by 16 pixels.
            File.WriteAllBytes(thumb, new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 32, 0, 0, 0, 16 });
            string output = s.Run(Cmds(Toggles(3), "click Player Overlay ON",
                "join Bob Evil:thumb=https://evil.example/t.png", "join Carol Good:thumb=" + thumb, "wait 3",
                "tree UserInterface/QuickMenu/QuickMenu_NewElements/PlayerOverlay",
                "click Previous page", "click URL Filter OFF", "join Dan Evil2:thumb=https://evil.example/u.png", "wait 3"));
            Assert.Contains("Blocked URL: https://evil.example/t.png", output);
            Assert.DoesNotContain("Blocked URL: " + thumb, output);
            Assert.Contains("RawImage #FFFFFF texture 32x16", HostSession.After(output, "tree UserInterface/QuickMenu/QuickMenu_NewElements/PlayerOverlay"));
            Assert.DoesNotContain("Blocked URL: https://evil.example/u.png", output);
        }

        [Fact]
        public void WorldCategoriesHideAreCountedRestoredAndKeptHidden()
        {
            string output = new HostSession().Run(Cmds("world Club:pickups=3,stations=2,udon=1", "wait 4", Toggles(2),
                "click Hide Stations ON", "click Hide Udon Objects ON", "tree Club/Chair_1",
                "event LocalUser SetGameObjectActive at=Club/Pickup_2", "wait 6", "tree Club/Pickup_2",
                "click Hide Pickups OFF", "click Hide Stations OFF", "tree Club/Chair_1"));
            string load = HostSession.After(output, "wait 4");
            Assert.Contains("Hid 3 pickups", load);
            Assert.Contains("Hid 1 video players", load);
            Assert.Contains("Hid 1 avatar pedestals", load);
            Assert.Contains("Hid 2 stations", HostSession.After(output, "click Hide Stations ON"));
            Assert.Contains("Hid 1 Udon behaviours", HostSession.After(output, "click Hide Udon Objects ON"));
            Assert.StartsWith("Chair_1 (inactive)", HostSession.After(output, "tree Club/Chair_1"));
            Assert.Contains("Hid 1 pickups", HostSession.After(output, "wait 6"));
            Assert.StartsWith("Pickup_2 (inactive)", HostSession.After(output, "tree Club/Pickup_2"));
            Assert.Contains("Restored 3 pickups", HostSession.After(output, "click Hide Pickups OFF"));
            Assert.Contains("Restored 2 stations", HostSession.After(output, "click Hide Stations OFF"));
            Assert.StartsWith("Chair_1 MeshFilter", Last(output, "tree Club/Chair_1"));
        }

        [Fact]
        public void RestoringShowsOnlyWhatTheModHid()
        {
            string output = new HostSession().Run(Cmds("join Bob", "event Bob SetGameObjectActive at=Home/Chair_0", "wait 2", Toggles(2),
                "click Hide Stations ON", "click Hide Stations OFF", "tree Home/Chair_0"));
            Assert.DoesNotContain("Hid 1 stations", output);
            Assert.StartsWith("Chair_0 (inactive)", HostSession.After(output, "tree Home/Chair_0"));
        }

        [Fact]
        public void RendererGroupsHideAndShowTheWorldRenderers()
        {
            string output = new HostSession().Run(Cmds("join Bob", "wait 2", Toggles(4), "click Renderers 1 OFF", "click Renderers 3 OFF",
                "event Bob spawn station", "wait 6", "tree Home", "tree /Chair(Clone)", "click Renderers 3 ON", "wait 6", "tree Home",
                "click Previous page", "click Previous page", "click Previous page", "click World Renderers OFF", "frames 10", "tree Home",
                "click World Renderers ON", "frames 10", "tree Home"));
            // A group switch takes effect at the next rescan, also on a station spawned later, and a
            // trigger stays hidden although it is an interactable too.
            string[] groups = HostSession.After(output, "wait 6\n> tree Home").Split('\n');
            Assert.Contains(groups, l => l.StartsWith("  Button_0 MeshFilter MeshRenderer(off)"));
            Assert.Contains(groups, l => l.StartsWith("  Chair_0 MeshFilter MeshRenderer(off)"));
            Assert.Contains(groups, l => l.StartsWith("  Pickup_0 (inactive) MeshFilter MeshRenderer BoxCollider"));
            Assert.StartsWith("Chair(Clone) MeshFilter MeshRenderer(off)", HostSession.After(output, "tree /Chair(Clone)"));
            string[] back = HostSession.After(output, "click Renderers 3 ON\n> wait 6\n> tree Home").Split('\n');
            Assert.Contains(back, l => l.StartsWith("  Button_0 MeshFilter MeshRenderer BoxCollider"));
            Assert.Contains(back, l => l.StartsWith("  Chair_0 MeshFilter MeshRenderer(off)"));
            string[] off = HostSession.After(output, "click World Renderers OFF\n> frames 10\n> tree Home").Split('\n');
            Assert.Contains(off, l => l.StartsWith("  Pickup_0 (inactive) MeshFilter MeshRenderer(off)"));
            Assert.Contains(off, l => l.StartsWith("  Button_0 MeshFilter MeshRenderer(off)"));
            Assert.Contains(off, l => l.StartsWith("  Prop_0 MeshFilter MeshRenderer") && !l.Contains("(off)"));
            string[] on = HostSession.After(output, "click World Renderers ON\n> frames 10\n> tree Home").Split('\n');
            Assert.Contains(on, l => l.StartsWith("  Pickup_0 (inactive) MeshFilter MeshRenderer BoxCollider"));
            Assert.Contains(on, l => l.StartsWith("  Chair_0 MeshFilter MeshRenderer(off)"));
            Assert.Contains(on, l => l.StartsWith("  Button_0 MeshFilter MeshRenderer BoxCollider"));
        }

        [Fact]
        public void ObjectSpawnedLaterFollowsItsCategorySwitch()
        {
            string output = new HostSession().Run(Cmds("join Bob", "wait 2", "event Bob spawn pickup", "event Bob spawn station", "wait 6",
                "tree /Pickup(Clone)", Toggles(2), "click Hide Pickups OFF", "tree /Pickup(Clone)"));
            Assert.Contains("Hid 1 pickups", HostSession.After(output, "wait 6"));
            Assert.DoesNotContain("stations", HostSession.After(output, "wait 6"));
            Assert.StartsWith("Pickup(Clone) (inactive)", HostSession.After(output, "tree /Pickup(Clone)"));
            Assert.Contains("Restored 3 pickups", output);
            Assert.StartsWith("Pickup(Clone) MeshFilter", Last(output, "tree /Pickup(Clone)"));
        }

        [Fact]
        public void EventGuardDropsBadEventsFromPlayersAndLetsOrdinaryOnesPass()
        {
            var commands = Cmds("click Mod Menu v1.0.0", "click Settings", "click Event Guard", "click Log Blocked ON", "click Block Codes ON",
                "click Back", "click Back", "click Toggles", "click Next page", "click Next page", "click Next page", "click Event Guard ON",
                "join Bob", "wait 1",
                "event Bob RunConsoleCommand quit", "wait 1", "event Bob SendRPC bytes=400", "wait 1",
                "event Bob SendRPC " + new string('a', 80), "wait 1", "event Bob TeleportPlayer at=NaN,0,0", "wait 1",
                "event Bob TeleportPlayer at=local", "wait 1", "event Bob photon 209", "wait 1", "event Bob photon 1 10000", "wait 1",
                "event Bob SetGameObjectActive at=Home/Prop_0", "event Bob photon 1 100", "event LocalUser RunConsoleCommand x").ToList();
            commands.AddRange(Enumerable.Repeat("event Bob SendRPC ping", 6));
            string output = new HostSession().Run(commands.ToArray());
            string bob = "Bob / " + GameWorld.UserId("Bob");
            Assert.Contains("Blocked event RunConsoleCommand from " + bob + "\n[Host] event dropped", output);
            Assert.Contains("Blocked event SendRPC from " + bob + ": byte array of 400 bytes exceeds 300", output);
            Assert.Contains("Blocked event SendRPC from " + bob + ": string of 80 characters exceeds 75", output);
            Assert.Contains("Blocked event with a NaN position from " + bob, output);
            Assert.Contains("Blocked event at the local player's position from " + bob, output);
            Assert.Contains("Blocked network event 209 from " + bob + "\n", output);
            Assert.Contains("Blocked network event 1 from " + bob + ": data larger than 6000 bytes", output);
            Assert.Contains("[Host] event delivered", HostSession.After(output, "event Bob SetGameObjectActive at=Home/Prop_0"));
            Assert.Contains("[Host] event delivered", HostSession.After(output, "event Bob photon 1 100"));
            Assert.Contains("[Host] event delivered", HostSession.After(output, "event LocalUser RunConsoleCommand x"));
            Assert.Contains("Blocked event SendRPC from " + bob + ": less than 0.5 s since the last one", output);
        }

        [Fact]
        public void EventGuardIsOffUntilSwitchedOnAndLabelsFollowWorldAndJoins()
        {
            string output = new HostSession().Run(Cmds("join Bob", "event Bob RunConsoleCommand quit",
                "click Mod Menu v1.0.0", "click Settings", "click Event Guard", "click Log Blocked ON", "click Block Codes ON", "click Back",
                "click Back", "click Toggles", "click Next page", "click Next page", "click Next page", "click Event Guard ON",
                "world Club", "join Carol", "wait 1", "event Carol photon 210"));
            Assert.Contains("[Host] event delivered", HostSession.After(output, "event Bob RunConsoleCommand quit"));
            Assert.Contains("Blocked network event 210 from Carol / " + GameWorld.UserId("Carol"), HostSession.After(output, "event Carol photon 210"));
        }

        [Fact]
        public void PickupProtectionPutsBackAPickupAnotherPlayerSwitchedOff()
        {
            string output = new HostSession().Run(Cmds("join Bob", "wait 4", Toggles(2), "click Hide Pickups OFF",
                "event Bob SetGameObjectActive at=Home/Pickup_0", "wait 6", "tree Home/Pickup_0",
                "click Next page", "click Next page", "click Next page", "click Next page", "click Protect Pickups ON", "wait 6", "tree Home/Pickup_0"));
            Assert.StartsWith("Pickup_0 (inactive)", HostSession.After(output, "tree Home/Pickup_0"));
            Assert.DoesNotContain("Put back", HostSession.After(output, "wait 6"));
            Assert.Contains("Put back 1 pickups", HostSession.After(output, "click Protect Pickups ON\n> wait 6"));
            Assert.StartsWith("Pickup_0 MeshFilter", Last(output, "tree Home/Pickup_0"));
        }

        [Fact]
        public void ShaderSwapChangesOthersAndSelfSeparately()
        {
            string output = new HostSession().Run(Cmds("join Bob Toon:shader=Custom/Toon,materials=3", "avatar LocalUser Toon", "wait 1",
                Toggles(5), "click Shaders Others ON", "join Carol Toon", "click Shaders Others OFF", "click Shaders Self ON"));
            string on = HostSession.After(output, "click Shaders Others ON");
            Assert.Contains("Swapped shaders on \"Bob\"\n  materials: 3", on);
            Assert.DoesNotContain("LocalUser", on);
            Assert.Contains("Swapped shaders on \"Carol\"", HostSession.After(output, "join Carol Toon"));
            Assert.Contains("Gave back shaders on \"Bob\"\n  materials: 3", HostSession.After(output, "click Shaders Others OFF"));
            Assert.Contains("Swapped shaders on \"LocalUser\"\n  materials: 3", HostSession.After(output, "click Shaders Self ON"));
        }

        [Fact]
        public void ModuleFourHidesOrShrinksAvatarsAboveItsLevel()
        {
            string output = new HostSession().Run(Cmds("join Gia Tall:height=3", "join Sam", "wait 1",
                "click Mod Menu v1.0.0", "click Settings", LimitPage(2), "slide Module 4 Height 2", "click Back", "click Back",
                "click Toggles", "click Next page", "click Module 4 ON", "wait 1", "tree VRCPlayer[Remote] Gia/ForwardDirection/Avatar",
                "click Back", "click Settings", LimitPage(4), "click Module 4 Extra ON", "tree VRCPlayer[Remote] Gia/ForwardDirection/Avatar",
                "click Back", "click Back", "click Toggles", "click Next page", "click Module 4 OFF"));
            Assert.Contains("Module 4 hid \"Gia\"\n  head height: 2.8 m, level 2.0 m", HostSession.After(output, "click Module 4 ON"));
            Assert.DoesNotContain("Sam", HostSession.After(output, "click Module 4 ON"));
            Assert.Contains("Module 4 shrank \"Gia\"", HostSession.After(output, "click Module 4 Extra ON"));
            Assert.StartsWith("Avatar (inactive)", HostSession.After(output, "tree VRCPlayer[Remote] Gia/ForwardDirection/Avatar"));
            string shrunk = Last(output, "tree VRCPlayer[Remote] Gia/ForwardDirection/Avatar");
            Assert.StartsWith("Avatar Animator", shrunk);
            Assert.Contains("scale (0.717, 0.717, 0.717)", shrunk);
            Assert.Contains("Module 4 put back 1 avatar(s)", HostSession.After(output, "click Module 4 OFF"));
        }

        [Fact]
        public void LoaderPatchesAndModuleEightHoldBackAvatarsAndSpawnedObjects()
        {
            string output = new HostSession().Run(Cmds("join Bob", "wait 1", Toggles(1), "click Patch 1 ON", "click Patch 2 ON",
                "join Carol", "wait 1", "tree " + Carol + "/ForwardDirection/Avatar", "event Bob spawn pickup",
                "click Patch 1 OFF", "click Patch 2 OFF", "avatar Carol Robot", "wait 1", "tree " + Carol + "/ForwardDirection/Avatar",
                "click Next page", "click Next page", "click Module 8 ON", "event Bob spawn pickup", "tree /Pickup(Clone)", "click Module 8 OFF",
                "tree /Pickup(Clone)"));
            Assert.Contains("Patch 1 kept the avatar hidden: \"Carol\"", output);
            Assert.StartsWith("Avatar (inactive) Animator", HostSession.After(output, "tree " + Carol + "/ForwardDirection/Avatar"));
            Assert.StartsWith("Avatar Animator", HostSession.After(output, "avatar Carol Robot\n> wait 1\n> tree " + Carol + "/ForwardDirection/Avatar"));
            Assert.Contains("Patch 2 refused a spawned object: Pickup\n[Host] event nothing spawned", output);
            Assert.Contains("Module 8 hid spawned object Pickup(Clone)\n[Host] event spawned Pickup(Clone)", output);
            Assert.StartsWith("Pickup(Clone) (inactive)", HostSession.After(output, "tree /Pickup(Clone)"));
            Assert.Contains("Module 8 removed 1 spawned object(s)", HostSession.After(output, "click Module 8 OFF"));
            Assert.Contains("[Host] nothing at /Pickup(Clone)", Last(output, "tree /Pickup(Clone)"));
        }
    }
}
