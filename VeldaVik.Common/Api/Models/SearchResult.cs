/*
 * Search output for SearchChannels: the list key fills ResultList through OptionalArrayConverter,
 * so a non-array value yields null instead of an error, and AllCount stays a string.
 */
using Newtonsoft.Json;
using VeldaVik.Common.Api.Utils;

namespace VeldaVik.Common.Api.Models
{
    public class SearchResults
    {
        [JsonConverter(typeof (OptionalArrayConverter<SearchResult>))]
        [JsonProperty(PropertyName = "list")]
        public SearchResult[] ResultList { get; set; }

        public string AllCount { get; set; }
    }

    public class SearchResult
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string TypeChannel { get; set; }
        public string PicUrl { get; set; }
    }
}
