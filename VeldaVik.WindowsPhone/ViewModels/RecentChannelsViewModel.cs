/*
 * Keeps a bindable list of recent channels in step with three services: RecentService for the
 * order, FavoritesService for favorite flags and BroadcastService for playing state. LoadData
 * builds the list once, wrapping each service channel through Fabric. After that, the event
 * handlers edit the list in place, so bindings see single inserts and removes. Every handler does
 * nothing while the list is still null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;
using CommonServiceLocator;

namespace VeldaVik.ViewModels
{
    public class RecentChannelsViewModel : SectionViewModel
    {
        public RecentChannelsViewModel(string title, IServiceLocator locator)
            : base(title, locator)
        {
            // Handlers are attached before LoadData runs, so events that arrive earlier fall
            // through the null checks in each handler.
            RecentService.RecentListChanged += RecentServiceOnRecentListChanged;
            FavoritesService.FavoriteStateChanged += FavoritesServiceOnFavoriteStateChanged;
            BroadcastService.ChannelStateChanged += BroadcastServiceOnChannelStateChanged;
        }

        public override async Task LoadData()
        {
            await base.LoadData();
            UpdateRecentChannels();
        }

        private ObservableCollection<IChannel> _recentChannels;

        public ObservableCollection<IChannel> RecentChannels
        {
            get { return _recentChannels; }
            set
            {
                _recentChannels = value;
                RaisePropertyChanged(nameof(RecentChannels));
            }
        }

        private void FavoritesServiceOnFavoriteStateChanged(IChannel channel)
        {
            // The list holds wrappers made by Fabric, so the match uses Equals and only the
            // IsFavorite flag is copied across.
            var ch = RecentChannels?.FirstOrDefault(q => q.Equals(channel));
            if (ch != null)
                ch.IsFavorite = channel.IsFavorite;
        }

        private void RecentServiceOnRecentListChanged(RecentChangedEventArgs args)
        {
            // Changes made before the list exists are dropped here, and the next
            // UpdateRecentChannels snapshot reflects them.
            if (RecentChannels == null) return;
            //существующий канал
            if (args.MovedChannel != null)
            {
                // For example, a channel at index 3 is removed and reinserted at 0, which shifts
                // the items at indexes 0 to 2 down by one.
                if (RecentChannels.IndexOf(args.MovedChannel) == 0) return; // если он уже первый - ничего делать не надо

                args.MovedChannel.IsPlaying = true;
                RecentChannels.Remove(args.MovedChannel);
                RecentChannels.Insert(0, args.MovedChannel);
                return;
            }
            // новый канал
            args.AddedChannel.IsPlaying = true;
            RecentChannels.Insert(0, args.AddedChannel);
            // перезапись канала после последнего
            var channelToRemove = RecentChannels.LastOrDefault(q => q.Equals(args.RemovedChannel));
            if (channelToRemove != null) RecentChannels.Remove(channelToRemove);
        }

        private void BroadcastServiceOnChannelStateChanged(object sender, ChannelPlayStateChangedArgs args)
        {
            if (args.Channel == null) return;
            var channel = RecentChannels?.FirstOrDefault(q => q.Equals(args.Channel));
            if (channel == null) return;
            // Any other state leaves IsPlaying unchanged.
            switch (args.State)
            {
                    case ChannelPlayState.Pause:
                    case ChannelPlayState.Stop:
                        channel.IsPlaying = false;
                    break;
                    case ChannelPlayState.Start:
                    case ChannelPlayState.Continue:
                        channel.IsPlaying = true;
                        break;
            }
        }

        private void UpdateRecentChannels()
        {
            // If the service has no list yet, the current collection, possibly null, is kept.
            if (RecentService.RecentChannels == null) return;
            // Replacing the whole collection makes bindings reload it rather than receive
            // individual change events.
            RecentChannels = new ObservableCollection<IChannel>(RecentService.RecentChannels.Select(q => Fabric.CreateChannelViewModel(q)));
        }
    }
}
