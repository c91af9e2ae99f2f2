using System;
using VeldaVik.Common.Api.Models;
using VeldaVik.Common.Utils;
using CommonServiceLocator;

namespace VeldaVik.ViewModels
{
    using GalaSoft.MvvmLight;

    /// <summary>
    /// This class contains properties that the main View can data bind to.
    /// <para>
    /// Use the <strong>mvvminpc</strong> snippet to add bindable properties to this ViewModel.
    /// </para>
    /// <para>
    /// You can also use Blend to data bind with the tool's support.
    /// </para>
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    /// <seealso cref="VeldaVik.ViewModels.BaseViewModel" />
    /// <seealso cref="System.IEquatable{VeldaVik.Common.Utils.ITrack}" />
    /// <seealso cref="VeldaVik.Common.Utils.ITrack" />
    public class TrackViewModel : BaseViewModel, IEquatable<ITrack>, ITrack
    {
        /// <summary>
        /// The _left duration
        /// </summary>
        private double _leftDuration;

        /// <summary>
        /// The _track progress
        /// </summary>
        private double _trackProgress;

        /// <summary>
        /// Gets the was played.
        /// </summary>
        /// <value>The was played.</value>
        public string WasPlayed { get; }

        /// <summary>
        /// Gets the track display duration.
        /// </summary>
        /// <value>The track display duration.</value>
        public string TrackDisplayDuration => FormatTrackTime(TrackSecondsDuration);

        /// <summary>
        /// Gets the track display progress.
        /// </summary>
        /// <value>The track display progress.</value>
        public string TrackDisplayProgress => FormatTrackTime(TrackProgress);

        /// <summary>
        /// Gets the track display left.
        /// </summary>
        /// <value>The track display left.</value>
        public string TrackDisplayLeftDuration => FormatTrackTime(LeftDuration);

        /// <summary>
        /// Gets the track seconds duration.
        /// </summary>
        /// <value>The track seconds duration.</value>
        public double TrackSecondsDuration { get; }

