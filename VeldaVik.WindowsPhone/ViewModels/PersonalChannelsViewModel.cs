/*
 * Drives a screen that lists the personal channel groups and shows the channels of the selected
 * group, grouped for display. On the first activation it loads the personal groups and selects the
 * first one. Each change of selection fetches that group's grouped channels asynchronously and
 * drops any result that arrives after the selection has moved on. Favorite and playback events
 * from the services are copied onto the matching loaded channel objects.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;
using CommonServiceLocator;

namespace VeldaVik.ViewModels
{
    public class PersonalChannelsViewModel : SectionViewModel
    {
        private ObservableCollection<GroupedItem<IChannel>> _groupedChannels;
        private ICommand _groupSelectedCommand;
        private ObservableCollection<IChannelGroup> _personalGroups;
        private IChannelGroup _selectedGroup;

        public IChannelGroup SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                // Assigning the group that is already selected is ignored, so no extra fetch
                // starts.
                if (_selectedGroup == value) return;
                _selectedGroup = value;
                // UpdateChannels is async void, so the setter returns at its first await and does
                // not wait for the channels to arrive.
                UpdateChannels();
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<IChannelGroup> PersonalGroups
        {
            get { return _personalGroups; }
            set
            {
                _personalGroups = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<GroupedItem<IChannel>> GroupedChannels
        {
            get { return _groupedChannels; }
            set
            {
                _groupedChannels = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Created on first read and reused afterward.
        /// </summary>
        public ICommand GroupSelectedCommand => _groupSelectedCommand ??
                                                (_groupSelectedCommand = new RelayCommand<object>(GroupSelected));


        public PersonalChannelsViewModel(string title, IServiceLocator locator)
            : base(title, locator)
        {
            // Both handlers search whatever GroupedChannels holds when the event fires, so events
            // that arrive before the first load change nothing.
            FavoritesService.FavoriteStateChanged += FavoritesServiceOnFavoriteStateChanged;
            BroadcastService.ChannelStateChanged += BroadcastServiceOnChannelStateChanged;
        }

        public override async Task Activated()
        {
            await base.Activated();
            // Groups are loaded only while nothing is selected, so later activations keep the
            // current group and its channels. If no groups come back, FirstOrDefault gives null,
            // the setter sees null equal to null, and no fetch starts.
            if (SelectedGroup == null)
            {
                PersonalGroups = await RadioService.GetGroups(ChannelGroupType.Personal);
                SelectedGroup = PersonalGroups.FirstOrDefault();
            }
        }

        private async void UpdateChannels()
        {
            var group = SelectedGroup;
            var groupedChannels = await RadioService.GetGroupedChannels(group);
            // If the user picks group A and then group B, and A's fetch finishes after B is
            // selected, the check fails and A's channels are discarded.
            if (group != SelectedGroup) return;

            GroupedChannels = groupedChannels;
        }

        private void GroupSelected(object selectedObject)
        {
            var selectedGroup = selectedObject as IChannelGroup;
            // A null parameter or one that is not a group is ignored.
            if (selectedGroup == null) return;

            SelectedGroup = selectedGroup;
        }

        private void FavoritesServiceOnFavoriteStateChanged(IChannel channel)
        {
            // Matching uses Equals, so the channel from the event can be a different instance from
            // the one on screen. Only the first match is updated.
            var foundChannel =
                GroupedChannels?.SelectMany(q => q.Items).FirstOrDefault(q => q.Equals(channel));
            if (foundChannel == null) return;

            foundChannel.IsFavorite = channel.IsFavorite;
        }

        private void BroadcastServiceOnChannelStateChanged(object sender, ChannelPlayStateChangedArgs args)
        {
            if (args.Channel == null)
                return;

            var foundChannel =
                GroupedChannels?.SelectMany(q => q.Items).FirstOrDefault(q => q.Equals(args.Channel));
            if (foundChannel == null) return;

            // Any other state leaves IsPlaying unchanged.
            switch (args.State)
            {
                case Common.Enums.ChannelPlayState.Start:
                case Common.Enums.ChannelPlayState.Continue:
                    foundChannel.IsPlaying = true;
                    break;
                case Common.Enums.ChannelPlayState.Pause:
                case Common.Enums.ChannelPlayState.Stop:
                    foundChannel.IsPlaying = false;
                    break;
            }
        }
    }
}
