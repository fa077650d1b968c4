// Stand-in for VRChat's user interface scene (the game is not available here): "UserInterface" with
// the quick menu, the big menu's screens, the popups and the HUD, laid out so the mod finds the
// templates it clones. Game buttons do the game's small jobs (change avatar, block, mute, close a
// popup).
using UnityEngine;
using UnityEngine.UI;

namespace StandIn.Game
{
    public static class GameScene
    {
        private static GameObject Node(Transform parent, string path, bool active = true)
        {
            var t = GameWorld.Child(parent, path);
            t.gameObject.SetActive(active);
            return t.gameObject;
        }

        private static Text Label(Transform parent, string name, string text)
        {
            var label = Node(parent, name).AddComponent<Text>();
            label.text = text;
            return label;
        }

        private static Button GameButton(Transform parent, string path, string text, System.Action onClick = null)
        {
            var go = Node(parent, path);
            ((RectTransform)go.transform).sizeDelta = new Vector2(300f, 80f);
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            if (onClick != null) button.onClick.AddListener(onClick);
            Label(go.transform, "Text", text);
            return button;
        }

        private static void AvatarRow(Transform content, string name, SimpleAvatarPedestal pedestal)
        {
            var row = Node(content, name);
            ((RectTransform)row.transform).sizeDelta = new Vector2(1500f, 100f);
            var list = row.AddComponent<UiAvatarList>();
            list.field_Public_SimpleAvatarPedestal_0 = pedestal;
            Label(Node(row.transform, "Button").transform, "Text", name);
            ((RectTransform)Node(row.transform, "ViewPort").transform).sizeDelta = new Vector2(1400f, 100f);
        }

