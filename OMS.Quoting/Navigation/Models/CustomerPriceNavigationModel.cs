/*
 * Arguments for opening the customer price window: an optional tender order id or sale order id,
 * the kind of business object it was opened from, and the sale order items, each with an optional
 * item id and rate.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.Quoting.Navigation.Models
{
    public class CustomerPriceNavigationModel 
    {
        #region Properties

        public long? TenderOrderId { get; set; }

        public long? SaleOrderId { get; set; }

        public BusinessObjectType From { get; set; }


        public CustomerPriceItem[] SaleOrderItems { get; set; }


        #endregion
    }

    public class CustomerPriceItem : IdModel
    {
        #region Properties

        public long? ItemId { get; set; }

        public decimal? Rate { get; set; }

        #endregion

    }
}
