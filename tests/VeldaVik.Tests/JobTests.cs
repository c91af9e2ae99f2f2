/*
 * Drives the app's jobs end to end through its view models, as the pages' bindings would, and
 * checks what the user would see: the shown page's view model, the lock screen's lines, the
 * player's source and state, files in the local folder and what the phone prints. Launch starts
 * the app and waits for a page whose view model is of the asked type. Every read and command goes
 * through Ui, so it runs on the app's UI thread. WaitUntil polls for results that come later from
 * the API or the player. Three tests hold one request back with UseSlowApi, to check that a late
 * answer doesn't replace a newer pick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Windows.Input;
using PhoneHost;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Extensions;
using VeldaVik.Common.Services.Interfaces;
using VeldaVik.Common.Utils;
using VeldaVik.ViewModels;
using Windows.ApplicationModel.Core;
using Windows.Media;
using Windows.Media.Playback;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using WinRT;
using Xunit;

namespace VeldaVik.Tests
{
    /// <summary>
    /// Each job from the app's launch on a fresh phone, driven as the pages' bindings would drive it,
    /// checked by what the user would see.
    /// </summary>
    public class JobTests : PhoneTest
    {
        /// <summary>
        /// The lock screen's lines: Title carries the active channel and Artist the track on air.
        /// </summary>
        static MusicDisplayProperties Transport => SystemMediaTransportControls.GetForCurrentView().DisplayUpdater.MusicProperties;

        /// <summary>
        /// The view model of the page in the window's root frame, read on the UI thread; null while
        /// the content is not a Frame holding a Page.
        /// </summary>
        static object Shown => Ui(() => ((Window.Current.Content as Frame)?.Content as Page)?.DataContext);

        /// <summary>
        /// A second call in one test acts as a relaunch: the local folder stays the same, and so do
        /// the favorites and recent channels saved in it.
        /// </summary>
        static T Launch<T>(string arguments = null)
        {
            Host.Start(arguments);
            return WaitFor<T>();
        }

        static T WaitFor<T>()
        {
            WaitUntil(() => Shown is T);
            return (T)Shown;
        }

        static void Tap(ICommand command, object parameter = null)
        {
            Ui(() =>
            {
                // Execute runs on the UI thread as a tap would; the true result is there only so
                // the lambda fits Ui<T>, which must give back a value.
                command.Execute(parameter);
                return true;
            });
        }

        static string Names(IEnumerable items)
        {
            // Titles are joined by ", ", and each GroupedItem<IChannel> is flattened into its
            // channels' titles, so a grouped list reads as one line: a group holding Velda Rock
            // and Rock Classics gives "Velda Rock, Rock Classics". A null list gives null and an
            // empty one an empty string.
            return items == null ? null : string.Join(", ", items.Cast<object>().Select(item =>
                item is GroupedItem<IChannel> ? Names(((GroupedItem<IChannel>)item).Items) : (string)((dynamic)item).Title));
        }

        static IList<ChannelViewModel> WaitForAir(MainViewModel main)
        {
            // Waiting for all three air channels keeps the indices the tests use fixed: 0 is Velda
            // Rock, 1 Night Jazz and 2 Synth Wave.
            WaitUntil(() => Ui(() => main.Air.AirChannels?.Count) == 3);
            return Ui(() => main.Air.AirChannels.Cast<ChannelViewModel>().ToList());
        }

        /// <summary>
        /// Counts the broadcast service's track progress events in three seconds: each timer of a channel sends one a second.
        /// </summary>
        static int ProgressEventsInThreeSeconds()
        {
            var count = 0;
            // Only ProgressChanged events count; other play states reach the handler without
            // adding to it.
            EventHandler<TrackPlayStateChangedArgs> counter = (sender, args) => count += args.State == TrackPlayState.ProgressChanged ? 1 : 0;
            var broadcast = Get<IBroadcastService>();
            // The handler is added and removed on the UI thread, and count is read there after
            // removal, so no event adds to it once the result is taken.
            Ui(() => { broadcast.TrackStateChanged += counter; return 0; });
            // One channel's timer sends about three events in this time, so the callers' limit of
            // four holds with one timer and fails if a second one also ticks.
            Thread.Sleep(3000);
            return Ui(() => { broadcast.TrackStateChanged -= counter; return count; });
        }

        [Fact]
        public void Launch_opens_the_main_hub_on_professional_and_lists_the_air_group()
        {
            var main = Launch<MainViewModel>();

            Assert.Equal(new[] { "recent", "favorites", "on air", "professional", "personal", "about" }, main.Sections.Select(s => s.Title));
            // Index 3 of the sections above is professional, the tab a first launch opens on.
            Assert.Equal(3, main.SelectedTabIndex);
            WaitUntil(() => Ui(() => Names(main.Air.AirChannels)) == "Velda Rock, Night Jazz, Synth Wave");
        }

        [Fact]
        public void Professional_groups_by_theme_or_genre_and_a_group_opens_its_channels()
        {
            // Requests whose path holds this part wait a second, so an answer for that group can
            // come after one asked for later.
            UseSlowApi("/ListChannels/channel/3/");
            var professional = Launch<MainViewModel>().Professional;
            WaitUntil(() => Ui(() => Names(professional.Groups)) == "Classics, Night, Drive");

            // By genre the groups begin with On air, so Groups[1] is Rock.
            Tap(professional.GroupByGenreCommand);
            WaitUntil(() => Ui(() => Names(professional.Groups)) == "On air, Rock, Jazz, Electronic");
            Tap(professional.GroupSelectedCommand, new ItemClickEventArgs { ClickedItem = Ui(() => professional.Groups[1]) });

            var group = WaitFor<GroupPageViewModel>();
            WaitUntil(() => Ui(() => Names(group.GroupedChannels)) == "Velda Rock, Rock Classics");
            // The group page takes its title from the section it came from, not from the group.
            Assert.Equal("professional", group.Title);
            // Groups[2] is picked and at once replaced by Groups[1]; once the held-back answer is
            // in, the Rock channels of the later pick must still be listed.
            Tap(group.GroupSelectedCommand, Ui(() => group.Groups[2]));
            Tap(group.GroupSelectedCommand, Ui(() => group.Groups[1]));
            WaitOutSlowAnswers();
            Assert.Equal("Velda Rock, Rock Classics", Ui(() => Names(group.GroupedChannels)));
            Tap(group.GroupSelectedCommand, Ui(() => group.Groups[2]));
            // Picked alone, Groups[2] lists its jazz channels.
            WaitUntil(() => Ui(() => Names(group.GroupedChannels)) == "Night Jazz, Smooth Jazz");
        }

        [Fact]
        public void Personal_lists_the_channels_of_the_first_style_then_of_another_one_picked()
        {
            UseSlowApi("/ListChannels/personal/0/2/");
            var main = Launch<MainViewModel>();
            var personal = main.Personal;
            // Index 4 is the personal tab; the wait below sees its styles and the first style's
            // channels.
            Ui(() => main.SelectedTabIndex = 4);

            WaitUntil(() => Ui(() => Names(personal.PersonalGroups) + " / " + Names(personal.GroupedChannels))
                            == "Indie, Lounge / Indie Garage, Indie Morning");
            // Lounge is picked and Indie right after it; when the held-back answers are in,
            // Indie's channels must still be listed.
            Tap(personal.GroupSelectedCommand, Ui(() => personal.PersonalGroups[1]));
            Tap(personal.GroupSelectedCommand, Ui(() => personal.PersonalGroups[0]));
            WaitOutSlowAnswers();
            Assert.Equal("Indie Garage, Indie Morning", Ui(() => Names(personal.GroupedChannels)));
            Tap(personal.GroupSelectedCommand, Ui(() => personal.PersonalGroups[1]));
            WaitUntil(() => Ui(() => Names(personal.GroupedChannels)) == "Lounge Bar");
        }

        [Fact]
        public void Tapping_a_channel_plays_it_in_every_list_and_tapping_again_pauses_it()
        {
            var main = Launch<MainViewModel>();
            var rock = WaitForAir(main)[0];

            Tap(rock.SelectedCommand);
            // Velda Rock has id 5, so its stream path ends in /stream/5/channel/MP3/128.
            WaitForStream("5");
            // The play state shows in the air item, in the main view model and in the recent list,
            // which holds the channel as its only entry.
            WaitUntil(() => Ui(() => rock.IsPlaying && main.IsPlaying && main.ActiveChannel?.Title == "Velda Rock"
                                     && Names(main.RecentChannels.RecentChannels) == "Velda Rock"
                                     && main.RecentChannels.RecentChannels[0].IsPlaying));
            WaitUntil(() => Transport.Title == "Velda Rock" && Transport.Artist == Ui(() => main.ActiveTrack?.Title));
            // The recent list is saved to recentChannels.json in the local folder.
            Assert.Contains("Velda Rock", File.ReadAllText(Path.Combine(AppData, "LocalState", "recentChannels.json")));

            // A second tap on the playing channel pauses the player and clears the playing flags.
            Tap(rock.SelectedCommand);
            WaitUntil(() => Player.CurrentState == MediaPlayerState.Paused && Ui(() => !rock.IsPlaying && !main.IsPlaying));
        }

        [Fact]
        public void The_player_bar_plays_pauses_goes_next_and_previous_favors_and_opens_the_active_channel()
        {
            var main = Launch<MainViewModel>();
            var air = WaitForAir(main);
            // Two favorites, Velda Rock and Night Jazz, give next a channel to go to.
            Tap(air[0].ToggleFavoriteCommand);
            Tap(air[1].ToggleFavoriteCommand);
            Tap(air[0].SelectedCommand);
            WaitForStream("5");
            // Previous is off while the recent list holds only the channel playing.
            Assert.Equal(new[] { true, true, false }, Ui(() => new[] { main.IsNextEnabled, main.IsPlayEnabled, main.IsPreviousEnabled }));

            // Next goes from Velda Rock to the next favorite, Night Jazz, id 6; the recent list
            // then has an earlier channel, which turns previous on.
            Tap(main.NextCommand);
            WaitForStream("6");
            WaitUntil(() => Ui(() => main.IsPreviousEnabled));
            Tap(main.PreviousCommand);
            WaitForStream("5");

            Tap(main.PlayPauseCommand);
            WaitUntil(() => Player.CurrentState == MediaPlayerState.Paused && !Ui(() => main.IsPlaying));
            Tap(main.PlayPauseCommand);
            WaitForStream("5");

            // With Velda Rock no longer a favorite, only Night Jazz is left, so next turns off and
            // tapping it keeps Velda Rock.
            Tap(main.ToggleFavoriteCommand);
            Assert.False(Ui(() => main.IsActiveChannelFavorite || main.IsNextEnabled));
            Tap(main.NextCommand);
            Assert.Equal("Velda Rock", Ui(() => main.ActiveChannel.Title));

            Tap(main.OpenActiveChannelCommand);
            var page = WaitFor<ChannelPageViewModel>();
            WaitUntil(() => Ui(() => page.Channel?.Title) == "Velda Rock");
            WaitUntil(() => Ui(() => ((ChannelStateViewModel)page.Sections?[0])?.TrackOnAir) != null);
            // Opening the page must not start a second progress timer for the playing channel.
            Assert.True(ProgressEventsInThreeSeconds() <= 4);

            Assert.True(Phone.PressBack());
            // The channel page left behind keeps Velda Rock as its active channel after Night Jazz
            // starts from the hub.
            Tap(air[1].SelectedCommand);
            WaitUntil(() => Ui(() => main.ActiveChannel.Title) == "Night Jazz");
            Assert.Equal("Velda Rock", Ui(() => page.ActiveChannel.Title));
        }

        [Fact]
        public void A_favorite_toggled_on_a_channel_joins_the_favorites_section_and_is_kept_across_launches()
        {
            var main = Launch<MainViewModel>();
            var jazz = WaitForAir(main)[1];
            // The toggle shows at once, with no wait, in the item and in the favorites section.
            Tap(jazz.ToggleFavoriteCommand);
            Assert.True(jazz.IsFavorite);
            Assert.Equal("Night Jazz", Ui(() => Names(main.FavoriteChannels.FavoriteChannels)));

            // The relaunch reads the favorite back from the local folder: the section holds Night
            // Jazz alone, and its air item is marked as favorite.
            main = Launch<MainViewModel>();
            var favorite = Ui(() => (ChannelViewModel)main.FavoriteChannels.FavoriteChannels.Single());
            Assert.Equal("Night Jazz", favorite.Title);
            Assert.True(WaitForAir(main)[1].IsFavorite);

            // Unfavoring from the favorites section empties it and clears the flag on the air item
            // too.
            Tap(favorite.ToggleFavoriteCommand);
            Assert.Empty(Ui(() => main.FavoriteChannels.FavoriteChannels.ToList()));
            Assert.False(Ui(() => main.Air.AirChannels[1].IsFavorite));
        }

        [Fact]
        public void The_track_on_air_counts_down_each_second_and_the_next_one_is_shown_when_it_ends()
        {
            var data = JsonNode.Parse(File.ReadAllText(RadioData));
            // Every track in a copy of the radio data is cut to six seconds, so the track on air
            // ends within the fifteen-second wait below.
            foreach (var track in data["tracks"].AsArray())
            {
                track["duration"] = 6;
            }
            var path = Path.Combine(AppData, "radio.json");
            File.WriteAllText(path, data.ToJsonString());
            // A server of its own serves this copy; the shared one keeps the full data.
            var api = StartApi(path);
            UseApi(api.Urls.First());

            var main = Launch<MainViewModel>();
            Tap(WaitForAir(main)[0].SelectedCommand);
            WaitUntil(() => Ui(() => main.ActiveTrack) != null);
            var first = Ui(() => main.ActiveTrack.Title);
            var left = new List<double>();
            // Each distinct seconds-left value of the first track is kept in the order seen, until
            // another title is on air.
            WaitUntil(() =>
            {
                var shown = Ui(() => Tuple.Create(main.ActiveTrack.Title, main.ActiveTrack.LeftDuration));
                if (shown.Item1 == first && !left.Contains(shown.Item2))
                {
                    left.Add(shown.Item2);
                }
                return shown.Item1 != first;
            }, 15);
            api.StopAsync().Wait();

            // The next title follows the first in RockPlaylist and wraps after four: if Cold Fire,
            // at index 3, came first, Northern Road, at index 0, must follow.
            Assert.Equal(RockPlaylist[(Array.IndexOf(RockPlaylist, first) + 1) % 4], Ui(() => main.ActiveTrack.Title));
            Assert.True(left.Count >= 2);
            // The values must fall by one a second with none skipped, for example 4, 3, 2, 1, 0,
            // and end at zero.
            Assert.Equal(Enumerable.Range(0, left.Count).Select(i => left[0] - i), left);
            Assert.Equal(0, left.Last());
            WaitUntil(() => Transport.Artist == Ui(() => main.ActiveTrack.Title));
        }

        [Fact]
        public void The_channel_page_shows_the_track_on_air_the_history_and_the_description_and_plays_and_favors_its_channel()
        {
            var main = Launch<MainViewModel>();
            Tap(WaitForAir(main)[0].OpenChannelInfoCommand);
            var page = WaitFor<ChannelPageViewModel>();
            WaitUntil(() => Ui(() => page.Sections) != null);
            // Section 0 holds the channel's state and section 1 its info.
            var state = (ChannelStateViewModel)page.Sections[0];
            var info = (ChannelInfoViewModel)page.Sections[1];
            WaitUntil(() => Ui(() => state.ChannelHistory?.Count) == 20);

            var onAir = Array.IndexOf(RockPlaylist, Ui(() => state.TrackOnAir.Title));
            // The history begins with the track played before the one on air; (onAir + 3) % 4
            // steps back one in the four-track playlist, so on air at index 0 gives index 3.
            Assert.Equal(RockPlaylist[(onAir + 3) % 4], Ui(() => state.ChannelHistory[0].Title));
            Assert.Equal("The loudest rock on air, all day.", info.Description);

            // The page's play button plays its own channel, Velda Rock.
            Tap(page.PlayPauseCommand);
            WaitForStream("5");
            WaitUntil(() => Ui(() => page.ActiveTrack) != null);
            Assert.True(ProgressEventsInThreeSeconds() <= 4);
            // Favoring on the page shows at once in the hub's favorites section.
            Tap(page.ToggleFavoriteCommand);
            Assert.Equal("Velda Rock", Ui(() => Names(main.FavoriteChannels.FavoriteChannels)));
            WaitUntil(() => Ui(() => page.IsPlaying));
            Tap(page.PlayPauseCommand);
            WaitUntil(() => Player.CurrentState == MediaPlayerState.Paused);

            Assert.True(Phone.PressBack());
            // Back on the hub, the player bar shows the page's channel as active, favorite and
            // playable.
            WaitUntil(() => Ui(() => main.ActiveChannel?.Title == "Velda Rock" && main.IsActiveChannelFavorite && main.IsPlayEnabled));
        }

        [Fact]
        public void Search_finds_channels_of_its_tabs_type_from_three_letters_and_opens_on_the_personal_tab_from_there()
        {
            // Searches whose path holds this part wait a second; "jazzy" holds it too, so its
            // answer comes after the one for "rock", typed right after it.
            UseSlowApi("/SearchChannels/channel/20/jazz");
            Tap(Launch<MainViewModel>().OpenSearchCommand);
            var search = WaitFor<SearchPageViewModel>();
            var professional = search.Sections[0];
            Func<string> found = () => Ui(() => professional.FoundChannels + ": " + Names(professional.SearchResultChannels));
            Assert.Equal(new[] { "professional", "personal", "all" }, search.Sections.Select(s => s.Title));
            Assert.Equal(0, Ui(() => search.SelectedTabIndex));

            WaitUntil(() => Ui(() => professional.FoundChannels) != null);
            Ui(() => search.SearchQuery = "jazz");
            WaitUntil(() => found() == "Channels found: 2: Night Jazz, Smooth Jazz");
            Ui(() => search.SearchQuery = "jazzy");
            Ui(() => search.SearchQuery = "rock");
            // Once the held-back answers are in, the results must still be those of the last
            // query.
            WaitOutSlowAnswers();
            Assert.Equal("Channels found: 2: Velda Rock, Rock Classics", found());
            // Two letters are too few for a search, so the tab shows a count of zero and no names.
            Ui(() => search.SearchQuery = "ja");
            WaitUntil(() => found() == "Channels found: 0: ");
            // Tab 2, all, also finds personal channels such as the indie ones.
            Ui(() => search.SelectedTabIndex = 2);
            WaitUntil(() => Ui(() => search.Sections[2].FoundChannels) != null);
            Ui(() => search.SearchQuery = "indie");
            WaitUntil(() => Ui(() => Names(search.Sections[2].SearchResultChannels)) == "Indie Garage, Indie Morning");

            Assert.True(Phone.PressBack());
            // From the hub, the personal search opens the search page on tab 1.
            Tap(WaitFor<MainViewModel>().OpenPersonalSearchCommand);
            WaitUntil(() => Shown is SearchPageViewModel && Ui(() => search.SelectedTabIndex) == 1);
        }

        [Fact]
        public void About_rates_reports_and_opens_the_about_page_on_its_tab()
        {
            var menu = Launch<MainViewModel>().About.MenuItems;
            // Menu order: 0 rates, 1 reports, 2 opens about us and 3 development.
            Assert.Equal("rate the app, report a problem, about us, development", Names(menu));

            // These two leave the app, so their effects are read from what the phone printed: a
            // store review launch, and an email whose text holds the device's name.
            Tap(menu[0].Command);
            Tap(menu[1].Command);
            WaitUntil(() => Printed.Contains("email: "));
            Assert.Contains("launch: ms-windows-store:reviewapp?appid=00000000-0000-0000-0000-000000000000", Printed);
            Assert.Contains("email: to feedback@radio.example; subject VeldaVik feedback; body [Describe the problem here]", Printed);
            Assert.Contains("Device: " + Environment.MachineName, Printed);

            // Development opens the about page on its second tab; about us opens it on its first.
            Tap(menu[3].Command);
            var about = WaitFor<AboutPageViewModel>();
            WaitUntil(() => Ui(() => about.SelectedTabIndex) == 1);
            Assert.True(Phone.PressBack());
            Tap(menu[2].Command);
            WaitUntil(() => Shown is AboutPageViewModel && Ui(() => about.SelectedTabIndex) == 0);
        }

        [Fact]
        public void A_pinned_tile_keeps_the_logo_and_launching_from_it_opens_and_plays_its_channel()
        {
            var main = Launch<MainViewModel>();
            var air = WaitForAir(main);
            Tap(air[0].SelectedCommand);
            WaitForStream("5");

            Tap(main.CreateChannelTileCommand);
            // The logo is named by the MD5 hash of the title followed by the id, "Velda Rock5",
            // and saved in the local folder.
            var id = ("Velda Rock" + "5").CalculateMd5Hash();
            // The printed line holds the tile's title, the launch arguments it carries and its
            // logo's local URI.
            WaitUntil(() => Printed.Contains("tile: Velda Rock | Channel?id=5,type=channel | ms-appdata:///local/" + id));
            Assert.True(File.Exists(Path.Combine(AppData, "LocalState", id)));
            // Another channel plays first, so the launch below must switch back to the tile's
            // channel.
            Tap(air[1].SelectedCommand);
            WaitForStream("6");

            var page = Launch<ChannelPageViewModel>("Channel?id=5,type=channel");
            WaitForStream("5");
            Assert.Equal("Velda Rock", Ui(() => page.Channel.Title));
        }

        [Fact]
        public void A_relaunch_opens_on_recent_sets_the_last_channel_and_plays_it_again_only_if_it_was_playing()
        {
            var main = Launch<MainViewModel>();
            Tap(WaitForAir(main)[0].SelectedCommand);
            WaitForStream("5");

            main = Launch<MainViewModel>();
            // A relaunch after playing opens on the recent tab, index 0, and plays the last
            // channel again.
            Assert.Equal(0, main.SelectedTabIndex);
            WaitForStream("5");
            WaitUntil(() => Ui(() => main.IsPlaying && main.ActiveChannel?.Title == "Velda Rock"));
            Tap(main.PlayPauseCommand);
            WaitUntil(() => Player.CurrentState == MediaPlayerState.Paused);

            // After a pause, a relaunch sets the last channel's stream as the source but leaves
            // the player paused.
            main = Launch<MainViewModel>();
            Assert.EndsWith("/stream/5/channel/MP3/128", Phone.PlayerSource.ToString());
            Assert.Equal(MediaPlayerState.Paused, Player.CurrentState);
            Assert.False(Ui(() => main.IsPlaying));
        }

        [Fact]
        public void The_app_follows_the_channel_that_the_lock_screens_next_button_plays()
        {
            var main = Launch<MainViewModel>();
            var air = WaitForAir(main);
            // Velda Rock and Synth Wave are favorites and Night Jazz is not, so next from Velda
            // Rock goes to Synth Wave, id 7.
            Tap(air[0].ToggleFavoriteCommand);
            Tap(air[2].ToggleFavoriteCommand);
            Tap(air[0].SelectedCommand);
            WaitForStream("5");

            // The press reaches the player without any app command, yet the app takes the new
            // channel as active and puts it first in recent.
            Phone.Press(SystemMediaTransportControlsButton.Next);
            WaitForStream("7");
            WaitUntil(() => Ui(() => main.ActiveChannel.Title + ": " + Names(main.RecentChannels.RecentChannels))
                            == "Synth Wave: Synth Wave, Velda Rock");
        }

        [Fact]
        public void An_unhandled_error_is_reported_to_analytics_and_shown_and_sessions_follow_suspend_and_resume()
        {
            Launch<MainViewModel>();

            // Thrown on the UI dispatcher outside any command, so only the app's handling of
            // unhandled errors sees it.
            CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                () => { throw new InvalidOperationException("The stream was lost"); });
            WaitUntil(() => Printed.Contains("dialog: The stream was lost"));
            Phone.Suspend();
            Phone.Resume();

            Assert.Contains("analytics: exception: The stream was lost (System.InvalidOperationException)", Printed);
            // Suspend ends the analytics session and resume starts a new one, printed on two lines
            // in that order.
            Assert.Contains("analytics: session end" + Environment.NewLine + "analytics: session start", Printed);
            Assert.IsType<MainViewModel>(Shown);
        }
    }
}
