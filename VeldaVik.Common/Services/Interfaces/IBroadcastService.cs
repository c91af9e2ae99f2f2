/*
 * Playback front end for channels: it exposes the active channel and track, play, pause and skip
 * calls, on-air track and history lookups, and a subscription to channel updates. It raises events
 * when channel or track play state changes, and it also extends IAsyncInitable.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;

namespace VeldaVik.Common.Services.Interfaces
{
    public interface IBroadcastService : IAsyncInitable
    {
        bool IsPlaying { get; }
        IChannel ActiveChannel { get; }
        ITrack ActiveTrack { get; }

        event EventHandler<ChannelPlayStateChangedArgs> ChannelStateChanged;
        event EventHandler<TrackPlayStateChangedArgs> TrackStateChanged;
        Task PlayPauseChannel(IChannel channel);
        Task PlayChannel(IChannel channel);
        void Play();
        void PlayNext();
        void Pause();
        Task<ITrack> GetTrackOnAir(IChannel channel);
        Task<ObservableCollection<ITrack>> GetChannelHistory(IChannel channel);
        void SubscribeToChannelUpdates(IChannel channel);
        void UnsubscribeFromChannelUpdates();
        void PlayPrevious();
    }
}
