/*
 * Shows the track currently on air for one channel and that channel's play history. Activation
 * loads the on-air track if none is known yet, then subscribes to the broadcast service's track
 * events and channel updates; deactivation undoes both. Each accepted change of TrackOnAir starts
 * a reload of the history, so the history follows the on-air track. Track events for other
 * channels are ignored.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;
using Windows.ApplicationModel.Resources;

namespace VeldaVik.ViewModels
{
    public class ChannelStateViewModel : SectionViewModel
    {
        private readonly IChannel _channel;
        private ObservableCollection<ITrack> _channelHistory;
        private ITrack _trackOnAir;

        public ChannelStateViewModel(IChannel channel, IServiceLocator locator)
            : base(new ResourceLoader().GetString("ChannelStateSectionTitle"), locator)
        {
            _channel = channel;
        }

        public ITrack TrackOnAir
        {
            get { return _trackOnAir; }
            set
            {
                // Assigning an equal track does nothing, so neither the history reload nor the
                // notification runs. While the current track is null, any assignment, even null,
                // goes through and reloads the history.
                if (_trackOnAir != null && _trackOnAir.Equals(value)) return;
                _trackOnAir = value;
                UpdateHistory();
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<ITrack> ChannelHistory
        {
            get { return _channelHistory; }
            set
            {
                _channelHistory = value;
                RaisePropertyChanged();
            }
        }

        public override async Task Activated()
        {
            await base.Activated();
            await UpdateTrack();
            BroadcastService.TrackStateChanged += BroadcastServiceOnTrackStateChanged;
            BroadcastService.SubscribeToChannelUpdates(_channel);
        }

        public override async Task Deactivated()
        {
            await base.Deactivated();
            BroadcastService.TrackStateChanged -= BroadcastServiceOnTrackStateChanged;
            BroadcastService.UnsubscribeFromChannelUpdates();
        }

        private async Task UpdateTrack()
        {
            // A track that is already known is kept, so activating the section again does not
            // fetch it a second time.
            if (TrackOnAir == null)
                TrackOnAir = await BroadcastService.GetTrackOnAir(_channel);
        }

        /// <summary>
        /// The setter does not wait for this call. ChannelHistory is replaced only when the service
        /// answers, after TrackOnAir has already changed.
        /// </summary>
        private async void UpdateHistory()
        {
            ChannelHistory = await BroadcastService.GetChannelHistory(_channel);
        }

        private void BroadcastServiceOnTrackStateChanged(object sender, TrackPlayStateChangedArgs args)
        {
            if (!_channel.Equals(args.Channel))
                return;
            switch (args.State)
            {
                case TrackPlayState.Play:
                    TrackOnAir = args.Track;
                    break;
                case TrackPlayState.ProgressChanged:
                // Because the setter ignores an equal track, a progress event for the track
                // already on air keeps the existing object. Only LeftDuration is then updated on
                // it.
                case TrackPlayState.Finish:
                    TrackOnAir = args.Track;
                    TrackOnAir.LeftDuration = args.LeftProgress;
                    break;
            }
        }
    }
}
