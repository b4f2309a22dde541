/*
 * One past sale of an item, adding rate, quantity and price level type to the name and date it
 * inherits.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Customer
{
    public class CustomerLastSoldOrderModel : NameDateDto
    {
        public decimal Rate { get; set; }

        public decimal Qty { get; set; }

        public PriceLevelType PriceLevelType { get; set; }
    }
}
