/*
 * Invoice line criteria on BaseFilter: item, customer and warehouse ids, lists of ids, invoices,
 * item types and invoice types, an order number, an order date range and several flags.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Filter.Invoice
{
    public class InvoiceItemFilter : BaseFilter
    {
        public long? ItemId { get; set; }

        public long? CustomerId { get; set; }

        public string ItemDescription { get; set; }

        public long? WarehouseId { get; set; }

        public IList<long> Ids { get; set; }

        public IList<long> InvoiceIds { get; set; }

        public IList<ItemType> ItemTypes { get; set; }

        public IList<InvoiceType> InvoiceStatuses { get; set; }

        public string OrderNumber { get; set; }

        public DateTime? OrderDateFrom { get; set; }

        public DateTime? OrderDateTo { get; set; }

        public bool RequiredOrderDate { get; set; }

        public bool ViewAll { get; set; } = false;

        /// <summary>
        /// JsonIgnore makes Newtonsoft skip this value in both directions, so request JSON cannot
        /// supply it and code has to set it.
        /// </summary>
        [JsonIgnore]
        public long? UserId { get; set; }


        public bool ExcludeNotLandedCostItems { get; set; }
    }
}
