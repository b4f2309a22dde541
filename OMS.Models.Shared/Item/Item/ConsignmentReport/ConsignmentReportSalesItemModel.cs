/*
 * Represents a selectable sales row in the consignment report, holding single and multiple
 * customer, invoice and bill references along with quantity, rate and date.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Item.Item.ConsignmentReport
{
    public class ConsignmentReportSalesItemModel : IdModel, IBaseListItemModel
    {
        /// <summary>
        /// Starting with empty lists means Customers, Invoices and Bills are not null on a new
        /// instance.
        /// </summary>
        public ConsignmentReportSalesItemModel()
        {
            Customers = new List<NameDto>();
            Invoices = new List<NameDto>();
            Bills = new List<NameDto>();
        }

        public bool Selected { get; set; }

        public IList<NameDto> Customers { get; set; }
        public IList<NameDto> Invoices { get; set; }
        public IList<NameDto> Bills { get; set; }

        public NameDto? Customer { get; set; }
        public NameDto? Invoice { get; set; }
        public NameDto? Bill { get; set; }

        public long InvoiceItemId { get; set; }
        /// <summary>
        /// Excluded from Newtonsoft.Json, so InvoiceItemIds is neither written to nor read from
        /// JSON.
        /// </summary>
        [JsonIgnore] public long[]? InvoiceItemIds { get; set; }

        public decimal Qty { get; set; }
        public decimal Rate { get; set; }
        public DateTime? Date { get; set; }
    }
}
