/*
 * Track data as the API nests it. Track bundles descriptive, short, statistics and poll sections,
 * and nested values down to cover, album, audio, video and styles are read through
 * OptionalObjectConverter. TrackInfo keeps its scalars as strings, while TrackShortInfo and
 * TrackStatInfo use int for ids, durations and counters, so those keys must hold values Json.NET
 * can read as integers. Track comes back from GetTrack and sits in Channel.OnAir, and
 * TrackShortInfo also appears in Broadcast.Short.
 */
using VeldaVik.Common.Api.Utils;
using Newtonsoft.Json;

namespace VeldaVik.Common.Api.Models
{
    public class Track
    {
        [JsonConverter(typeof (OptionalObjectConverter<TrackInfo>))]
        public TrackInfo About { get; set; }

        [JsonConverter(typeof(OptionalObjectConverter<TrackShortInfo>))]
        public TrackShortInfo Short { get; set; }

        [JsonConverter(typeof(OptionalObjectConverter<TrackStatInfo>))]
        public TrackStatInfo Stat { get; set; }

        [JsonConverter(typeof(OptionalObjectConverter<TrackPollInfo>))]
        public TrackPollInfo Poll { get; set; }
    }

    public class TrackInfo
    {
        public string Uid { get; set; }

        [JsonProperty(PropertyName = "uid_executor")]
        public string UidExecutor { get; set; }

        [JsonProperty(PropertyName = "uid_album")]
        public string UidAlbum { get; set; }
        public string Title { get; set; }

        [JsonProperty(PropertyName = "text_song_translate")]
        public string TextSongTranslate { get; set; }

        [JsonProperty(PropertyName = "text_song")]
        public string TextSong { get; set; }
        public string Numtrack { get; set; }
        public string Duration { get; set; }

        [JsonProperty(PropertyName = "duration_sec")]
        public string DurationSec { get; set; }
        public string TypeTrackUid { get; set; }
        public string Moder { get; set; }

        [JsonProperty(PropertyName = "title_executor")]
        public string TitleExecutor { get; set; }

        [JsonProperty(PropertyName = "pseudonym_title")]
        public string PseudonymTitle { get; set; }

        [JsonProperty(PropertyName = "executor_moder")]
        public string ExecutorModer { get; set; }
        public string Isgroup { get; set; }
        public string Personuid { get; set; }
        /// <summary>
        /// Typed as object, so whatever JSON arrives is kept, with JSON objects becoming JObject;
        /// TrackShortInfo reads the same containExecutors key as a typed Executor[] instead.
        /// </summary>
        public object ContainExecutors { get; set; }

        [JsonProperty(PropertyName = "iTunes")]
        [JsonConverter(typeof (OptionalObjectConverter<ItunesObject>))]
        public ItunesObject Itunes { get; set; }

        [JsonConverter(typeof (OptionalObjectConverter<Cover>))]
        public Cover Cover { get; set; }

        [JsonConverter(typeof (OptionalObjectConverter<Audio[]>))]
        public Audio[] Audio { get; set; }

        [JsonConverter(typeof (OptionalObjectConverter<string>))]
        public string IsNewTrack { get; set; }

        [JsonConverter(typeof (OptionalObjectConverter<Video>))]
        public Video Video { get; set; }

        [JsonConverter(typeof (OptionalObjectConverter<string>))]
        public string IsNewVideo { get; set; }

        [JsonConverter(typeof (OptionalObjectConverter<MusicStyle[]>))]
        public MusicStyle[] Style { get; set; }
        /// <summary>
        /// No converter is attached, so each element is whatever Json.NET builds for an object
        /// target from that JSON item.
        /// </summary>
        public object[] Persons { get; set; }
    }

    public class TrackShortInfo
    {
        public string Title { get; set; }
        public string TitleTrack { get; set; }
        public string TitleExecutor { get; set; }
        /// <summary>
        /// UidTrack and MdbTrackModer are ints while MdbUidTrack and MdbUidExecutor stay strings,
        /// so comparing the two id styles needs a conversion first.
        /// </summary>
        public int UidTrack { get; set; }
        public string MdbUidTrack { get; set; }
        public string MdbUidExecutor { get; set; }
        public int MdbTrackModer { get; set; }

        [JsonConverter(typeof (OptionalObjectConverter<Executor[]>))]
        [JsonProperty(PropertyName = "containExecutors")]
        public Executor[] Executors { get; set; }

        [JsonConverter(typeof (OptionalObjectConverter<Cover>))]
        public Cover Cover { get; set; }

        [JsonConverter(typeof (OptionalObjectConverter<Album>))]
        public Album Album { get; set; }

        [JsonProperty(PropertyName = "iTunes")]
        [JsonConverter(typeof (OptionalObjectConverter<ItunesObject>))]
        public ItunesObject Itunes { get; set; }
        public string Sample { get; set; }
        /// <summary>
        /// Duration is an int here, whereas TrackInfo keeps Duration and DurationSec as strings.
        /// </summary>
        public int Duration { get; set; }
        public string StatusReady { get; set; }
        public string Module { get; set; }
    }

    public class Video
    {
        [JsonConverter(typeof (OptionalObjectConverter<YouTubeObject[]>))]
        public YouTubeObject[] Youtube { get; set; }
        /// <summary>
        /// Clip is a bool, so its key must hold a JSON boolean or a value Json.NET can convert to
        /// one.
        /// </summary>
        public bool Clip { get; set; }
    }

    public class TrackStatInfo
    {
        /// <summary>
        /// Every counter and time here is an int; the class fixes no unit or epoch for them.
        /// </summary>
        public int StartSong { get; set; }
        public int FinishSong { get; set; }
        public int LastTime { get; set; }
        public int ServerTime { get; set; }
        public int ListenAuthUsers { get; set; }
        public int ListenNoAuthUsers { get; set; }
        public int ListenAllUsers { get; set; }
    }

    public class TrackPollInfo
    {
        /// <summary>
        /// Poll scores and percentages stay strings, so arithmetic on them needs parsing first.
        /// </summary>
        public string UidPoll { get; set; }
        public string UidTrack { get; set; }
        public string BalSummaObject { get; set; }
        public string BalSummaPoll { get; set; }
        public string BalPercent { get; set; }
        public string BalPercentRound { get; set; }
        public string BalRoundThousand { get; set; }
    }
}
