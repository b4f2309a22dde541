using MireDex.Client.Commands;
using OMS.WorkOrder.ViewModels;
using OMS.ViewModels.Core.Locators;
using OMS.Client.Modal.Services.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.WorkOrder.Models;
using OMS.ViewModels.Core.SelectedModels;
using OMS.Core.Models;
using OMS.ViewModels.Core.Dispatcher;
using OMS.Control.Core.Helper;
using OMS.Controls.ViewModels.Task;
using OMS.Shared.Lib.Modals.Starter.Entities;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    public partial class PointOfSaleViewModel
    {
        #region Command

        /// <summary>
        /// The work-order commands are declared here; what they run is defined elsewhere in the
        /// class.
        /// </summary>
        public DelegateCommand OpenWorkorderCommand => GetCommand(() => OpenWorkorderCommand, OpenWorkorder);
        public SimpleAsyncDelegateCommand ShowWorkOrderTasksCommand => GetAsyncCommand(() => ShowWorkOrderTasksCommand, ShowWorkOrderTasks);
        public SimpleAsyncDelegateCommand ShowWorkOrdersCommand => GetAsyncCommand(() => ShowWorkOrdersCommand, ShowWorkOrders);

        #endregion
    }
}
