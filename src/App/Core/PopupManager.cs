/*
 * Shows the game's standard popup with a title and a message. ShowPopupDelayed waits the given
 * game time first, so a popup asked for while another one is closing still appears.
 */
using System.Collections;
using MelonLoader;
using UnityEngine;

namespace App.Core
{
    public static class PopupManager
    {
        public static void ShowPopup(string title, string body)
        {
            VRCUiPopupManager.field_Private_Static_VRCUiPopupManager_0?.Method_Public_Void_String_String_0(title, body);
        }

        public static void ShowPopupDelayed(float delaySeconds, string title, string body)
        {
            MelonCoroutines.Start(ShowAfter(delaySeconds, title, body));
        }

        private static IEnumerator ShowAfter(float delaySeconds, string title, string body)
        {
            yield return new WaitForSeconds(delaySeconds);
            ShowPopup(title, body);
        }
    }
}
