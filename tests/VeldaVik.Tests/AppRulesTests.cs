/*
 * Checks the rules the app's services keep together, as a ViewModelLocator joins them: favorites
 * and the recent list across a restart, the order of next and previous, a late track answer, short
 * search queries, and the values derived for channel and track view models. Every test starts an
 * app. A restart is Phone.Reset followed by StartApp again, so whatever a test reads after it must
 * have come through the app's stored state.
 */
using System.Collections.Generic;
using System.Linq;
using VeldaVik.Common.Api.Models;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Services.Interfaces;
using VeldaVik.Common.Utils;
using VeldaVik.Services.Interfaces;
using VeldaVik.ViewModels;
using WinRT;
using Xunit;

namespace VeldaVik.Tests
{
    /// <summary>
    /// The rules that the jobs rest on, through the app's services as its ViewModelLocator joins them.
    /// </summary>
    public class AppRulesTests : PhoneTest
    {

        /// <summary>
        /// xUnit makes a new instance for each test, so every test begins with an app of its own.
        /// </summary>
        public AppRulesTests()
        {
            StartApp();
        }

        static void StartApp()
        {
            // The locator is made before Init is fetched through Get; the restarting tests keep
            // that same order after Phone.Reset.
            Ui(() => new ViewModelLocator());
            Ui(() => Get<IStartupService>().Init());
        }

        static IChannel Channel(ChannelState state)
        {
            return Get<IFabric>().CreateChannelViewModel(state);
        }

        static void Play(ChannelState state)
        {
            Ui(() => Get<IBroadcastService>().PlayChannel(Channel(state)));
        }

        static string[] Recent()
        {
            // Titles, newest first, as the recent list holds them.
            return Get<IRecentService>().RecentChannels.Select(c => c.Title).ToArray();
        }

        [Fact]
        public void A_favorite_toggled_on_and_off_is_kept_and_read_back_by_a_new_locator()
        {
            var favorites = Get<IFavoritesService>();
            var rock = Channel(Rock);
            favorites.ToggleFavoriteChannel(rock);
            Assert.True(rock.IsFavorite);
            // Rock is toggled on and off again around Jazz, so after the restart only Jazz may be
            // stored and seen as a favorite by newly made view models.
            favorites.ToggleFavoriteChannel(Channel(Jazz));
            favorites.ToggleFavoriteChannel(rock);
            Assert.False(rock.IsFavorite);

            Phone.Reset();
            StartApp();

            Assert.Equal(new[] { Jazz }, Get<IFavoritesService>().FavoriteChannels);
            Assert.True(Channel(Jazz).IsFavorite);
            Assert.False(Channel(Rock).IsFavorite);
        }

        [Fact]
        public void The_recent_list_moves_a_replayed_channel_to_the_front_and_drops_the_eleventh()
        {
            // Ten stored channels, "Old 1" to "Old 10", fill the list before a restart loads it.
            // Playing Rock makes eleven, so "Old 10" drops. Jazz drops "Old 9". Replaying Rock
            // only moves it to the front, so nothing drops and "Old 8" stays last.
            var old = Enumerable.Range(1, 10).Select(i => new ChannelState("Old " + i, "10" + i, null, ChannelType.Professional, null));
            Get<IStorageService>().SaveObject("recentChannels", old.ToList());
            Phone.Reset();
            StartApp();

            Play(Rock);
            Assert.Equal(10, Recent().Length);
            Assert.Equal(new[] { "Velda Rock", "Old 1" }, Recent().Take(2));
            Assert.Equal("Old 9", Recent().Last());

            Play(Jazz);
            Play(Rock);
            Assert.Equal(new[] { "Velda Rock", "Night Jazz", "Old 1" }, Recent().Take(3));
            Assert.Equal("Old 8", Recent().Last());

            Phone.Reset();
            StartApp();
            Assert.Equal(new[] { "Velda Rock", "Night Jazz", "Old 1" }, Recent().Take(3));
        }

        [Fact]
        public void Next_favorite_wraps_after_the_last_and_previous_is_the_second_recent_channel()
        {
            // Favorites are Rock, Jazz, Synth in that order. From Jazz, next gives Synth ("7"),
            // and next again wraps to Rock ("5"). The recent list then starts Rock, Synth, so
            // previous gives Synth again.
            foreach (var state in new[] { Rock, Jazz, Synth })
            {
                Get<IFavoritesService>().ToggleFavoriteChannel(Channel(state));
            }
            var broadcast = Get<IBroadcastService>();
            Play(Jazz);

            Ui(() => { broadcast.PlayNext(); return 0; });
            // The switch is awaited with WaitUntil rather than checked right after the call.
            WaitUntil(() => broadcast.ActiveChannel.Id == "7");
            Ui(() => { broadcast.PlayNext(); return 0; });
            WaitUntil(() => broadcast.ActiveChannel.Id == "5");
            Ui(() => { broadcast.PlayPrevious(); return 0; });
            WaitUntil(() => broadcast.ActiveChannel.Id == "7");
        }

