/*
 * Represents one lot allocated to a pick order item in the flip lots panel. It exposes the lot's
 * name, quantity and unit, with null or zero defaults when Model is null. It also holds the
 * suggested lots for this allocation and checks whether a given suggestion is among the selected
 * ones.
 */
using System.Collections.ObjectModel;
using System.Linq;
using MireDex.Client.Utils;
using OMS.Models.Shared.PickOrder.Flip;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.PickOrder.Edit.DetailedPanels;

public class PickOrderFlipAllocatedLotViewModel : EditViewModel<PickOrderItemFlipLotModel>
{
    private ObservableCollection<PickOrderFlipSuggestedLotViewModel> _suggestedLots;
    private string _validationError;
    private WeakReferenceEx<PickOrderFlipLotsPanelViewModel> _parentViewModel;

    public PickOrderFlipAllocatedLotViewModel(
        IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    /// <summary>
    /// The parent panel is held through WeakReferenceEx. When its Target is null, IsNotReservedItem
    /// reads false.
    /// </summary>
    public PickOrderFlipLotsPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PickOrderFlipLotsPanelViewModel>(value);
    }

    public bool IsNotReservedItem => ParentViewModel?.IsNotReservedItem ?? false;
    public string LotName => Model?.LotName;
    public decimal LotQty => Model?.LotQty ?? 0m;
    public string UnitOfMeasure => Model?.UnitOfMeasure?.Abbreviation;
    public string ValidationError { get => _validationError; set => _validationError = value; }
    public bool HasValidationError => !string.IsNullOrEmpty(ValidationError);
    public ObservableCollection<PickOrderFlipSuggestedLotViewModel> SuggestedLots { get => _suggestedLots; set { _suggestedLots = value; RaisePropertyChanged(() => SuggestedLots); } }

    /// <summary>
    /// Reports whether a selected entry in SuggestedLots matches the given one on lot, quantity,
    /// order id, order type and order item. A null argument or an empty list returns false.
    /// Selection alone is not enough: the same lot with a different quantity does not count.
    /// </summary>
    public bool HasSelectedSuggestedLot(PickOrderFlipSuggestedLotViewModel suggestedLot)
    {
        if (suggestedLot == null)
        {
            return false;
        }

        if (SuggestedLots == null || SuggestedLots.Count == 0)
        {
            return false;
        }

        return SuggestedLots.Count(x =>
            x.Selected &&
            x.LotId == suggestedLot.LotId &&
            x.LotQty == suggestedLot.LotQty &&
            x.OrderId == suggestedLot.OrderId &&
            x.OrderType == suggestedLot.OrderType &&
            x.OrderItemId == suggestedLot.OrderItemId) > 0;
    }
}