        /// <summary>
        /// Gets or sets the track progress.
        /// </summary>
        /// <value>The track progress.</value>
        public double TrackProgress
        {
            get { return _trackProgress; }
            set
            {
                _trackProgress = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets the track progress percentage.
        /// </summary>
        /// <value>The track progress percentage.</value>
        public int TrackProgressPercentage
        {
            get
            {
                // A duration of zero or less gives 0. Dividing by zero would give NaN or infinity,
                // and Convert.ToInt32 throws on those.
                if (TrackSecondsDuration <= 0)
                {
                    return 0;
                }

                // Rounded to the nearest integer, halves to even. For example, 45 of 180 s gives
                // 25. Progress outside 0..duration gives values outside 0..100.
                return Convert.ToInt32(TrackProgress * 100 / TrackSecondsDuration);
            }
        }

        /// <summary>
        /// Gets or sets the duration of the left.
        /// </summary>
        /// <value>The duration of the left.</value>
        public double LeftDuration
        {
            get { return _leftDuration; }
            set
            {
                _leftDuration = value;
                // Progress is derived from the time left. With duration 180 and 30 left, progress
                // is 150.
                TrackProgress = TrackSecondsDuration - _leftDuration;
                RaisePropertyChanged();
                // These computed properties have no setters, so their change notifications are
                // raised here.
                RaisePropertyChanged(() => TrackProgressPercentage);
                RaisePropertyChanged(() => TrackDisplayProgress);
                RaisePropertyChanged(() => TrackDisplayLeftDuration);
            }
        }

        /// <summary>
        /// Gets the song atrist.
        /// </summary>
        /// <value>The song atrist.</value>
        public string Artist { get; }

        /// <summary>
        /// Gets the song.
        /// </summary>
        /// <value>The song.</value>
        public string Song { get; }

        /// <summary>
        /// Gets the song cover.
        /// </summary>
        /// <value>The album cover.</value>
        public string AlbumCover { get; }

        /// <summary>
        /// Gets the track identifier.
        /// </summary>
        /// <value>The track identifier.</value>
        public string TrackId { get; }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; }

        /// <summary>
        /// Gets the name of the channel.
        /// </summary>
        /// <value>The name of the channel.</value>
        public string ChannelName { get; }

        /// <summary>
        /// Gets the song display.
        /// </summary>
        /// <value>The song display.</value>
        public string SongDisplay
        {
            get
            {
                if (string.IsNullOrEmpty(Song))
                {
                    return Title;
                }

                // With a song, only " - Song" is returned, without the artist. For example, Song
                // "X" gives " - X".
                return $" - {Song}";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrackViewModel" /> class.
        /// </summary>
        /// <param name="track">The track.</param>
        /// <param name="locator">The locator.</param>
        /// <param name="channelName">Name of the channel.</param>
        public TrackViewModel(Track track, IServiceLocator locator, string channelName) : base(locator)
        {
            ChannelName = channelName;

            // About wins over Short, field by field, so the artist and the song can come from
            // different parts of the track.
            Artist = track.About?.TitleExecutor ?? track.Short?.TitleExecutor;
            Song = track.About?.Title ?? track.Short?.TitleTrack;
            AlbumCover = track.About?.Cover?.Cover250 ?? track.Short?.Cover?.Cover250;

            // This must come before LeftDuration, whose setter computes TrackProgress from the
            // duration.
            TrackSecondsDuration = GetTrackDuration(track.Stat);
            // With no stat, 0 is left, so progress equals the full duration.
            LeftDuration = track.Stat?.LastTime ?? 0;

            // If Short is null the whole chain is null, so TrackId can be null, and GetHashCode
            // then gives 0.
            TrackId = track.About?.Uid ?? track.Short?.UidTrack.ToString();
            // BuildTitle reads Artist and Song, so both must be assigned above this line.
            Title = track.Short?.Title ?? BuildTitle();
        }

        /// <summary>
        /// Создает экземпляр класса из json.
        /// </summary>
        /// <param name="broadcast">broadcast</param>
        /// <param name="locator">locator</param>
        /// <param name="channelName">channelName</param>
        public TrackViewModel(Broadcast broadcast, IServiceLocator locator, string channelName) : base(locator)
        {
            ChannelName = channelName;

            Artist = broadcast.Short?.TitleExecutor;
            Song = broadcast.Short?.TitleTrack;
            AlbumCover = broadcast.Short?.Cover?.Cover250;
            // This constructor sets no duration or time left. Both stay 0, so the displays show
            // "00:00" and the percentage is 0.
            WasPlayed = broadcast.WasTime;

            TrackId = broadcast.Id ?? broadcast.Short?.UidTrack.ToString();
            // As in the other constructor, Artist and Song are set first because BuildTitle reads
            // them.
            Title = broadcast.Short?.Title ?? BuildTitle();
        }


        /// <summary>
        /// Gets the track duration.
        /// </summary>
        /// <param name="stat">The stat.</param>
        /// <returns>System.Int32.</returns>
        private static int GetTrackDuration(TrackStatInfo stat)
        {
            if (stat == null)
            {
                return 0;
            }

            var startSong = stat?.StartSong ?? 0;
            var finishSong = stat?.FinishSong ?? 0;

            var resultValue = finishSong - startSong;

            // The span is clamped at 0. Start 100 and finish 280 give 180, while start 200 and
            // finish 150 give 0.
            return resultValue >= 0 ? resultValue : 0;
        }

        /// <summary>
        /// Builds the title.
        /// </summary>
        /// <returns>System.String.</returns>
        private string BuildTitle()
        {
            // Both parts are needed for "Artist - Song". Otherwise Song alone is returned, which
            // may be null or empty.
            if (!string.IsNullOrEmpty(Artist) && !string.IsNullOrEmpty(Song))
            {
                return $"{Artist} - {Song}";
            }

            return Song;
        }

        /// <summary>
        /// Formats the track time.
        /// </summary>
        /// <param name="seconds">The seconds.</param>
        /// <returns>System.String.</returns>
        private static string FormatTrackTime(double seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }

            // Seconds are rounded to the nearest whole. For example, 89.6 gives "01:30".
            var time = new TimeSpan(0, 0, Convert.ToInt32(seconds));

            // Only the minutes component is shown, so hours are dropped. For example, 3725 s gives
            // "02:05".
            return time.ToString("mm\\:ss");
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(ITrack other)
        {
            if (other == null)
            {
                return false;
            }

            // Identity is Artist, Song and TrackId. Title, channel and progress are ignored, and
            // strings are compared ordinally.
            return Artist == other.Artist &&
                   Song == other.Song &&
                   TrackId == other.TrackId;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            // Any ITrack goes to the ITrack overload. Other objects fall back to the base class's
            // Equals.
            if (obj is ITrack) return Equals(obj as ITrack);
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. </returns>
        public override int GetHashCode()
        {
            // TrackId is one of the equality fields, so equal tracks share a hash.
            return TrackId?.GetHashCode() ?? 0;
        }
    }
}