        /// <summary>Builds "UserInterface" (kept across worlds) and returns it.</summary>
        public static GameObject Build()
        {
            var existing = GameObject.Find("UserInterface");
            if (existing != null) return existing;
            var ui = new GameObject("UserInterface");
            Object.DontDestroyOnLoad(ui);
            var uiManager = ui.AddComponent<VRCUiManager>();

            // Quick menu: the launcher page with the button template, the toggle and page templates, the arrows.
            var qm = Node(ui.transform, "QuickMenu");
            qm.AddComponent<QuickMenu>();
            var worlds = Node(qm.transform, "ShortcutMenu/WorldsButton");
            ((RectTransform)worlds.transform).sizeDelta = new Vector2(420f, 420f);
            worlds.AddComponent<Button>().onClick.AddListener((System.Action)(() => uiManager.SetMenuOpen(true)));
            worlds.AddComponent<Image>();
            worlds.AddComponent<UiTooltip>().field_Public_String_0 = "Browse worlds";
            worlds.AddComponent<ButtonReaction>();
            Label(worlds.transform, "Text", "Worlds");
            var toggle = Node(qm.transform, "UIElementsMenu/ToggleNameplatesButton");
            qm.transform.Find("UIElementsMenu").gameObject.SetActive(false);
            ((RectTransform)toggle.transform).sizeDelta = new Vector2(420f, 420f);
            toggle.AddComponent<Button>();
            toggle.AddComponent<UiTooltip>().field_Public_String_0 = "Show or hide nameplates";
            foreach (var view in new[] { "ON", "OFF" })
            {
                var v = Node(toggle.transform, view);
                v.AddComponent<Image>();
                Label(v.transform, "Text", "Nameplates");
                Label(v.transform, "Text (1)", view == "ON" ? "On" : "Off");
            }
            var camera = Node(qm.transform, "CameraMenu", false);
            GameButton(camera.transform, "BackButton", "Back");
            GameButton(camera.transform, "PhotoCameraButton", "Camera");
            var elements = Node(qm.transform, "QuickMenu_NewElements");
            ((RectTransform)elements.transform).sizeDelta = new Vector2(1500f, 1000f);
            Label(Node(elements.transform, "_InfoBar").transform, "PingText", "Ping: 40");
            Node(qm.transform, "QuickModeTabs/PreviousPageArrow").AddComponent<Image>().sprite = new Sprite { name = "PreviousPageArrow" };
            Node(qm.transform, "QuickModeTabs/NextPageArrow").AddComponent<Image>().sprite = new Sprite { name = "NextPageArrow" };

            // Big menu screens.
            var screens = Node(ui.transform, "MenuContent/Screens").transform;
            var slider = Node(screens, "Settings/VolumePanel/VolumeGameWorld");
            Node(slider.transform, "Background").AddComponent<Image>();
            Node(slider.transform, "Mask").AddComponent<Image>();
            var handle = Node(slider.transform, "Handle Slide Area/Handle");
            handle.AddComponent<Image>();
            var sliderComponent = slider.AddComponent<Slider>();
            sliderComponent.handleRect = (RectTransform)handle.transform;
            sliderComponent.value = 1f;
            ((RectTransform)slider.transform).sizeDelta = new Vector2(800f, 60f);

            var avatarScreen = Node(screens, "Avatar");
            var pedestal = Node(avatarScreen.transform, "AvatarPreviewBase").AddComponent<SimpleAvatarPedestal>();
            var page = avatarScreen.AddComponent<PageAvatar>();
            page.field_Public_SimpleAvatarPedestal_0 = pedestal;
            GameButton(avatarScreen.transform, "Change Button", "Change", page.ChangeToSelectedAvatar);
            Label(avatarScreen.transform.Find("Change Button"), "SubText", "");
            GameButton(avatarScreen.transform, "Favorite Button", "Favorite", () =>
            {
                // The game lists the pedestal's avatar in its own favourites row and shows that row.
                GameWorld.Log("Favorite " + pedestal.field_Internal_ApiAvatar_0?.name);
                var favorites = avatarScreen.transform.Find("Vertical Scroll View/Viewport/Content/Favorite Avatar List").GetComponent<UiAvatarList>();
                var avatar = pedestal.field_Internal_ApiAvatar_0;
                if (avatar != null && !favorites.field_Private_Dictionary_2_String_ApiAvatar_0.ContainsKey(avatar.id)) favorites.field_Private_Dictionary_2_String_ApiAvatar_0.Add(avatar.id, avatar);
                favorites.gameObject.SetActive(true);
                favorites.Method_Protected_Abstract_Virtual_New_Void_Int32_0(0);
            });
            Node(avatarScreen.transform, "AvatarButtons");
            var content = Node(avatarScreen.transform, "Vertical Scroll View/Viewport/Content").transform;
            foreach (var row in new[] { "Legacy Avatar List", "Favorite Avatar List", "Public Avatar List", "Personal Avatar List",
                "Licensed Avatar List", "Avatar Worlds (Recently Visited)", "Avatar Worlds (Random)" })
                AvatarRow(content, row, pedestal);

            Node(screens, "WorldInfo/WorldButtons");
            var userInfo = Node(screens, "UserInfo");
            var pageUser = userInfo.AddComponent<PageUserInfo>();
            GameButton(userInfo.transform, "Buttons/RightSideButtons/BlockButton", "Block", pageUser.ToggleBlock);
            GameButton(userInfo.transform, "Buttons/RightSideButtons/MuteButton", "Mute", pageUser.ToggleMute);

            // Popups (hidden until shown).
            var popups = Node(ui.transform, "MenuContent/Popups");
            var popupManager = popups.AddComponent<VRCUiPopupManager>();
            Node(popups.transform, "LoadingPopup", false);
            foreach (var name in new[] { "StandardPopupV2", "InputPopup" })
            {
                var popup = Node(popups.transform, name);
                popup.AddComponent<VRCUiPopup>();
                Label(popup.transform, "TitleText", "");
                Label(popup.transform, "BodyText", "");
                if (name == "StandardPopupV2") GameButton(popup.transform, "CloseButton", "Close", popupManager.Close);
                popup.SetActive(false);
            }

            // HUD.
            var hud = Node(ui.transform, "UnscaledUI/HudContent/Hud").transform;
            Node(hud, "VoiceDotParent");
            Node(hud, "NotificationDotParent/NotificationText").AddComponent<Image>();
            var reticle = Node(hud, "ReticleParent/Reticle");
            reticle.AddComponent<Image>().sprite = new Sprite { name = "Reticle" };
            ((RectTransform)reticle.transform).sizeDelta = new Vector2(64f, 64f);
            return ui;
        }
    }
}
