// Stand-in for Windows.UI.Xaml: the timer that ticks on the UI thread, and frame navigation.
using System;
using System.Collections.Generic;
using System.Threading;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml
{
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
