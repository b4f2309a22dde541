namespace MireDex.Client.Commands
{
    /// <summary>
    /// Command running an asynchronous delegate without a parameter. ICommand.Execute starts it
    /// and returns; ExecuteAsync lets the caller await it. A lock command holds its lock until the
    /// task ends.
    /// </summary>
    public class SimpleAsyncDelegateCommand : DelegateCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public SimpleAsyncDelegateCommand(Func<Task> execute, Func<bool> canExecute = null, bool isLock = false, IDelegateCommandParent parent = null)
            : base(isLock, parent)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public override bool HasCanExecute => _canExecute != null;

        public bool IsExecuting { get; private set; }

        /// <summary>
        /// Does nothing when the command cannot execute.
        /// </summary>
        public async Task ExecuteAsync()
        {
            if (!CanExecute(null))
                return;

            BeginLock();
            IsExecuting = true;
            try
            {
                await _execute();
            }
            finally
            {
                IsExecuting = false;
                EndLock();
            }
        }

        protected override bool CanExecuteInternal(object parameter) => _canExecute?.Invoke() ?? true;

        // An exception of the delegate goes to the synchronization context (the dispatcher's
        // unhandled-exception handler), as with any event handler.
        protected override async void ExecuteInternal(object parameter)
        {
            await ExecuteAsync();
        }
    }
}
