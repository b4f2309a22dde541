/*
 * Report root for one inventory adjustment. Items starts null even though its type is
 * non-nullable, so it must be assigned before binding.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.InventoryAdjustment;

[HighlightedClass]
public class InventoryAdjustmentDataSourceRow : BaseReportRow
{
    [HighlightedMember]
    public InventoryAdjustmentItemDataSourceRow[] Items { get; set; } = null!;
}
