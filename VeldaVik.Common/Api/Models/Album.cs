/*
 * Album record read from JSON, where every plain field is a string, including the track count and
 * release date. Cover and Styles go through OptionalObjectConverter. Json.NET matches names
 * without regard to case, so TitleEXecutor binds a key such as titleExecutor.
 */
using Newtonsoft.Json;
using VeldaVik.Common.Api.Utils;

namespace VeldaVik.Common.Api.Models
{
    public class Album
    {
        public string Uid { get; set; }
        public string Title { get; set; }
        public string CountTracks { get; set; }
        public string ReleaseDate { get; set; }
        public string OtherData { get; set; }
        public string AlbumTypeId { get; set; }
        public string AlbumTypeTitle { get; set; }
        public string UidExecutor { get; set; }
        public string TitleEXecutor { get; set; }
        public string Sym { get; set; }
        [JsonConverter(typeof(OptionalObjectConverter<Cover>))]
        public Cover Cover { get; set; }
        public string ReleaseDateString { get; set; }
        [JsonConverter(typeof(OptionalObjectConverter<MusicStyle[]>))]
        public MusicStyle[] Styles { get; set; }
    }
}
