namespace MireDex.Client.Commands
{
    /// <summary>
    /// Command running an asynchronous delegate with a typed parameter.
    /// </summary>
    public class AsyncDelegateCommand<T> : DelegateCommand
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public AsyncDelegateCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool isLock = false, IDelegateCommandParent parent = null)
            : base(isLock, parent)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public override bool HasCanExecute => _canExecute != null;

        public bool IsExecuting { get; private set; }

        public Task ExecuteAsync() => ExecuteAsync(default);

        /// <summary>
        /// Does nothing when the command cannot execute with this parameter.
        /// </summary>
        public async Task ExecuteAsync(T parameter)
        {
            if (!CanExecute(parameter))
                return;

            BeginLock();
            IsExecuting = true;
            try
            {
                await _execute(parameter);
            }
            finally
            {
                IsExecuting = false;
                EndLock();
            }
        }

        /// <summary>
        /// Runs the command with the parameter when it can execute; false when it did not run.
        /// </summary>
        public async Task<bool> CheckCanExecuteAndRunAsync(T window)
        {
            if (!CanExecute(window))
                return false;

            await ExecuteAsync(window);
            return true;
        }

        protected override bool CanExecuteInternal(object parameter) => _canExecute?.Invoke(ConvertParameter<T>(parameter)) ?? true;

        protected override async void ExecuteInternal(object parameter)
        {
            await ExecuteAsync(ConvertParameter<T>(parameter));
        }
    }
}
