/*
 * Quantity and pricing state of one tender order item: whether it has a vendor, its quantity,
 * customer rate, price level, and last margin and markup percents, all optional.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class TenderOrderQtyModel : IIdModel
    {
        public long? Id { get; set; }

        public bool HasVendor { get; set; }

        public long? SaleOrderItemId { get; set; }

        public decimal? Qty { get; set; }

        public decimal? CustomerRate { get; set; }

        public PriceLevelType? PriceLevel { get; set; }

        public decimal? LastMarginPercent { get; set; }

        public decimal? LastMarkupPercent { get; set; }
    }
}
