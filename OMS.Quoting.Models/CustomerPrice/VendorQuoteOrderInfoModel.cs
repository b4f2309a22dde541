/*
 * Same fields as the vendor quote order info DTO, with its own nullable Id instead of deriving
 * from BaseDto.
 */
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Enums;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class VendorQuoteOrderInfoModel
    {
        public long? Id { get; set; }

        public VendorQuoteStatus Status { get; set; }

        public VendorQuoteType QuoteType { get; set; }

        public long? VendorId { get; set; }

        public long? SaleOrderItemId { get; set; }

        public long? VendorQuoteItemId { get; set; }

        public long ItemId { get; set; }

        public long? UnitOfMeasureId { get; set; }
    }
}
