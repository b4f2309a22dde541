/*
 * Holds one row of a bulk invoice creation: customer, number, type and date, warehouse, a single
 * item line with quantity, price and amount, tax ids and rate, open balance and QB identifiers.
 */
using OMS.Shared.Common.Enums.Invoice;
using System;

namespace OMS.Models.Shared.Invoice.CreateNewInvoice.Params
{
    public class BulkCreateInvoicesModel
    {
        public long? Id { get; set; }
        public long? CustomerId { get; set; }
        public string Customer { get; set; }
        public string InvoiceNumber { get; set; }
        public InvoiceType InvoiceType { get; set; }
        public DateTime InvoiceDate { get; set; }
        public long? WarehouseId { get; set; }
        public string Warehouse { get; set; }
        public long? ItemId { get; set; }
        public string ItemName { get; set; }
        public decimal ItemQty { get; set; }
        public decimal ItemPrice { get; set; }
        /// <summary>
        /// Stored as given and not derived from ItemQty and ItemPrice here; for example, 3 at 2.50
        /// is not checked against 7.50.
        /// </summary>
        public decimal ItemAmount { get; set; }
        public long? TaxItemId { get; set; }
        public long? TaxCodeId { get; set; }
        public decimal TaxRate { get; set; }
        public decimal OpenBalance { get; set; }
        public string QBId { get; set; }
        public string QBSyncToken { get; set; }
    }
}
