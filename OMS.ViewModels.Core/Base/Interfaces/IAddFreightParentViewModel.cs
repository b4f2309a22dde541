/*
 * Contract for a view model that exposes an async command to add a freight item.
 */
using MireDex.Client.Commands;

namespace OMS.ViewModels.Core.Base.Interfaces
{
    public interface IAddFreightParentViewModel
    {
        SimpleAsyncDelegateCommand AddFreightItemCommand { get; }
    }
}
