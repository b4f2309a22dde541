/*
 * Criteria for landed cost invoice searches: item, invoice number, warehouse, customer, an invoice
 * date range, and brand and category lists.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Invoice
{
    public class LandedCostInvoiceFilter : BaseFilter
    {
        public long? ItemId { get; set; }

        public string InvoiceNumber { get; set; }

        public long? WarehouseId { get; set; }

        public DateTime? InvoiceDateFrom { get; set; }

        public DateTime? InvoiceDateTo { get; set; }

        public long? CustomerId { get; set; }

        public IList<long> BrandIds { get; set; }

        public IList<long> CategoryIds { get; set; }

        /// <summary>
        /// JsonIgnore keeps this value out of JSON, so it is assigned in code and not read from a
        /// request.
        /// </summary>
        [JsonIgnore]
        public long? UserId { get; set; }

        public bool ViewAll { get; set; } = false;
    }
}
