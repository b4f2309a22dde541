/*
 * Provides view models with property-change notification and a per-property command cache. It can
 * also hold values of TModel in a dictionary keyed by field name, which it exposes through an
 * indexer. Each notification is sent on the application dispatcher and passed through a
 * RaisePlanner, which then triggers CanExecuteChanged for the cached commands that have a
 * can-execute check. Commands are created on the first read of their property and cached by the
 * property's name. A command is flagged as locking when its property carries LockCommandAttribute,
 * and the commands running that hold a lock are tracked in a list. A suppress flag stops every
 * notification, for example during teardown.
 */
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using MireDex.Client.Attributes;
using MireDex.Client.Commands;
using MireDex.Client.Helpers.RaisePlanner;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Weak;
using OMS.Utils.Helpers;

namespace OMS.ViewModels.Core.Base
{
    public class BindableViewModel<TModel> : DevExpress.Mvvm.BindableBase, IDelegateCommandParent
    {
        /// <summary>
        /// Maps a command property's name to the command built for it; the first command created
        /// for a name is kept until CleanCommandsStack.
        /// </summary>
        private readonly Dictionary<string, DelegateCommand> _commandsStack;
        private readonly Dictionary<string, TModel> _customFieldValues = new Dictionary<string, TModel>();
        private bool _suppressPropertyChange;
        private readonly RaisePlanner _raisePlanner;
        /// <summary>
        /// Duplicates are allowed, and each Remove drops one occurrence.
        /// </summary>
        private readonly IList<DelegateCommand> _runningLockCommands;


        public FastSmartWeakEvent<PropertyChangedEventHandler> WeakPropertyChanged { get; } = new();

        /// <summary>
        /// RaisePropertyChanged in this class raises this event along with WeakPropertyChanged.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        public BindableViewModel()
        {
            _commandsStack = new Dictionary<string, DelegateCommand>();
            _runningLockCommands = new List<DelegateCommand>();
            _raisePlanner = new RaisePlanner(50);
        }

        #region Properties

        public TModel this[string fieldName]
        {
            get
            {
                // A missing key yields default(TModel) rather than throwing.
                _customFieldValues.TryGetValue(fieldName, out var result);
                return result;
            }
            set
            {
                // Raises the change under the field name itself, so a binding on the indexer entry
                // for that key is refreshed.
                _customFieldValues[fieldName] = value;
                RaisePropertyChanged(fieldName);
            }
        }

        public bool IsEmpty => IsEmptyInternal(_customFieldValues);

        public virtual bool SuppressPropertyChange => _suppressPropertyChange;

        public virtual bool IsEmptyInternal(Dictionary<string, TModel> dictionary)
        {
            // The base version always returns false, so IsEmpty stays false unless an override
            // inspects the dictionary.
            return false;
        }

        #endregion

        public void ChangeSuppressProperty(bool value)
        {
            _suppressPropertyChange = value;
        }

