/*
 * Base for commands used straight from XAML as markup extensions. ProvideValue hands out one
 * lazily made T, CanExecute defaults to true, and CanExecuteChanged follows
 * CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;
using System.Windows.Markup;

namespace OMS.View.Core.Extensions;

public abstract class CommandExtension<T> : MarkupExtension, ICommand where T : class, ICommand, new()
{
    /// <summary>
    /// Static fields exist once per constructed generic type, so each T gets its own instance,
    /// shared by every markup use.
    /// </summary>
    private static T command;

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return command ??= new T();
    }

    public event EventHandler CanExecuteChanged
    {
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }

    public virtual bool CanExecute(object parameter)
    {
        return true;
    }

    public abstract void Execute(object parameter);
}
