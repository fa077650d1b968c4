using System.Collections;
using VRC.Core;

namespace App.Core
{
    public static class PlayerCommands
    {
        public static bool IsTrustFilterEnabled { get; set; }

        public static SharedEnums.InputPhase GetTrustRank(APIUser user, bool local)
        {
            return SharedEnums.InputPhase.Visitor;
        }

        public static bool IsFriend(string userId)
        {
            return FriendStore.IsFriend(userId);
        }

        public static IEnumerator AvatarListCoroutine(string authorId, string authorName)
        {
            yield break;
        }
    }
}
