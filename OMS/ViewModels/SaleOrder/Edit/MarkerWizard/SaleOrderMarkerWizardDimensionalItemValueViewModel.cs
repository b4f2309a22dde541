/*
 * Holds one secondary dimension value in the marker wizard, with its editable quantity, a disabled
 * flag and a weakly held link back to the wizard panel.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Shared.Common;

namespace OMS.ViewModels.SaleOrder.Edit.MarkerWizard;

public class SaleOrderMarkerWizardDimensionalItemValueViewModel : NotificationObject<DimensionValueDto>
{
    private WeakReferenceEx<SaleOrderMarkerWizardPanelViewModel> _parentViewModel;

    private decimal? _qty;
    private bool _isDisabled;

    public SaleOrderMarkerWizardPanelViewModel ParentViewModel
    {
        // The panel is held weakly, so this getter can return null once the panel has been
        // collected, despite the non-nullable type.
        get => _parentViewModel?.Target!;
        set => _parentViewModel = new WeakReferenceEx<SaleOrderMarkerWizardPanelViewModel>(value);
    }

    public bool IsDisabled
    {
        get => _isDisabled;
        set => SetProperty(() => IsDisabled, ref _isDisabled, value);
    }

    public decimal? Qty
    {
        get => _qty;
        set => SetProperty(() => Qty, ref _qty, value);
    }
}
