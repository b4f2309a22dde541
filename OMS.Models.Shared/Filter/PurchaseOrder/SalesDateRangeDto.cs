/*
 * Carries a nullable FromDate and ToDate pair with no logic or checks between them.
 */
using System;

namespace OMS.Models.Shared.Filter.PurchaseOrder
{
    public class SalesDateRangeDto
    {
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }
}
