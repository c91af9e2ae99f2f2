/*
 * Performer entry, read from containExecutors into TrackShortInfo.Executors, with only string
 * fields.
 */
namespace VeldaVik.Common.Api.Models
{
    public class Executor
    {
        public string Id { get; set; }
        public string MdbUidExecutor { get; set; }
        public string TitleExecutor { get; set; }
        public string TypeTitle { get; set; }
    }
}