        [Fact]
        public void The_active_track_stays_the_active_channels_when_the_channel_before_it_answers_later()
        {
            // Only channel 5's track-on-air request answers late. The restart that follows starts
            // the app that meets that delay.
            UseSlowApi("/getTrackOnAir/5/");
            Phone.Reset();
            StartApp();
            var broadcast = Get<IBroadcastService>();

            Play(Rock);
            Play(Jazz);
            WaitUntil(() => broadcast.ActiveTrack != null);
            // Waiting out the slow answer lets Rock's late track arrive, so the check sees whether
            // it replaced Jazz's.
            WaitOutSlowAnswers();

            Assert.DoesNotContain(broadcast.ActiveTrack.Title, RockPlaylist);
        }

        [Fact]
        public void A_search_of_fewer_than_three_letters_asks_with_an_empty_query()
        {
            var search = Get<IFabric>().CreateSearchViewModel(ChannelType.Professional);

            // "jaz" has three letters and finds two channels. "ja" has two, is sent as an empty
            // query, and must leave no results.
            Ui(() => search.SearchQuery = "jaz");
            WaitUntil(() => search.FoundChannels == "Channels found: 2");
            Ui(() => search.SearchQuery = "ja");
            WaitUntil(() => search.FoundChannels == "Channels found: 0");

            Assert.Empty(search.SearchResultChannels);
        }

        [Fact]
        public void A_channels_description_loses_its_html_tags_nbsp_and_runs_of_spaces_and_a_missing_one_is_empty()
        {
            // GetChannel runs through Ui and its task is waited on here, on the test thread.
            var rock = Ui(() => Get<IRadioService>().GetChannel("5", ChannelType.Professional)).GetAwaiter().GetResult();
            var found = Get<IFabric>().CreateChannelViewModel(new SearchResult { Id = 5, Title = "Velda Rock" });

            Assert.Equal("The loudest rock on air, all day.", Get<IFabric>().CreateChannelInfoViewModel(rock).Description);
            // A channel made from a search result has no description, and gives an empty string
            // rather than null.
            Assert.Equal(string.Empty, Get<IFabric>().CreateChannelInfoViewModel(found).Description);
        }

        [Fact]
        public void A_tracks_title_and_durations_come_from_a_track_or_from_a_broadcast()
        {
            var fabric = Get<IFabric>();
            // StartSong 1000 and FinishSong 1090 make 90 seconds. LastTime 30 leaves 60 played,
            // 60/90 is 66.7, shown as 67. The displays read 01:30, 01:00 and 00:30, and the title
            // joins performer and title with " - ".
            var track = fabric.CreateTrackViewModel(new Track
            {
                About = new TrackInfo { TitleExecutor = "Kari Lund", Title = "Stone and Salt" },
                Stat = new TrackStatInfo { StartSong = 1000, FinishSong = 1090, LastTime = 30 }
            }, "Velda Rock");
            // A broadcast has no Stat, so its duration is 0. Its title, time played and id are
            // taken from Short.Title, WasTime and Id.
            var broadcast = fabric.CreateTrackViewModel(new Broadcast
            {
                Id = "5-1000",
                WasTime = "12:58",
                Short = new TrackShortInfo { Title = "The Fjords - Cold Fire", TitleExecutor = "The Fjords", TitleTrack = "Cold Fire" }
            }, "Velda Rock");

            Assert.Equal("Kari Lund - Stone and Salt", track.Title);
            Assert.Equal(new object[] { 90.0, 60.0, 67, "01:30", "01:00", "00:30" },
                new object[] { track.TrackSecondsDuration, track.TrackProgress, track.TrackProgressPercentage,
                    track.TrackDisplayDuration, track.TrackDisplayProgress, track.TrackDisplayLeftDuration });
            Assert.Equal(new[] { "The Fjords - Cold Fire", "12:58", "5-1000" }, new[] { broadcast.Title, broadcast.WasPlayed, broadcast.TrackId });
            Assert.Equal(0, broadcast.TrackSecondsDuration);
            // The track must be found in a set that also holds a different view model.
            Assert.Contains(track, new HashSet<ITrack> { broadcast, track });
        }
    }
}
