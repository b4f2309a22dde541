/*
 * Carries one invoice line for an item as plain settable values with no logic: the invoice date
 * and number, the customer, quantity, amount, cost, discount rate and the price level used. Only
 * ItemId is kept out of JSON; every other property is serialized.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Pricing;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Models;

using OMS.UnitOfMeasure.Models;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Item.Item
{
    /// <summary>
    /// One invoice line for an item, used in invoice history lists.
    /// </summary>
    public class ItemInvoiceDto : BaseDto, IBaseListItemModel, IPriceLevelDisplay
    {
        public long? ImageId { get; set; }

        public DateTime InvoiceDate { get; set; }

        public long? CustomerId { get; set; }

        public string Customer { get; set; }

        public string DisplayName { get; set; }

        public decimal Qty { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// The typed invoice kind, kept next to the free-text Type string above; the two are set
        /// separately and nothing here keeps them in step.
        /// </summary>
        public InvoiceType InvoiceType { get; set; }

        public decimal Amount { get; set; }

        public string InvoiceNumber { get; set; }

        public decimal ItemCost { get; set; }

        /// <summary>
        /// Not serialized, so it is known only on the server side.
        /// </summary>
        [JsonIgnore]
        public long ItemId { get; set; }
        public string ItemName { get; set; }
        public decimal? DiscountRate { get; set; }
        public string UnitOfMeasureAbbreviation { get; set; }
        public PriceLevelType PriceLevelType { get; set; }
        public string PriceLevelName { get; set; }
        public string PriceLevelCode { get; set; }
    }
}
