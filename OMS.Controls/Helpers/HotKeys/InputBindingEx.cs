/*
 * An InputBinding can be switched off by swapping its Command for a command that can never
 * execute, and back to the original DelegateCommand, which it holds weakly. It also carries a
 * GlobalEvent flag for HotKeysService.
 */
using System.Windows.Input;
using MireDex.Client.Commands;
using OMS.Shared.Common;

namespace OMS.Controls.Helpers.HotKeys
{
    public class InputBindingEx : InputBinding
    {
        /// <summary>
        /// A weak reference, so once the command is collected, enabling the binding sets Command to
        /// null.
        /// </summary>
        private readonly WeakReferenceEx<DelegateCommand> _originalDelegateCommand;
        private bool _enabled = true;

        /// <summary>
        /// Its CanExecute is always false, so the gesture does nothing while the binding is
        /// disabled.
        /// </summary>
        private readonly DelegateCommand _emptyDelegate = new(delegate {}, () => false);

        public InputBindingEx(DelegateCommand command, KeyGesture gesture) : base(command, gesture)
        {
            _originalDelegateCommand = new WeakReferenceEx<DelegateCommand>(command);
        }
        
        public InputBindingEx(DelegateCommand command, KeyGesture gesture, bool globalEvent) : base(command, gesture)
        {
            GlobalEvent = globalEvent;
            _originalDelegateCommand = new WeakReferenceEx<DelegateCommand>(command);
        }

        public bool GlobalEvent { get; set; }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;

                // For example, Enabled = false puts _emptyDelegate in place, and Enabled = true
                // puts back the original command if it still exists.
                Command = _enabled ? _originalDelegateCommand.Target : _emptyDelegate;
            }
        }
        
        /// <summary>
        /// Compares the current Command and GlobalEvent, ignoring the gesture. A disabled binding
        /// compares by its own _emptyDelegate, which is a separate instance for each binding.
        /// </summary>
        public bool Equal(object obj)
        {
            return obj is InputBindingEx ex && Command.Equals(ex.Command) && GlobalEvent == ex.GlobalEvent;
        }
    }
}
