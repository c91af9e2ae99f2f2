/*
 * Keeps a bindable list of the air group's channels and mirrors favorite and playback changes onto
 * its items. LoadData fills the list from the radio service after the base load. Two handlers are
 * attached in the constructor; each finds the changed channel in the list by Equals and copies its
 * new state onto that item.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using VeldaVik.Common.Utils;
using CommonServiceLocator;

namespace VeldaVik.ViewModels
{
    public class AirViewModel : SectionViewModel
    {
        private ObservableCollection<IChannel> _airChannels;

        public ObservableCollection<IChannel> AirChannels
        {
            get { return _airChannels; }
            // Replacing the whole collection raises the change for this property name, so bindings
            // pick up the new list.
            set
            {
                _airChannels = value;
                RaisePropertyChanged("AirChannels");
            }
        }

        /// <summary>
        /// Each read builds a new Lazy, so every access to Value calls Fabric.CreateAirGroup again.
        /// </summary>
        private Lazy<IChannelGroup> _airGroup
        {
            get
            {
                return new Lazy<IChannelGroup>(() => Fabric.CreateAirGroup());
            }
        }

        public AirViewModel(string title, IServiceLocator locator) : base(title, locator)
        {
            FavoritesService.FavoriteStateChanged += FavoritesServiceOnFavoriteStateChanged;
            BroadcastService.ChannelStateChanged += BroadcastServiceOnChannelStateChanged;
        }
        
        public override async Task LoadData()
        {
            await base.LoadData();
            AirChannels = await RadioService.GetGroupChannels(_airGroup.Value);
        }

        private void FavoritesServiceOnFavoriteStateChanged(IChannel channel)
        {
            // AirChannels is null until LoadData assigns it; the null-conditional then yields null
            // and the event is ignored.
            var airChannel = AirChannels?.FirstOrDefault(q => q.Equals(channel));
            if (airChannel == null) return;
            airChannel.IsFavorite = channel.IsFavorite;
        }

        private void BroadcastServiceOnChannelStateChanged(object sender, ChannelPlayStateChangedArgs args)
        {
            if (args.Channel == null)
            {
                return;
            }

            var channel = AirChannels?.FirstOrDefault(q => q.Equals(args.Channel));
            if (channel == null)
            {
                return;
            }

            // Start and Continue set IsPlaying, Pause and Stop clear it, and any other state
            // leaves IsPlaying as it was.
            switch (args.State)
            {
                case Common.Enums.ChannelPlayState.Start:
                case Common.Enums.ChannelPlayState.Continue:
                    channel.IsPlaying = true;
                    break;
                case Common.Enums.ChannelPlayState.Pause:
                case Common.Enums.ChannelPlayState.Stop:
                    channel.IsPlaying = false;
                    break;
            }
        }

    }
}
