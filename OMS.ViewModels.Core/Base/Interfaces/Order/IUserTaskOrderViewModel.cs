/*
 * Contract for an order's user tasks: a context-menu opening command taking a bool, a command to
 * open the tasks, and a task count.
 */
using System.Windows.Input;
using MireDex.Client.Commands;

namespace OMS.ViewModels.Core.Base.Interfaces.Order
{
    public interface IUserTaskOrderViewModel
    {
        AsyncDelegateCommand<bool> ContextMenuOpeningCommand { get; }
        ICommand OpenUserTasksCommand { get; }
        int UserTasksCount { get; set; }
    }
}
