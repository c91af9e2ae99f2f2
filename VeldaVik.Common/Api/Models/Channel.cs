/*
 * Channel record as Json.NET reads it from the API. Snake_case keys are mapped by JsonProperty and
 * the rest bind by name without regard to case. Nested Group, Characteristic, Subject and Track
 * values go through OptionalObjectConverter. Every scalar except ListenerCount stays a string, so
 * flags and numbers such as npp, bit_flag or Censor are left for callers to interpret.
 */
using VeldaVik.Common.Api.Utils;
using Newtonsoft.Json;

namespace VeldaVik.Common.Api.Models
{
    public class Channel
    {
        public string Id { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// npp is kept as a string, and as text "10" sorts before "9", so it must be parsed before
        /// a numeric ordering.
        /// </summary>
        [JsonProperty(PropertyName = "npp")]
        public string SortPosition { get; set; }

        /// <summary>
        /// Name is filled from the rus_name key and EnglishName from eng_name, so a key plainly
        /// called name does not bind here.
        /// </summary>
        [JsonProperty(PropertyName = "rus_name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "eng_name")]
        public string EnglishName { get; set; }

        [JsonProperty(PropertyName = "group_id")]
        public string GroupId { get; set; }
        public string Editor { get; set; }

        [JsonProperty(PropertyName = "uideditor")]
        public string EditorId { get; set; }

        [JsonProperty(PropertyName = "photo_editor")]
        public string PhotoEditor { get; set; }
        public string Logo { get; set; }
        public string Description { get; set; }

        [JsonProperty(PropertyName = "full_description")]
        public string FullDescription { get; set; }

        [JsonProperty(PropertyName = "aac_format")]
        public string AacFormat { get; set; }
        public string Broadcast { get; set; }
        public string Accessgettitles { get; set; }

        [JsonProperty(PropertyName = "hash_channel")]
        public string HashChannel { get; set; }
        public string Tvchannel { get; set; }
        public string Commercial { get; set; }
        public string Censor { get; set; }

        [JsonProperty(PropertyName = "censor_page")]
        public string CensorPage { get; set; }

        [JsonProperty(PropertyName = "synsam_id")]
        public string SynsamId { get; set; }

        [JsonProperty(PropertyName = "bit_flag")]
        public string BitFlag { get; set; }
        public string Visibility { get; set; }

        [JsonProperty(PropertyName = "html_title")]
        public string HtmlTitle { get; set; }

        [JsonProperty(PropertyName = "html_description")]
        public string HtmlDescription { get; set; }

        [JsonProperty(PropertyName = "html_keywords")]
        public string HtmlKeywords { get; set; }

        /// <summary>
        /// The only int in this class: Json.NET accepts a number or a numeric string such as "12",
        /// but a value it cannot read as an integer makes deserialization of the whole Channel
        /// fail.
        /// </summary>
        [JsonProperty(PropertyName = "listener_count")]
        public int ListenerCount { get; set; }

        [JsonProperty(PropertyName = "rotation_folders_order")]
        public string RotationFoldersOrder { get; set; }

        [JsonProperty(PropertyName = "rotation_rules")]
        public string RotationRules { get; set; }

        [JsonProperty(PropertyName = "rotation_jingles")]
        public string RotationJingles { get; set; }

        [JsonConverter(typeof(OptionalObjectConverter<Group>))]
        public Group GroupInfo { get; set; }

        [JsonConverter(typeof(OptionalObjectConverter<Characteristic[]>))]
        public Characteristic[] DynamicCharacteristic { get; set; }

        [JsonConverter(typeof(OptionalObjectConverter<Subject[]>))]
        public Subject[] Subjects { get; set; }

        [JsonConverter(typeof(OptionalObjectConverter<Track>))]
        public Track OnAir { get; set; }
    }
}
