// Stand-in for the phone itself: the host side of the Windows Runtime stand-in. The phone starts
// the app's process afresh, and shows what the app puts outside itself as one printed line.
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.Media;
using Windows.Media.Playback;
using Windows.Phone.UI.Input;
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
            HardwareButtons.Reset();
        }

        /// <summary>
        /// Launches the app that Application.Start made, with the launch arguments (a pinned tile's, or none).
        /// </summary>
        public static void Launch(string arguments)
        {
            OnUi(() => Application.Current.Launch(arguments));
        }

        /// <summary>
        /// Presses the back button; false when the app let it through, and the phone closes the app.
        /// </summary>
        public static bool PressBack()
        {
            return OnUi(HardwareButtons.PressBack);
        }

        public static void Suspend()
        {
            OnUi(() => Application.Current.Suspend());
        }

        public static void Resume()
        {
            OnUi(() => Application.Current.Resume());
        }

        /// <summary>
        /// Runs the work on the app's UI thread and gives back its result.
        /// </summary>
        public static T OnUi<T>(Func<T> work)
        {
            var done = new TaskCompletionSource<T>();
            CoreApplication.MainView.CoreWindow.Dispatcher.Post(() =>
            {
                try
                {
                    done.SetResult(work());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        static void OnUi(Action work)
        {
            OnUi(() =>
            {
                work();
                return true;
            });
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
