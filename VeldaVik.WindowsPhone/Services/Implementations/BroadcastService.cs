/*
 * Coordinates radio playback between the app and a background audio service: it holds the active
 * channel and its on-air track, saves the active channel to storage, and raises channel and track
 * events for listeners. Starting a channel asks the API service for a stream server, hands the
 * stream to background audio, then UpdateChannel assigns ActiveChannel, whose setter clears the
 * track and starts a TrackTimer that polls GetTrackOnAir. Favorite and recent lists are copied
 * into the background service whenever they change, and the background side can report its active
 * stream or ask for the next or previous channel. A second timer can follow a non-active channel
 * and only forwards its track events. Init restores the saved channel and resumes playback when
 * the saved setting says audio was active.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.Resources;
using VeldaVik.Common.Api;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Services.Interfaces;
using VeldaVik.Common.Utils;
using VeldaVik.Services.Interfaces;
using CommonServiceLocator;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using VeldaVik.Common;

namespace VeldaVik.Services.Implementations
{
    public class BroadcastService : IBroadcastService, IAsyncInitable
    {
        /// <summary>
        /// True when either the background service reports playback or the persisted flag is set,
        /// so clearing the flag in Pause alone does not make this false while background audio
        /// still reports playing.
        /// </summary>
        public bool IsPlaying => _backgroundAudioService.IsPlaying || _settingsService.IsBackgroundAudioActive;

        public IChannel ActiveChannel
        {
            get { return _activeChannel; }
            // Any assignment, even of the same channel, resets the track to null (showing the
            // placeholder name) and starts a fresh track lookup; CreateActiveChannelTimer is async
            // void, so the setter returns before the track arrives.
            private set
            {
                _activeChannel = value;
                ActiveTrack = null;

                CreateActiveChannelTimer();
            }
        }

        public ITrack ActiveTrack
        {
            get { return _activeTrack; }
            // The background stream name changes only for a non-null track that is not Equals to
            // the previous one, or for null, which shows the localized placeholder; assigning an
            // equal track again sends nothing.
            private set
            {
                var lastTrack = _activeTrack;

                _activeTrack = value;

                if (_activeTrack != null && !_activeTrack.Equals(lastTrack))
                {
                    _backgroundAudioService.SetStreamName(_activeTrack.Title);
                }
                else
                {
                    if (_activeTrack == null)
                    {
                        _backgroundAudioService.SetStreamName(_resourceLoader.GetString("BroadcastTrackPlaceholder/Text"));
                    }
                }
            }
        }

        /// <summary>
        /// Storage key under which UpdateChannel writes the active ChannelState and Init reads it
        /// back.
        /// </summary>
        private const string BroadcastChannelKey = "broadcastChannel";
        private readonly IApiService _apiService;
        private readonly IBackgroundAudioService _backgroundAudioService;
        private readonly IStorageService _storageService;
        private readonly IFavoritesService _favoritesService;
        private readonly IRecentService _recentService;
        private readonly IFabric _fabric;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Follows ActiveChannel and also drives ActiveTrack through
        /// ActiveTimerOnTrackStateChanged.
        /// </summary>
        private TrackTimer _activeTimer;
        /// <summary>
        /// Follows the channel given to SubscribeToChannelUpdates and only forwards its events.
        /// </summary>
        private TrackTimer _subscribedTimer;

        private IChannel _activeChannel;
        private ITrack _activeTrack;

        private readonly ResourceLoader _resourceLoader = new ResourceLoader();


        /// <summary>
        /// Empty default handlers let the events be raised without a null check.
        /// </summary>
        public event EventHandler<ChannelPlayStateChangedArgs> ChannelStateChanged = (e, p) => { };

        public event EventHandler<TrackPlayStateChangedArgs> TrackStateChanged = (e, p) => { };

        public BroadcastService(IServiceLocator locator)
        {
            _apiService = locator.GetInstance<IApiService>();
            _backgroundAudioService = locator.GetInstance<IBackgroundAudioService>();
            _fabric = locator.GetInstance<IFabric>();
            _storageService = locator.GetInstance<IStorageService>();
            _favoritesService = locator.GetInstance<IFavoritesService>();
            _recentService = locator.GetInstance<IRecentService>();
            _settingsService = locator.GetInstance<ISettingsService>();

            // These handlers are attached for the lifetime of the service and never detached.
            _backgroundAudioService.MessageReceived += BackgroundAudioServiceOnMessageReceived;
            _favoritesService.FavoriteStateChanged += FavoritesServiceOnFavoriteStateChanged;
            _recentService.RecentListChanged += RecentServiceOnRecentListChanged;
        }

        private void RecentServiceOnRecentListChanged(RecentChangedEventArgs recentChangedEventArgs)
        {
            UpdateBackgroundRecent();
        }

        private void FavoritesServiceOnFavoriteStateChanged(IChannel channel)
        {
            UpdateBackgroundFavorites();
        }

        /// <summary>
        /// Rebuilds the whole media-stream list on each change rather than applying the single
        /// changed channel.
        /// </summary>
        private void UpdateBackgroundFavorites()
        {
            _backgroundAudioService.SetFavorites(_favoritesService.FavoriteChannels.Select(q => _fabric.CreateMediaStream(q)).ToList());
        }

        private void UpdateBackgroundRecent()
        {
            _backgroundAudioService.SetRecent(_recentService.RecentChannels.Select(q => _fabric.CreateMediaStream(q)).ToList());
        }

        /// <summary>
        /// Work that reads or changes channel state is marshalled to the main thread before it
        /// runs.
        /// </summary>
        private async void BackgroundAudioServiceOnMessageReceived(BackgroundMessageType backgroundMessageType, string data)
        {
            switch (backgroundMessageType)
            {
                // An ActiveStream message carries a JSON MediaStream; its channel is adopted only
                // when a channel is already active and differs, so with no active channel the
                // message is ignored.
                case BackgroundMessageType.ActiveStream:
                    if (string.IsNullOrEmpty(data))
                    {
                        return;
                    }

                    await MainThreadInvoker.InvokeOnMainThread(() =>
                    {
                        var mediaStream = JsonConvert.DeserializeObject<MediaStream>(data);

                        var channel = _fabric.CreateChannelViewModel(mediaStream.Channel);

                        if (ActiveChannel != null && !ActiveChannel.Equals(channel))
                        {
                            UpdateChannel(channel);
                        }
                    });

                    break;
                case BackgroundMessageType.RequestNext:
                    await MainThreadInvoker.InvokeOnMainThread(PlayNext);
                    break;
                case BackgroundMessageType.RequestPrevious:
                    await MainThreadInvoker.InvokeOnMainThread(PlayPrevious);
                    break;
            }
        }

        /// <summary>
        /// Toggle behaviour: the active channel pauses or resumes, while any other channel needs a
        /// server from the API; when none is returned nothing changes.
        /// </summary>
        public async Task PlayPauseChannel(IChannel channel)
        {
            if (channel == null)
            {
                return;
            }

            if (channel.Equals(ActiveChannel))
            {
                if (IsPlaying)
                {
                    Pause();
                }
                else
                {
                    Play();
                }
            }
            else
            {
                var server = await _apiService.GetServer(channel);
                if (server != null)
                {
                    _backgroundAudioService.Play(channel, server.UrlStream);
                    UpdateChannel(channel);
                }
            }
        }

        /// <summary>
        /// Unlike PlayPauseChannel this never pauses: a paused active channel resumes, and an
        /// active channel that is already playing falls through and is started again from a newly
        /// fetched server.
        /// </summary>
        public async Task PlayChannel(IChannel channel)
        {
            if (channel == null)
            {
                return;
            }

            if (channel.Equals(ActiveChannel) && !IsPlaying)
            {
                Play();
                return;
            }

            var server = await _apiService.GetServer(channel);
            if (server != null)
            {
                _backgroundAudioService.Play(channel, server.UrlStream);
                UpdateChannel(channel);
            }
        }

        /// <summary>
        /// Steps forward through favorites with wrap-around, e.g. favorites A, B, C with C active
        /// gives index 2 == Count - 1, so A plays; an active channel not in favorites also yields
        /// A. Lookup depends on ChannelState equality, and fewer than two favorites does nothing.
        /// </summary>
        public async void PlayNext()
        {
            var favorites = _favoritesService.FavoriteChannels;

            if (favorites.Count < 2)
            {
                return;
            }

            ChannelState next;

            if (ActiveChannel == null)
            {
                next = favorites.FirstOrDefault();
            }
            else
            {
                var index = favorites.IndexOf(ActiveChannel.GetState());
                if (index < 0 || index == favorites.Count - 1)
                {
                    next = favorites.FirstOrDefault();
                }
                else
                {
                    next = favorites.ElementAt(index + 1);
                }
            }

            await PlayPauseChannel(_fabric.CreateChannelViewModel(next));
        }

        /// <summary>
        /// Takes the second entry of the recent list, e.g. recent A, B, C plays B; one or zero
        /// entries does nothing.
        /// </summary>
        public async void PlayPrevious()
        {
            var channels = _recentService.RecentChannels;

            if (channels.Count <= 1)
            {
                return;
            }

            var channel = _fabric.CreateChannelViewModel(channels[1]);

            await PlayPauseChannel(channel);
        }

        /// <summary>
        /// Clearing the persisted flag means Init will not resume playback on the next start.
        /// </summary>
        public void Pause()
        {
            if (ActiveChannel == null)
            {
                return;
            }

            _backgroundAudioService.Pause();
            _settingsService.IsBackgroundAudioActive = false;

            ChannelStateChanged(this, new ChannelPlayStateChangedArgs(ActiveChannel, ChannelPlayState.Pause));
        }

        /// <summary>
        /// Raises Continue rather than Start, since the channel itself has not changed.
        /// </summary>
        public void Play()
        {
            if (ActiveChannel == null)
            {
                return;
            }

            _backgroundAudioService.Play();
            _settingsService.IsBackgroundAudioActive = true;
            ChannelStateChanged(this, new ChannelPlayStateChangedArgs(ActiveChannel, ChannelPlayState.Continue));
        }

        /// <summary>
        /// A null API result gives a null track; the channel title is passed into each track view
        /// model.
        /// </summary>
        public async Task<ITrack> GetTrackOnAir(IChannel channel)
        {
            var result = await _apiService.GetTrack(channel);
            return result.Result == null ? null : _fabric.CreateTrackViewModel(result.Result, channel.Title);
        }

        /// <summary>
        /// An API result without data yields an empty collection rather than null.
        /// </summary>
        public async Task<ObservableCollection<ITrack>> GetChannelHistory(IChannel channel)
        {
            var histories = await _apiService.GetBroadcastHistory(channel, "20");

            return histories.Result == null
                ? new ObservableCollection<ITrack>()
                : new ObservableCollection<ITrack>(histories.Result.Select(q => _fabric.CreateTrackViewModel(q, channel.Title)));
        }

        /// <summary>
        /// The active channel is skipped because the active timer already raises its track events;
        /// any earlier subscription timer is reset before being replaced.
        /// </summary>
        public async void SubscribeToChannelUpdates(IChannel channel)
        {
            if (Equals(ActiveChannel, channel))
            {
                return;
            }

            var track = await GetTrackOnAir(channel);

            _subscribedTimer?.Reset();

            _subscribedTimer = new TrackTimer(channel, track, GetTrackOnAir);

            _subscribedTimer.TrackStateChanged += TrackTimerOnTrackStateChanged;
            _subscribedTimer.TrackProgressChanged += TrackTimerOnTrackStateChanged;

            _subscribedTimer.Start();
        }

        /// <summary>
        /// Detaches the handlers before resetting, and does nothing when no subscription exists.
        /// </summary>
        public void UnsubscribeFromChannelUpdates()
        {
            if (_subscribedTimer != null)
            {
                _subscribedTimer.TrackStateChanged -= TrackTimerOnTrackStateChanged;
                _subscribedTimer.TrackProgressChanged -= TrackTimerOnTrackStateChanged;
            }

            _subscribedTimer?.Reset();
            _subscribedTimer = null;
        }

        /// <summary>
        /// The channel is assigned first so its timer starts, then saved; Start is raised for the
        /// new channel and Stop for the previous one only when it differs. Being async void,
        /// callers do not wait for the save.
        /// </summary>
        private async void UpdateChannel(IChannel channel)
        {
            var last = ActiveChannel;
            ActiveChannel = channel;
            await _storageService.SaveObject(BroadcastChannelKey, ActiveChannel.GetState());

            ChannelStateChanged(this, new ChannelPlayStateChangedArgs(ActiveChannel, ChannelPlayState.Start));

            if (last != null && !last.Equals(ActiveChannel))
            {
                ChannelStateChanged(this, new ChannelPlayStateChangedArgs(last, ChannelPlayState.Stop));
            }
        }

        /// <summary>
        /// Captures the channel before awaiting the track so a result for a channel that was
        /// replaced during the await is dropped instead of overwriting the newer state.
        /// </summary>
        private async void CreateActiveChannelTimer()
        {
            if (ActiveChannel == null)
            {
                return;
            }

            var channel = ActiveChannel;
            var track = await GetTrackOnAir(channel);
            if (channel != ActiveChannel)
            {
                return;
            }

            ActiveTrack = track;

            // Reports the fetched track as playing with its remaining duration, or 0 when no track
            // was found.
            TrackStateChanged(this, new TrackPlayStateChangedArgs(ActiveTrack, TrackPlayState.Play, ActiveChannel, ActiveTrack?.LeftDuration ?? 0));

            // When the subscription timer follows the same channel its handlers are detached so
            // listeners do not receive every update twice.
            if (_subscribedTimer != null && ActiveChannel.Equals(_subscribedTimer.Channel))
            {
                _subscribedTimer.TrackStateChanged -= TrackTimerOnTrackStateChanged;
                _subscribedTimer.TrackProgressChanged -= TrackTimerOnTrackStateChanged;
            }

            // The old active timer is detached and reset before the new one starts, so only one
            // timer drives ActiveTrack.
            if (_activeTimer != null)
            {
                _activeTimer.TrackStateChanged -= ActiveTimerOnTrackStateChanged;
                _activeTimer.TrackProgressChanged -= ActiveTimerOnTrackStateChanged;
            }

            _activeTimer?.Reset();

            _activeTimer = new TrackTimer(ActiveChannel, ActiveTrack, GetTrackOnAir);

            _activeTimer.TrackStateChanged += ActiveTimerOnTrackStateChanged;
            _activeTimer.TrackProgressChanged += ActiveTimerOnTrackStateChanged;

            _activeTimer.Start();
        }

        /// <summary>
        /// Storing the timer's track keeps the background stream name in step before listeners are
        /// notified.
        /// </summary>
        private void ActiveTimerOnTrackStateChanged(object sender, TrackPlayStateChangedArgs args)
        {
            ActiveTrack = args.Track;

            TrackStateChanged(this, args);
        }

        private void TrackTimerOnTrackStateChanged(object sender, TrackPlayStateChangedArgs args)
        {
            TrackStateChanged(this, args);
        }

        /// <summary>
        /// Lists are pushed to background first so they exist even when no channel is restored.
        /// </summary>
        public async Task Init()
        {
            UpdateBackgroundFavorites();
            UpdateBackgroundRecent();

            if (ActiveChannel == null)
            {
                // Without saved state or a server, Init returns early and never resumes playback.
                var channelState = await _storageService.GetObject<ChannelState>(BroadcastChannelKey);
                if (channelState != null)
                {
                    var channel = _fabric.CreateChannelViewModel(channelState);

                    var server = await _apiService.GetServer(channel);
                    if (server != null)
                    {
                        // SetStream prepares the stream without starting it; playback starts below
                        // only if the persisted flag is set, and RequestActiveStream lets the
                        // background side correct the restored channel.
                        _backgroundAudioService.SetStream(channel, server.UrlStream);
                        ActiveChannel = channel;
                        _backgroundAudioService.RequestActiveStream();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                _backgroundAudioService.RequestActiveStream();
            }

            if (_settingsService.IsBackgroundAudioActive)
            {
                Play();
            }
        }
    }
}
