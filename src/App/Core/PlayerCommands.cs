/*
 * Answers about players for the rest of the add-on: the trust rank a user is coloured by, whether a
 * user is on the local friend list, and the list of an author's avatars that the author button on
 * the avatar page shows in the search row.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Localization;
using UnityEngine;
using VRC.Core;

namespace App.Core
{
    public static class PlayerCommands
    {
        public static bool IsTrustFilterEnabled { get; set; }

        /// <summary>
        /// The rank a user is coloured by. The local user's moderations come first (Blocked, then
        /// Muted), then the game's nuisance tags, moderation powers (or staff developer type) and
        /// friendship; otherwise the system trust tags decide, from Visitor (no tag) up to
        /// Legendary. trustOnly is not read (the caller passes false).
        /// </summary>
        public static SharedEnums.TrustRank GetTrustRank(APIUser user, bool trustOnly)
        {
            if (user == null) return SharedEnums.TrustRank.Visitor;
            if (user.id != null)
            {
                var moderations = ModerationManager.Method_Public_Static_get_ModerationManager_0()?.field_Private_Dictionary_2_String_List_1_ApiPlayerModeration_0;
                ApiPlayerModeration[] own = null;
                if (moderations != null && moderations.ContainsKey(user.id)) own = moderations[user.id]?.ToArray();
                if (own != null && System.Array.Exists(own, m => m.moderationType == ApiPlayerModeration.ModerationType.Block)) return SharedEnums.TrustRank.Blocked;
                if (own != null && System.Array.Exists(own, m => m.moderationType == ApiPlayerModeration.ModerationType.Mute)) return SharedEnums.TrustRank.Muted;
            }
            if (user.hasNegativeTrustLevel || user.hasVeryNegativeTrustLevel) return SharedEnums.TrustRank.Nuisance;
            if (user.hasModerationPowers || user.hasSuperPowers || user.developerType >= APIUser.DeveloperType.Internal) return SharedEnums.TrustRank.Moderator;
            if (user.isFriend) return SharedEnums.TrustRank.Friend;
            if (user.tags != null && user.tags.Contains("system_legend")) return SharedEnums.TrustRank.Legendary;
            if (user.hasLegendTrustLevel) return SharedEnums.TrustRank.Veteran;
            if (user.hasVeteranTrustLevel) return SharedEnums.TrustRank.Trusted;
            if (user.hasTrustedTrustLevel) return SharedEnums.TrustRank.Known;
            if (user.hasKnownTrustLevel) return SharedEnums.TrustRank.User;
            if (user.hasBasicTrustLevel) return SharedEnums.TrustRank.NewUser;
            return SharedEnums.TrustRank.Visitor;
        }

        public static bool IsFriend(string userId)
        {
            return FriendStore.IsFriend(userId);
        }

        /// <summary>
        /// Fills the search row with the avatars the mod knows (those seen on players and the
        /// favourites) that authorId made, titled with the author's name and the count. The row
        /// resolves the ids into avatars first, so the authors are read once that is done (at most
        /// two seconds later); with no hit the no-results popup shows.
        /// </summary>
        public static IEnumerator AvatarListCoroutine(string authorId, string authorName)
        {
            UiAvatarList row = AvatarSearch.searchPanel.AvatarList;
            List<string> known = AvatarSearch.avatarIndex.Select(e => e.AvatarId).Concat(AvatarStore.Avatars.Select(a => a.avatar_ident)).Where(id => id != null).Distinct().ToList();
            AvatarListController.PopulateAvatarList(known, row);
            float giveUp = Time.time + 2f;
            while (Time.time < giveUp && row.field_Private_Dictionary_2_String_ApiAvatar_0.Values.Any(a => a == null))
            {
                yield return null;
            }
            List<AvatarSearch.AvatarSearchEntry> hits = new List<AvatarSearch.AvatarSearchEntry>();
            foreach (string id in known)
            {
                ApiAvatar avatar;
                if (row.field_Private_Dictionary_2_String_ApiAvatar_0.TryGetValue(id, out avatar) && avatar != null && avatar.authorId == authorId)
                {
                    hits.Add(new AvatarSearch.AvatarSearchEntry { AvatarId = avatar.id, AvatarName = avatar.name, AuthorId = authorId, AuthorName = authorName, ThumbnailUrl = avatar.thumbnailImageUrl });
                }
            }
            AvatarSearch.ShowSearchResults(hits, string.Format(Strings.AuthorAvatarsTitle(), authorName, hits.Count));
            if (hits.Count == 0)
            {
                PopupManager.ShowPopup(Strings.fmy(), Strings.fmz());
            }
            AvatarSearch.UpdateSearchPanelVisibility();
        }
    }
}
