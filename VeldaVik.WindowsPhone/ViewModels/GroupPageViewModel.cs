/*
 * Page view model that shows the channels of one selected channel group and lets the user switch
 * between groups. Activate takes a GroupPageParams payload; setting SelectedGroup updates the
 * title and starts an asynchronous channel load from RadioService. Once the load finishes, the
 * grouped channel items are kept in step with two service events: favorite changes and play-state
 * changes. Items in the loaded list are found by Equals against the channel in the event.
 */
using GalaSoft.MvvmLight.Command;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;
using CommonServiceLocator;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.UI.Xaml.Navigation;

namespace VeldaVik.ViewModels
{
    public class GroupPageViewModel : PageViewModel
    {
        private ObservableCollection<GroupedItem<IChannel>> _groupedChannels;
        private ObservableCollection<IChannelGroup> _groups;
        private ICommand _groupSelectedCommand;
        private IChannelGroup _selectedGroup;
        private string _title;

        public ObservableCollection<GroupedItem<IChannel>> GroupedChannels
        {
            get { return _groupedChannels; }
            private set
            {
                _groupedChannels = value;
                RaisePropertyChanged("GroupedChannels");
            }
        }

        public IChannelGroup SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                // Reassigning the same group returns early, so it neither reloads channels nor
                // raises a change notice.
                if (_selectedGroup == value) return;

                _selectedGroup = value;
                // With a null group the title becomes null.
                Title = _selectedGroup?.Type.GetLocalizedTitle();
                // UpdateChannels is async void, so this setter returns before the new channels
                // arrive.
                UpdateChannels();
                RaisePropertyChanged("SelectedGroup");
            }
        }

        public ObservableCollection<IChannelGroup> Groups
        {
            get { return _groups; }
            set
            {
                _groups = value;
                RaisePropertyChanged("Groups");
            }
        }

        public ICommand GroupSelectedCommand => _groupSelectedCommand ?? (_groupSelectedCommand = new RelayCommand<object>(GroupSelected));

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        public GroupPageViewModel(string pageId, IServiceLocator locator) : base(pageId, locator)
        {
            // These handlers edit items in whatever GroupedChannels holds when the event fires;
            // before the first load they find nothing.
            FavoritesService.FavoriteStateChanged += FavoritesServiceOnFavoriteStateChanged;
            BroadcastService.ChannelStateChanged += BroadcastServiceOnChannelStateChanged;
        }

        public async override Task Activate(NavigationEventArgs navigationArgs)
        {
            await base.Activate(navigationArgs);

            var param = GetParamOrDefault<GroupPageParams>(navigationArgs);

            // Without a payload the previous selection and group list are kept.
            if (param == null) return;
            // Assigning SelectedGroup here sets the title and starts the channel load; Groups is
            // assigned after that load has started.
            SelectedGroup = param.SelectedGroup;
            Groups = param.Groups;
        }

        private async void UpdateChannels()
        {
            // The group is captured before the await so the result can be checked against the
            // selection afterwards.
            var group = SelectedGroup;
            var groupedChannels = await RadioService.GetGroupedChannels(group);
            // Drops a stale result. If the user selects A and then B, and A's channels come back
            // after B was selected, A's list is discarded.
            if (group != SelectedGroup) return;

            GroupedChannels = groupedChannels;

            // The freshly loaded items carry no play state, so the channel that is broadcasting is
            // looked up across all groups.
            var activeChannel = GroupedChannels?.SelectMany(q => q.Items).FirstOrDefault(q => q.Equals(BroadcastService.ActiveChannel));
            // The item is marked as playing only when a channel is active, it is playing, and it
            // appears in this list.
            if (BroadcastService.ActiveChannel != null && BroadcastService.IsPlaying && activeChannel != null)
            {
                activeChannel.IsPlaying = true;
            }
        }

        private void GroupSelected(object selectedObject)
        {
            // A command parameter that is not an IChannelGroup is ignored.
            var group = selectedObject as IChannelGroup;
            if (group == null) return;
            SelectedGroup = group;
        }

        private void FavoritesServiceOnFavoriteStateChanged(IChannel channel)
        {
            var vm = GroupedChannels?.SelectMany(q => q.Items).FirstOrDefault(q => q.Equals(channel));
            // The item takes its favorite flag from the channel passed in the event.
            if (vm != null) vm.IsFavorite = channel.IsFavorite;
        }

        private void BroadcastServiceOnChannelStateChanged(object sender, ChannelPlayStateChangedArgs args)
        {
            if (args.Channel == null) return;

            var vm = GroupedChannels?.SelectMany(q => q.Items).FirstOrDefault(q => q.Equals(args.Channel));
            if (vm == null) return;

            // Start and Continue mark the item as playing, while Pause and Stop clear it. Any
            // other state leaves IsPlaying unchanged.
            switch (args.State)
            {
                case ChannelPlayState.Start:
                case ChannelPlayState.Continue:
                    vm.IsPlaying = true;
                    break;
                case ChannelPlayState.Pause:
                case ChannelPlayState.Stop:
                    vm.IsPlaying = false;
                    break;
            }
        }
    }
}
