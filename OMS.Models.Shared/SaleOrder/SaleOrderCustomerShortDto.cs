/*
 * A short customer view of a sale order with its formatted address. Description always returns
 * CustomerName.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SaleOrder
{
    public class SaleOrderCustomerShortDto : NameDto
    {
        public long? CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string FormattedAddress { get; set; }
        public string Description => CustomerName;
    }
}
