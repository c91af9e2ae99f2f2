/*
 * Event data for a track's play state on a channel. From TrackTimer, LeftProgress is the
 * remaining-duration counter for progress and play events and 0 for finish.
 */
using System;
using VeldaVik.Common.Enums;

namespace VeldaVik.Common.Utils
{
    public class TrackPlayStateChangedArgs : EventArgs
    {
        public ITrack Track { get; }
        public IChannel Channel { get; }
        public TrackPlayState State { get; }
        public double LeftProgress { get; }

        public TrackPlayStateChangedArgs(ITrack track, TrackPlayState state, IChannel channel, double leftProgress)
        {
            Track = track;
            State = state;
            Channel = channel;
            LeftProgress = leftProgress;
        }
    }
}
