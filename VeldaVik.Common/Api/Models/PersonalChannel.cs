/*
 * Personal channel record returned by GetChannelsForPersonalGroup. Snake_case keys are mapped by
 * JsonProperty and the rest bind by name without regard to case. Every field is a string,
 * including track count and disk space. Creation and last-listened moments arrive as separate date
 * and time strings, alongside last_time_listened, and nothing here joins or parses them.
 */
using Newtonsoft.Json;

namespace VeldaVik.Common.Api.Models
{
    public class PersonalChannel
    {
        public string Login { get; set; }

        [JsonProperty(PropertyName = "user_id")]
        public string UserId { get; set; }

        public string Title { get; set; }
        public string Description { get; set; }
        public string Public { get; set; }
        public string Censor { get; set; }

        [JsonProperty(PropertyName = "track_count")]
        public string TrackCount { get; set; }

        [JsonProperty(PropertyName = "disk_space")]
        public string DiskSpace { get; set; }

        [JsonProperty(PropertyName = "used_space")]
        public string UsedSpace { get; set; }

        /// <summary>
        /// Unlike Channel.ListenerCount this stays a string, so reading a non-numeric value cannot
        /// make deserialization fail.
        /// </summary>
        [JsonProperty(PropertyName = "listener_count")]
        public string ListenerCount { get; set; }
        public string Date { get; set; }
        public string Ban { get; set; }
        public string Comment { get; set; }

        [JsonProperty(PropertyName = "recommend_stations")]
        public string RecommendStations { get; set; }

        [JsonProperty(PropertyName = "last_time_listened")]
        public string LastTimeListened { get; set; }

        [JsonProperty(PropertyName = "rotation_folders_order")]
        public string RotationFoldersOrder { get; set; }

        [JsonProperty(PropertyName = "rotation_rules")]
        public string RotationRules { get; set; }

        [JsonProperty(PropertyName = "rotation_jingles")]
        public string RotationJingles { get; set; }

        [JsonProperty(PropertyName = "rotation_type")]
        public string RotationType { get; set; }
        public string Logo { get; set; }

        [JsonProperty(PropertyName = "last_time_listened_date")]
        public string LastTimeListenedDate { get; set; }

        [JsonProperty(PropertyName = "last_time_listened_time")]
        public string LastTimeListenedTime { get; set; }

        [JsonProperty(PropertyName = "create_date")]
        public string CreateDate { get; set; }

        [JsonProperty(PropertyName = "create_time")]
        public string CreateTime { get; set; }
    }
}
