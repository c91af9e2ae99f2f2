/*
 * Audio file entry of a track, the element type of TrackInfo.Audio, where every field is a string
 * bound by name without regard to case.
 */
namespace VeldaVik.Common.Api.Models
{
    public class Audio
    {
        public string Uid { get; set; }
        public string Trackuid { get; set; }
        public string Typedata { get; set; }
        public string Filename { get; set; }
        public string FullSampleTrack { get; set; }
        public string Sample { get; set; }
        public string Time { get; set; }
        public string UidTrack { get; set; }
    }
}
