/*
 * Row for an SSCC shipping carton label: sender, receiver, carrier, PO, item codes and the
 * carton's SSCC. The postal code and the SSCC each come as a raw value and a separate formatted
 * value, and the caller sets both with no link between them here.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label.SsccLabel
{
    [HighlightedClass]
    public class SsccLabelDataSourceRow
    {
        [HighlightedMember] public string CompanyName { get; set; }
        [HighlightedMember] public string CompanyAddress { get; set; }
        [HighlightedMember] public string CustomerName { get; set; }
        [HighlightedMember] public string CustomerAddress { get; set; }
        [HighlightedMember] public string ShipToPostalCode { get; set; }
        [HighlightedMember] public string ShipToPostalCodeFormatted { get; set; }
        [HighlightedMember] public string Carrier { get; set; }
        /// <summary>
        /// CurrentCartonNumber and NumberOfCartons are plain ints with no check that the first
        /// stays within the second.
        /// </summary>
        [HighlightedMember] public int CurrentCartonNumber { get; set; }
        [HighlightedMember] public int NumberOfCartons { get; set; }
        [HighlightedMember] public string CustomerPoNumber { get; set; }
        [HighlightedMember] public string Upc { get; set; }
        [HighlightedMember] public string Sku { get; set; }
        [HighlightedMember] public string ItemBarcode { get; set; }
        [HighlightedMember] public decimal? CartonQty { get; set; }
        [HighlightedMember] public string SsccCode { get; set; }
        [HighlightedMember] public string SsccCodeFormatted { get; set; }
    }
}
