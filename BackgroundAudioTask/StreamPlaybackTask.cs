using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation.Collections;
using Windows.Media;
using Windows.Media.Playback;
using Windows.ApplicationModel.Background;
using System.Collections;
using VeldaVik.Common.Api;
using System.Threading.Tasks;
using VeldaVik.Common.Utils;
using VeldaVik.Common.Api.Models;
using VeldaVik.Common.Services.Implementations;
using VeldaVik.Common.Services.Interfaces;

namespace BackgroundAudioTask
{
    public sealed class StreamPlaybackTask : IBackgroundTask
    {
        #region Fields

        private BackgroundTaskDeferral _deferral;          // Used to keep task alive
        private SystemMediaTransportControls _transportControl;

        private List<MediaStream> _favoriteStreams = new List<MediaStream>();
        private Stack<MediaStream> _recentStreams = new Stack<MediaStream>();

        private MediaStream _activeStream;

        #endregion

        #region Properties

        private Lazy<IApiService> ApiServiceLazy => new Lazy<IApiService>(() => 
        {
            return new ApiService(new CacheService(), new LogService());
        });

        private Lazy<ISettingsService> SettingsServiceLazy => new Lazy<ISettingsService>(() =>
        {
            return new SettingsService();
        });

        private Stack<MediaStream> RecentStreams
        {
            get { return _recentStreams; }
            set
            {
                _recentStreams = value;
                _transportControl.IsPreviousEnabled = (_recentStreams.Count > 1);
            }
        }

        private List<MediaStream> FavoriteStreams
        {
            get { return _favoriteStreams; }
            set
            {
                _favoriteStreams = value;
                _transportControl.IsNextEnabled = (_favoriteStreams.Count > 1);
            }
        }

        private MediaStream ActiveStream
        {
            get { return _activeStream; }
            set
            {
                _activeStream = value;
                SendActiveStream();
            }
        }

        #endregion

        #region Methods

        //
        // Main Run method
        //
        public void Run(IBackgroundTaskInstance taskInstance)
        {
            // Initialize the controls
            _transportControl = SystemMediaTransportControls.GetForCurrentView();
            _transportControl.IsPauseEnabled = true;
            _transportControl.IsPlayEnabled = true;
            _transportControl.IsEnabled = true;
            _transportControl.IsPreviousEnabled = false;
            _transportControl.IsNextEnabled = false;
            _transportControl.ButtonPressed += MediaTransportControlButtonPressed;

            // Register message from app event handler
            BackgroundMediaPlayer.MessageReceivedFromForeground += MessageReceivedFromForeground;

            // Register player state change handler
            BackgroundMediaPlayer.Current.CurrentStateChanged += BackgroundMediaPlayerCurrentStateChanged;

            // Register cancelation and completed event handler
            taskInstance.Canceled += OnCanceled;
            taskInstance.Task.Completed += Taskcompleted;

            _deferral = taskInstance.GetDeferral();
        }

        private void Taskcompleted(BackgroundTaskRegistration sender, BackgroundTaskCompletedEventArgs args)
        {
            BackgroundMediaPlayer.Shutdown();
            _deferral?.Complete();
        }

        /// <summary>
        /// Indicate that the background task is canceled.
        /// </summary>
        /// <param name="sender">the background task</param>
        /// <param name="reason">the reason the background task was canceled</param>
        private void OnCanceled(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason)
        {
            // Shutdown player
            BackgroundMediaPlayer.Shutdown();

            // User marked deferral complete
            _deferral?.Complete();
        }

        //
        // This event is raised when a message is recevied from foreground app
        //
        private void MessageReceivedFromForeground(object sender, MediaPlayerDataReceivedEventArgs e)
        {
            var data = e.Data;

            foreach (string key in data.Keys)
            {
                switch (key)
                {
                    // The foreground app is requesting music to be played
                    case "PlayStream":
                        Play(JsonConvert.DeserializeObject<MediaStream>((string)data[key]));
                        break;

                    // The foreground app is requesting a stream to be set
                    case "SetStream":
                        SetStream(JsonConvert.DeserializeObject<MediaStream>((string)data[key]));
                        break;

                    // The foreground tells us to send the currently playing stream info
                    case "RequestActiveStream":
                        SendActiveStream();
                        break;

                    // The foreground tells us to set the stream title name
                    case "SetStreamName":
                        SetName((string)data[key]);
                        break;

                    case "SetFavorites":
#if DEBUG
                        System.Diagnostics.Debug.WriteLine("{0}: Favorite Received", DateTime.Now);
#endif
                        FavoriteStreams = JsonConvert.DeserializeObject<List<MediaStream>>((string)data[key]);
                        break;

                    case "SetRecent":
#if DEBUG
                        System.Diagnostics.Debug.WriteLine("{0}: Recent Received", DateTime.Now);
#endif
                        var recentStreams = JsonConvert.DeserializeObject<List<MediaStream>>((string)data[key]);
                        recentStreams.Reverse(); //stack is in reverse order
                        RecentStreams = new Stack<MediaStream>(recentStreams);
                        break;
                }
            }
        }

        private void SendActiveStream()
        {
            if (ActiveStream == null)
            {
                return;
            }

            ValueSet message = new ValueSet();

            message.Add("ActiveStream", JsonConvert.SerializeObject(ActiveStream));
            BackgroundMediaPlayer.SendMessageToForeground(message);
        }