        public virtual void RaisePropertyChanged(string propertyName = null)
        {
            // While suppressed, nothing is raised, including command can-execute updates.
            if (SuppressPropertyChange) return;

            // Invoke runs synchronously on the UI dispatcher; when there is no
            // Application.Current, no notification is sent at all.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                // A null name is keyed as an empty string for the planner, while the event args
                // still carry null, which tells bindings that all properties changed.
                _raisePlanner.RaiseProperty(propertyName ?? string.Empty, () =>
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                    WeakPropertyChanged?.Raise(this, new PropertyChangedEventArgs(propertyName));
                    RaiseCanExecuteChanged();
                }, true);
            });
        }

        public virtual void RaiseCanExecuteChanged()
        {
            if (SuppressPropertyChange)
                return;

            if (_commandsStack.Count == 0) return;

            // The commands are snapshotted now; HasCanExecute is checked again when the planner
            // runs the callback.
            var canExecuteCommands = _commandsStack.Where(x => x.Value.HasCanExecute).ToArray();
            if (canExecuteCommands.Length == 0) return;

            _raisePlanner.RaiseCanExecute(() =>
            {
                foreach (var command in canExecuteCommands)
                {
                    if (command.Value.HasCanExecute)
                    {
                        command.Value.RaiseCanExecuteChanged();
                    }
                }
            });
        }

        public virtual void RaisePropertiesChanged()
        {
            // A null name refreshes every property and then the commands' can-execute state.
            RaisePropertyChanged(null);
        }

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var propertyName = MemberHelper.ExtractPropertyName(property);
            RaisePropertyChanged(propertyName);
        }

        public virtual bool AnyLockCommandRunning()
        {
            return _runningLockCommands.Any();
        }

        public void AddRunningLockCommand(DelegateCommand command)
        {
            _runningLockCommands.Add(command);
        }

        public void RemoveRunningLockCommand(DelegateCommand command)
        {
            _runningLockCommands.Remove(command);
        }

        public void RemoveAllCommandLocks()
        {
            _runningLockCommands.Clear();
        }

        protected virtual bool SetProperty<T>(Expression<Func<T>> property, ref T prop, T value)
        {
            // When CompareHelper finds the values equal, nothing is assigned or raised, and false
            // tells the caller that nothing changed.
            if (CompareHelper.Compare(prop, value))
                return false;

            prop = value;
            RaisePropertyChanged(property);

            return true;
        }

        protected virtual bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value)
        {
            if (obj == null) return false;
            // Writes the property named by the second expression on obj through reflection and
            // raises the change for the first. For example, passing () => Name, () => Model.Name,
            // Model and "x" sets Model.Name and notifies for Name. It returns false for a null
            // obj, for a member that is not a property, or for an equal value.
            if (MemberHelper.ExtractProperty(secondExpression) is not System.Reflection.PropertyInfo property) return false;

            if (CompareHelper.Compare(property.GetValue(obj), value))
                return false;

            property.SetValue(obj, value);
            RaisePropertyChanged(firstExpression);

            return true;
        }

        protected DelegateCommand GetCommand<T>(Expression<Func<T>> property, Action execute, Func<bool> canExecute = null)
        {
            var propertyName = MemberHelper.ExtractPropertyName(property);
            // A cached command is returned as is; execute and canExecute from later calls are
            // ignored.
            if (_commandsStack.ContainsKey(propertyName))
            {
                return _commandsStack[propertyName];
            }

            // The command locks only when its property carries LockCommandAttribute; the command
            // gets this model so it can record itself as running.
            var isLock = MemberHelper.GetProperty(propertyName, this).GetAttributes<LockCommandAttribute>().Any();

            var command = new DelegateCommand(execute, canExecute, isLock, this);
            _commandsStack.Add(propertyName, command);

            return command;
        }

        protected DelegateCommand GetCommand<T, TParam>(Expression<Func<T>> property, Action<TParam> execute, Func<TParam, bool> canExecute = null)
        {
            var propertyName = MemberHelper.ExtractPropertyName(property);
            if (_commandsStack.ContainsKey(propertyName))
            {
                return _commandsStack[propertyName];
            }

            var isLock = MemberHelper.GetProperty(propertyName, this).GetAttributes<LockCommandAttribute>().Any();

            var command = new DelegateCommand<TParam>(execute, canExecute, isLock, this);
            _commandsStack.Add(propertyName, command);

            return command;
        }

        protected SimpleAsyncDelegateCommand GetAsyncCommand<T>(Expression<Func<T>> property, Func<Task> execute, Func<bool> canExecute = null)
        {
            var propertyName = MemberHelper.ExtractPropertyName(property);
            // The as cast gives null if a different command type was cached under the same name.
            if (_commandsStack.ContainsKey(propertyName)) return _commandsStack[propertyName] as SimpleAsyncDelegateCommand;

            var isLock = MemberHelper.GetProperty(propertyName, this).GetAttributes<LockCommandAttribute>().Any();

            var command = new SimpleAsyncDelegateCommand(execute, canExecute, isLock, this);
            _commandsStack.Add(propertyName, command);

            return command;
        }

        protected AsyncDelegateCommand<TParam> GetAsyncCommand<T, TParam>(Expression<Func<T>> property, Func<TParam, Task<bool>> execute, Func<TParam, bool> canExecute = null)
        {
            var propertyName = MemberHelper.ExtractPropertyName(property);
            if (_commandsStack.ContainsKey(propertyName)) return _commandsStack[propertyName] as AsyncDelegateCommand<TParam>;

            // Unlike the other factories, no lock flag or parent is passed, so this command is not
            // tracked as a lock.
            var command = new AsyncDelegateCommand<TParam>(execute, canExecute);
            _commandsStack.Add(propertyName, command);

            return command;
        }

        /// <summary>
        /// Commands created afterwards are new instances, which bindings see only once they read
        /// the property again.
        /// </summary>
        protected void CleanCommandsStack() => _commandsStack?.Clear();
    }
}
