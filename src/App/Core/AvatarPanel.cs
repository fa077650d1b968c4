/*
 * Builds and runs the favourites row. InitializePanel creates the row, fills it from AvatarStore,
 * hooks the pedestal's performance-stats callback and adds a toggle button, so it must run before
 * the other methods touch avatarPanel or avatarPopup. The button and the two player lookups change
 * the store through AvatarListController.ToggleAvatarFavorite, then refill the row from the whole
 * store, so the row mirrors AvatarStore.Avatars. The stats callback keeps the button label and the
 * count text in step with the avatar on the pedestal.
 */
using System;
using System.Linq;
using Localization;
using MelonLoader;
using AlnoRo.Util;
using UnityEngine;
using VRC.Core;
using VRC.SDKBase.Validation.Performance.Stats;
using VRC.UI;

namespace App.Core
{
	public class AvatarPanel
	{
		public static ButtonItem avatarPopup;

		public static AvatarRowBuilder avatarPanel = new AvatarRowBuilder();

		public static bool panelEnabled = true;

		public static void ShowPlayerAvatarInfo(string userId = null)
		{
			if (userId == null)
			{
				// With no id given, the id comes from the user shown in the PageUserInfo under the
				// world panel.
				userId = QuickMenuNavigator.GetUserInfoScreen().GetComponentInChildren<PageUserInfo>()?.field_Public_APIUser_0?.id;
			}
			VRC.Player player = PlayerUtils.FindPlayerById(userId);
			if (player == null)
			{
				MelonLogger.Msg(Strings.eww());
				return;
			}
			// The avatar is read twice; this first copy is only written to the log.
			ApiAvatar currentAvatar = player._vrcplayer.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0();
			MelonLogger.Msg(Strings.ewx() + currentAvatar?.ToString() + Strings.emq());
			ApiAvatar lastSelectAvatar = player._vrcplayer.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0();
			// Only an avatar whose lowered release status equals this string is added; any other
			// status, or no avatar yet, is logged as an error. An avatar that is already stored is
			// left alone, so this path adds but never removes.
			if (lastSelectAvatar?.releaseStatus?.ToLower() == Strings.ewy())
			{
				if (!AvatarStore.Avatars.Any((avatar_struct i) => i.avatar_ident == lastSelectAvatar.id))
				{
					AvatarListController.ToggleAvatarFavorite(lastSelectAvatar);
					AvatarListController.PopulateAvatarList(from i in AvatarStore.Avatars
					select i.avatar_ident, AvatarPanel.avatarPanel.AvatarList);
				}
				MelonLogger.Msg(Strings.ewz());
				return;
			}
			MelonLogger.Error(Strings.exa() + player._vrcplayer.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0()?.releaseStatus + Strings.emq());
		}

		public static void ShowCurrentPlayerAvatar()
		{
			VRC.Player player = AvatarPanel.GetCurrentPlayer();
			if (player != null)
			{
				ApiAvatar lastSelectAvatar = player._vrcplayer.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0();
				// Same rule as ShowPlayerAvatarInfo, applied to the user picked in the quick menu.
				// The check below repeats ToggleAvatarFavorite's own filter.
				if (lastSelectAvatar?.releaseStatus?.ToLower() != Strings.ewy())
				{
					MelonLogger.Error(Strings.exa() + player._vrcplayer.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0()?.releaseStatus + Strings.emq());
				}
				else
				{
					if (!(lastSelectAvatar == null || (lastSelectAvatar.releaseStatus.ToLower() == Strings.ewn() && lastSelectAvatar.authorId != PlayerUtils.GetLocalUserId())))
					{
						if (!AvatarStore.Avatars.Any((avatar_struct i) => i.avatar_ident == lastSelectAvatar.id))
						{
							AvatarListController.ToggleAvatarFavorite(lastSelectAvatar);
							AvatarListController.PopulateAvatarList(from i in AvatarStore.Avatars
							select i.avatar_ident, AvatarPanel.avatarPanel.AvatarList);
						}
						MelonLogger.Msg(Strings.ewz());
					}
				}
			}
		}

		public static VRC.Player GetCurrentPlayer()
		{
			// Returns null when the quick menu, its selected user or the player manager is
			// missing. Otherwise it looks up the player by the selected user's id.
			bool flag = QuickMenu.Method_Public_Static_get_QuickMenu_0() == null || QuickMenu.Method_Public_Static_get_QuickMenu_0().Method_Public_get_APIUser_PDM_0() == null || VRC.PlayerManager.Method_Public_Static_get_PlayerManager_0() == null;
			VRC.Player result;
			if (flag)
			{
				result = null;
			}
			else
			{
				result = PlayerUtils.FindPlayerById(QuickMenu.Method_Public_Static_get_QuickMenu_0().Method_Public_get_APIUser_PDM_0().id);
			}
			return result;
		}

