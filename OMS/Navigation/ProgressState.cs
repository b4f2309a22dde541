using System;
using System.Threading;

namespace OMS.Navigation
{
    /// <summary>
    /// The progress of a long run shown in a progress host: its message, how far it got of its
    /// maximum, and (when cancellable) the token the run checks to stop.
    /// </summary>
    public class ProgressState
    {
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        public ProgressState(string initial, int max, bool cancellable)
        {
            Message = initial;
            Max = Math.Max(max, 1);
            Cancellable = cancellable;
        }

        public event EventHandler Changed;

        public string Message { get; private set; }

        public int Value { get; private set; }

        public int Max { get; }

        public bool Cancellable { get; }

        public bool IsComplete => Value >= Max;

        public CancellationToken ExecutionToken => _cancellation.Token;

        /// <summary>
        /// Moves one step on, with the message of the step.
        /// </summary>
        public void Step(string message)
        {
            Message = message ?? Message;
            Value = Math.Min(Max, Value + 1);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets how far the run got.
        /// </summary>
        public void Report(int value)
        {
            Value = Math.Max(0, Math.Min(Max, value));
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Asks a cancellable run to stop.
        /// </summary>
        public void Cancel()
        {
            if (Cancellable)
            {
                _cancellation.Cancel();
            }
        }
    }

    /// <summary>
    /// The answer of a dialog that hands back a value: whether it did, and the value.
    /// </summary>
    public class DialogOutcome<T>
    {
        public bool HasResult { get; set; }

        public T Result { get; set; }
    }
}
