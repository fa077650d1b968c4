// Camera, view and movement jobs: camera tweaks, the third-person camera, the player preview, the
// head light, camera effects, the frame-rate cap, the performance limiter and movement speeds.
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace App.Tests
{
    public class CameraTests
    {
        private const string Eye = "tree _Application/TrackingVolume/PlayerObjects/Camera (eye)";
        private const string Objects = "tree _Application/TrackingVolume/PlayerObjects";
        private const string Head = "tree VRCPlayer[Local] LocalUser/ForwardDirection/Avatar/Armature/Hips/Spine/Chest/Neck/Head";
        private const string Local = "tree VRCPlayer[Local] LocalUser";

        /// <summary>
        /// What each run of the command printed, in order.
        /// </summary>
        private static List<string> All(string output, string command)
        {
            List<string> found = new List<string>();
            for (int i = output.IndexOf("> " + command + "\n"); i >= 0; i = output.IndexOf("> " + command + "\n", i + 1))
            {
                found.Add(HostSession.After(output.Substring(i), command));
            }
            return found;
        }

        private static string[] Pages(int count)
        {
            return Enumerable.Repeat("click Next page", count).ToArray();
        }

        private static string[] Run(params object[] steps)
        {
            return steps.SelectMany(s => s is string[] many ? many : new[] { (string)s }).ToArray();
        }

        [Fact]
        public void CameraTweaksPutChosenValuesOnTheCameraAndOffRestoresDefaults()
        {
            string output = new HostSession().Run(Run(
                "world Valley:terrains=1", "click Mod Menu v1.0.0", "click Settings", "click Camera", "wait 1",
                "slide Far Clip 5000", "slide Field of View 90", "slide Focal Length 100", Pages(2), "wait 1",
                "click HDR OFF", "slide Terrain Detail 2", "click Back", "click Back", "click Toggles", Pages(5),
                "click Camera Tweaks ON", "wait 1", Eye, "tree Valley/Terrain_0",
                "click Camera Tweaks OFF", "wait 1", Eye, "tree Valley/Terrain_0"));
            List<string> eye = All(output, Eye), terrain = All(output, "tree Valley/Terrain_0");
            Assert.Contains("near=0.3 far=5000 fov=90 focal=100 hdr=False", eye[0]);
            Assert.Contains("detail=160 trees=10000 billboards=100", terrain[0]);
            Assert.Contains("near=0.3 far=1000 fov=60 focal=50 hdr=True", eye[1]);
            Assert.Contains("detail=80 trees=5000 billboards=50", terrain[1]);
        }

        [Fact]
        public void ThirdPersonCameraReplacesTheEyeWhileTheMenuIsClosedAndIsRemadeInANewWorld()
        {
            string output = new HostSession().Run(Run(
                "click Mod Menu v1.0.0", "click Toggles", Pages(3), "click Adjust Camera ON", Objects,
                "keys Escape", "frames 1", Objects,
                "scroll 1", "keys UpArrow", "frames 1", "keys RightArrow", "frames 1", Objects,
                "avatar LocalUser Giant:height=2", "frames 2", "world Club", Objects));
            List<string> trees = All(output, Objects);
            // Menu open: the eye camera renders and the clone waits.
            Assert.Contains("Camera (eye) VRCVrCamera Camera near", trees[0]);
            Assert.Contains("CameraSwitcherClone (inactive)", trees[0]);
            // Menu closed: the clone, two metres aside, replaces the eye camera.
            Assert.Contains("Camera (eye) VRCVrCamera Camera(off)", trees[1]);
            Assert.Matches(@"\(Clone\) VRCVrCamera Camera near.* at \(-2, 1\.488, 0\)", trees[1]);
            // The wheel moves it forward, the arrow keys up and to the right.
            Assert.Matches(@"\(Clone\) VRCVrCamera Camera near.* at \(-1\.95, 1\.538, 0\.05\)", trees[2]);
            // The new world's clone is made from the eye camera at the new avatar's eye height.
            Assert.Single(trees[3].Split('\n'), line => line.Contains("(Clone)"));
            Assert.Matches(@"\(Clone\) VRCVrCamera Camera near.* at \(-1\.95, 1\.91, 0\.05\)", trees[3]);
        }

        [Fact]
        public void PlayerPreviewFollowsOneRemotePlayerAfterAnother()
        {
            string bob = "tree VRCPlayer[Remote] Bob/PreviewCamera", carol = "tree VRCPlayer[Remote] Carol/PreviewCamera";
            string output = new HostSession().Run(Run(
                "click Mod Menu v1.0.0", "click Toggles", Pages(1), "click Player Preview ON", "join Bob", "join Carol",
                "wait 1", bob, carol, "tree UserInterface/UnscaledUI/HudContent/Hud",
                "wait 5", bob, carol, "wait 5", bob, carol,
                "click Player Preview OFF", "wait 1", bob, carol, "click Player Preview ON", "join Dan", "wait 1", "tree VRCPlayer[Remote] Dan/PreviewCamera"));
            List<string> bobs = All(output, bob), carols = All(output, carol);
            // The newest player first, from two metres above, looking down.
            Assert.Contains("PreviewCamera (inactive) Camera", bobs[0]);
            Assert.Matches(@"PreviewCamera Camera .*ortho=12 at \(3, 2, 2\)", carols[0]);
            string hud = HostSession.After(output, "tree UserInterface/UnscaledUI/HudContent/Hud");
            Assert.Contains("PlayerPreview_Image RawImage #FFFFFF texture 200x200", hud);
            Assert.Contains("PlayerPreviewSmall_Image RawImage #FFFFFF texture 200x200", hud);
            // Then the next one in turn, and back.
            Assert.Matches(@"PreviewCamera Camera .*ortho=12 at \(1\.5, 2, 2\)", bobs[1]);
            Assert.Contains("PreviewCamera (inactive) Camera", carols[1]);
            Assert.Contains("PreviewCamera (inactive) Camera", bobs[2]);
            Assert.Contains("PreviewCamera Camera", carols[2]);
            // Off removes every preview camera; on again follows the next player who joins.
            Assert.Contains("[Host] nothing at", bobs[3]);
            Assert.Contains("[Host] nothing at", carols[3]);
            Assert.StartsWith("PreviewCamera Camera", HostSession.After(output, "tree VRCPlayer[Remote] Dan/PreviewCamera"));
        }

        [Fact]
        public void HeadLightByHotkeyFollowsItsSlidersAndGoesWhenOff()
        {
            string output = new HostSession().Run(Run(
                "wait 16", Enumerable.Repeat("keys B H E", 20).ToArray(), "wait 1", Head,
                "click Mod Menu v1.0.0", "click Settings", Pages(2), "wait 1", "slide Light Intensity 1", "slide Light Range 100", Head,
                "click Back", "click Toggles", "click Head Light OFF", Head));
            List<string> heads = All(output, Head);
            Assert.Contains("Head Light Spot intensity=2 range=200", heads[0]);
            Assert.Contains("Head Light Spot intensity=1 range=100", heads[1]);
            Assert.DoesNotContain("Light", heads[2].Split('\n')[0]);
        }

        [Fact]
        public void CameraEffectsZoomTheEyeCameraAndGiveItsViewBack()
        {
            string output = new HostSession().Run(Run(
                "click Mod Menu v1.0.0", "click Toggles", "click Camera Effects ON", "click Effect Mode 1 ON", Eye,
                "click Back", "click Settings", "click Movement", "wait 1", "slide Mode 1 Strength 20", Eye,
                "click Back", "click Back", "click Toggles", "click Effect Mode 2 ON", Eye,
                Pages(5), "click Extra Effect ON", Run(Enumerable.Repeat("click Previous page", 5).ToArray()),
                "click Effect Mode 1 ON", "frames 2", Eye, "wait 3", Eye, "click Camera Effects OFF", Eye));
            List<string> eye = All(output, Eye);
            Assert.Contains("fov=52 ", eye[0]);
            Assert.Contains("fov=40 ", eye[1]);
            Assert.Contains("fov=68 ", eye[2]);
            // The extra effect eases the zoom a degree a frame instead of jumping.
            Assert.Contains("fov=65 ", eye[3]);
            Assert.Contains("fov=40 ", eye[4]);
            Assert.Contains("fov=60 ", eye[5]);
        }

        [Fact]
        public void FrameRateCapFollowsItsSliderAndSwitchAndASavedCapHoldsAtStart()
        {
            HostSession session = new HostSession();
            string output = session.Run(Run(
                "click Mod Menu v1.0.0", "click Settings", Pages(1), "wait 1", "slide Frame Rate Cap 100",
                "click Back", "click Toggles", Pages(2), "click Frame Limit OFF", "click Frame Limit ON", "click Back", "click Save All"));
            Assert.Contains("[Host] target frame rate 240, vSync 0\n[Host] ready", output);
            Assert.Contains("[Host] target frame rate 100, vSync 0", HostSession.After(output, "slide Frame Rate Cap 100"));
            Assert.Contains("[Host] target frame rate -1, vSync 1", HostSession.After(output, "click Frame Limit OFF"));
            Assert.Contains("[Host] target frame rate 100, vSync 0", HostSession.After(output, "click Frame Limit ON"));
            Assert.Contains("[Host] target frame rate 100, vSync 0\n[Host] ready", session.Run());
        }

        [Fact]
        public void PerformanceLimiterActsOnceReadyAndHidesAvatarsWhileTheFrameRateIsLow()
        {
            string bob = "tree VRCPlayer[Remote] Bob/ForwardDirection", carol = "tree VRCPlayer[Remote] Carol/ForwardDirection";
            string output = new HostSession().Run(Run(
                "join Bob", "join Carol", "click Mod Menu v1.0.0", "click Toggles", Pages(5), "click Perf Limit ON", "wait 2", bob,
                "click Previous page", "click Previous page", "click Previous page", "click Limiter Ready ON", "wait 2", bob, carol,
                "click Back", "click Settings", Pages(2), "wait 1", "slide Limiter Min FPS 10", "wait 2", bob, carol,
                "slide Limiter Max FPS 60", "frames 1"));
            List<string> bobs = All(output, bob), carols = All(output, carol);
            // Not ready: nothing happens. Ready: the stand-in's 20 frames a second are below 30.
            Assert.Contains("Avatar Animator", bobs[0]);
            Assert.DoesNotContain("target frame rate 90", HostSession.After(output, "click Perf Limit ON"));
            Assert.Contains("[Host] target frame rate 90, vSync 0", HostSession.After(output, "click Limiter Ready ON"));
            Assert.Contains("Avatar (inactive) Animator", bobs[1]);
            Assert.Contains("Avatar (inactive) Animator", carols[0]);
            // 20 is not below 10: the avatars come back.
            Assert.Contains("Avatar Animator", bobs[2]);
            Assert.Contains("Avatar Animator", carols[1]);
            Assert.Contains("[Host] target frame rate 60, vSync 0", HostSession.After(output, "slide Limiter Max FPS 60"));
        }

        [Fact]
        public void DynamicLimitHidesTheFarthestAvatarFirstAndOffGivesEverythingBack()
        {
            string bob = "tree VRCPlayer[Remote] Bob/ForwardDirection", carol = "tree VRCPlayer[Remote] Carol/ForwardDirection";
            string output = new HostSession().Run(Run(
                "join Bob", "join Carol", "click Mod Menu v1.0.0", "click Toggles", Pages(2), "click Limiter Ready ON", Pages(3),
                "click Dynamic Limit ON", "click Perf Limit ON", "wait 1.2", bob, carol, "wait 1", bob, "click Perf Limit OFF", bob, carol));
            List<string> bobs = All(output, bob), carols = All(output, carol);
            Assert.Contains("Avatar Animator", bobs[0]);
            Assert.Contains("Avatar (inactive) Animator", carols[0]);
            Assert.Contains("Avatar (inactive) Animator", bobs[1]);
            Assert.Contains("[Host] target frame rate 240, vSync 0", HostSession.After(output, "click Perf Limit OFF"));
            Assert.Contains("Avatar Animator", bobs[2]);
            Assert.Contains("Avatar Animator", carols[1]);
        }

        [Fact]
        public void AlternateSpeedsMoveTheLocalPlayerAndReturnWhenOff()
        {
            string output = new HostSession().Run(Run(
                Local, "click Mod Menu v1.0.0", "click Toggles", "click Alt Speeds ON", Local,
                "click Back", "click Settings", "click Movement", "wait 1", "slide Walk Speed 5", "slide Strafe Speed 10", Local,
                "world Field", "wait 2", Local, "click Back", "click Back", "click Toggles", "click Alt Speeds OFF", Local));
            List<string> local = All(output, Local);
            Assert.Contains("walk=2 run=4 strafe=2", local[0]);
            Assert.Contains("walk=3 run=4 strafe=6", local[1]);
            Assert.Contains("walk=5 run=4 strafe=10", local[2]);
            // The new world's local player gets them too.
            Assert.Contains("walk=5 run=4 strafe=10", local[3]);
            Assert.Contains("walk=2 run=4 strafe=2", local[4]);
        }
    }
}
