/*
 * Runs an action on the main view's UI dispatcher at normal priority; awaiting the returned task
 * waits until the dispatcher has run the action.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;

namespace VeldaVik.Common.Utils
{
    public class MainThreadInvoker
    {
        public static async Task InvokeOnMainThread(Action a)
        {
            await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(
                CoreDispatcherPriority.Normal, () =>
                {
                    a();
                });
        }
    }
}
