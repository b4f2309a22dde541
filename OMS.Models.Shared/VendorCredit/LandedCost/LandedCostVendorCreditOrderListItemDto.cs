/*
 * List row for a vendor credit in landed cost work: return date, vendor, status and the amount
 * still open to allocate.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Credits;
using System;

namespace OMS.Models.Shared.VendorCredit.LandedCost
{
    public class LandedCostVendorCreditOrderListItemDto : NumberDto
    {
        public DateTime ReturnDate { get; set; }
        public string VendorName { get; set; }
        public VendorCreditStatus Status { get; set; }
        public decimal AvailableToAllocateLandedCostAmount { get; set; }
    }
}
