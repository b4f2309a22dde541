/*
 * Small label row with a barcode, the sale order number and customer contact details. Both dates
 * are strings, so any date formatting happens before the row is filled.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label.TinyLabel
{
    [HighlightedClass]
    public class TinyLabelDataSource
    {
        [HighlightedMember] public string Barcode { get; set; }
        [HighlightedMember] public string SaleOrderNumber { get; set; }
        [HighlightedMember] public string OrderDate { get; set; }
        [HighlightedMember] public string ShippingDate { get; set; }
        [HighlightedMember] public string CustomerName { get; set; }
        [HighlightedMember] public string CustomerPhone { get; set; }
    }
}
