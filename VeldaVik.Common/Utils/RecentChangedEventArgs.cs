/*
 * Carries the channels for one change notification: one removed, one added and one moved. The
 * constructor stores them unchecked, so any may be null.
 */
namespace VeldaVik.Common.Utils
{
    public class RecentChangedEventArgs
    {
        public IChannel RemovedChannel { get; }
        public IChannel AddedChannel { get; }
        public IChannel MovedChannel { get; }

        public RecentChangedEventArgs(IChannel removedChannel, IChannel addedChannel, IChannel movedChannel)
        {
            RemovedChannel = removedChannel;
            AddedChannel = addedChannel;
            MovedChannel = movedChannel;
        }
    }
}
