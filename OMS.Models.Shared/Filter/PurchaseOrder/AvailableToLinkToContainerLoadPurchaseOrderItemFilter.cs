/*
 * Holds search values on top of BaseFilter. No property has an initializer, so lists, strings and
 * nullable ids start null and ViewAll starts false.
 */
using OMS.Models.Shared.Base.Filter;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.PurchaseOrder
{
    public class AvailableToLinkToContainerLoadPurchaseOrderItemFilter : BaseFilter
    {
        /// <summary>
        /// A null list and an empty one are both possible here.
        /// </summary>
        public IList<long> ExistsPurchaseOrderItemIds { get; set; }

        public long? ItemId { get; set; }

        public long? VendorId { get; set; }

        public string PurchaseOrderNumber { get; set; }

        public bool ViewAll { get; set; }

        public long? UserId { get; set; }

        public long? WarehouseId { get; set; }

        public string SourceName { get; set; }

        public string ReferenceNumber { get; set; }
    }
}
