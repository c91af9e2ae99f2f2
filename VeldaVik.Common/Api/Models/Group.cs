/*
 * Channel group for GetGroups and Channel.GroupInfo; group_id, name_eng and npp are mapped
 * explicitly, and Count and SortPosition stay strings.
 */
using Newtonsoft.Json;

namespace VeldaVik.Common.Api.Models
{
    public class Group
    {
        [JsonProperty(PropertyName = "group_id")]
        public string GroupId { get; set; }
        public string Name { get; set; }

        [JsonProperty(PropertyName = "name_eng")]
        public string EnglishName { get; set; }

        [JsonProperty(PropertyName = "npp")]
        public string SortPosition { get; set; }
        public string Count { get; set; }
        public string PicUrl { get; set; }
        public string PicUrlSquare { get; set; }
    }
}
