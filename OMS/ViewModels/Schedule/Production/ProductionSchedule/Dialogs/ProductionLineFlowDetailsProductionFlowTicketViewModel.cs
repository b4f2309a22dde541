/*
 * Wraps one work order ticket for the production line flow details dialog, exposing its quantity
 * with validation rules, a selection flag and two async commands. Selection is written through the
 * ISelectableItemViewModel interface and reported back to the parent dialog so it can refresh its
 * commands. Ticket logs come from the work order service on the first request and are kept
 * afterwards. Applying a record quantity adds it to the received quantity and passes the ticket to
 * the parent's ChangeTicketStatus with no new status.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Models.Shared.Filter.WorkOrder;
using OMS.Models.Shared.WorkOrder;
using OMS.Models.Shared.WorkOrder.Logs;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Schedule.Production.ProductionSchedule.Dialogs
{
    public class ProductionLineFlowDetailsProductionFlowTicketViewModel : EditViewModel<WorkOrderTicketDto>, ISelectableItemViewModel
    {
        /// <summary>
        /// Parent dialog stored through WeakReferenceEx; the getter yields null when no parent was
        /// ever assigned.
        /// </summary>
        private WeakReferenceEx<ProductionLineFlowDetailsDialogViewModel> _parentViewModel;
        private bool _selected;
        private IList<WorkOrderTicketLogDto> _logs;

        private readonly WorkOrderService _workOrderService;
        private decimal? _recordQty;

        public ProductionLineFlowDetailsProductionFlowTicketViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            WorkOrderService workOrderService) 
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _workOrderService = workOrderService;
        }

        public SimpleAsyncDelegateCommand ShowTicketLogsCommand =>
            GetAsyncCommand(() => ShowTicketLogsCommand, ShowTicketLogs);

        /// <summary>
        /// Disabled until RecordQty has a value, so ApplyRecordQty never adds a null amount.
        /// </summary>
        public SimpleAsyncDelegateCommand ApplyRecordQtyCommand =>
            GetAsyncCommand(() => ApplyRecordQtyCommand, ApplyRecordQty, () => RecordQty.HasValue);


        public ProductionLineFlowDetailsDialogViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<ProductionLineFlowDetailsDialogViewModel>(value); }
        }


        public decimal? RecordQty => _recordQty;

        [Required]
        [NumericMinValueRule(Order = 1, MinValue = 0.001D, ErrorMessage = "Value should be more than 0.")]
        public decimal? Qty => Model.Qty;

        public bool Selected => _selected;
        /// <summary>
        /// Only the interface can change selection; each change tells the parent dialog to re-check
        /// its commands' can-execute state.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); ParentViewModel?.RaiseCanExecuteChanged(); } }

        public IList<WorkOrderTicketLogDto> Logs
        {
            get { return _logs; }
            set { _logs = value; RaisePropertyChanged(() => Logs); }
        }

        private async Task ShowTicketLogs()
        {
            // Logs already loaded are reused, so repeated clicks do not query the service again.
            if (Logs != null)
            {
                return;
            }

            var filter = new WorkOrderTicketLogFilter
            {
                WorkOrderTicketId = Model.Id,
                Skip = 0,
                Take = int.MaxValue
            };

            var logs = await _workOrderService.SearchTicketLogs(filter);
            Logs = logs;
        }

        private async Task ApplyRecordQty()
        {
            // A missing received quantity counts as zero: null plus 5 gives 5, while 10 plus 5
            // gives 15.
            Model.ReceiveQty = (Model.ReceiveQty ?? 0m) + RecordQty;
            // Passing a null status leaves status selection to the parent, which is used here to
            // persist the new received quantity.
            await ParentViewModel.ChangeTicketStatus(Model, default(WorkOrderTicketStatus?));
        }
    }
}