        private async void Play(MediaStream stream, bool isPrevious = false)
        {
            if (stream != default(MediaStream) && !stream.Equals(ActiveStream))
            {
                if (string.IsNullOrEmpty(stream.Url))
                {
                    var server = await ApiServiceLazy.Value.GetServer(stream.Channel.Id, stream.Channel.Type);
                    if (server == null)
                    {
                        return;
                    }
                    stream.Url = server.UrlStream;
                }

                // Add recent stream to the stack, only if we are playing a new stream, not going back to a previous one
                if (ActiveStream != null && !isPrevious)
                {
                    RecentStreams.Push(ActiveStream);
                    _transportControl.IsPreviousEnabled = (RecentStreams.Count > 1);
                }

                ActiveStream = stream;

                BackgroundMediaPlayer.Current.AutoPlay = true;
                BackgroundMediaPlayer.Current.SetUriSource(new Uri(stream.Url));

                _transportControl.IsPauseEnabled = true;
                _transportControl.IsPlayEnabled = true;

                _transportControl.DisplayUpdater.Type = MediaPlaybackType.Music;
                _transportControl.DisplayUpdater.MusicProperties.Title = stream.Channel.Title;
                _transportControl.DisplayUpdater.MusicProperties.Artist = string.Empty; // Required for proper updating of display
                _transportControl.DisplayUpdater.Update();

                SettingsServiceLazy.Value.IsBackgroundAudioActive = true;
            }
        }

        private async void SetStream(MediaStream stream)
        {
            if (stream != default(MediaStream))
            {
                if (string.IsNullOrEmpty(stream.Url))
                {
                    var server = await ApiServiceLazy.Value.GetServer(stream.Channel.Id, stream.Channel.Type);
                    stream.Url = server.UrlStream;
                }

                ActiveStream = stream;

                BackgroundMediaPlayer.Current.AutoPlay = false;
                BackgroundMediaPlayer.Current.SetUriSource(new Uri(stream.Url));

                _transportControl.IsPauseEnabled = true;
                _transportControl.IsPlayEnabled = true;

                _transportControl.DisplayUpdater.Type = MediaPlaybackType.Music;
                _transportControl.DisplayUpdater.MusicProperties.Title = stream.Channel.Title;
                _transportControl.DisplayUpdater.MusicProperties.Artist = string.Empty; // Required for proper updating of display
                _transportControl.DisplayUpdater.Update();

            }
        }

        private void SetName(string title)
        {
            _transportControl.DisplayUpdater.MusicProperties.Artist = title;
            _transportControl.DisplayUpdater.Update();
        }

        private void MediaTransportControlButtonPressed(SystemMediaTransportControls sender, SystemMediaTransportControlsButtonPressedEventArgs args)
        {
            switch (args.Button)
            {
                case SystemMediaTransportControlsButton.Play:
                    BackgroundMediaPlayer.Current.Play();
                    SettingsServiceLazy.Value.IsBackgroundAudioActive = true;
                    break;
                case SystemMediaTransportControlsButton.Pause:
                    BackgroundMediaPlayer.Current.Pause();
                    SettingsServiceLazy.Value.IsBackgroundAudioActive = false;
                    break;
                case SystemMediaTransportControlsButton.Next:
                    PlayNext();
                    break;
                case SystemMediaTransportControlsButton.Previous:
                    PlayPrevious();
                    break;
                default:
                    break;
            }
        }

        private void PlayPrevious()
        {
            if (RecentStreams.Count == 0)
            {
                return;
            }

            while (RecentStreams.Count > 0 && RecentStreams.Peek().Equals(ActiveStream))
            {
                RecentStreams.Pop();
            }

            if (RecentStreams.Count == 0)
            {
                return;
            }

            var stream = RecentStreams.Pop();

            Play(stream, true);
        }

        private void PlayNext()
        {
            // Only play next if we have more than 1 favorite
            if (FavoriteStreams.Count < 2)
            {
                return;
            }

            MediaStream mediaStream;

            if (ActiveStream == null)
            {
                mediaStream = FavoriteStreams.FirstOrDefault();
            }
            else
            {
                var index = FavoriteStreams.IndexOf(ActiveStream);

                if (index < 0 || index == FavoriteStreams.Count - 1)
                {
                    mediaStream = FavoriteStreams.FirstOrDefault();
                }
                else
                {
                    mediaStream = FavoriteStreams.ElementAt(index + 1);
                }
            }

            Play(mediaStream);
        }

        //
        // Update transport controls
        //
        private void BackgroundMediaPlayerCurrentStateChanged(MediaPlayer sender, object args)
        {
#if DEBUG
            System.Diagnostics.Debug.WriteLine("BackgroundAudioTask: {0}", sender.CurrentState);
#endif
            if (sender.CurrentState == MediaPlayerState.Playing)
            {
                _transportControl.PlaybackStatus = MediaPlaybackStatus.Playing;
            }
            else if (sender.CurrentState == MediaPlayerState.Paused)
            {
                _transportControl.PlaybackStatus = MediaPlaybackStatus.Paused;
            }
        }

        #endregion
    }
}
