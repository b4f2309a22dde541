/*
 * Pairs a work order production flow model with the ticket view models listed under it in the flow
 * details dialog.
 */
using System.Collections.Generic;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.WorkOrder;

namespace OMS.ViewModels.Schedule.Production.ProductionSchedule.Dialogs
{
    public class ProductionLineFlowDetailsProductionFlowViewModel : NotificationObject<WorkOrderProductionFlowDto>
    {
        public IList<ProductionLineFlowDetailsProductionFlowTicketViewModel> Tickets { get; set; }
    }
}
