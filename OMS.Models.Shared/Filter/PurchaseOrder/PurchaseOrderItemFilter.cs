/*
 * Holds purchase order item search values on BaseFilter. It has no IsEmpty override and no
 * initializers, so lists and strings start null and ExcludeNotLandedCostItems starts false.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.PurchaseOrder
{
    public class PurchaseOrderItemFilter : BaseFilter
    {
        public long? VendorId { get; set; }
        public long? ItemId { get; set; }
        public string ItemDescription { get; set; }
        public long? PurchaseOrderId { get; set; }
        /// <summary>
        /// PoDateFrom and PoDateTo are independent nullables, so either end of the range may be
        /// open.
        /// </summary>
        public DateTime? PoDateFrom { get; set; }
        public DateTime? PoDateTo { get; set; }
        public string CtlNumber { get; set; }
        public string ContainerNumber { get; set; }
        /// <summary>
        /// Each list property here may arrive null as well as empty.
        /// </summary>
        public IList<long> Ids { get; set; }
        public IList<PurchaseOrderStatus> Statuses { get; set; }
        public IList<ItemType> ItemTypes { get; set; }

        public bool ExcludeNotLandedCostItems { get; set; }
    }
}
