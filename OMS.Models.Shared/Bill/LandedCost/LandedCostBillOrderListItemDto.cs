/*
 * A bill row in landed-cost lists: date, description, memo, vendor name, bill type and the
 * landed-cost amount still available to allocate.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Bill;
using System;

namespace OMS.Models.Shared.Bill.LandedCost
{
    public class LandedCostBillOrderListItemDto : NumberDto
    {
        public DateTime BillDate { get; set; }

        public string Description { get; set; }

        public string Memo { get; set; }

        public string VendorName { get; set; }

        public BillType Type { get; set; }

        public decimal AvailableToAllocateLandedCostAmount { get; set; }
    }
}
