using OMS.Models.Shared.WorkOrder.Simple;

namespace OMS.ViewModels.WorkOrder.Simple.Dialogs;

/// <summary>
/// Output of the quantity-complete dialog: the completed quantity and the items it was completed
/// for.
/// </summary>
public class SimpleJobTaskDialogResult
{
    public decimal? Qty { get; set; }

    public IList<SimpleWorkOrderItemDto> Items { get; set; }
}
