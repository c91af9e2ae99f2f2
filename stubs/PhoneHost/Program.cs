// Stand-in for the phone: starts RadioApi (unless VELDAVIK_API_URL names a server), launches the app
// with its command-line argument as the launch arguments (a tile's: Channel?id=5,type=channel), prints
// what the screen shows, then takes the phone's buttons from standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RadioApi;
using VeldaVik.Common.Utils;
using VeldaVik.ViewModels;
using Windows.Media;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using WinRT;

namespace PhoneHost
{
    public static class Program
    {
        const string Buttons = "buttons: back, play, pause, next, previous, suspend, resume, quit";

        public static void Main(string[] args)
        {
            if (Environment.GetEnvironmentVariable("VELDAVIK_API_URL") == null)
            {
                var api = RadioServer.Start("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "radio.json"));
                Environment.SetEnvironmentVariable("VELDAVIK_API_URL", api.Urls.First());
            }
            Host.Start(args.FirstOrDefault());
            PrintScreen();
            Console.WriteLine(Buttons);

            string line;
            while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
            {
                SystemMediaTransportControlsButton button;
                if (line == "back")
                {
                    if (!Phone.PressBack())
                    {
                        return;
                    }
                }
                else if (line == "suspend")
                {
                    Phone.Suspend();
                }
                else if (line == "resume")
                {
                    Phone.Resume();
                }
                else if (Enum.TryParse(line, true, out button))
                {
                    Phone.Press(button);
                }
                else
                {
                    Console.WriteLine(Buttons);
                    continue;
                }
                PrintScreen();
            }
        }

        /// <summary>
        /// Prints, once the page has had a moment to load, what its bindings would show.
        /// </summary>
        static void PrintScreen()
        {
            Thread.Sleep(2000);
            Console.WriteLine(Phone.OnUi(() =>
            {
                var page = (Page)((Frame)Window.Current.Content).Content;
                var lines = new List<string> { "screen: " + page.GetType().Name };
                lines.AddRange(Read(page.DataContext, "  "));
                var sections = page.DataContext.GetType().GetProperty("Sections")?.GetValue(page.DataContext);
                foreach (var section in sections as IEnumerable<SectionViewModel> ?? Enumerable.Empty<SectionViewModel>())
                {
                    lines.AddRange(Read(section, "  [" + section.Title + "] "));
                }
                return string.Join(Environment.NewLine, lines);
            }));
        }

        static IEnumerable<string> Read(object viewModel, string prefix)
        {
            return viewModel.GetType().GetProperties()
                .Where(property => !(viewModel is SectionViewModel && property.Name == "Title"))
                .Select(property => new { property.Name, Text = Show(property.GetValue(viewModel)) })
                .Where(property => !string.IsNullOrEmpty(property.Text))
                .Select(property => prefix + property.Name + ": " + property.Text);
        }

        static string Show(object value)
        {
            if (value is string || value is SectionViewModel || value is IEnumerable<SectionViewModel>)
            {
                return value as string;
            }
            if (value is bool)
            {
                return (bool)value ? "yes" : null;
            }
            var channel = value as IChannel;
            if (channel != null)
            {
                return channel.Title + (channel.IsPlaying ? " (playing)" : string.Empty);
            }
            var title = value?.GetType().GetProperty("Title") ?? value?.GetType().GetProperty("Items");
            if (title != null)
            {
                return Show(title.GetValue(value));
            }
            var items = value as IEnumerable;
            return items == null ? null : string.Join(", ", items.Cast<object>().Select(Show));
        }
    }
}
