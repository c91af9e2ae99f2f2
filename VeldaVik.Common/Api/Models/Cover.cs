/*
 * Cover image links read from JSON: sixteen fields suffixed 50 through 800 in steps of 50, plus
 * CoverOriginal, MainPhoto, Uid and CoverHttp, which is mapped from the key coverHTTP. Every value
 * is a string, and a field the response leaves out stays null.
 */
using Newtonsoft.Json;

namespace VeldaVik.Common.Api.Models
{
    public class Cover
    {
        [JsonProperty(PropertyName = "coverHTTP")]
        public string CoverHttp { get; set; }
        public string CoverOriginal { get; set; }
        public string Cover50 { get; set; }
        public string Cover100 { get; set; }
        public string Cover150 { get; set; }
        public string Cover200 { get; set; }
        public string Cover250 { get; set; }
        public string Cover300 { get; set; }
        public string Cover350 { get; set; }
        public string Cover400 { get; set; }
        public string Cover450 { get; set; }
        public string Cover500 { get; set; }
        public string Cover550 { get; set; }
        public string Cover600 { get; set; }
        public string Cover650 { get; set; }
        public string Cover700 { get; set; }
        public string Cover750 { get; set; }
        public string Cover800 { get; set; }
        public string MainPhoto { get; set; }
        public string Uid { get; set; }
    }
}
