/*
 * Arguments for opening the pre-quote window from a sale order: the truck type as id and name, the
 * requested delivery date, the shipping address, the request type, the items to quote, a message,
 * and per-vendor recipients and messages.
 */
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Models;
using OMS.Models.Shared.Base;

namespace OMS.Quoting.Navigation.Models
{
    public class PreQuoteNavigationModel
    {
        #region Properties

        public long? SaleOrderId { get; set; }

        public long? TruckTypeId { get; set; }

        public OrderDateModel RequestedDeliveryDate { get; set; }

        public NameDto TruckType { get; set; }

        public string ShippingAddress { get; set; }

        public TenderOrderType QuoteRequestType { get; set; }

        public QuoteItemNavigationModel[] QuotedItems { get; set; }

        public string Message { get; set; }

        public VendorNavigationModel[] VendorNavigationModels { get; set; }


        #endregion
    }
}
