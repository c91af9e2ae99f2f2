// Stand-in for Windows.UI.Xaml: the application and its window, the timer that ticks on the UI
// thread, and frame navigation. No markup is rendered: a page is its code and its DataContext.
using System;
using System.Collections.Generic;
using System.Threading;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml
{
    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);

    public sealed class ApplicationInitializationCallbackParams
    {
        internal ApplicationInitializationCallbackParams()
        {
        }
    }

    public class Application
    {
        public static Application Current { get; internal set; }

        public IDictionary<object, object> Resources { get; } = new Dictionary<object, object>();

        public event EventHandler<UnhandledExceptionEventArgs> UnhandledException;

        public event EventHandler<object> Suspending;

        public event EventHandler<object> Resuming;

        public Application()
        {
            Current = this;
        }

        /// <summary>
        /// Makes the application on the UI thread.
        /// </summary>
        public static void Start(ApplicationInitializationCallback callback)
        {
            // This only queues the callback and returns at once. Windows' Application.Start does
            // not return until the app exits.
            CoreApplication.MainView.CoreWindow.Dispatcher.Post(() => callback(new ApplicationInitializationCallbackParams()));
        }

        protected virtual void OnLaunched(LaunchActivatedEventArgs args)
        {
        }

        internal void Launch(string arguments)
        {
            OnLaunched(new LaunchActivatedEventArgs(arguments));
        }

        internal void Suspend()
        {
            Suspending?.Invoke(this, null);
        }

        internal void Resume()
        {
            Resuming?.Invoke(this, null);
        }

        /// <summary>
        /// Raises UnhandledException for an exception that escaped work on the UI thread; true when handled.
        /// </summary>
        internal static bool Handle(Exception exception)
        {
            var args = new UnhandledExceptionEventArgs(exception);
            Current?.UnhandledException?.Invoke(Current, args);
            return args.Handled;
        }
    }

    public sealed class UnhandledExceptionEventArgs
    {
        public Exception Exception { get; }

        public string Message => Exception.Message;

        public bool Handled { get; set; }

        internal UnhandledExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }
    }

    public sealed class Window
    {
        public static Window Current { get; internal set; } = new Window();

        public object Content { get; set; }

        /// <summary>
        /// This does nothing here, whereas Windows shows and focuses the window.
        /// </summary>
        public void Activate()
        {
        }
    }

    public class DispatcherTimer
    {
        readonly CoreDispatcher _dispatcher = CoreApplication.MainView.CoreWindow.Dispatcher;
        Timer _timer;

        public TimeSpan Interval { get; set; }

        public event EventHandler<object> Tick;

        public void Start()
        {
            Stop();
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (!_dispatcher.Post(() =>
                    {
                        if (_timer == timer)
                        {
                            Tick?.Invoke(this, null);
                        }
                    }))
                {
                    timer.Dispose();
                }
            });
            _timer = timer;
            timer.Change(Interval, Interval);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}

namespace Windows.UI.Xaml.Navigation
{
    public enum NavigationMode
    {
        New,
        Back
    }

    public sealed class NavigationEventArgs
    {
        public object Parameter { get; }

        public NavigationMode NavigationMode { get; }

        internal NavigationEventArgs(NavigationMode navigationMode, object parameter)
        {
            NavigationMode = navigationMode;
            Parameter = parameter;
        }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public class ItemClickEventArgs
    {
        /// <summary>
        /// The item clicked, set by the list that was clicked.
        /// </summary>
        public object ClickedItem { get; set; }
    }

    public class Page
    {
        public object DataContext { get; set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }
    }

    /// <summary>
    /// Makes a page for each navigation, and keeps the pages gone through for going back.
    /// </summary>
    public class Frame
    {
        readonly Stack<KeyValuePair<Type, object>> _backStack = new Stack<KeyValuePair<Type, object>>();
        KeyValuePair<Type, object> _current;

        public object Content { get; private set; }

        public bool CanGoBack => _backStack.Count > 0;

        public bool Navigate(Type sourcePageType, object parameter)
        {
            if (Content != null)
            {
                _backStack.Push(_current);
            }
            Show(new KeyValuePair<Type, object>(sourcePageType, parameter), NavigationMode.New);
            // This is always true, whereas Windows' Frame.Navigate can give false when the
            // navigation is cancelled or fails.
            return true;
        }

        public void GoBack()
        {
            Show(_backStack.Pop(), NavigationMode.Back);
        }

        void Show(KeyValuePair<Type, object> entry, NavigationMode mode)
        {
            var args = new NavigationEventArgs(mode, entry.Value);
            (Content as Page)?.OnNavigatedFrom(args);
            _current = entry;
            var page = (Page)Activator.CreateInstance(entry.Key);
            Content = page;
            page.OnNavigatedTo(args);
        }
    }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    public sealed class BitmapImage
    {
        /// <summary>
        /// The URI is dropped and no image is loaded, unlike Windows, which fetches the image from
        /// it.
        /// </summary>
        public BitmapImage(Uri uriSource)
        {
        }
    }
}
