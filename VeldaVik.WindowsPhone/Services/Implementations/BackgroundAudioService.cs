/*
 * Talks to the background audio task through BackgroundMediaPlayer. Each command except Play() and
 * Pause() goes over as a one-entry ValueSet whose key names the command. Its string value is a
 * stream serialized by IFabric, a JSON list of streams, a stream name, or empty. Play() and
 * Pause() act on the shared player directly. Answers from the task are raised as MessageReceived,
 * once per key that parses as a BackgroundMessageType, and the player's state changes are raised
 * as StateChanged.
 */
using System;
using System.Collections.Generic;
using CommonServiceLocator;
using Newtonsoft.Json;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Services.Interfaces;
using VeldaVik.Common.Utils;
using VeldaVik.Services.Interfaces;
using Windows.Foundation.Collections;
using Windows.Media.Playback;

namespace VeldaVik.Services.Implementations
{
    /// <summary>
    /// The app's side of the background audio task: sends it the streams and lists in messages,
    /// passes on its answers and the player's state, and plays or pauses the player itself.
    /// </summary>
    public class BackgroundAudioService : IBackgroundAudioService
    {
        private readonly IFabric _fabric;

        public bool IsPlaying => BackgroundMediaPlayer.Current.CurrentState == MediaPlayerState.Playing;

        /// <summary>
        /// Starting each event with an empty handler lets it be raised without a null check.
        /// </summary>
        public event Action<ChannelPlayState> StateChanged = s => { };

        public event Action<BackgroundMessageType, string> MessageReceived = (t, d) => { };

        public BackgroundAudioService(IServiceLocator locator)
        {
            _fabric = locator.GetInstance<IFabric>();

            BackgroundMediaPlayer.MessageReceivedFromBackground += OnMessageReceivedFromBackground;
            BackgroundMediaPlayer.Current.CurrentStateChanged += OnCurrentStateChanged;
        }

        public void Play()
        {
            BackgroundMediaPlayer.Current.Play();
        }

        public void Pause()
        {
            BackgroundMediaPlayer.Current.Pause();
        }

        public void SetStreamName(string streamName)
        {
            SendMessage("SetStreamName", streamName);
        }

        public void Play(IChannel channel, string url)
        {
            // PlayStream and SetStream carry the same payload; only the key tells the task which
            // to do.
            SendMessage("PlayStream", _fabric.CreateSerializedMediaStream(channel, url));
        }

        public void SetStream(IChannel channel, string url)
        {
            SendMessage("SetStream", _fabric.CreateSerializedMediaStream(channel, url));
        }

        public void SetFavorites(List<MediaStream> favoriteStreams)
        {
            SendMessage("SetFavorites", JsonConvert.SerializeObject(favoriteStreams));
        }

        public void SetRecent(List<MediaStream> recentStreams)
        {
            SendMessage("SetRecent", JsonConvert.SerializeObject(recentStreams));
        }

        public void RequestActiveStream()
        {
            // The value is empty; the key alone carries the request.
            SendMessage("RequestActiveStream", string.Empty);
        }

        private static void SendMessage(string key, string value)
        {
            BackgroundMediaPlayer.SendMessageToBackground(new ValueSet { { key, value } });
        }

        private void OnMessageReceivedFromBackground(object sender, MediaPlayerDataReceivedEventArgs e)
        {
            foreach (var key in e.Data.Keys)
            {
                BackgroundMessageType messageType;
                // Keys that are not names of BackgroundMessageType are skipped, and a value that
                // is not a string arrives as null.
                if (Enum.TryParse(key, out messageType))
                {
                    MessageReceived(messageType, e.Data[key] as string);
                }
            }
        }

        private void OnCurrentStateChanged(MediaPlayer sender, object args)
        {
            // Opening, Buffering and any other state raise nothing; Stopped and Closed both map to
            // Stop.
            switch (sender.CurrentState)
            {
                case MediaPlayerState.Playing:
                    StateChanged(ChannelPlayState.Start);
                    break;
                case MediaPlayerState.Paused:
                    StateChanged(ChannelPlayState.Pause);
                    break;
                case MediaPlayerState.Stopped:
                case MediaPlayerState.Closed:
                    StateChanged(ChannelPlayState.Stop);
                    break;
            }
        }
    }
}
