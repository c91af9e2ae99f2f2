/*
 * Navigation payload carrying a group list and the group to select first.
 */
using VeldaVik.Common.Utils;
using System.Collections.ObjectModel;

namespace VeldaVik.ViewModels
{
    public class GroupPageParams
    {
        public ObservableCollection<IChannelGroup> Groups { get; set; }
        public IChannelGroup SelectedGroup { get; set; }
    }
}
