/*
 * Keeps an in-memory index of avatars seen on players, each with the users seen wearing it, and
 * searches it by text into a separate row. RecordAvatarIndexEntry fills avatarIndex. The search
 * button opens an input popup that calls SearchAvatars, which passes hits to
 * AvatarListController.PopulateAvatarList. ResetSearchPanel must run first, because it replaces
 * searchPanel with the built row and adds both buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Localization;
using MelonLoader;
using AlnoRo.Util;
using UnityEngine;
using UnityEngine.UI;
using VRC.Core;

namespace App.Core
{
	public class AvatarSearch
	{
		/// <summary>
		/// Time.time until which the search button shows only a wait popup. Each accepted click
		/// sets it 15 seconds ahead, and a search with no hits resets it to the current time.
		/// </summary>
		public static float searchCooldownEnd;

		public static void ClearSearchResults()
		{
			AvatarSearch.avatarIndex.Clear();
		}

		public static void ResetSearchPanel()
		{
			AvatarSearch.searchPanel = AvatarSearch.searchPanel.CreateRow(Strings.exe(), 1);
			AvatarSearch.searchPanel.NameText.text = Strings.exf();
			// An empty list leaves the dictionary empty, so UpdateSearchPanelVisibility keeps the
			// row hidden until results arrive.
			AvatarListController.PopulateAvatarList(new List<string>(), AvatarSearch.searchPanel.AvatarList);
			AvatarSearch.searchPanel.RowObject.SetActive(false);
			AvatarSearch.BuildAuthorPanel();
			AvatarSearch.BuildRefreshPanel();
		}

		public static void UpdateSearchPanelVisibility()
		{
			GameObject gameObject = AvatarSearch.searchPanel.RowObject;
			// A missing list or dictionary yields null, which GetValueOrDefault turns into 0, so
			// the row is hidden.
			int? num = AvatarSearch.searchPanel?.AvatarList?.field_Private_Dictionary_2_String_ApiAvatar_0?.Count;
			gameObject.SetActive(num.GetValueOrDefault() > 0);
		}

		public static void ShowSearchResults(List<AvatarSearch.AvatarSearchEntry> hits, string title)
		{
			List<avatar_struct> list = new List<avatar_struct>();
			foreach (AvatarSearch.AvatarSearchEntry hit in hits)
			{
				list.Add(new avatar_struct
				{
					avatar_name = hit.AvatarName,
					avatar_ident = hit.AvatarId,
					avatar_preview = hit.ThumbnailUrl
				});
			}
			AvatarSearch.searchPanel.NameText.text = title;
			// Results keep the order of hits, which is the order avatars entered the index.
			AvatarListController.PopulateAvatarList(from i in list
			select i.avatar_ident, AvatarSearch.searchPanel.AvatarList);
		}

		public static void BuildRefreshPanel()
		{
			ButtonItem button = ButtonItem.Create(QuickMenuNavigator.GetAvatarScreen().transform.Find(Strings.exc()), Strings.exg(), 230f, 0f, false, null);
			Vector3 localScale = button.RootObject.transform.localScale;
			// Each scale axis shrinks by 0.1; for example, a scale of 1 becomes 0.9.
			button.RootObject.transform.localScale = new Vector3(localScale.x - 0.1f, localScale.y - 0.1f, localScale.z - 0.1f);
			button.SetClickHandler(new Action(AvatarSearch.OnRefreshClicked));
		}

		public static void BuildAuthorPanel()
		{
			ButtonItem button = ButtonItem.Create(QuickMenuNavigator.GetAvatarScreen().transform.Find(Strings.exc()), Strings.exh(), -230f, 0f, false, null);
			Vector3 localScale = button.RootObject.transform.localScale;
			button.RootObject.transform.localScale = new Vector3(localScale.x - 0.1f, localScale.y - 0.1f, localScale.z - 0.1f);
			button.SetClickHandler(new Action(AvatarSearch.OnContactAuthorClicked));
			button.RootObject.GetComponentInChildren<Image>().color = Color.gray;
			button.RootObject.GetComponentInChildren<Text>().color = Color.gray;
		}

		/// <summary>
		/// Runs as a coroutine that never yields before its end, so all the work happens on the
		/// first step. An avatar already indexed gets the wearer appended with no repeat test, so
		/// one player seen twice is listed twice. Any exception is caught and logged only when
		/// SettingsManager.IsMigrated is true.
		/// </summary>
		public static IEnumerator RecordAvatarIndexEntry(VRC.Player player)
		{
			try
			{
				string avatarId = player._vrcplayer.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0().id;
				// A player whose avatar manager is not loaded yet has no avatar to index.
				if (avatarId == null)
				{
					yield break;
				}
				AvatarSearch.AvatarSearchEntry entry = AvatarSearch.avatarIndex.FirstOrDefault((AvatarSearch.AvatarSearchEntry e) => e.AvatarId == avatarId);
				if (entry == null)
				{
					AvatarSearch.avatarIndex.Add(new AvatarSearch.AvatarSearchEntry
					{
						AvatarId = avatarId,
						ThumbnailUrl = player._vrcplayer.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0().thumbnailImageUrl,
						AvatarName = player._vrcplayer.Method_Public_get_VRCAvatarManager_0()?.Method_Public_get_ApiAvatar_0().name,
						Authors = new List<AvatarSearch.AvatarAuthorInfo>
						{
							new AvatarSearch.AvatarAuthorInfo
							{
								DisplayName = player.Method_Internal_get_APIUser_0().displayName.ToString(),
								UserId = player.Method_Internal_get_APIUser_0().id.ToString()
							}
						}
					});
				}
				else
				{
					entry.Authors.Add(new AvatarSearch.AvatarAuthorInfo
					{
						DisplayName = player.Method_Internal_get_APIUser_0().displayName.ToString(),
						UserId = player.Method_Internal_get_APIUser_0().id.ToString()
					});
				}
			}
			catch (Exception ex)
			{
				if (SettingsManager.IsMigrated)
				{
					MelonLogger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
				}
			}
			yield break;
		}

		private static void OnRefreshClicked()
		{
			if (Time.time > AvatarSearch.searchCooldownEnd)
			{
				// Example: a click at Time.time 100 allows the next search at 115. A click at 107
				// then reports floor(115 - 107) = 8 seconds left.
				AvatarSearch.searchCooldownEnd = Time.time + 15f;
				InputPopupHelper.ShowInputPopup(Strings.fmu(), Strings.fmv(), new Action<string>(AvatarSearch.SearchAvatars));
				return;
			}
			PopupManager.ShowPopup(Strings.eyr(), Strings.eys() + Math.Floor((double)(AvatarSearch.searchCooldownEnd - Time.time)).ToString() + Strings.eyt());
		}

		private static void SearchAvatars(string query)
		{
			List<AvatarSearch.AvatarSearchEntry> list = new List<AvatarSearch.AvatarSearchEntry>();
			foreach (AvatarSearch.AvatarSearchEntry entry in AvatarSearch.avatarIndex)
			{
				string searchQuery = query.ToLower();
				// An empty or whitespace query matches every entry. Otherwise this is a
				// case-insensitive substring test on the avatar name, the avatar id, and each
				// wearer's display name and user id. For example, "abc" matches the name
				// "MyABCavatar".
				if (string.IsNullOrWhiteSpace(searchQuery) || entry.AvatarName.ToLower().Contains(searchQuery) || entry.AvatarId.ToLower().Contains(searchQuery) || entry.Authors.Any((AvatarSearch.AvatarAuthorInfo f) => f.DisplayName.ToLower().Contains(searchQuery)) || entry.Authors.Any((AvatarSearch.AvatarAuthorInfo f) => f.UserId.ToLower().Contains(searchQuery)))
				{
					list.Add(entry);
				}
			}
			if (list.Count > 0)
			{
				AvatarSearch.ShowSearchResults(list, Strings.fmw() + query.ToLower() + Strings.fmx() + list.Count.ToString() + Strings.emq());
			}
			else
			{
				// With no hits the cooldown is cleared, so the user can search again at once.
				AvatarSearch.searchCooldownEnd = Time.time;
				PopupManager.ShowPopupDelayed(0.25f, Strings.fmy(), Strings.fmz());
			}
			AvatarSearch.UpdateSearchPanelVisibility();
		}

		private static void OnContactAuthorClicked()
		{
			ApiAvatar avatar = AvatarSearch.searchPanel.AvatarList.field_Public_SimpleAvatarPedestal_0.field_Internal_ApiAvatar_0;
			// Does nothing when no avatar is on the pedestal or its authorId equals this string.
			// Otherwise the author's id and name go to PlayerCommands.AvatarListCoroutine, run as
			// a MelonLoader coroutine.
			if (!(avatar == null || avatar.authorId == Strings.elj()))
			{
				MelonCoroutines.Start(PlayerCommands.AvatarListCoroutine(avatar.authorId, avatar.authorName));
			}
		}

		public static List<AvatarSearch.AvatarSearchEntry> avatarIndex = new List<AvatarSearch.AvatarSearchEntry>();

		public static AvatarRowBuilder searchPanel = new AvatarRowBuilder();

		/// <summary>
		/// RecordAvatarIndexEntry never sets AuthorId or AuthorName; the wearers go into Authors
		/// instead.
		/// </summary>
		public class AvatarSearchEntry
		{
			public string AvatarName;

			public string AvatarId;

			public string AuthorId;

			public string AuthorName;

			public string ThumbnailUrl;

			public List<AvatarSearch.AvatarAuthorInfo> Authors;
		}

		public class AvatarAuthorInfo
		{
			public string DisplayName;

			public string UserId;
		}
	}
}
