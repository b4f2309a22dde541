/*
 * Holds an invoice header sent to the remote API: PO and invoice numbers, date, currency, the
 * charge, tax, discount and shipping totals, and its EcpInvoiceItemParameter lines.
 */
using OMS.Models.Shared.Base;
using Newtonsoft.Json;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Invoice
{
    public class EcpInvoiceParameter : BaseDto
    {
        public long? ChannelId { get; set; }
        public string PoNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime InvoiceDate { get; set; }
        public string Currency { get; set; }
        public decimal MiscCharges { get; set; }
        public decimal Tax { get; set; }
        public decimal BalanceDue { get; set; }
        public decimal Total { get; set; }
        public decimal Discount { get; set; }
        public decimal ShippingCost { get; set; }
        /// <summary>
        /// Items is not initialized and stays null until it is assigned.
        /// </summary>
        public List<EcpInvoiceItemParameter> Items { get; set; }

        /// <summary>
        /// Newtonsoft.Json skips this property, so InvoiceId is never sent or read over JSON and
        /// has to be set in code.
        /// </summary>
        [JsonIgnore]
        public long InvoiceId { get; set; }
    }
}
