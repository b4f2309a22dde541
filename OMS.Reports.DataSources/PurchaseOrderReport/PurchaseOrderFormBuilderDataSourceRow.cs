/*
 * Extends the item packaging form-builder row with column settings for a purchase order form. Most
 * columns pair a caption string (the ...Name property) with a Show... flag, and a deposit-due flag
 * and a PutCustomColumnsAfter string are added.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.PurchaseOrderReport;

[HighlightedClass]
public class PurchaseOrderFormBuilderDataSourceRow : ItemPackagingFormBuilderDataSourceRow
{
    /// <summary>
    /// Only the class is marked with a highlight attribute; none of the properties declared here
    /// carry HighlightedMember, and every Show flag defaults to false when not set.
    /// </summary>
    public string LineNumberName { get; set; }

    public bool ShowLineNumberColumn { get; set; }

    public string ImageName { get; set; }

    public bool ShowImageColumn { get; set; }

    public string ItemName { get; set; }

    public bool ShowItemColumn { get; set; }

    public string ManufacturerPartNumberName { get; set; }

    public bool ShowManufacturerPartNumberColumn { get; set; }

    public string DescriptionName { get; set; }

    public bool ShowDescriptionColumn { get; set; }

    public string QtyName { get; set; }

    public bool ShowQtyColumn { get; set; }

    public string UomName { get; set; }

    public bool ShowUomColumn { get; set; }

    public string PriceName { get; set; }

    public bool ShowPriceColumn { get; set; }

    public string AmountName { get; set; }

    public bool ShowAmountColumn { get; set; }

    /// <summary>
    /// ShowDepositDue has no matching caption property, unlike the column flags around it.
    /// </summary>
    public bool ShowDepositDue { get; set; }

    public string CBMName { get; set; }

    public bool ShowCBMColumn { get; set; }

    /// <summary>
    /// Kept as a plain string; nothing in this class checks that it names one of the columns above.
    /// </summary>
    public string PutCustomColumnsAfter { get; set; }
}
