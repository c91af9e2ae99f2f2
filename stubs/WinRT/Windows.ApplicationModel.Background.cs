// Stand-in for Windows.ApplicationModel.Background: what a background task is handed when it runs.
// BackgroundTaskInstance is the phone's side of one run: it cancels the task and sees its deferral end.
using Windows.ApplicationModel.Background;
using Windows.Foundation;

namespace Windows.ApplicationModel.Background
{
    public enum BackgroundTaskCancellationReason
    {
        Abort,
        Terminating
    }

    public interface IBackgroundTask
    {
        void Run(IBackgroundTaskInstance taskInstance);
    }

    public interface IBackgroundTaskInstance
    {
        event TypedEventHandler<IBackgroundTaskInstance, BackgroundTaskCancellationReason> Canceled;

        BackgroundTaskRegistration Task { get; }

        BackgroundTaskDeferral GetDeferral();
    }

    public sealed class BackgroundTaskDeferral
    {
        internal bool IsCompleted { get; private set; }

        internal BackgroundTaskDeferral()
        {
        }

        public void Complete()
        {
            IsCompleted = true;
        }
    }

    public sealed class BackgroundTaskRegistration
    {
        /// <summary>
        /// The phone only ever cancels a task, so this is never raised.
        /// </summary>
        public event TypedEventHandler<BackgroundTaskRegistration, BackgroundTaskCompletedEventArgs> Completed
        {
            add { }
            remove { }
        }

        internal BackgroundTaskRegistration()
        {
        }
    }

    public sealed class BackgroundTaskCompletedEventArgs
    {
    }
}

namespace WinRT
{
    public sealed class BackgroundTaskInstance : IBackgroundTaskInstance
    {
        readonly BackgroundTaskDeferral _deferral = new BackgroundTaskDeferral();

        public event TypedEventHandler<IBackgroundTaskInstance, BackgroundTaskCancellationReason> Canceled;

        public BackgroundTaskRegistration Task { get; } = new BackgroundTaskRegistration();

        /// <summary>
        /// True once the task has completed the deferral that kept it alive.
        /// </summary>
        public bool IsCompleted => _deferral.IsCompleted;

        public BackgroundTaskDeferral GetDeferral()
        {
            return _deferral;
        }

        public void Cancel(BackgroundTaskCancellationReason reason)
        {
            Canceled?.Invoke(this, reason);
        }
    }
}
