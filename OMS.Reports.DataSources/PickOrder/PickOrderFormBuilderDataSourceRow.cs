/*
 * Layout settings for the pick order report, reached through
 * PickOrderDataSourceRow.FormBuilderFields. Each optional column or block gets a caption string
 * paired with a Show flag, and extra flags control whether totals appear even when empty. The
 * class extends ItemPackagingFormBuilderDataSourceRow. It is highlighted for the DevExpress data
 * source wizard, but none of its own members carry HighlightedMember.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.PickOrder;

[HighlightedClass]
public class PickOrderFormBuilderDataSourceRow : ItemPackagingFormBuilderDataSourceRow
{
    /// <summary>
    /// Each caption/flag pair is independent. Nothing here stops a caption from being set while its
    /// Show flag is false, or the reverse.
    /// </summary>
    public string LineNumberName { get; set; }

    public bool ShowLineNumberColumn { get; set; }

    public string ItemImageName { get; set; }

    public bool ShowItemImageColumn { get; set; }

    public string ItemName { get; set; }

    public bool ShowItemColumn { get; set; }

    public string ItemUpcName { get; set; }

    public bool ShowItemUpcColumn { get; set; }

    public string DescriptionName { get; set; }

    public bool ShowDescriptionColumn { get; set; }

    public string LotNumberName { get; set; }

    public bool ShowLotNumberColumn { get; set; }

    public string ExpirationDateName { get; set; }

    public bool ShowExpirationDateColumn { get; set; }

    public string PurchaseOrderNumberName { get; set; }

    public bool ShowPurchaseOrderNumberColumn { get; set; }

    /// <summary>
    /// Unlike its neighbours, this string has no Name suffix, though it sits in the same caption
    /// position beside ShowBrandsColumn.
    /// </summary>
    public string Brands { get; set; }

    public bool ShowBrandsColumn { get; set; }

    public string LocationColumnName { get; set; }

    public bool ShowLocationColumn { get; set; }

    public string RouteNumberName { get; set; }

    public bool ShowRouteNumberColumn { get; set; }

    public string CheckListName { get; set; }

    public bool ShowCheckListBlock { get; set; }

    public string ShoStatusName { get; set; }

    public bool ShowShoStatusColumn { get; set; }

    public bool ShowShoBarcode { get; set; }

    public bool ShowTotalQtyToPickColumn { get; set; }

    public bool ShowTotalWeightColumn { get; set; }

    /// <summary>
    /// These four EvenWhenEmpty flags default to false when not set, separately from
    /// ShowTotalQtyToPickColumn and ShowTotalWeightColumn.
    /// </summary>
    public bool ShowTotalQtyToPickEvenWhenEmpty { get; set; }

    public bool ShowTotalWeightEvenWhenEmpty { get; set; }

    public bool ShowNumOfCasesEvenWhenEmpty { get; set; }

    public bool ShowNumOfPalletsEvenWhenEmpty { get; set; }

    public string TotalQtyToPickName { get; set; }

    public string TotalWeightName { get; set; }

    public string TotalNumOfCasesName { get; set; }

    public string TotalNumOfPalletsName { get; set; }
}
