/*
 * Follows a channel's current track with a timer. Start runs a countdown timer while duration
 * remains and a polling timer otherwise. Each countdown tick raises TrackProgressChanged, and
 * reaching zero raises TrackStateChanged with Finish and switches to polling. Polling asks the
 * updater for the channel's track; when one arrives, the timer stores it, restarts and raises
 * Play.
 */
using System;
using System.Threading.Tasks;
using VeldaVik.Common.Enums;
using Windows.UI.Xaml;

namespace VeldaVik.Common.Utils
{
    public partial class TrackTimer
    {
        /// <summary>
        /// Both events start with an empty handler that subscribers cannot remove, so they are
        /// never null and can be raised with no subscribers.
        /// </summary>
        public event EventHandler<TrackPlayStateChangedArgs> TrackStateChanged =
            (a, o) => { };

        public event EventHandler<TrackPlayStateChangedArgs> TrackProgressChanged =
            (a, o) => { };

        public readonly IChannel Channel;

        DispatcherTimer _timer;
        double _trackDuration;

        readonly Func<IChannel, Task<ITrack>> _trackUpdater;

        public ITrack Track
        {
            get { return _track; }
            private set
            {
                _track = value;
                // A null track sets the remaining duration to 0, which makes Start choose polling.
                _trackDuration = _track?.LeftDuration ?? 0;
            }
        }
        ITrack _track;

        public TrackTimer(IChannel channel, ITrack track, Func<IChannel, Task<ITrack>> trackUpdater)
        {
            Channel = channel;
            Track = track;
            _trackUpdater = trackUpdater;
        }

        public void Reset()
        {
            _timer?.Stop();
            _timer = null;
        }

        public void Start()
        {
            Reset();
            _timer = _trackDuration <= 0 ? CreatePollingTimer() : CreateSecondsTimer();
            _timer.Start();
        }

        void SecondsCallback(object sender, object o)
        {
            //Timer work when we have valid duration
            _trackDuration--;
            // For a remaining duration of 3, the ticks report 2 and then 1; the third tick reports
            // 0, then raises the finish event and switches to polling.
            SendProgressChanged();
            if (_trackDuration > 0) { return; }
            //When timer is finished - reset it
            SendTrackFinished();
            Reset();
            _timer = CreatePollingTimer();
            _timer.Start();
        }

        async void PollingCallback(object sender, object o)
        {
            var track = await _trackUpdater(Channel);
            // A null result means there is no new track yet; the polling timer keeps running and
            // asks again on its next tick.
            if (track == null) { return; }
            //there's new track, so let's start timer
            Reset();
            Track = track;
            // Start picks the timer from the new track's duration, so a track with no remaining
            // duration goes straight back to polling.
            Start();
            SendTrackStarted(track);
        }

        void SendProgressChanged()
        {
            TrackProgressChanged?.Invoke(this, new TrackPlayStateChangedArgs(
                Track, TrackPlayState.ProgressChanged, Channel, _trackDuration));
        }

        void SendTrackFinished()
        {
            TrackStateChanged?.Invoke(this, new TrackPlayStateChangedArgs(
                Track, TrackPlayState.Finish, Channel, 0));
        }

        void SendTrackStarted(ITrack track)
        {
            TrackStateChanged?.Invoke(this, new TrackPlayStateChangedArgs(
                track, TrackPlayState.Play, Channel, _trackDuration));
        }
    }
}
