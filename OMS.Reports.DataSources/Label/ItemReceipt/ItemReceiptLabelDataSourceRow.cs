/*
 * Holds one item-receipt label row with company, customer, order, warehouse and note text. It
 * implements ICompanyLogo, so code that works through that interface can take this row. Most
 * value-type fields are nullable, which lets any of them be left unset.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label.ItemReceipt
{
    [HighlightedClass]
    public class ItemReceiptLabelDataSourceRow : ICompanyLogo
    {
        [HighlightedMember] public long? Id { get; set; }
        [HighlightedMember] public string CompanyName { get; set; }
        [HighlightedMember] public string CustomerDisplayName { get; set; }
        /// <summary>
        /// The logo can arrive either as a file id or as an already opened stream; this type does
        /// not open, copy or dispose the stream.
        /// </summary>
        [HighlightedMember] public long? CompanyLogoFileId { get; set; }
        [HighlightedMember] public System.IO.Stream CompanyLogoStream { get; set; }
        [HighlightedMember] public string SaleOrderNumber { get; set; }
        [HighlightedMember] public string PurchaseOrderNumber { get; set; }
        [HighlightedMember] public DateTime? Date { get; set; }
        [HighlightedMember] public string Description { get; set; }
        [HighlightedMember] public string WarehouseName { get; set; }
        [HighlightedMember] public string Address { get; set; }
        /// <summary>
        /// Index and Count are both nullable and independent, so a single label may carry neither
        /// or only one of them.
        /// </summary>
        [HighlightedMember] public int? Index { get; set; }
        [HighlightedMember] public int? Count { get; set; }
        [HighlightedMember] public string Note { get; set; }
        [HighlightedMember] public string Barcode { get; set; }
    }
}