		public static void InitializePanel()
		{
			// CreateRow's result replaces the field, so the default instance serves only to build
			// the real row.
			AvatarPanel.avatarPanel = AvatarPanel.avatarPanel.CreateRow(Strings.exb(), 1);
			AvatarListController.PopulateAvatarList(from i in AvatarStore.Avatars
			select i.avatar_ident, AvatarPanel.avatarPanel.AvatarList);
			// The handler is combined with the pedestal's existing delegate rather than replacing
			// it, so earlier listeners still run. The managed Action is cast to the Il2Cpp
			// delegate type so the game can invoke it.
			Il2CppSystem.Delegate statsHandler = (Il2CppSystem.Action<string, GameObject, AvatarPerformanceStats>)new Action<string, GameObject, AvatarPerformanceStats>(AvatarPanel.OnPerformanceStatsReady);
			AvatarPanel.avatarPanel.AvatarList.field_Public_SimpleAvatarPedestal_0.field_Internal_Action_3_String_GameObject_AvatarPerformanceStats_0 = Il2CppSystem.Delegate.Combine(AvatarPanel.avatarPanel.AvatarList.field_Public_SimpleAvatarPedestal_0.field_Internal_Action_3_String_GameObject_AvatarPerformanceStats_0, statsHandler).Cast<Il2CppSystem.Action<string, GameObject, AvatarPerformanceStats>>();
			// The toggle sits at x -560 under the same HUD child where AvatarSearch puts its
			// buttons at -230 and 230.
			AvatarPanel.avatarPopup = ButtonItem.Create(QuickMenuNavigator.GetAvatarScreen().transform.Find(Strings.exc()), Strings.exd(), -560f, 0f, false, null);
			AvatarPanel.avatarPopup.SetClickHandler(new Action(AvatarPanel.OnAvatarSelected));
			AvatarPanel.UpdatePanelVisibility();
		}

		public static void UpdatePanelVisibility()
		{
			// All four objects follow one condition: shown only when the UI is not hidden and
			// panelEnabled is true.
			AvatarPanel.avatarPanel.RowObject.active = !NameplateManager.uiHidden && AvatarPanel.panelEnabled;
			AvatarPanel.avatarPanel.AvatarList.gameObject.active = !NameplateManager.uiHidden && AvatarPanel.panelEnabled;
			AvatarPanel.avatarPanel.NameText.gameObject.active = !NameplateManager.uiHidden && AvatarPanel.panelEnabled;
			AvatarPanel.avatarPopup.RootObject.active = !NameplateManager.uiHidden && AvatarPanel.panelEnabled;
		}

		private static void OnPerformanceStatsReady(string id, GameObject avatarObject, AvatarPerformanceStats stats)
		{
			// Tests whether the avatar now on the pedestal is in the store, and sets the button
			// label to one of its two texts. The count text is set the same way in both branches.
			if (AvatarStore.Avatars.Any((avatar_struct i) => i.avatar_ident == AvatarPanel.avatarPanel.AvatarList.field_Public_SimpleAvatarPedestal_0.field_Internal_ApiAvatar_0.id))
			{
				AvatarPanel.avatarPopup.LabelText.text = Strings.fms();
				AvatarPanel.avatarPanel.NameText.text = Strings.fmt() + AvatarStore.Avatars.Count.ToString() + Strings.emq();
			}
			else
			{
				AvatarPanel.avatarPopup.LabelText.text = Strings.exd();
				AvatarPanel.avatarPanel.NameText.text = Strings.fmt() + AvatarStore.Avatars.Count.ToString() + Strings.emq();
			}
		}

		private static void OnAvatarSelected()
		{
			ApiAvatar apiAvatar = AvatarPanel.avatarPanel.AvatarList.field_Public_SimpleAvatarPedestal_0.field_Internal_ApiAvatar_0;
			// No avatar on the pedestal, an avatar with no release status, or one that
			// ToggleAvatarFavorite's rule excludes, is removed from the store. The row and count
			// are then refreshed, without calling AvatarStore.Save, and nothing else happens.
			if (AvatarPanel.avatarPanel.AvatarList.field_Public_SimpleAvatarPedestal_0.field_Internal_ApiAvatar_0 == null || apiAvatar.releaseStatus == null || (apiAvatar.releaseStatus.ToLower() == Strings.ewn() && apiAvatar.authorId != PlayerUtils.GetLocalUserId()))
			{
				AvatarStore.Avatars.RemoveAll((avatar_struct i) => i.avatar_ident == apiAvatar?.id);
				AvatarListController.PopulateAvatarList(from i in AvatarStore.Avatars
				select i.avatar_ident, AvatarPanel.avatarPanel.AvatarList);
				AvatarPanel.avatarPanel.NameText.text = Strings.fmt() + AvatarStore.Avatars.Count.ToString() + Strings.emq();
				return;
			}
			// Past that, only an avatar with the matching release status or one authored by the
			// local user goes on. ToggleAvatarFavorite then adds it if absent or removes it if
			// present, and the label is set to match.
			if (!(apiAvatar.releaseStatus.ToLower() != Strings.ewy() && apiAvatar.authorId != PlayerUtils.GetLocalUserId()))
			{
				if (!AvatarStore.Avatars.Any((avatar_struct i) => i.avatar_ident == apiAvatar.id))
				{
					AvatarListController.ToggleAvatarFavorite(apiAvatar);
					AvatarListController.PopulateAvatarList(from i in AvatarStore.Avatars
					select i.avatar_ident, AvatarPanel.avatarPanel.AvatarList);
					AvatarPanel.avatarPopup.LabelText.text = Strings.fms();
					AvatarPanel.avatarPanel.NameText.text = Strings.fmt() + AvatarStore.Avatars.Count.ToString() + Strings.emq();
				}
				else
				{
					AvatarListController.ToggleAvatarFavorite(apiAvatar);
					AvatarListController.PopulateAvatarList(from i in AvatarStore.Avatars
					select i.avatar_ident, AvatarPanel.avatarPanel.AvatarList);
					AvatarPanel.avatarPopup.LabelText.text = Strings.exd();
					AvatarPanel.avatarPanel.NameText.text = Strings.fmt() + AvatarStore.Avatars.Count.ToString() + Strings.emq();
				}
			}
		}
	}
}
