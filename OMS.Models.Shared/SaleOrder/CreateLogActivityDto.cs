using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder
{
    /// <summary>
    /// One entry of an order's activity log: what was done (LogActivityActionType) to which
    /// object (BusinessObjectId) of which order.
    /// </summary>
    public class CreateLogActivityDto
    {
        public long BusinessObjectId { get; set; }

        public LogActivityActionType LogActivityActionType { get; set; }

        public long? OrderId { get; set; }
    }
}
