/*
 * Carries a ticket update by Id: the new quantity and status, with task contracts split into
 * manual-task and other-item lists, both typed as SaveWorkOrderTaskContract.
 */
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Shared.WorkOrder.Save
{
    public class UpdateWorkOrderTicketContract
    {
        public long? Id { get; set; }

        public decimal Qty { get; set; }

        public WorkOrderTicketStatus WorkOrderTicketStatus { get; set; }

        public IList<SaveWorkOrderTaskContract> ManualTaskContracts { get; set; }

        public IList<SaveWorkOrderTaskContract> OtherItemsContracts { get; set; }
    }
}
