// Stand-in for VRChat's web-API model classes in VRC.Core (ApiModel, APIUser, ApiAvatar, ApiWorld,
// ApiWorldInstance, ApiPlayerModeration, API, ConfigManager) - the game and its web API are not
// available here. They are plain data that the stand-in game (StandIn.Game.GameWorld) fills in.
using System;
using System.Linq;

namespace VRC.Core
{
    public class ApiModel : Il2CppSystem.Object
    {
        public string id { get; set; }
    }

    public class APIUser : ApiModel
    {
        public enum DeveloperType { None = 0, Trusted = 1, Internal = 2, Moderator = 3 }

        /// <summary>The signed-in user: the local player's, set when the local player spawns.</summary>
        public static APIUser CurrentUser { get; internal set; }

        public string displayName { get; set; }
        public bool isFriend { get; set; }
        public bool hasModerationPowers { get; set; }
        public bool hasSuperPowers { get; set; }
        public bool hasVIPAccess { get; set; }
        public DeveloperType developerType { get; set; }

        /// <summary>The user's system tags; the trust rank is read from them ("system_trust_basic" ...).</summary>
        public Il2CppSystem.Collections.Generic.List<string> tags { get; set; } = new Il2CppSystem.Collections.Generic.List<string>();

        private bool HasTag(string tag) => tags != null && tags.Contains(tag);
        public bool hasBasicTrustLevel => HasTag("system_trust_basic");
        public bool hasKnownTrustLevel => HasTag("system_trust_known");
        public bool hasTrustedTrustLevel => HasTag("system_trust_trusted");
        public bool hasVeteranTrustLevel => HasTag("system_trust_veteran");
        public bool hasLegendTrustLevel => HasTag("system_trust_legend");
        public bool hasNegativeTrustLevel => HasTag("system_probable_troll");
        public bool hasVeryNegativeTrustLevel => HasTag("system_troll");

        public override string ToString() => displayName + " (" + id + ")";
    }

    public class ApiAvatar : ApiModel
    {
        public string name { get; set; }
        public string authorId { get; set; }
        public string authorName { get; set; }
        public string thumbnailImageUrl { get; set; }
        /// <summary>"public" or "private".</summary>
        public string releaseStatus { get; set; }

        public override string ToString() => name + " (" + id + ") by " + authorName + ", " + releaseStatus;
    }

    public class ApiWorld : ApiModel
    {
        public string name { get; set; }
        public string authorName { get; set; }

        public override string ToString() => name + " (" + id + ")";
    }

    public class ApiWorldInstance : Il2CppSystem.Object
    {
        public ApiWorldInstance() { }
        public ApiWorldInstance(ApiWorld world, string instanceId) { this.world = world; this.instanceId = instanceId; }

        public ApiWorld world { get; set; }
        /// <summary>The full instance id with its tags, e.g. "12345~region(eu)".</summary>
        public string instanceId { get; set; }

        public override string ToString() => world?.id + ":" + instanceId;
    }

    public class ApiPlayerModeration : ApiModel
    {
        public enum ModerationType { None = 0, Block = 1, Mute = 2, Unmute = 3, HideAvatar = 4, ShowAvatar = 5 }

        public ModerationType moderationType { get; set; }
        public string targetUserId { get; set; }
    }

    public static class API
    {
        /// <summary>The web API's base address; URLs under it are always trusted.</summary>
        public static string API_URL { get; set; } = "https://api.vrchat.cloud/api/1/";
    }

    /// <summary>The game's configuration; RemoteConfig is what the API server sent at start.</summary>
    public class ConfigManager : Il2CppSystem.Object
    {
        public static ConfigManager RemoteConfig { get; } = new ConfigManager();

        private readonly System.Collections.Generic.Dictionary<string, string[]> lists = new System.Collections.Generic.Dictionary<string, string[]>
        {
            // Hosts whose content worlds may load (the game's own whitelist for video/image URLs).
            ["urlWhitelist"] = new[] { "https://www.youtube.com/", "https://youtu.be/", "https://vimeo.com/", "https://assets.vrchat.com/" },
        };

        /// <summary>A copy of the list stored under the key; empty when there is none.</summary>
        public Il2CppSystem.Collections.Generic.List<string> GetList(string key)
        {
            lock (lists)
                return new Il2CppSystem.Collections.Generic.List<string>(key != null && lists.TryGetValue(key, out var items) ? items : Array.Empty<string>());
        }
    }
}
