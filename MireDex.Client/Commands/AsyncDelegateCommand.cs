namespace MireDex.Client.Commands
{
    /// <summary>
    /// Command running an asynchronous delegate with a typed parameter. The delegate may report a
    /// result (false: the work was not done); ExecuteAsync hands it back.
    /// </summary>
    public class AsyncDelegateCommand<T> : DelegateCommand
    {
        private readonly Func<T, Task<bool>> _execute;
        private readonly Func<T, bool> _canExecute;

        public AsyncDelegateCommand(Func<T, Task<bool>> execute, Func<T, bool> canExecute = null, bool isLock = false, IDelegateCommandParent parent = null)
            : base(isLock, parent)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        /// <summary>
        /// A delegate without a result counts as done (true) once its task ends.
        /// </summary>
        public AsyncDelegateCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool isLock = false, IDelegateCommandParent parent = null)
            : this(Complete(execute ?? throw new ArgumentNullException(nameof(execute))), canExecute, isLock, parent)
        {
        }

        private static Func<T, Task<bool>> Complete(Func<T, Task> execute) => async parameter =>
        {
            await execute(parameter);
            return true;
        };

        public override bool HasCanExecute => _canExecute != null;

        public bool IsExecuting { get; private set; }

        public Task<bool> ExecuteAsync() => ExecuteAsync(default);

        /// <summary>
        /// Gives the delegate's result; does nothing and gives false when the command cannot
        /// execute with this parameter.
        /// </summary>
        public async Task<bool> ExecuteAsync(T parameter)
        {
            if (!CanExecute(parameter))
                return false;

            BeginLock();
            IsExecuting = true;
            try
            {
                return await _execute(parameter);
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
