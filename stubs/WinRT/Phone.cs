// Stand-in for the phone itself: the host side of the Windows Runtime stand-in. The phone starts
// the app's process afresh, and shows what the app puts outside itself as one printed line.
using System;
using Windows.ApplicationModel.Core;
using Windows.Media;
using Windows.Media.Playback;
using Windows.Storage;
using Windows.UI.Xaml;

namespace WinRT
{
    public static class Phone
    {
        /// <summary>
        /// Starts the phone's state over, as when the phone ends the app's process.
        /// </summary>
        public static void Reset()
        {
            CoreApplication.MainView.CoreWindow.Dispatcher.Shutdown();
            CoreApplication.MainView = new CoreApplicationView();
            ApplicationData.Reset();
            BackgroundMediaPlayer.Reset();
            SystemMediaTransportControls.Reset();
            Application.Current = null;
            Window.Current = new Window();
        }

        /// <summary>
        /// The stream the player has been given, as the phone would play it.
        /// </summary>
        public static Uri PlayerSource => BackgroundMediaPlayer.Current.Source;

        /// <summary>
        /// Presses one of the lock screen's transport buttons.
        /// </summary>
        public static void Press(SystemMediaTransportControlsButton button)
        {
            SystemMediaTransportControls.GetForCurrentView().Press(button);
        }

        /// <summary>
        /// Shows one line of what the phone would show outside the app.
        /// </summary>
        internal static void Show(string line)
        {
            Console.WriteLine(line);
        }
    }
}
