/*
 * Tests ApiService, built with a CacheService and a LogService, against the radio data served over
 * HTTP, and TrackTimer driven by ApiService's track on air. Each test gets its own ApiService from
 * NewApi. Two tests first point the API at a server of their own through UseApi and only then make
 * the service: one to stop that server midway, the other to serve a page that is not JSON.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using VeldaVik.Common.Api;
using VeldaVik.Common.Api.Enums;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Services.Implementations;
using VeldaVik.Common.Utils;
using Xunit;

namespace VeldaVik.Tests
{
    /// <summary>
    /// ApiService against RadioApi, made as the background task makes it.
    /// </summary>
    public class ApiServiceTests : PhoneTest
    {
        /// <summary>
        /// One call, one service; a test that needs a cached answer must make both requests through
        /// the same instance, as the server-stopping test does.
        /// </summary>
        ApiService NewApi()
        {
            return new ApiService(new CacheService(), new LogService());
        }

        [Fact]
        public async Task Lists_groups_subjects_and_personal_styles()
        {
            var api = NewApi();
            // Assert.Equal on sequences compares order as well as content, so these lists pin the
            // order in which the served data lists its items.
            Assert.Equal(new[] { "On air", "Rock", "Jazz", "Electronic" }, (await api.GetGroups()).Result.Select(g => g.Name));
            Assert.Equal(new[] { "Classics", "Night", "Drive" }, (await api.GetSubjects()).Result.Select(s => s.Title));
            Assert.Equal(new[] { "Indie", "Lounge" }, (await api.GetPersonalGroups()).Result.Select(s => s.Name));
        }

        [Fact]
        public async Task Lists_the_channels_of_a_group_a_subject_and_a_personal_style()
        {
            var api = NewApi();
            // The professional group and the personal style both carry id "1". Only the method
            // called and the group type tell them apart, and the expected lists below differ.
            var air = (await api.GetChannelsForGroup(new TestGroup("1", ChannelGroupType.Professional))).Result;
            var night = (await api.GetChannelsForSubject(new TestGroup("11", ChannelGroupType.Subject))).Result;
            var indie = (await api.GetChannelsForPersonalGroup(new TestGroup("1", ChannelGroupType.Personal))).Result;

            Assert.Equal(new[] { "Velda Rock", "Night Jazz", "Synth Wave" }, air.Select(c => c.Name));
            Assert.Equal("Rock", air[0].GroupInfo.Name);
            // A channel listed within a group comes without its track on air.
            Assert.Null(air[0].OnAir);
            Assert.Equal(new[] { "Night Jazz", "Synth Wave", "Smooth Jazz" }, night.Select(c => c.Name));
            // Personal channels are told apart by UserId here, not by Name.
            Assert.Equal(new[] { "9001", "9003" }, indie.Select(c => c.UserId));
        }

        [Fact]
        public async Task Gives_a_channels_details_and_its_server_by_channel_or_by_id()
        {
            var api = NewApi();
            var rock = (await api.GetChannel(new TestChannel("5"))).Result;
            // A personal channel answers with Title where a professional one has Name.
            var garage = (await api.GetChannel("9001", ChannelType.Personal)).Result;
            var rockServer = await api.GetServer(new TestChannel("5"));
            var loungeServer = await api.GetServer("9002", ChannelType.Personal);

            Assert.Equal("Velda Rock", rock.Name);
            Assert.Equal(new[] { "Classics", "Drive" }, rock.Subjects.Select(s => s.Title));
            Assert.Equal("Indie Garage", garage.Title);
            // The host part of the URL depends on the port the test server got, so only the path
            // that names channel, kind and stream is compared.
            Assert.EndsWith("/stream/5/channel/MP3/128", rockServer.UrlStream);
            Assert.EndsWith("/stream/9002/personal/AAC/64", loungeServer.UrlStream);
        }

        [Fact]
        public async Task Gives_the_track_on_air_and_the_tracks_aired_before_it()
        {
            var api = NewApi();
            var channel = new TestChannel("6");
            var track = (await api.GetTrack(channel)).Result;
            var history = (await api.GetBroadcastHistory(channel, "2")).Result;

            // The track's timings must agree. If StartSong is 1000 and FinishSong is 1090,
            // Duration is 90, and with ServerTime 1060 LastTime is 30.
            Assert.Equal(track.Short.Duration, track.Stat.FinishSong - track.Stat.StartSong);
            Assert.Equal(track.Stat.FinishSong - track.Stat.ServerTime, track.Stat.LastTime);
            Assert.Equal(track.Short.TitleTrack, track.About.Title);
            Assert.Null(track.Poll);
            Assert.Equal(2, history.Length);
            // With "2", two entries come back, newest first. Each entry's Time, parsed as whole
            // seconds, plus its Duration meets the start of the one aired after it.
            Assert.Equal(track.Stat.StartSong, int.Parse(history[0].Time) + history[0].Short.Duration);
            Assert.Equal(int.Parse(history[0].Time), int.Parse(history[1].Time) + history[1].Short.Duration);
        }

        [Fact]
        public async Task Searches_within_one_type_and_counts_all_matches()
        {
            var api = NewApi();
            var professional = (await api.SearchChannels("jazz", "1", ChannelType.Professional)).Result;
            var personal = (await api.SearchChannels("jazz", "20", ChannelType.Personal)).Result;

            // AllCount is a string and can exceed the entries in ResultList. With no match,
            // ResultList is null rather than empty and AllCount is "0".
            Assert.Equal("Night Jazz", Assert.Single(professional.ResultList).Title);
            Assert.Equal("2", professional.AllCount);
            Assert.Null(personal.ResultList);
            Assert.Equal("0", personal.AllCount);
        }

        [Fact]
        public async Task Serves_a_cached_list_once_the_server_is_gone_and_reports_a_network_error_otherwise()
        {
            // This server is the test's own, so it can be stopped between the first and the second
            // round of requests.
            var server = StartApi(RadioData);
            UseApi(server.Urls.First());
            var api = NewApi();
            var groups = await api.GetGroups();
            await server.StopAsync();

            var cached = await api.GetGroups();
            // Channel 5 was never fetched through this service, so nothing cached can answer it
            // once the server is gone.
            var channel = await api.GetChannel("5", ChannelType.Professional);

            Assert.Equal(ApiResponseStatus.Success, cached.Status);
            Assert.Equal(groups.Result.Select(g => g.Name), cached.Result.Select(g => g.Name));
            Assert.Equal(ApiResponseStatus.NetworkError, channel.Status);
        }

        [Fact]
        public async Task Reports_an_api_error_for_status_0_and_a_parse_error_for_a_body_that_is_not_json()
        {
            // The served data answers channel 77 with status 0, which must come back as ApiError,
            // not NetworkError.
            var unknown = await NewApi().GetChannel("77", ChannelType.Professional);

            // Port 0 lets the system choose a free port, read back from Urls. The catch-all route
            // gives the same HTML page for every path, the way a hotspot sign-in page does.
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            var portal = builder.Build();
            portal.MapGet("/{**path}", () => "<html>Sign in to the hotspot</html>");
            await portal.StartAsync();
            UseApi(portal.Urls.First());
            var notJson = await NewApi().GetChannel("5", ChannelType.Professional);
            await portal.StopAsync();

            Assert.Equal(ApiResponseStatus.ApiError, unknown.Status);
            Assert.Equal(ApiResponseStatus.ParseError, notJson.Status);
        }

        [Fact]
        public async Task Track_timer_counts_a_known_duration_down_each_second_then_polls_until_a_new_track_comes()
        {
            var api = NewApi();
            // A concurrent queue, since the timer's handlers add to it while the test thread reads
            // it inside WaitUntil.
            var events = new ConcurrentQueue<Tuple<TrackPlayState, double, string, DateTime>>();
            // The starting track lasts 2 seconds. Each poll builds a new TestTrack from channel
            // 6's track on air, using LastTime as its length.
            var timer = new TrackTimer(new TestChannel("6"), new TestTrack("known", 2), async channel =>
            {
                var onAir = (await api.GetTrack(channel)).Result;
                return new TestTrack(onAir.Short.Title, onAir.Stat.LastTime);
            });
            // One handler on both events gives a single ordered record, each entry stamped with
            // the time it arrived.
            EventHandler<TrackPlayStateChangedArgs> record = (sender, args) =>
                events.Enqueue(Tuple.Create(args.State, args.LeftProgress, args.Track.Title, DateTime.UtcNow));
            timer.TrackProgressChanged += record;
            timer.TrackStateChanged += record;

            timer.Start();
            WaitUntil(() => events.Any(e => e.Item1 == TrackPlayState.Play));
            timer.Reset();

            var seen = events.ToArray();
            // A 2-second track gives two progress events, with 1.0 then 0.0 left, about a second
            // apart. Finish follows, then Play once polling finds a new track, 2 to 5 seconds
            // after Finish.
            var expected = new[] { TrackPlayState.ProgressChanged, TrackPlayState.ProgressChanged, TrackPlayState.Finish, TrackPlayState.Play };
            Assert.Equal(expected, seen.Select(e => e.Item1));
            Assert.Equal(new[] { 1.0, 0.0 }, seen.Take(2).Select(e => e.Item2));
            Assert.InRange((seen[1].Item4 - seen[0].Item4).TotalSeconds, 0.8, 1.5);
            Assert.InRange((seen[3].Item4 - seen[2].Item4).TotalSeconds, 2, 5);
            // The track announced with Play must be the one the channel has on air now.
            Assert.Equal((await api.GetTrack(new TestChannel("6"))).Result.Short.Title, seen[3].Item3);
        }
    }
}
