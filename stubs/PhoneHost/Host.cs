// Stand-in for the phone's start of the app: a fresh phone, the background audio task beside the app,
// then the app, launched with the launch arguments.
using BackgroundAudioTask;
using VeldaVik;
using Windows.UI.Xaml;
using WinRT;

namespace PhoneHost
{
    public static class Host
    {
        /// <summary>
        /// Starts the phone afresh and launches the app with the arguments (a pinned tile's, or none).
        /// </summary>
        public static BackgroundTaskInstance Start(string arguments)
        {
            Phone.Reset();
            var task = new BackgroundTaskInstance();
            new StreamPlaybackTask().Run(task);
            Application.Start(p => new App());
            Phone.Launch(arguments);
            return task;
        }
    }
}
