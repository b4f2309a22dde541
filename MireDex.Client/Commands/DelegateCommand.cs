using System.Windows.Input;

namespace MireDex.Client.Commands
{
    /// <summary>
    /// Command that runs a delegate. A lock command registers itself with its parent while it
    /// runs, and no lock command of that parent can execute in the meantime.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute = null, bool isLock = false, IDelegateCommandParent parent = null)
            : this(isLock, parent)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        protected DelegateCommand(bool isLock, IDelegateCommandParent parent)
        {
            IsLock = isLock;
            Parent = parent;
        }

        private EventHandler _canExecuteChanged;

        /// <summary>
        /// A command with a can-execute is also re-queried through CommandManager.RequerySuggested,
        /// so it follows inputs whose setters raise nothing.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                _canExecuteChanged += value;
                if (HasCanExecute)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                _canExecuteChanged -= value;
                if (HasCanExecute)
                    CommandManager.RequerySuggested -= value;
            }
        }

        public bool IsLock { get; }

        public IDelegateCommandParent Parent { get; }

        public virtual bool HasCanExecute => _canExecute != null;

        public bool CanExecute(object parameter)
        {
            if (IsLock && Parent != null && Parent.AnyLockCommandRunning())
                return false;

            return CanExecuteInternal(parameter);
        }

        public void Execute(object parameter)
        {
            if (!CanExecute(parameter))
                return;

            ExecuteInternal(parameter);
        }

        public void Execute() => Execute(null);

        public bool CanExecute() => CanExecute(null);

        public void RaiseCanExecuteChanged()
        {
            _canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual bool CanExecuteInternal(object parameter) => _canExecute?.Invoke() ?? true;

        protected virtual void ExecuteInternal(object parameter)
        {
            BeginLock();
            try
            {
                _execute();
            }
            finally
            {
                EndLock();
            }
        }

        protected void BeginLock()
        {
            if (!IsLock || Parent == null) return;

            Parent.AddRunningLockCommand(this);
            RaiseCanExecuteChanged();
        }

        protected void EndLock()
        {
            if (!IsLock || Parent == null) return;

            Parent.RemoveRunningLockCommand(this);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A null parameter gives default(T); a value of another convertible type is converted.
        /// </summary>
        protected static T ConvertParameter<T>(object parameter)
        {
            switch (parameter)
            {
                case null:
                    return default;
                case T value:
                    return value;
            }

            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum)
                return (T)Enum.Parse(target, parameter.ToString()!);
            if (parameter is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                return (T)Convert.ChangeType(parameter, target, System.Globalization.CultureInfo.InvariantCulture);

            throw new InvalidCastException($"Command parameter of type {parameter.GetType()} is not a {typeof(T)}.");
        }
    }

    /// <summary>
    /// Command with a typed parameter.
    /// </summary>
    public class DelegateCommand<T> : DelegateCommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null, bool isLock = false, IDelegateCommandParent parent = null)
            : base(isLock, parent)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public override bool HasCanExecute => _canExecute != null;

        public void Execute(T parameter) => Execute((object)parameter);

        protected override bool CanExecuteInternal(object parameter) => _canExecute?.Invoke(ConvertParameter<T>(parameter)) ?? true;

        protected override void ExecuteInternal(object parameter)
        {
            var value = ConvertParameter<T>(parameter);
            BeginLock();
            try
            {
                _execute(value);
            }
            finally
            {
                EndLock();
            }
        }
    }
}
