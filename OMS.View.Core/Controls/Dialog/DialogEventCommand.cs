using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace OMS.View.Core.Controls.Dialog
{
    /// <summary>
    /// Command a dialog raises with a value; view models of its content attach their handlers to it.
    /// A handler runs when the value raised is of its parameter type (or null).
    /// </summary>
    public class DialogEventCommand : ICommand
    {
        private readonly List<Action<object>> _handlers = new List<Action<object>>();

        public event EventHandler CanExecuteChanged;

        public void Attach<T>(Action<T> handler)
        {
            _handlers.Add(parameter =>
            {
                if (parameter is T value)
                    handler(value);
                else if (parameter == null)
                    handler(default);
            });
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            foreach (var handler in _handlers.ToArray())
                handler(parameter);
        }
    }
}
