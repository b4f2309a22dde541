/*
 * One row of a customer's order history: order date, customer names and id, and amount, on top of
 * the inherited name fields.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder
{
    public class CustomerOrderHistoryListItemDto : NameDto
    {
        public DateTime OrderDate { get; set; }
        public string CustomerName { get; set; }
        public string CustomerDisplayName { get; set; }
        public long CustomerId { get; set; }
        public decimal Amount { get; set; }
    }
}
