/*
 * Shared enums for channel kinds, channel grouping, play states and background audio messages.
 * ChannelType.All is the default filter of SearchChannels, and ChannelGroupType adds Subject for
 * grouping by subject.
 */
namespace VeldaVik.Common.Enums
{
    public enum ChannelType
    {
        Professional,
        Personal,
        All
    }

    public enum ChannelGroupType
    {
        Professional,
        Personal,
        Subject
    }

    public enum ChannelPlayState
    {
        Start,
        Pause,
        Continue,
        Stop
    }

    public enum BackgroundMessageType
    {
        RequestNext,
        RequestPrevious,
        ActiveStream
    }

    public enum TrackPlayState
    {
        Play,
        Finish,
        ProgressChanged
    }
}
