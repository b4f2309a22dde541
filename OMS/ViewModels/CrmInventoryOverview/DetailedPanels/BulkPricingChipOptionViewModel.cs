/*
 * Holds one selectable chip option: its label, an untyped value, selection state and select
 * command.
 */
using MireDex.Client.Commands;

namespace OMS.ViewModels.CrmInventoryOverview.DetailedPanels;

public class BulkPricingChipOptionViewModel
{
    public string Label { get; set; }
    public object Value { get; set; }
    public bool IsSelected { get; set; }
    public DelegateCommand SelectCommand { get; set; }
}
