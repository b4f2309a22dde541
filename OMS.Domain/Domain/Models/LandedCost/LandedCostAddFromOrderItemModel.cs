/*
 * Describes an order line or expense line that landed cost is taken from. It holds the order,
 * party names, amount split into allocated and unallocated parts, and an optional amount to
 * allocate now.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.LandedCost
{
    public class LandedCostAddFromOrderItemModel
    {
        public NameDto Order { get; set; }

        public string VendorName { get; set; }

        public string CustomerName { get; set; }

        public BusinessObjectType ObjectType { get; set; }

        public long? OrderItemId { get; set; }

        public long? OrderExpenseItemId { get; set; }

        public string ItemName { get; set; }

        public string ItemGroupName { get; set; }

        public string ItemDescription { get; set; }

        public long? ItemId { get; set; }

        public decimal Amount { get; set; }

        public string Memo { get; set; }

        public decimal AllocatedAmount { get; set; }

        public decimal UnallocatedAmount { get; set; }

        public decimal? AmountToAllocate { get; set; }

        /// <summary>
        /// Same type nested, so one entry can hold child entries of its own shape.
        /// </summary>
        public IList<LandedCostAddFromOrderItemModel> Items { get; set; }
    }
}
