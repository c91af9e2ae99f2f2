using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CommonServiceLocator;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using RadioApi;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;
using Windows.Media.Playback;
using WinRT;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VeldaVik.Tests
{
    /// <summary>
    /// Each test runs on a fresh phone with an empty local folder, and RadioApi behind the API address.
    /// </summary>
    public abstract class PhoneTest
    {
        protected static readonly ChannelState Rock = new ChannelState("Velda Rock", "5", null, ChannelType.Professional, null);
        protected static readonly ChannelState Jazz = new ChannelState("Night Jazz", "6", null, ChannelType.Professional, null);
        protected static readonly ChannelState Synth = new ChannelState("Synth Wave", "7", null, ChannelType.Professional, null);

        /// <summary>
        /// The four tracks of channel 5, in the order they follow each other; tests step through
        /// them modulo 4.
        /// </summary>
        protected static readonly string[] RockPlaylist =
        {
            "The Fjords - Northern Road", "Kari Lund - Stone and Salt", "Iron Birch - Harbour Lights", "The Fjords - Cold Fire"
        };

        /// <summary>
        /// How late the slow server answers the requests that it holds back.
        /// </summary>
        const int SlowAnswerMilliseconds = 1000;

        /// <summary>
        /// One server for all tests, started on first use. Port 0 lets it take a free port, which
        /// is read back from Urls.
        /// </summary>
        static readonly Lazy<WebApplication> SharedApi = new Lazy<WebApplication>(() => StartApi(RadioData));

        protected static string RadioData => Path.Combine(AppContext.BaseDirectory, "radio.json");

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own temporary folder.
        /// </summary>
        protected string AppData { get; } = Directory.CreateTempSubdirectory("veldavik-test").FullName;

        readonly StringWriter _printed = new StringWriter();
        readonly TextWriter _console;

        protected PhoneTest()
        {
            _console = TextWriter.Synchronized(_printed);
            Console.SetOut(_console);
            // Environment variables and Console.SetOut are process-wide, which is why parallel
            // tests are turned off for the assembly.
            Environment.SetEnvironmentVariable("PHONE_APPDATA", AppData);
            UseApi(SharedApi.Value.Urls.First());
            Phone.Reset();
        }

        /// <summary>
        /// What the phone has printed: what it shows outside the app.
        /// </summary>
        protected string Printed
        {
            get
            {
                // The synchronized writer locks on itself for each write, so this lock keeps a
                // write from running during the read.
                lock (_console)
                {
                    return _printed.ToString();
                }
            }
        }

        protected static void UseApi(string url)
        {
            Environment.SetEnvironmentVariable("VELDAVIK_API_URL", url);
        }

        protected static WebApplication StartApi(string dataPath)
        {
            return RadioServer.Start("http://127.0.0.1:0", dataPath);
        }

        /// <summary>
        /// Points the app at a server that passes each request on to RadioApi, those whose path holds the part a second late.
        /// </summary>
        protected static void UseSlowApi(string slowPath)
        {
            var api = SharedApi.Value.Urls.First();
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            var app = builder.Build();
            var client = new HttpClient();
            app.Run(async context =>
            {
                // A substring match, so every request whose path holds the part is delayed.
                if (context.Request.Path.Value.Contains(slowPath))
                {
                    await Task.Delay(SlowAnswerMilliseconds);
                }
                await context.Response.Body.WriteAsync(await client.GetByteArrayAsync(api + context.Request.Path + context.Request.QueryString));
            });
            app.Start();
            // Tests reset or launch the app after this call so that it takes up the new address.
            UseApi(app.Urls.First());
        }

        /// <summary>
        /// Waits until the answers that the slow server held back have come and been taken in.
        /// </summary>
        protected static void WaitOutSlowAnswers()
        {
            // The held-back second plus half a second for the app to take the answer in: 1.5 s.
            Thread.Sleep(SlowAnswerMilliseconds + 500);
        }

        protected static T Get<T>()
        {
            return ServiceLocator.Current.GetInstance<T>();
        }

        /// <summary>
        /// Runs the work on the app's UI thread, as a binding would, and gives back its result.
        /// </summary>
        protected static T Ui<T>(Func<T> work)
        {
            return Phone.OnUi(work);
        }

        /// <summary>
        /// Starts the work on the UI thread and waits until it has run to its end there.
        /// </summary>
        protected static void Ui(Func<Task> work)
        {
            // Blocking here, on the test thread, leaves the UI thread free to run the task to its
            // end.
            Ui<Task>(work).GetAwaiter().GetResult();
        }

        protected static MediaPlayer Player => BackgroundMediaPlayer.Current;

        /// <summary>
        /// Waits until the player plays the stream of the professional channel with the id.
        /// </summary>
        protected static void WaitForStream(string id)
        {
            // Both parts are needed, because after a relaunch the source is set while the player
            // stays paused.
            WaitUntil(() => Phone.PlayerSource?.AbsolutePath == "/stream/" + id + "/channel/MP3/128"
                            && Player.CurrentState == MediaPlayerState.Playing);
        }

        protected static void WaitUntil(Func<bool> condition, int seconds = 10)
        {
            var watch = Stopwatch.StartNew();
            // A condition true on the first try passes at once. Otherwise it is polled every 50 ms
            // until the limit, 10 s by default.
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out waiting");
                Thread.Sleep(50);
            }
        }
    }

    sealed class TestChannel : IChannel
    {
        public TestChannel(string id, ChannelType type = ChannelType.Professional)
        {
            Id = id;
            Type = type;
        }

        public string Id { get; }
        /// <summary>
        /// The title is the id itself, so names built from these show ids.
        /// </summary>
        public string Title => Id;
        public string Description => null;
        public string ImageUrl => null;
        public ChannelType Type { get; }
        public bool IsFavorite { get; set; }
        public bool IsPlaying { get; set; }

        public ChannelState GetState()
        {
            return new ChannelState(Title, Id, ImageUrl, Type, Description);
        }
    }

    sealed class TestGroup : IChannelGroup
    {
        public TestGroup(string id, ChannelGroupType type)
        {
            Id = id;
            Type = type;
        }

        public string Id { get; }
        public string Title => Id;
        public string ImageUrl => null;
        public ChannelGroupType Type { get; }
    }

    sealed class TestTrack : ITrack
    {
        public TestTrack(string title, double leftDuration)
        {
            Title = title;
            LeftDuration = leftDuration;
        }

        public string Title { get; }
        public double LeftDuration { get; set; }
        public string Artist => null;
        public string Song => null;
        public string AlbumCover => null;
        public string WasPlayed => null;
        public string TrackDisplayDuration => null;
        public string TrackDisplayProgress => null;
        public string TrackDisplayLeftDuration => null;
        public double TrackSecondsDuration => 0;
        public double TrackProgress => 0;
        public int TrackProgressPercentage => 0;
        public string TrackId => Title;
        public string ChannelName => null;
        public string SongDisplay => null;
    }
}
