// Starts the radio API stand-in alone: dotnet run --project stubs/RadioApi [-- http://127.0.0.1:5080]
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using RadioApi;

var app = RadioServer.Start(args.FirstOrDefault() ?? "http://127.0.0.1:5080",
    Path.Combine(AppContext.BaseDirectory, "radio.json"));
Console.WriteLine("RadioApi listening on " + app.Urls.First());
app.WaitForShutdown();
