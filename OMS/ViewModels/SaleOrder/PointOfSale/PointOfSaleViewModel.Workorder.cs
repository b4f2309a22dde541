/*
 * Declares the point-of-sale work order commands: opening a work order is a synchronous command,
 * while showing work order tasks and showing work orders are async commands.
 */
using MireDex.Client.Commands;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.Core.Models;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    public partial class PointOfSaleViewModel
    {
        #region Command

        public DelegateCommand OpenWorkorderCommand => GetCommand(() => OpenWorkorderCommand, OpenWorkorder);
        public SimpleAsyncDelegateCommand ShowWorkOrderTasksCommand => GetAsyncCommand(() => ShowWorkOrderTasksCommand, ShowWorkOrderTasks);
        public SimpleAsyncDelegateCommand ShowWorkOrdersCommand => GetAsyncCommand(() => ShowWorkOrdersCommand, ShowWorkOrders);

        #endregion
    }
}
