using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder
{
    /// <summary>
    /// One entry of an order's activity log: what was done (LogActivityActionType) to which
    /// object (BusinessObjectId) of which order (read by the point-of-sale screen, not declared in
    /// the first commit).
    /// </summary>
    public class CreateLogActivityDto
    {
        public long BusinessObjectId { get; set; }

        public LogActivityActionType LogActivityActionType { get; set; }

        public long? OrderId { get; set; }
    }
}
