/*
 * One entry of a channel's broadcast history, as returned in GetBroadcastHistory's array; WasTime
 * and WasDate come from the keys was_time and was_date, and Short is read through
 * OptionalObjectConverter.
 */
using VeldaVik.Common.Api.Utils;
using Newtonsoft.Json;

namespace VeldaVik.Common.Api.Models
{
    public class Broadcast
    {
        public string Id { get; set; }
        public string UidTrack { get; set; }
        public string Module { get; set; }
        public string Time { get; set; }
        public string TrackData { get; set; }

        [JsonConverter(typeof (OptionalObjectConverter<TrackShortInfo>))]
        public TrackShortInfo Short { get; set; }

        [JsonProperty(PropertyName = "was_time")]
        public string WasTime { get; set; }

        [JsonProperty(PropertyName = "was_date")]
        public string WasDate { get; set; }
    }
}
