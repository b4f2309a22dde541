/*
 * One item row on the customer price screen. It holds the item cost, its vendor and the margin
 * values used to price it for the customer.
 */
using OMS.Models.Shared.Base;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class CustomerPriceItemModel : IdModel
    {
        public string ItemName { get; set; }

        public long? ItemId { get; set; }

        public long? VendorId { get; set; }
        
        public string VendorName { get; set; }

        public decimal ItemCost { get; set; }
        
        /// <summary>
        /// Margin and DefaultMargin are both nullable, so a row can lack one or both of them.
        /// </summary>
        public decimal? Margin { get; set; }
        
        public decimal? DefaultMargin { get; set; }
        
        public decimal? CustomerCustomRate { get; set; }

        public bool IsRequestedItem { get; set; }

        public long? SaleOrderItemId { get; set; }

        public string Description { get; set; }
    }
}
