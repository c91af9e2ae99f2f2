/*
 * Runs StreamPlaybackTask on a fresh BackgroundTaskInstance for each test and speaks to it only as
 * the app does, through BackgroundMediaPlayer messages. Send puts each value under its message
 * key. Every message back is read from its ActiveStream entry into _answers, so a test sees which
 * channel the task reports and how often. The checks read the player's source and state, the lock
 * screen controls and the saved settings.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using BackgroundAudioTask;
using Newtonsoft.Json;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Services.Implementations;
using VeldaVik.Common.Utils;
using Windows.ApplicationModel.Background;
using Windows.Foundation.Collections;
using Windows.Media;
using Windows.Media.Playback;
using WinRT;
using Xunit;

namespace VeldaVik.Tests
{
    /// <summary>
    /// The background task as the phone runs it, spoken to in the app's messages, with RadioApi behind it.
    /// </summary>
    public class StreamPlaybackTaskTests : PhoneTest
    {
        /// <summary>
        /// Only an address to compare the player's source with.
        /// </summary>
        const string RockUrl = "http://127.0.0.1:9/rock";

        readonly BackgroundTaskInstance _instance = new BackgroundTaskInstance();
        readonly ConcurrentQueue<MediaStream> _answers = new ConcurrentQueue<MediaStream>();

        public StreamPlaybackTaskTests()
        {
            new StreamPlaybackTask().Run(_instance);
            BackgroundMediaPlayer.MessageReceivedFromBackground += (sender, e) =>
                _answers.Enqueue(JsonConvert.DeserializeObject<MediaStream>((string)e.Data["ActiveStream"]));
        }

        static SystemMediaTransportControls Transport => SystemMediaTransportControls.GetForCurrentView();

        static void Send(string key, object value)
        {
            // Strings go as they are, so empty requests and track names aren't quoted; other
            // values go as JSON.
            BackgroundMediaPlayer.SendMessageToBackground(new ValueSet { { key, value as string ?? JsonConvert.SerializeObject(value) } });
        }

        static MediaStream[] Streams(params ChannelState[] channels)
        {
            // Streams with no URL, as the favorites and recent lists send them.
            return channels.Select(channel => new MediaStream(channel, null)).ToArray();
        }

        [Fact]
        public void PlayStream_plays_the_url_or_the_channels_server_and_answers_the_active_stream()
        {
            Send("PlayStream", new MediaStream(Rock, RockUrl));

            Assert.Equal(RockUrl, Phone.PlayerSource.ToString());
            Assert.Equal(MediaPlayerState.Playing, Player.CurrentState);
            Assert.Equal("Velda Rock", Transport.DisplayUpdater.MusicProperties.Title);
            Assert.Equal(Rock, _answers.Last().Channel);

            // With no URL the task plays the channel's stream from the API server; Night Jazz is
            // id 6.
            Send("PlayStream", new MediaStream(Jazz, null));
            WaitForStream("6");
            Assert.Equal(Jazz, _answers.Last().Channel);

            var answered = _answers.Count;
            // Night Jazz is already active, so this message changes neither the source nor the
            // answers.
            Send("PlayStream", new MediaStream(Jazz, RockUrl));
            Assert.EndsWith("/stream/6/channel/MP3/128", Phone.PlayerSource.ToString());
            Assert.Equal(answered, _answers.Count);
        }

        [Fact]
        public void SetStream_sets_the_source_paused_SetStreamName_shows_the_artist_line_and_RequestActiveStream_answers()
        {
            // With no stream set the task has nothing to answer.
            Send("RequestActiveStream", string.Empty);
            Assert.Empty(_answers);

            Send("SetStream", new MediaStream(Rock, RockUrl));
            Send("SetStreamName", "The Fjords - Northern Road");
            Send("RequestActiveStream", string.Empty);

            Assert.Equal(RockUrl, Phone.PlayerSource.ToString());
            Assert.Equal(MediaPlayerState.Paused, Player.CurrentState);
            Assert.Equal("Velda Rock", Transport.DisplayUpdater.MusicProperties.Title);
            Assert.Equal("The Fjords - Northern Road", Transport.DisplayUpdater.MusicProperties.Artist);
            Assert.Equal(new[] { Rock, Rock }, _answers.Select(a => a.Channel));
        }

        [Fact]
        public void Next_plays_the_next_favorite_and_wraps_but_only_with_two_favorites_or_more_and_a_server_found()
        {
            // With one favorite, next stays off and a press leaves the player with no source.
            Send("SetFavorites", Streams(Rock));
            Assert.False(Transport.IsNextEnabled);
            Phone.Press(SystemMediaTransportControlsButton.Next);
            Assert.Null(Phone.PlayerSource);

            Send("SetFavorites", Streams(Rock, Jazz, Synth));
            Assert.True(Transport.IsNextEnabled);
            var api = Environment.GetEnvironmentVariable("VELDAVIK_API_URL");
            // No server answers at this address, so this press finds no stream; once the address
            // is back, the presses still begin at Velda Rock, and the fourth wraps to it.
            UseApi("http://127.0.0.1:9");
            Phone.Press(SystemMediaTransportControlsButton.Next);
            UseApi(api);
            foreach (var id in new[] { "5", "6", "7", "5" })
            {
                Phone.Press(SystemMediaTransportControlsButton.Next);
                WaitForStream(id);
            }
        }

        [Fact]
        public void Previous_plays_the_previous_recent_stream_passing_over_the_active_one_and_again_goes_further_back()
        {
            Send("PlayStream", new MediaStream(Rock, RockUrl));
            Send("SetRecent", Streams(Rock));
            Assert.False(Transport.IsPreviousEnabled);

            Send("SetRecent", Streams(Rock, Jazz, Synth));
            Assert.True(Transport.IsPreviousEnabled);
            // Previous passes over Velda Rock, which is active, and plays Night Jazz; the next
            // press goes further back, to Synth Wave.
            Phone.Press(SystemMediaTransportControlsButton.Previous);

            WaitForStream("6");
            Assert.Equal(Jazz, _answers.Last().Channel);

            Phone.Press(SystemMediaTransportControlsButton.Previous);
            WaitForStream("7");
        }

        [Fact]
        public void Play_and_pause_buttons_drive_the_player_and_keep_whether_audio_is_active()
        {
            Send("SetStream", new MediaStream(Rock, RockUrl));

            Phone.Press(SystemMediaTransportControlsButton.Play);
            Assert.Equal(MediaPlayerState.Playing, Player.CurrentState);
            Assert.Equal(MediaPlaybackStatus.Playing, Transport.PlaybackStatus);
            // A new SettingsService reads back the flag stored when play was pressed.
            Assert.True(new SettingsService().IsBackgroundAudioActive);

            Phone.Press(SystemMediaTransportControlsButton.Pause);
            Assert.Equal(MediaPlayerState.Paused, Player.CurrentState);
            Assert.Equal(MediaPlaybackStatus.Paused, Transport.PlaybackStatus);
            Assert.False(new SettingsService().IsBackgroundAudioActive);
        }

        [Fact]
        public void Cancelling_the_task_shuts_the_player_down_and_completes_its_deferral()
        {
            Send("PlayStream", new MediaStream(Rock, RockUrl));
            // Kept before cancelling, so the asserts read the player the task shut down.
            var player = Player;

            _instance.Cancel(BackgroundTaskCancellationReason.Abort);

            Assert.Equal(MediaPlayerState.Closed, player.CurrentState);
            Assert.True(_instance.IsCompleted);
        }
    }
}
