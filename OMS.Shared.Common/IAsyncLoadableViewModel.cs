namespace OMS.Shared.Common;

/// <summary>
/// An object that finishes loading after it is made; InitializationTask completes when it is ready
/// for use.
/// </summary>
public interface IAsyncLoadableViewModel
{
    Task InitializationTask { get; }
}

/// <summary>
/// Continuations of a task that report its outcome instead of throwing.
/// </summary>
public static class TaskObserveExtensions
{
    /// <summary>
    /// Runs onCompleted when the task completes, or onFaulted with the error when it fails; a
    /// cancelled task runs neither.
    /// </summary>
    public static void Observe(this Task task, Action<Task> onCompleted, Action<Exception> onFaulted)
    {
        task.ContinueWith(t =>
        {
            if (t.IsFaulted)
            {
                onFaulted?.Invoke(t.Exception?.GetBaseException());
            }
            else if (!t.IsCanceled)
            {
                onCompleted?.Invoke(t);
            }
        }, SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Current);
    }
}
