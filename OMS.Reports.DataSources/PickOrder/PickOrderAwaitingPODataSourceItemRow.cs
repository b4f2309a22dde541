/*
 * A plain data row holding an item code, a quantity and a vendor name. The DevExpress object data
 * source wizard shows both the class and its members as highlighted.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.PickOrder;

[HighlightedClass]
public class PickOrderAwaitingPODataSourceItemRow
{
    [HighlightedMember]
    public string ItemCode { get; set; }

    [HighlightedMember]
    public decimal Quantity { get; set; }

    [HighlightedMember]
    public string VendorName { get; set; }
}
