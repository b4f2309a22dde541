namespace MireDex.Client.Helpers.RaisePlanner
{
    /// <summary>
    /// Gathers notification raises and runs them together once the interval (in milliseconds)
    /// has passed: each property key at most once, and the can-execute raise once, after the
    /// properties. The raises run on the synchronization context of the call that planned them
    /// (the UI thread), or on the thread pool when there is none.
    /// </summary>
    public class RaisePlanner
    {
        private readonly int _interval;
        private readonly object _sync = new();
        private readonly Dictionary<string, Action> _pendingProperties = new();
        private Action _pendingCanExecute;
        private bool _flushScheduled;

        /// <summary>
        /// The environment the client is signed in to; set at login from the company settings.
        /// </summary>
        public static string EnvironmentIdentifier { get; set; }

        public RaisePlanner(int interval)
        {
            _interval = interval;
        }

        /// <summary>
        /// Plans the raise of one property. While a raise of that key is pending, a later one
        /// replaces it when replacePending is set, and is dropped otherwise.
        /// </summary>
        public void RaiseProperty(string key, Action action, bool replacePending)
        {
            lock (_sync)
            {
                if (_pendingProperties.ContainsKey(key) && !replacePending)
                    return;

                _pendingProperties[key] = action;
                ScheduleFlush();
            }
        }

        /// <summary>
        /// Plans the can-execute raise; the last action planned before the flush is the one run.
        /// </summary>
        public void RaiseCanExecute(Action action)
        {
            lock (_sync)
            {
                _pendingCanExecute = action;
                ScheduleFlush();
            }
        }

        private void ScheduleFlush()
        {
            if (_flushScheduled)
                return;

            _flushScheduled = true;
            var context = SynchronizationContext.Current;
            Task.Delay(_interval).ContinueWith(_ =>
            {
                if (context != null)
                    context.Post(__ => Flush(), null);
                else
                    Flush();
            }, TaskScheduler.Default);
        }

        private void Flush()
        {
            Action[] properties;
            Action canExecute;
            lock (_sync)
            {
                properties = _pendingProperties.Values.ToArray();
                _pendingProperties.Clear();
                canExecute = _pendingCanExecute;
                _pendingCanExecute = null;
                _flushScheduled = false;
            }

            foreach (var raise in properties)
                raise();

            canExecute?.Invoke();
        }
    }
}
