/*
 * Music style tag used by Album.Styles and TrackInfo.Style.
 */
namespace VeldaVik.Common.Api.Models
{
    public class MusicStyle
    {
        public string Uid { get; set; }
        public string Title { get; set; }
        public string Id { get; set; }
    }
}
