/*
 * Channel subject for GetSubjects and Channel.Subjects; the picUrl key fills ImageUrl,
 * PicUrlSquare binds by its own name, and npp becomes SortPosition.
 */
using Newtonsoft.Json;

namespace VeldaVik.Common.Api.Models
{
    public class Subject
    {
        public string Uid { get; set; }

        [JsonProperty(PropertyName = "npp")]
        public string SortPosition { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        
        public string CountChannels { get; set; }

        [JsonProperty(PropertyName = "picUrl")]
        public string ImageUrl { get; set; }

        public string PicUrlSquare { get; set; }
    }
}
