using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.QbReports.LandedCostJournal
{
    /// <summary>
    /// The progress of a long action a screen runs step by step: it counts the steps and writes
    /// "step of total" with the step's text through the report's message (the screen's loading
    /// message).
    /// </summary>
    public class OperationProgressViewModel
    {
        private readonly Action<string> _report;
        private int _total;
        private int _done;

        public OperationProgressViewModel(Action<string> report)
        {
            _report = report;
        }

        public bool Initialized { get; private set; }

        public bool Cancellable { get; private set; }

        /// <summary>
        /// The source that stops the run; a new one for each Start.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource { get; private set; } = new CancellationTokenSource();

        public Task Init()
        {
            Initialized = true;
            return Task.CompletedTask;
        }

        public void Start(int total, bool cancellable)
        {
            _total = total;
            _done = 0;
            Cancellable = cancellable;
            CancellationTokenSource = new CancellationTokenSource();
            _report?.Invoke($"0 / {_total}");
        }

        /// <summary>
        /// Counts the steps done, never past the total.
        /// </summary>
        public Task Progress(int steps, string text = null)
        {
            _done = Math.Min(_total, _done + steps);
            _report?.Invoke(string.IsNullOrEmpty(text) ? $"{_done} / {_total}" : $"{_done} / {_total}: {text}");
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// What the user uses to stop a long action.
    /// </summary>
    public class ProgressController
    {
        public event EventHandler Cancelled;

        public void Cancel()
        {
            Cancelled?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The overlay the progress shows in: the screen's own loading state, shown at once.
    /// </summary>
    public class ProgressLoader
    {
        public ProgressController Controller { get; } = new ProgressController();

        public Task Loaded => Task.CompletedTask;
    }

    /// <summary>
    /// The requests of a long action: the token they stop with, and whether the progress ended.
    /// </summary>
    public class StreamingDataChannel
    {
        public CancellationToken Token { get; private set; }

        public bool Finished { get; private set; }

        public void BeginRequest(CancellationToken token)
        {
            Token = token;
            Finished = false;
        }

        public void EnqueueProgressFinish()
        {
            Finished = true;
        }
    }
}
