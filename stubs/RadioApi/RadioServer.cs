// Stand-in for the radio API server that ApiService calls, bound to this machine. Every answer is
// computed from the data (radio.json beside it, or other data a test hands in) and the request,
// in the API's envelope: status 1 with the result, status 0 for a channel it does not know.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace RadioApi
{
    public sealed class RadioServer
    {
        readonly JsonObject _data;
        readonly Dictionary<int, JsonObject> _tracks;

        RadioServer(JsonObject data)
        {
            _data = data;
            _tracks = List("tracks").ToDictionary(track => (int)track["uid"]);
        }

        /// <summary>
        /// Starts the server on the address (port 0 takes a free one); its Urls tell where it listens.
        /// </summary>
        public static WebApplication Start(string url, string dataPath)
        {
            var server = new RadioServer(JsonNode.Parse(File.ReadAllText(dataPath)).AsObject());
            var logo = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "logo.png"));
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            app.MapGet("/api/channel/{action}/{**args}", (HttpContext context, string action, string args) =>
                server.Answer(action, (args ?? string.Empty).Split('/', StringSplitOptions.RemoveEmptyEntries),
                    context.Request.Scheme + "://" + context.Request.Host));
            app.MapGet("/logos/{type}/{name}", () => Results.Bytes(logo, "image/png"));
            app.Start();
            return app;
        }

        IResult Answer(string action, string[] args, string origin)
        {
            JsonNode result;
            switch (action)
            {
                case "ListGroups":
                    result = _data["groups"].DeepClone();
                    break;
                case "ListSubjects":
                    result = _data["subjects"].DeepClone();
                    break;
                case "GetPersonalStyles":
                    result = _data["styles"].DeepClone();
                    break;
                case "ListChannels":
                    result = ToArray(ListChannels(args).Select(channel => Describe(channel, origin)));
                    break;
                case "SearchChannels":
                    result = Search(args, origin);
                    break;
                default:
                    var channel = Find(args);
                    if (channel == null)
                    {
                        return Reply(0, null);
                    }
                    result = AboutChannel(action, channel, args, origin);
                    if (result == null)
                    {
                        return Results.NotFound();
                    }
                    break;
            }
            return Reply(1, result);
        }

        static IResult Reply(int status, JsonNode result)
        {
            var envelope = new JsonObject { ["status"] = status, ["result"] = result, ["errorCode"] = status == 1 ? 0 : 404 };
            return Results.Text(envelope.ToJsonString(), "application/json");
        }

        JsonNode AboutChannel(string action, JsonObject channel, string[] args, string origin)
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            switch (action)
            {
                case "AboutChannel":
                    return Describe(channel, origin);
                case "getServers":
                    var path = string.Join("/", args.Take(4));
                    return new JsonArray(new JsonObject
                    {
                        ["titleChannel"] = Title(channel),
                        ["titleServer"] = new Uri(origin).Host,
                        ["uidServer"] = "1",
                        ["urlStream"] = origin + "/stream/" + path,
                        ["format"] = args.ElementAtOrDefault(2),
                        ["protocols"] = "http",
                        ["quality"] = args.ElementAtOrDefault(3),
                        ["broadcast"] = "1"
                    });
                case "getTrackOnAir":
                    var onAir = Aired(channel, now).First();
                    var duration = (int)onAir.Key["duration"];
                    return new JsonObject
                    {
                        ["about"] = new JsonObject
                        {
                            ["uid"] = onAir.Key["uid"].ToString(),
                            ["title"] = onAir.Key["song"].DeepClone(),
                            ["title_executor"] = onAir.Key["artist"].DeepClone(),
                            ["duration_sec"] = duration.ToString(),
                            ["cover"] = false,
                            ["iTunes"] = false,
                            ["audio"] = false,
                            ["video"] = false,
                            ["style"] = false,
                            ["isNewTrack"] = false
                        },
                        ["short"] = Short(onAir.Key),
                        ["stat"] = new JsonObject
                        {
                            ["startSong"] = onAir.Value,
                            ["finishSong"] = onAir.Value + duration,
                            ["lastTime"] = onAir.Value + duration - now,
                            ["serverTime"] = now
                        },
                        ["poll"] = false
                    };
                case "getHistoryBroadcast":
                    int count;
                    var aired = Aired(channel, now).Skip(1).Take(int.TryParse(args.ElementAtOrDefault(2), out count) ? count : 10);
                    return ToArray(aired.Select(track =>
                    {
                        var time = DateTimeOffset.FromUnixTimeSeconds(track.Value).ToLocalTime();
                        return new JsonObject
                        {
                            ["id"] = args[0] + "-" + track.Value,
                            ["uidTrack"] = track.Key["uid"].ToString(),
                            ["time"] = track.Value.ToString(),
                            ["was_time"] = time.ToString("HH:mm"),
                            ["was_date"] = time.ToString("dd.MM.yyyy"),
                            ["short"] = Short(track.Key)
                        };
                    }));
                default:
                    return null;
            }
        }

        IEnumerable<JsonObject> ListChannels(string[] args)
        {
            if (args[0] == "personal")
            {
                return List("personal").Where(channel => (string)channel["style"] == args.Last());
            }
            var key = args.Length == 2 ? "groups" : "subjects";
            return List("channels").Where(channel => channel[key].AsArray().Any(id => (string)id == args.Last()));
        }

        JsonObject Search(string[] args, string origin)
        {
            var query = args.ElementAtOrDefault(2)?.Replace('+', ' ') ?? string.Empty;
            var found = Candidates(args[0])
                .Where(channel => query.Length > 0 && Title(channel).IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();
            var list = found.Take(int.Parse(args[1])).Select(channel =>
            {
                var described = Describe(channel, origin);
                return new JsonObject
                {
                    ["id"] = int.Parse((string)described["id"]),
                    ["title"] = Title(channel),
                    ["typeChannel"] = channel.ContainsKey("user_id") ? "personal" : "channel",
                    ["picUrl"] = described["logo"].DeepClone()
                };
            });
            return new JsonObject
            {
                ["list"] = found.Count == 0 ? (JsonNode)false : ToArray(list),
                ["allCount"] = found.Count.ToString()
            };
        }

        IEnumerable<JsonObject> Candidates(string type)
        {
            switch (type)
            {
                case "channel":
                    return List("channels");
                case "personal":
                    return List("personal");
                default:
                    return List("channels").Concat(List("personal"));
            }
        }

        JsonObject Find(string[] args)
        {
            return args.Length < 2 ? null
                : args[1] == "personal"
                    ? List("personal").FirstOrDefault(channel => (string)channel["user_id"] == args[0])
                    : List("channels").FirstOrDefault(channel => (string)channel["id"] == args[0]);
        }

        /// <summary>
        /// The channel as the API describes it: a personal one under its user id, a professional one
        /// with its group and subjects.
        /// </summary>
        JsonObject Describe(JsonObject channel, string origin)
        {
            var described = (JsonObject)channel.DeepClone();
            var personal = channel.ContainsKey("user_id");
            if (personal)
            {
                described["id"] = channel["user_id"].DeepClone();
                described["full_description"] = channel["description"].DeepClone();
            }
            else
            {
                var group = List("groups").FirstOrDefault(g => (string)g["group_id"] == (string)channel["group_id"]);
                described["groupInfo"] = group == null ? (JsonNode)false : group.DeepClone();
                described["subjects"] = ToArray(List("subjects")
                    .Where(subject => channel["subjects"].AsArray().Any(id => (string)id == (string)subject["uid"]))
                    .Select(subject => subject.DeepClone()));
                described["onAir"] = false;
            }
            described["logo"] = origin + "/logos/" + (personal ? "personal/" : "channel/") + described["id"] + ".png";
            return described;
        }

        /// <summary>
        /// The tracks aired on the channel, from the one on air backwards, each with its start time:
        /// the playlist plays round and round from the start of the clock.
        /// </summary>
        IEnumerable<KeyValuePair<JsonObject, long>> Aired(JsonObject channel, long now)
        {
            var playlist = channel["playlist"].AsArray().Select(uid => _tracks[(int)uid]).ToList();
            var start = now - now % playlist.Sum(track => (long)track["duration"]);
            var index = 0;
            while (start + (long)playlist[index]["duration"] <= now)
            {
                start += (long)playlist[index]["duration"];
                index++;
            }
            while (true)
            {
                yield return new KeyValuePair<JsonObject, long>(playlist[index], start);
                index = (index + playlist.Count - 1) % playlist.Count;
                start -= (long)playlist[index]["duration"];
            }
        }

        static JsonObject Short(JsonObject track)
        {
            return new JsonObject
            {
                ["title"] = track["artist"] + " - " + track["song"],
                ["titleTrack"] = track["song"].DeepClone(),
                ["titleExecutor"] = track["artist"].DeepClone(),
                ["uidTrack"] = track["uid"].DeepClone(),
                ["duration"] = track["duration"].DeepClone(),
                ["cover"] = false,
                ["album"] = false,
                ["iTunes"] = false,
                ["containExecutors"] = false
            };
        }

        static string Title(JsonObject channel)
        {
            return (string)(channel["rus_name"] ?? channel["title"]);
        }

        IEnumerable<JsonObject> List(string name)
        {
            return _data[name].AsArray().OfType<JsonObject>();
        }

        static JsonArray ToArray(IEnumerable<JsonNode> nodes)
        {
            return new JsonArray(nodes.ToArray());
        }
    }
}
