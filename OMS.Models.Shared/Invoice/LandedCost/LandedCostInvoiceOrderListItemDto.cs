/*
 * Describes an invoice listed for landed cost: date, customer, status as an InvoiceType, and the
 * amount still available to allocate.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Invoice;
using System;

namespace OMS.Models.Shared.Invoice.LandedCost
{
    public class LandedCostInvoiceOrderListItemDto : NumberDto
    {
        public DateTime InvoiceDate { get; set; }
        public string CustomerName { get; set; }
        public InvoiceType Status { get; set; }
        public decimal AvailableToAllocateLandedCostAmount { get; set; }
    }
}
