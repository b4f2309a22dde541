/*
 * Options for printing labels of the tickets whose ids come from IdsModel: reprint, label
 * quantity, number of labels, which print logs to reprint, an empty label, forced log saving and
 * hiding company info.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.WorkOrder;

public class WorkOrderTicketsPrintLabelModel : IdsModel
{
    public bool RePrint { get; set; }
    public decimal? LabelQty { get; set; }
    /// <summary>
    /// Defaults to one label when the value is not set.
    /// </summary>
    public int CountOfLabels { get; set; } = 1;
    public long[] ReprintLogIds { get; set; }
    public bool EmptyLabel { get; set; }
    public bool ForceSavingPrintLog { get; set; }
    public bool? HideCompanyInfo { get; set; }
}
