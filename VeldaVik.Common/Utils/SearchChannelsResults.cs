/*
 * Holds the found channels and a found-count stored as text, which is set independently of
 * Channels.Count.
 */
using System.Collections.ObjectModel;

namespace VeldaVik.Common.Utils
{
    public class SearchChannelsResults
    {
        public ObservableCollection<IChannel> Channels { get; set; }
        public string FoundChannelsCount { get; set; }
    }
}
