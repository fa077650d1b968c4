/*
 * Drives the quick-menu avatar rows. It fills a UiAvatarList from a sequence of avatar ids,
 * toggles an avatar in the shared AvatarStore favourites list and saves it, and hides or shows a
 * set of HUD objects and a panel. Both buttons wired by WireButtonHandlers call one handler. That
 * handler refreshes this visibility, then the search row in AvatarSearch and the favourites row in
 * AvatarPanel, so all three follow the same hidden state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Localization;
using AlnoRo.Util;
using UnhollowerRuntimeLib;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VRC.Core;

namespace App.Core
{
	public class AvatarListController
	{
		public static bool hideAvatarsEnabled;

		public static void LayoutAvatarItems()
		{
			Transform transform = QuickMenuNavigator.GetAvatarListContent();
			if (transform != null)
			{
				foreach (UiAvatarList uiAvatarList in transform.GetComponentsInChildren<UiAvatarList>(true))
				{
					// Each list's child with that name is pinned to the left edge of its parent
					// with a width of 1140. This runs only while the other HUD objects are hidden.
					uiAvatarList.transform.Find(Strings.ewm()).GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, 1140f);
				}
			}
		}

		public static void PopulateAvatarList(IEnumerable<string> ids, UiAvatarList avatarList)
		{
			// The dictionary is rebuilt with null values keyed by id. The ContainsKey test stops
			// Add from throwing on a repeated id, while the array below keeps every id, repeats
			// included. ids is enumerated twice, so a lazy query runs twice.
			avatarList.field_Private_Dictionary_2_String_ApiAvatar_0.Clear();
			foreach (string text in ids)
			{
				if (!avatarList.field_Private_Dictionary_2_String_ApiAvatar_0.ContainsKey(text))
				{
					avatarList.field_Private_Dictionary_2_String_ApiAvatar_0.Add(text, null);
				}
			}
			avatarList.field_Public_ArrayOf_0 = ids.ToArray<string>();
			avatarList.Method_Protected_Abstract_Virtual_New_Void_Int32_0(0);
			avatarList.field_Private_Single_0 = 3600f;
		}

		public static void ToggleAvatarFavorite(ApiAvatar avatar)
		{
			ApiAvatar apiAvatar = avatar;
			// Null avatars are ignored. So is an avatar whose lowered release status equals this
			// string, unless the local user is its author. In both cases the store is neither
			// changed nor saved.
			if (!(apiAvatar == null || (apiAvatar.releaseStatus.ToLower() == Strings.ewn() && !(apiAvatar.authorId == PlayerUtils.GetLocalUserId()))))
			{
				if (!AvatarStore.Avatars.Any((avatar_struct i) => i.avatar_ident == apiAvatar.id))
				{
					avatar_struct item = new avatar_struct
					{
						avatar_ident = apiAvatar.id,
						avatar_name = apiAvatar.name,
						avatar_preview = apiAvatar.thumbnailImageUrl
					};
					// New favourites go to the front, so the row lists the newest first. The else
					// branch removes every entry with that id, so a second call on the same avatar
					// undoes the first.
					AvatarStore.Avatars.Insert(0, item);
				}
				else
				{
					AvatarStore.Avatars.RemoveAll((avatar_struct i) => i.avatar_ident == apiAvatar.id);
				}
				AvatarStore.Save();
			}
		}

		public static void RefreshPanelVisibility()
		{
			// Objects are hidden only when the option is on and NameplateManager.uiHidden is
			// false.
			bool hideAvatars = !NameplateManager.uiHidden && AvatarListController.hideAvatarsEnabled;
			Transform transform = QuickMenuNavigator.GetAvatarListContent()?.transform;
			if (transform != null)
			{
				foreach (string name in AvatarListController.hiddenObjectPaths)
				{
					GameObject gameObject = transform.Find(name)?.gameObject;
					if (gameObject != null)
					{
						gameObject.SetActive(!hideAvatars);
					}
				}
				if (hideAvatars)
				{
					AvatarListController.LayoutAvatarItems();
				}
				GameObject panelObject = QuickMenuNavigator.GetAvatarPreviewBase();
				if (panelObject != null)
				{
					ColorUtil.RunAfter(delegate
					{
						panelObject.active = !hideAvatars;
					}, 0.5f, 3f);
				}
			}
		}

		public static void WireButtonHandlers()
		{
			// One Action is attached to both buttons, and a button that is not found is skipped.
			// Every call adds more listeners, so running this twice fires the handler twice per
			// click.
			Action onClick = new Action(AvatarListController.OnButtonClicked);
			Button button = QuickMenuNavigator.GetAvatarScreen()?.transform?.Find(Strings.ewo())?.GetComponent<Button>();
			if (button != null)
			{
				button.onClick.AddListener(DelegateSupport.ConvertDelegate<UnityAction>(onClick));
			}
			Button button2 = QuickMenuNavigator.GetAvatarScreen()?.transform?.Find(Strings.ewp())?.GetComponent<Button>();
			if (button2 != null)
			{
				button2.onClick.AddListener(DelegateSupport.ConvertDelegate<UnityAction>(onClick));
			}
		}

		private static void OnButtonClicked()
		{
			AvatarListController.RefreshPanelVisibility();
			AvatarSearch.UpdateSearchPanelVisibility();
			AvatarPanel.UpdatePanelVisibility();
		}

		private static readonly List<string> hiddenObjectPaths = new List<string>
		{
			Strings.emm(),
			Strings.ewq(),
			Strings.ewr(),
			Strings.ews(),
			Strings.ewt(),
			Strings.ewu(),
			Strings.ewv()
		};
	}
}
