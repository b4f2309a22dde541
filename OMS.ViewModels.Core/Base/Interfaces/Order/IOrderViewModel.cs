/*
 * Contract for an order view model that lists the names of users viewing it, gives its business
 * object type, and has two commands taking a long to send open and close.
 */
using System.Collections.Generic;
using MireDex.Client.Commands;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Core.Base.Interfaces.Order
{
    public interface IOrderViewModel
    {
        IList<string> ViewingUserNames { get; set; }
        BusinessObjectType BusinessObjectType { get; }
        AsyncDelegateCommand<long> SendOpenCommand { get; }
        AsyncDelegateCommand<long> SendCloseCommand {get;}
    }
}
