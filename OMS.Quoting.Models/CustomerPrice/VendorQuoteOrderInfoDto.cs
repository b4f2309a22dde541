/*
 * Summary of a vendor quote line for pricing: item and unit of measure, quote status and type, and
 * optional vendor, sale order item and vendor quote item ids.
 */
using OMS.Models.Shared.Base;
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Enums;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class VendorQuoteOrderInfoDto : BaseDto
    {
        public long ItemId { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public VendorQuoteStatus Status { get; set; }

        public VendorQuoteType QuoteType { get; set; }

        public long? VendorId { get; set; }

        public long? SaleOrderItemId { get; set; }

        public long? VendorQuoteItemId { get; set; }
    }
}
