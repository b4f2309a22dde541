namespace MireDex.Client.Utils
{
    /// <summary>
    /// Runs only the last action handed in: each call drops the pending one and waits the delay
    /// again. The action runs on the synchronization context of the call (the UI thread), or on
    /// the thread pool when there is none.
    /// </summary>
    public class Debouncer
    {
        private readonly object _sync = new();
        private CancellationTokenSource _pending;

        public void Debounce(TimeSpan delay, Action action)
        {
            Debounce(delay, () =>
            {
                action();
                return Task.CompletedTask;
            });
        }

        public void Debounce(TimeSpan delay, Func<Task> action)
        {
            CancellationTokenSource cts;
            lock (_sync)
            {
                _pending?.Cancel();
                _pending = cts = new CancellationTokenSource();
            }

            var context = SynchronizationContext.Current;
            Task.Delay(delay, cts.Token).ContinueWith(t =>
            {
                if (t.IsCanceled)
                    return;

                if (context != null)
                    context.Post(async _ => await action(), null);
                else
                    action();
            }, TaskScheduler.Default);
        }
    }
}
