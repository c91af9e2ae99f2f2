/*
 * Starts the app. The constructor ties suspend and resume to the startup service's analytics
 * calls, turns unhandled exceptions into a reported error, and makes the hardware back button step
 * back in the frame when it can. On launch it puts a ViewModelLocator under "Locator" in the
 * resources, awaits the startup service's Init, and only then creates the frame whose pages read
 * that locator. It then navigates to ChannelPage when the arguments match a pinned channel tile,
 * or to MainPage otherwise.
 */
using System.Text.RegularExpressions;
using CommonServiceLocator;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Services.Interfaces;
using VeldaVik.ViewModels;
using VeldaVik.Views;
using Windows.ApplicationModel.Activation;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace VeldaVik
{
    /// <summary>
    /// The application: readies the services, then shows Main, or the channel of the pinned tile it was launched from.
    /// </summary>
    public sealed class App : Application
    {
        /// <summary>
        /// The launch arguments of a channel's tile, as PageViewModel pins it.
        /// </summary>
        private static readonly Regex TileArguments = new Regex("^Channel\\?id=(.+),type=(.+)$");

        public App()
        {
            Suspending += async (sender, e) => await StartupService.AppDeactivated();
            Resuming += async (sender, e) => await StartupService.AppActivated();
            UnhandledException += (sender, e) =>
            {
                // Marking it handled keeps the app running after the error is reported.
                e.Handled = true;
                StartupService.HandleError(e.Message, e.Exception);
            };
            HardwareButtons.BackPressed += (sender, e) =>
            {
                var frame = Window.Current.Content as Frame;
                // The press is left unhandled when there is no page to go back to, so the system
                // acts on it itself.
                if (frame != null && frame.CanGoBack)
                {
                    e.Handled = true;
                    frame.GoBack();
                }
            };
        }

        private static IStartupService StartupService => ServiceLocator.Current.GetInstance<IStartupService>();

        protected override async void OnLaunched(LaunchActivatedEventArgs e)
        {
            Resources["Locator"] = new ViewModelLocator();
            await StartupService.Init();

            var frame = new Frame();
            Window.Current.Content = frame;

            // Arguments "Channel?id=5,type=channel" give group 1 "5" and group 2 "channel". Null
            // arguments become an empty string, which does not match and leads to MainPage.
            var tile = TileArguments.Match(e.Arguments ?? string.Empty);
            if (tile.Success)
            {
                frame.Navigate(typeof(ChannelPage), new ChannelPageParams
                {
                    ChannelId = tile.Groups[1].Value,
                    Type = ChannelTypeExtensions.CreateFromTitle(tile.Groups[2].Value),
                    IsAutoPlay = true
                });
            }
            else
            {
                frame.Navigate(typeof(MainPage), e.Arguments);
            }

            Window.Current.Activate();
        }
    }
}
