// Stand-in for Windows.UI.Core and Windows.ApplicationModel.Core: the app's one UI thread. Queued
// work runs there in order, with a SynchronizationContext that brings awaits back to it.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Windows.UI.Core;

namespace Windows.ApplicationModel.Core
{
    public static class CoreApplication
    {
        public static CoreApplicationView MainView { get; internal set; } = new CoreApplicationView();
    }

    public sealed class CoreApplicationView
    {
        public CoreWindow CoreWindow { get; } = new CoreWindow();
    }
}

namespace Windows.UI.Core
{
    public enum CoreDispatcherPriority
    {
        Low = -1,
        Normal = 0,
        High = 1
    }

    public delegate void DispatchedHandler();

    public sealed class CoreWindow
    {
        public CoreDispatcher Dispatcher { get; } = new CoreDispatcher();
    }

    public sealed class CoreDispatcher
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

        internal CoreDispatcher()
        {
            new Thread(Run) { IsBackground = true, Name = "UI thread" }.Start();
        }

        public Task RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            var done = new TaskCompletionSource<bool>();
            // The priority is ignored, and work runs strictly in the order it was queued. Windows
            // runs higher-priority work first.
            Post(() =>
            {
                try
                {
                    agileCallback();
                }
                finally
                {
                    done.SetResult(true);
                }
            });
            return done.Task;
        }

        /// <summary>
        /// Queues work for the UI thread; false once the app's process has ended.
        /// </summary>
        internal bool Post(Action work)
        {
            try
            {
                _queue.Add(work);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        internal void Shutdown()
        {
            _queue.CompleteAdding();
        }

        void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherContext(this));
            foreach (var work in _queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                }
                catch (Exception e) when (Windows.UI.Xaml.Application.Handle(e))
                {
                }
                catch (Exception e)
                {
                    WinRT.Phone.Show("app: unhandled " + e.GetType().Name + ": " + e.Message);
                }
            }
        }

        sealed class DispatcherContext : SynchronizationContext
        {
            readonly CoreDispatcher _dispatcher;

            public DispatcherContext(CoreDispatcher dispatcher)
            {
                _dispatcher = dispatcher;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _dispatcher.Post(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
