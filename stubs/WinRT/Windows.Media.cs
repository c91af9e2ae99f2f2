// Stand-in for Windows.Media and Windows.Media.Playback: one media player for the app and its
// background task, the messages between the two, and the transport controls of the lock screen.
// The player's source and state, and the transport's display, are printed as the phone shows them.
using System;
using System.Threading;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace Windows.Media
{
    public enum MediaPlaybackType
    {
        Unknown,
        Music
    }

    public enum MediaPlaybackStatus
    {
        Closed,
        Playing,
        Paused
    }

    public enum SystemMediaTransportControlsButton
    {
        Play,
        Pause,
        Next,
        Previous
    }

    public sealed class SystemMediaTransportControls
    {
        static SystemMediaTransportControls _current = new SystemMediaTransportControls();
        MediaPlaybackStatus _playbackStatus;

        public bool IsEnabled { get; set; }
        public bool IsPlayEnabled { get; set; }
        public bool IsPauseEnabled { get; set; }
        public bool IsNextEnabled { get; set; }
        public bool IsPreviousEnabled { get; set; }

        public MediaPlaybackStatus PlaybackStatus
        {
            get { return _playbackStatus; }
            set
            {
                _playbackStatus = value;
                WinRT.Phone.Show("transport: " + value);
            }
        }

        public SystemMediaTransportControlsDisplayUpdater DisplayUpdater { get; } = new SystemMediaTransportControlsDisplayUpdater();

        public event TypedEventHandler<SystemMediaTransportControls, SystemMediaTransportControlsButtonPressedEventArgs> ButtonPressed;

        SystemMediaTransportControls()
        {
        }

        public static SystemMediaTransportControls GetForCurrentView()
        {
            return _current;
        }

        internal static void Reset()
        {
            _current = new SystemMediaTransportControls();
        }

        internal void Press(SystemMediaTransportControlsButton button)
        {
            ButtonPressed?.Invoke(this, new SystemMediaTransportControlsButtonPressedEventArgs(button));
        }
    }

    public sealed class SystemMediaTransportControlsButtonPressedEventArgs
    {
        public SystemMediaTransportControlsButton Button { get; }

        internal SystemMediaTransportControlsButtonPressedEventArgs(SystemMediaTransportControlsButton button)
        {
            Button = button;
        }
    }

    public sealed class SystemMediaTransportControlsDisplayUpdater
    {
        public MediaPlaybackType Type { get; set; }

        public MusicDisplayProperties MusicProperties { get; } = new MusicDisplayProperties();

        public void Update()
        {
            WinRT.Phone.Show("transport: " + MusicProperties.Title + " | " + MusicProperties.Artist);
        }
    }

    public sealed class MusicDisplayProperties
    {
        public string Title { get; set; }

        public string Artist { get; set; }
    }
}

namespace Windows.Media.Playback
{
    public enum MediaPlayerState
    {
        Closed,
        Opening,
        Buffering,
        Playing,
        Paused,
        Stopped
    }

    public sealed class MediaPlayerDataReceivedEventArgs
    {
        public ValueSet Data { get; }

        internal MediaPlayerDataReceivedEventArgs(ValueSet data)
        {
            Data = data;
        }
    }

    /// <summary>
    /// Delivers each message to the other side's event as it is sent, so in the order sent.
    /// </summary>
    public static class BackgroundMediaPlayer
    {
        static readonly object Gate = new object();
        static MediaPlayer _current;

        public static MediaPlayer Current
        {
            get
            {
                lock (Gate)
                {
                    return _current ?? (_current = new MediaPlayer());
                }
            }
        }

        public static event EventHandler<MediaPlayerDataReceivedEventArgs> MessageReceivedFromForeground;

        public static event EventHandler<MediaPlayerDataReceivedEventArgs> MessageReceivedFromBackground;

        public static void SendMessageToBackground(ValueSet value)
        {
            // The task runs in a process of its own: its awaits do not come back to the app's UI thread.
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                // Handlers run on the sender's thread before this call returns. In Windows, the
                // message crosses to the other process and arrives there on a thread of its own.
                MessageReceivedFromForeground?.Invoke(null, new MediaPlayerDataReceivedEventArgs(value));
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        public static void SendMessageToForeground(ValueSet value)
        {
            // This is the same synchronous delivery as for the other direction, but the caller's
            // SynchronizationContext is left in place here.
            MessageReceivedFromBackground?.Invoke(null, new MediaPlayerDataReceivedEventArgs(value));
        }

        public static void Shutdown()
        {
            lock (Gate)
            {
                _current?.Close();
                _current = null;
            }
        }

        internal static void Reset()
        {
            MessageReceivedFromForeground = null;
            MessageReceivedFromBackground = null;
            lock (Gate)
            {
                _current = null;
            }
        }
    }

    public sealed class MediaPlayer
    {
        public bool AutoPlay { get; set; } = true;

        public MediaPlayerState CurrentState { get; private set; }

        internal Uri Source { get; private set; }

        public event TypedEventHandler<MediaPlayer, object> CurrentStateChanged;

        internal MediaPlayer()
        {
        }

        public void SetUriSource(Uri value)
        {
            Source = value;
            WinRT.Phone.Show("player: source " + value);
            // The player opens and starts within this call, so both state changes and their
            // CurrentStateChanged events come before it returns. In Windows, opening a source is
            // asynchronous and the states follow later.
            SetState(MediaPlayerState.Opening);
            SetState(AutoPlay ? MediaPlayerState.Playing : MediaPlayerState.Paused);
        }

        public void Play()
        {
            if (Source != null)
            {
                SetState(MediaPlayerState.Playing);
            }
        }

        public void Pause()
        {
            if (Source != null)
            {
                SetState(MediaPlayerState.Paused);
            }
        }

        internal void Close()
        {
            SetState(MediaPlayerState.Closed);
        }

        void SetState(MediaPlayerState state)
        {
            if (CurrentState == state)
            {
                return;
            }
            CurrentState = state;
            WinRT.Phone.Show("player: " + state);
            CurrentStateChanged?.Invoke(this, null);
        }
    }
}
