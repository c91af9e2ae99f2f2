/*
 * Serves as the base for page view models: it mirrors shared playback state (the active channel,
 * the active track and whether audio is playing) into bindable properties, and it exposes commands
 * for playback, navigation, favorites and Start-screen tiles. Activate attaches handlers to the
 * recent, favorites, broadcast and background-audio events, then reads the current state from the
 * broadcast service. Deactivate detaches the same handlers, so each Activate must be paired with a
 * Deactivate. The handlers feed the properties, whose setters also raise notifications for
 * dependent read-only properties. Commands are built on first read and cached in their backing
 * fields.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Extensions;
using VeldaVik.Common.Utils;
using VeldaVik.Extensions;
using CommonServiceLocator;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Navigation;

namespace VeldaVik.ViewModels
{
    public abstract class PageViewModel : BaseViewModel, INavigatable
    {
        private bool _isNextEnabled;
        private bool _isPlayEnabled;
        private bool _isPreviousEnabled;

        private ICommand _nextCommand;

        private ICommand _openSearchCommand;

        private ICommand _playPauseCommand;

        private ICommand _previousCommand;
        private ITrack _activeTrack;

        protected PageViewModel(string pageId, IServiceLocator locator) : base(locator)
        {
            this.PageId = pageId;
        }

        /// <summary>
        /// Marshals onto the main thread because IsPlaying raises a change notification. Only
        /// ChannelPlayState.Start sets it to true; every other state sets it to false.
        /// </summary>
        private async void BackgroundAudioServiceOnStateChanged(ChannelPlayState channelPlayState)
        {
            await MainThreadInvoker.InvokeOnMainThread(() => { this.IsPlaying = channelPlayState == ChannelPlayState.Start; });
        }

        private void BroadcastServiceOnChannelStateChanged(object sender, ChannelPlayStateChangedArgs args)
        {
            // Only a Start event replaces ActiveChannel. Other states leave the last started
            // channel in place.
            if (args.State == ChannelPlayState.Start) this.ActiveChannel = args.Channel;
        }

        private void BroadcastServiceOnTrackStateChanged(object sender, TrackPlayStateChangedArgs args)
        {
            // Drops track events that carry no channel, and events for any channel other than the
            // one the broadcast service currently treats as active.
            if (args.Channel == null || !args.Channel.Equals(this.BroadcastService.ActiveChannel)) return;

            switch (args.State)
            {
                case TrackPlayState.Play:
                    this.ActiveTrack = args.Track;
                    break;

                // Progress and finish events only update the remaining time on the track already
                // held. If no track has been set yet, they are ignored.
                case TrackPlayState.ProgressChanged:
                case TrackPlayState.Finish:
                    if (this.ActiveTrack != null) this.ActiveTrack.LeftDuration = args.LeftProgress;

                    break;
            }
        }

        /// <summary>
        /// A favorites change can alter both the favorites count, which decides whether Next is
        /// enabled, and whether the active channel is a favorite.
        /// </summary>
        private void FavoritesServiceOnFavoriteStateChanged(IChannel channel)
        {
            this.UpdateNextState();

            RaisePropertyChanged(() => this.IsActiveChannelFavorite);
        }

        private void RecentServiceOnRecentListChanged(RecentChangedEventArgs recentChangedEventArgs)
        {
            this.UpdatePreviousPlayStates();
        }

        public string PageId { get; }

        private bool _isPlaying;

        public bool IsPlaying
        {
            get { return _isPlaying; }
            set
            {
                _isPlaying = value;
                RaisePropertyChanged(() => IsPlaying);
            }
        }

        public bool IsPreviousEnabled
        {
            get { return _isPreviousEnabled; }
            set
            {
                _isPreviousEnabled = value;
                RaisePropertyChanged(() => IsPreviousEnabled);
            }
        }

        public bool IsNextEnabled
        {
            get { return _isNextEnabled; }
            set
            {
                _isNextEnabled = value;
                RaisePropertyChanged(() => IsNextEnabled);
            }
        }

        public virtual bool IsPlayEnabled
        {
            get { return _isPlayEnabled; }
            set
            {
                _isPlayEnabled = value;
                RaisePropertyChanged(() => IsPlayEnabled);
            }
        }

        /// <summary>
        /// Computed from ActiveTrack; the ActiveTrack setter raises its notification.
        /// </summary>
        public bool IsActiveTrackExists
        {
            get { return this.ActiveTrack != null; }
        }

        public virtual bool IsActiveChannelExists
        {
            get { return ActiveChannel != null; }
        }

        /// <summary>
        /// Queried from the favorites service on every read. It is re-notified by the ActiveChannel
        /// setter and by favorite-state changes.
        /// </summary>
        public bool IsActiveChannelFavorite
        {
            get { return FavoritesService.IsFavorite(this.ActiveChannel); }
        }

        public ITrack ActiveTrack
        {
            get { return _activeTrack; }
            set
            {
                // When an equal track arrives, the held instance is kept and only its LeftDuration
                // is copied across. Otherwise the reference is replaced. Both notifications are
                // raised either way.
                if (_activeTrack != null && _activeTrack.Equals(value))
                    _activeTrack.LeftDuration = value.LeftDuration;
                else
                    _activeTrack = value;

                RaisePropertyChanged(() => this.ActiveTrack);
                RaisePropertyChanged(() => this.IsActiveTrackExists);
            }
        }

        public IChannel ActiveChannel
        {
            get { return _activeChannel; }
            set
            {
                _activeChannel = value;

                RaisePropertyChanged(() => this.ActiveChannel);
                RaisePropertyChanged(() => this.IsActiveChannelExists);
                RaisePropertyChanged(() => this.IsActiveChannelFavorite);
            }
        }

        /// <summary>
        /// Returns the navigation parameter cast to T when it is a T, and default(T) otherwise. A
        /// null parameter fails the type test and also yields default(T).
        /// </summary>
        protected T GetParamOrDefault<T>(NavigationEventArgs navigationArgs)
        {
            if (navigationArgs.Parameter is T)
                return (T) navigationArgs.Parameter;

            return default(T);
        }

        /// <summary>
        /// Handlers are attached before the current state is copied from the services. Calling
        /// Activate twice without a Deactivate in between attaches every handler twice.
        /// </summary>
        public virtual async Task Activate(NavigationEventArgs navigationArgs)
        {
            this.Logger.Log(this, string.Format("{0} Activated", this.PageId));

            this.RecentService.RecentListChanged += this.RecentServiceOnRecentListChanged;
            this.FavoritesService.FavoriteStateChanged += this.FavoritesServiceOnFavoriteStateChanged;
            this.BroadcastService.TrackStateChanged += this.BroadcastServiceOnTrackStateChanged;
            this.BroadcastService.ChannelStateChanged += this.BroadcastServiceOnChannelStateChanged;

            BackgroundAudioService.StateChanged += BackgroundAudioServiceOnStateChanged;

            // Seeds the properties from the broadcast service, then recomputes button availability
            // from the current recent and favorite lists.
            this.ActiveTrack = this.BroadcastService.ActiveTrack;
            this.ActiveChannel = this.BroadcastService.ActiveChannel;
            this.UpdateNextState();
            this.UpdatePreviousPlayStates();
            this.IsPlaying = this.BroadcastService.IsPlaying;
        }

        /// <summary>
        /// Detaches exactly the handlers Activate attached. The properties keep their last values.
        /// </summary>
        public virtual async Task Deactivate(NavigationEventArgs navigationArgs)
        {
            this.Logger.Log(this, string.Format("{0} Deactivated", this.PageId));

            this.RecentService.RecentListChanged -= this.RecentServiceOnRecentListChanged;
            this.FavoritesService.FavoriteStateChanged -= this.FavoritesServiceOnFavoriteStateChanged;
            this.BroadcastService.TrackStateChanged -= this.BroadcastServiceOnTrackStateChanged;
            this.BroadcastService.ChannelStateChanged -= this.BroadcastServiceOnChannelStateChanged;

            BackgroundAudioService.StateChanged -= BackgroundAudioServiceOnStateChanged;
        }

        public ICommand OpenActiveChannelCommand
        {
            get { return _openActiveChannelCommand ?? (_openActiveChannelCommand = new RelayCommand(this.OpenActiveChannel)); }
        }

        public ICommand OpenSearchCommand
        {
            get { return _openSearchCommand ?? (_openSearchCommand = new RelayCommand(this.OpenSearch)); }
        }

        public ICommand OpenPersonalSearchCommand
        {
            get { return _openPersonalSearchCommand ?? (_openPersonalSearchCommand = new RelayCommand(this.OpenPersonalSearch)); }
        }

        public ICommand PlayPauseCommand
        {
            get { return _playPauseCommand ?? (_playPauseCommand = new RelayCommand(this.PlayPause)); }
        }

        public ICommand PreviousCommand
        {
            // The method group is bound on first read, so the command keeps calling the broadcast
            // service instance that was present at that time.
            get { return _previousCommand ?? (_previousCommand = new RelayCommand(this.BroadcastService.PlayPrevious)); }
        }

        public ICommand NextCommand
        {
            get { return _nextCommand ?? (_nextCommand = new RelayCommand(this.BroadcastService.PlayNext)); }
        }

        private void UpdatePreviousPlayStates()
        {
            var channels = RecentService.RecentChannels;

            // Previous needs at least two recent channels, while Play needs one. With exactly one
            // recent channel, Play is enabled and Previous is disabled; with none, both are
            // disabled.
            this.IsPreviousEnabled = channels.Count > 1;
            this.IsPlayEnabled = channels.Count > 0;
        }

        private void UpdateNextState()
        {
            // For example, two favorites enable Next, while one or zero disable it.
            this.IsNextEnabled = this.FavoritesService.FavoriteChannels.Count > 1;
        }

        private void OpenSearch()
        {
            this.NavigationService.NavigateToViewModel<SearchPageViewModel>();
        }

        private void OpenPersonalSearch()
        {
            this.NavigationService.NavigateToViewModel<SearchPageViewModel>(ChannelType.Personal);
        }

        /// <summary>
        /// Does nothing when no channel is active, or when this page is already a channel page
        /// showing the active channel. Otherwise it navigates to that channel's page.
        /// </summary>
        private void OpenActiveChannel()
        {
            if (this.BroadcastService.ActiveChannel == null) return;

            var channelPageViewModel = this as ChannelPageViewModel;

            if (channelPageViewModel != null && channelPageViewModel.Channel.Equals(this.BroadcastService.ActiveChannel)) return;

            this.NavigationService.NavigateToViewModel<ChannelPageViewModel>(new ChannelPageParams {Channel = this.BroadcastService.ActiveChannel});
        }

        /// <summary>
        /// When playing, pauses. Otherwise it resumes the active channel if there is one. If there
        /// is none, it starts the first recent channel, wrapped by Fabric. If there are no recent
        /// channels, nothing happens.
        /// </summary>
        protected virtual async void PlayPause()
        {
            if (this.IsPlaying) this.BroadcastService.Pause();
            else
            {
                if (this.BroadcastService.ActiveChannel != null) this.BroadcastService.Play();
                else
                {
                    var state = RecentService.RecentChannels;

                    if (state.Count > 0)
                    {
                        var channelState = state.FirstOrDefault();

                        await BroadcastService.PlayPauseChannel(this.Fabric.CreateChannelViewModel(channelState));
                    }
                }
            }
        }

        #region Secondary Tile

        private ICommand _openActiveChannelCommand;
        private ICommand _createChannelTileCommand;

        public ICommand CreateChannelTileCommand
        {
            get { return _createChannelTileCommand ?? (_createChannelTileCommand = new RelayCommand(this.CreateChannelTile)); }
        }

        /// <summary>
        /// Targets the broadcast service's active channel; a null channel is ignored by the helper
        /// below.
        /// </summary>
        protected virtual void CreateChannelTile()
        {
            this.CreateSecondaryTileForChannel(this.BroadcastService.ActiveChannel);
        }

        protected async void CreateSecondaryTileForChannel(IChannel channel)
        {
            if (channel == null) return;

            // The MD5 of title plus id serves as both the tile id and the saved image's file name,
            // which is how the logo URI below finds the image. For example, title "News" with id
            // "7" hashes the string "News7".
            var id = (channel.Title + channel.Id).CalculateMd5Hash();

            // The image is saved before the tile is built, because the tile's logo points at this
            // local file.
            await this.StorageService.SaveImage(id, channel.ImageUrl);

            // The tile's launch arguments encode the channel id and the type's title as
            // "Channel?id=…,type=…".
            var tile = new Windows.UI.StartScreen.SecondaryTile(id, channel.Title, string.Format("Channel?id={0},type={1}", channel.Id, channel.Type.GetTitle()), new Uri(string.Format("ms-appdata:///local/{0}", id)), Windows.UI.StartScreen.TileSize.Default);
            tile.VisualElements.ShowNameOnSquare150x150Logo = true;

            // Asks the system to pin the tile, which then waits on the user's response.
            await tile.RequestCreateAsync();
        }

        #endregion

        #region Favorite

        private ICommand _toggleFavoriteCommand;

        public ICommand ToggleFavoriteCommand
        {
            get { return _toggleFavoriteCommand ?? (_toggleFavoriteCommand = new RelayCommand(this.ToggleFavorite)); }
        }

        protected virtual void ToggleFavorite()
        {
            // Acts on the broadcast service's active channel, not on the ActiveChannel property.
            // It does nothing when no channel is active.
            if (this.BroadcastService.ActiveChannel == null) return;

            FavoritesService.ToggleFavoriteChannel(this.BroadcastService.ActiveChannel);
        }

        private IChannel _activeChannel;

        private ICommand _openPersonalSearchCommand;

        #endregion
    }
}
