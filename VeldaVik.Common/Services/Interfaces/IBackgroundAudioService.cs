/*
 * Controls background playback: play, pause, set the stream and the favorite and recent stream
 * lists. It reports play-state changes and typed messages with a string payload through events.
 */
using System;
using System.Collections.Generic;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;

namespace VeldaVik.Common.Services.Interfaces
{
    public interface IBackgroundAudioService
    {
        bool IsPlaying { get; }

        void Play();
        void SetStreamName(string streamName);
        void Pause();

        event Action<ChannelPlayState> StateChanged;

        event Action<BackgroundMessageType, string> MessageReceived;

        void Play(IChannel channel, string url);
        void SetStream(IChannel channel, string url);
        void SetFavorites(List<MediaStream> favoriteStreams);
        void SetRecent(List<MediaStream> recentStreams);
        void RequestActiveStream();
    }
}
