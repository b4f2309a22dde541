using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label.SoPoAddressLabel
{
    /// <summary>
    /// Address label for a sale or purchase order; all fields are plain text supplied by the
    /// producer.
    /// </summary>
    [HighlightedClass]
    public class SoPoAddressLabelDataSource
    {
        [HighlightedMember] public string ShipFrom { get; set; }
        [HighlightedMember] public string ShipTo { get; set; }
        [HighlightedMember] public string OrderNumber { get; set; }
        [HighlightedMember] public string PurchaseOrderNumber { get; set; }
        [HighlightedMember] public string ShipOrderBarcode { get; set; }

        /// <summary>
        /// The department the label is printed for (shipping or process-on); empty when none was
        /// chosen.
        /// </summary>
        [HighlightedMember] public string Department { get; set; }
    }
}
