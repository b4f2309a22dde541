/*
 * Represents one candidate substitute row in the substitute-items panel, exposing fields of its
 * display DTO and a quantity scaled by the item's multiplier. The parent panel sets Model,
 * ParentViewModel and TotalQty before calling Initialize, which fixes the multiplier and computes
 * CalculatedQty. Toggling IsSelected reports back to the parent, which keeps at most one row
 * selected.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Item.Item.SubstitutedItem;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.PickOrder.Edit.DetailedPanels.SubstituteItems;

public class PickOrderSubstituteItemViewModel(
    NavigationManager navigationManager,
    Messenger messenger,
    ViewParams viewParams) : BaseViewModel(navigationManager, messenger, viewParams)
{
    private bool _isSelected;
    private decimal _multiplier;
    private decimal _calculatedQty;
    private decimal _totalQty;

    public ItemSubstitutedItemDisplayDto? Model { get; set; }
    public PickOrderSubstituteItemsPanelViewModel? ParentViewModel { get; set; }

    public decimal TotalQty { get => _totalQty; set => _totalQty = value; }

    /// <summary>
    /// The parent is told after the change notification so it can clear other rows and refresh
    /// Save; clearing a row also reports back.
    /// </summary>
    public bool IsSelected { get => _isSelected; set { _isSelected = value; RaisePropertyChanged(() => IsSelected); ParentViewModel?.OnItemSelectionChanged(this); } }

    public decimal Multiplier => _multiplier;

    public decimal CalculatedQty { get => _calculatedQty; private set => _calculatedQty = value; }

    public long? SubstituteItemId => Model?.SubstitutedItemId;
    public string? Name => Model?.Name;
    public string? Description => Model?.Description;
    public decimal? Available => Model?.ItemQty;
    public decimal? Price => Model?.ItemCost;
    public string? UomName => Model?.UnitOfMeasure?.Name;
    public bool IsRestrictedForCustomer => Model?.RestrictedForCustomer ?? false;

    public override async Task Initialize()
    {
        await base.Initialize();
        // A missing model or multiplier counts as 1, so CalculatedQty then equals the total
        // quantity.
        _multiplier = Model?.Multiplier ?? 1;
        UpdateCalculatedQtyInternal(TotalQty);
    }

    public void UpdateCalculatedQty()
    {
        // Without a parent there is no suggested quantity to read, so the current value is left as
        // it is.
        if (ParentViewModel != null)
        {
            UpdateCalculatedQtyInternal(ParentViewModel.SuggestedQty);
        }
    }

    private void UpdateCalculatedQtyInternal(decimal totalQty)
    {
        // For example a total of 10 with multiplier 2.5 gives 25; the panel sends this value as
        // the substitution quantity on save.
        CalculatedQty = totalQty * Multiplier;
    }
}
