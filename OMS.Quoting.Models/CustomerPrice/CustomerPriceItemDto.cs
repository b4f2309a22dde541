/*
 * One item and vendor pairing used to price an item for the customer: item cost, optional margin
 * and custom rate, whether it was requested, and links to the sale order item and units of
 * measure.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Quoting.Models.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class CustomerPriceItemDto : BaseDto, IUomCustomerPriceItem
    {
        public string ItemName { get; set; }

        public long? ItemId { get; set; }

        public string Description { get; set; }

        public long VendorId { get; set; }

        public string VendorName { get; set; }

        public decimal ItemCost { get; set; }

        public decimal? Margin { get; set; }

        /// <summary>
        /// Status and both unit of measure ids are skipped by Newtonsoft.Json, so they are left out
        /// of JSON output and keep their defaults after deserialization.
        /// </summary>
        [JsonIgnore]
        public VendorQuoteStatus Status { get; set; }

        public long? SaleOrderItemId { get; set; }

        public bool IsRequestedItem { get; set; }

        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }

        [JsonIgnore]
        public long? SaleOrderItemUnitOfMeasureId { get; set; }

        public decimal? CustomerCustomRate { get; set; }

        public override string ToString()
        {
            // Separates the item part from the vendor part with a tab character.
            return $"Item:{ItemName} \t Vendor:{VendorName}";
        }
    }
}
