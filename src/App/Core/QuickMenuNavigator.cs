/*
 * Finds the game's interface objects that the add-on clones, parents to or reads: the quick menu
 * and its templates, the big menu's avatar, world and user pages, the HUD, the cursor image and the
 * managers. Each getter looks its object up when called and returns null while it does not exist.
 * OpenQuickMenuPage shows one page of the quick menu and hides the page shown before it.
 */
using UnityEngine;

namespace App.Core
{
    public static class QuickMenuNavigator
    {
        private const string QuickMenuPath = "UserInterface/QuickMenu";
        private const string ScreensPath = "UserInterface/MenuContent/Screens";
        private const string HudPath = "UserInterface/UnscaledUI/HudContent/Hud";

        /// <summary>
        /// The quick-menu page shown last; the launcher's page until another is opened.
        /// </summary>
        private static Transform openPage;

        public static QuickMenu GetQuickMenu()
        {
            return QuickMenu.Method_Public_Static_get_QuickMenu_0();
        }

        public static VRCUiManager GetUiManager()
        {
            return GameObject.Find("UserInterface")?.GetComponent<VRCUiManager>();
        }

        public static VRCUiPopupManager GetPopupManager()
        {
            return VRCUiPopupManager.field_Private_Static_VRCUiPopupManager_0;
        }

        public static VRCTrackingManager GetTrackingManager()
        {
            return GameObject.Find("_Application/TrackingVolume")?.GetComponent<VRCTrackingManager>();
        }

        public static GameObject GetWorldsButton()
        {
            return GameObject.Find(QuickMenuPath + "/ShortcutMenu/WorldsButton");
        }

        public static GameObject GetToggleNameplatesButton()
        {
            return GameObject.Find(QuickMenuPath + "/UIElementsMenu/ToggleNameplatesButton");
        }

        public static GameObject GetCameraMenu()
        {
            return GameObject.Find(QuickMenuPath + "/CameraMenu");
        }

        public static GameObject GetPingText()
        {
            return GameObject.Find(QuickMenuPath + "/QuickMenu_NewElements/_InfoBar/PingText");
        }

        public static GameObject GetNewElements()
        {
            return GameObject.Find(QuickMenuPath + "/QuickMenu_NewElements");
        }

        public static GameObject GetWorldVolumeSlider()
        {
            return GameObject.Find(ScreensPath + "/Settings/VolumePanel/VolumeGameWorld");
        }

        public static GameObject GetAvatarPreviewBase()
        {
            return GameObject.Find(ScreensPath + "/Avatar/AvatarPreviewBase");
        }

        public static GameObject GetAvatarScreen()
        {
            return GameObject.Find(ScreensPath + "/Avatar");
        }

        public static GameObject GetWorldInfoScreen()
        {
            return GameObject.Find(ScreensPath + "/WorldInfo");
        }

        public static GameObject GetChangeAvatarButton()
        {
            return GameObject.Find(ScreensPath + "/Avatar/Change Button");
        }

        public static GameObject GetUserInfoScreen()
        {
            return GameObject.Find(ScreensPath + "/UserInfo");
        }

        public static GameObject GetUserInfoButtons()
        {
            return GameObject.Find(ScreensPath + "/UserInfo/Buttons/RightSideButtons");
        }

        public static Transform GetAvatarListContent()
        {
            return GameObject.Find(ScreensPath + "/Avatar/Vertical Scroll View/Viewport/Content")?.transform;
        }

        public static Transform GetHud()
        {
            return GameObject.Find(HudPath)?.transform;
        }

        public static Transform GetVoiceDotParent()
        {
            return GameObject.Find(HudPath + "/VoiceDotParent")?.transform;
        }

        public static Transform GetNotificationDotParent()
        {
            return GameObject.Find(HudPath + "/NotificationDotParent")?.transform;
        }

        public static GameObject GetReticle()
        {
            return GameObject.Find(HudPath + "/ReticleParent/Reticle");
        }

        public static GameObject GetMenuContent()
        {
            return GameObject.Find("UserInterface/MenuContent");
        }

        public static Transform GetLoadingPopup()
        {
            return GameObject.Find("UserInterface/MenuContent/Popups/LoadingPopup")?.transform;
        }

        public static Transform GetStandardPopup()
        {
            return GameObject.Find("UserInterface/MenuContent/Popups/StandardPopupV2")?.transform;
        }

        /// <summary>
        /// Shows the quick-menu page with that name and hides the page shown before it; an unknown
        /// name changes nothing.
        /// </summary>
        public static void OpenQuickMenuPage(string pageName)
        {
            Transform menu = GetQuickMenu()?.transform;
            Transform page = menu?.Find(pageName);
            if (page == null)
            {
                return;
            }
            if (openPage == null)
            {
                openPage = menu.Find(Localization.Strings.eno());
            }
            if (openPage != null && openPage != page)
            {
                openPage.gameObject.SetActive(false);
            }
            page.gameObject.SetActive(true);
            openPage = page;
        }
    }
}
