using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label
{
    /// <summary>
    /// Address label for one pallet; Index and Count default to 1 so a lone pallet prints as 1 of
    /// 1.
    /// </summary>
    [HighlightedClass]
    public class PalletAddressLabelDataSourceRow
    {
        [HighlightedMember] public string ShipFrom { get; set; }
        [HighlightedMember] public string ShipToName { get; set; }
        [HighlightedMember] public string ShipTo { get; set; }
        [HighlightedMember] public string OrderNumber { get; set; }
        [HighlightedMember] public string ShipOrderNumber { get; set; }
        [HighlightedMember] public string PalletNumber { get; set; }
        [HighlightedMember] public int Index { get; set; } = 1;
        [HighlightedMember] public int Count { get; set; } = 1;
        /// <summary>
        /// UnitLabel defaults to "Pallet" and can be replaced so the same layout names another
        /// unit.
        /// </summary>
        [HighlightedMember] public string UnitLabel { get; set; } = "Pallet";
        [HighlightedMember] public string ItemBarcode { get; set; }
        [HighlightedMember] public string ShipOrderBarcode { get; set; }
        [HighlightedMember] public string CompanyName { get; set; }
        [HighlightedMember] public DateTime? Date { get; set; }
        [HighlightedMember] public string CustomerDisplayName { get; set; }
        [HighlightedMember] public string StopNumber { get; set; }
    }
}
