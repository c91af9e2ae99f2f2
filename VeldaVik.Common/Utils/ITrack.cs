/*
 * Track data gives artist, song, cover, channel and title as text, and gives duration and progress
 * both as display strings and as numbers.
 */
namespace VeldaVik.Common.Utils
{
	public interface ITrack
	{
		string Artist { get; }
		string Song { get; }
		string AlbumCover { get; }
		string WasPlayed { get; }
		string Title { get; }
		string TrackDisplayDuration { get; }
		string TrackDisplayProgress { get; }
		string TrackDisplayLeftDuration { get; }
		double TrackSecondsDuration { get; }
		double TrackProgress { get; }
		int TrackProgressPercentage { get; }
		/// <summary>
		/// LeftDuration is the only member with a setter.
		/// </summary>
		double LeftDuration { get; set; }
		string TrackId { get; }
		string ChannelName { get; }
		string SongDisplay { get; }
	}
}
