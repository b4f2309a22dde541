/*
 * Represents one inventory count order line in the move panel and spreads the quantity to be moved
 * over the places that item can be taken from. Init groups the candidate sources by location and
 * puts a pallet-less entry first in each group, creating an empty one when none exists. It then
 * hands out the moving quantity greedily, source by source and group by group, so earlier sources
 * are filled first. Each source row keeps references to its group and to this row, and the groups'
 * move totals make up MovingQty. The panel reads Selected and IsValid to decide whether it can
 * save.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryCount.Edit;
using OMS.Models.Shared.InventoryLocation;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.InventoryCount.Edit.Panels;

public class InventoryCountOrderMoveItemsItemViewModel : ValidationViewModel, ISelectableItemViewModel
{
    /// <summary>
    /// Held through WeakReferenceEx; the ParentViewModel getter returns null until a parent has
    /// been assigned.
    /// </summary>
    private WeakReferenceEx<InventoryCountOrderMoveItemsPanelViewModel> _parentViewModel;
    private bool _selected;
    private bool _duplicationDetected;
    private bool _includeMovingQtyToCounted;
    private decimal? _counted;
    private ObservableCollection<InventoryCountOrderMoveItemsFromGroupViewModel> _groupsFrom;
    public InventoryCountOrderItemDto Model { get; set; }

    public InventoryCountOrderMoveItemsPanelViewModel ParentViewModel {
        get { return _parentViewModel?.Target; }
        set { _parentViewModel = new WeakReferenceEx<InventoryCountOrderMoveItemsPanelViewModel>(value); }
    }

    /// <summary>
    /// An unselected row always counts as valid, so only ticked rows can block the panel's Save. A
    /// ticked row also fails when it duplicates another order line or when any of its source rows
    /// has errors.
    /// </summary>
    public bool IsValid {
        get {
            if (Selected) {
                return !HasUnhandledErrors && !HasErrors && !DuplicationDetected &&
                       GroupsFrom.SelectMany(x => x.ItemsFrom).All(x => !x.HasUnhandledErrors && !x.HasErrors);
            }

            return true;
        }
    }

    public bool Selected { get { return _selected; } set { SetSelection(value); } }
    public bool DuplicationDetected { get { return _duplicationDetected; } set { _duplicationDetected = value; RaisePropertyChanged(() => DuplicationDetected); } }
    public bool IncludeMovingQtyToCounted { get { return _includeMovingQtyToCounted; } }
    public long? ItemId { get { return Model.Item.Id; } }
    public string Name { get { return Model.Item.DisplayName; } }
    public string Description { get { return Model.Item.Description; } }
    public InventoryLocationQtyDto Location { get { return Model.Location; } }
    public NameDto Pallet { get { return Model.Pallet; } }

    /// <summary>
    /// The panel seeds this from the order line's counted quantity, and the rule attribute rejects
    /// negative values under the given message code.
    /// </summary>
    [NotNegativeRule(ErrorMessageCode = "v_countedIsNegative")]
    public decimal? Counted { get { return _counted; } set => SetProperty(() => Counted, ref _counted, value); }

    public decimal? Expected { get { return Model.ExpectedQty; } }
    public ObservableCollection<InventoryCountOrderMoveItemsFromGroupViewModel> GroupsFrom { get { return _groupsFrom; } set { _groupsFrom = value; RaisePropertyChanged(() => GroupsFrom); } }

    /// <summary>
    /// Sum skips null group totals, and a missing GroupsFrom yields 0.
    /// </summary>
    public decimal? MovingQty {
        get { return GroupsFrom?.Sum(x => x.MoveQty) ?? 0; }
    }

    public InventoryCountOrderMoveItemsItemViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams
    ) : base(validationManager, navigationManager, messenger, viewParams) { }

    /// <summary>
    /// movingQty is the quantity still to be placed and shrinks after each source row, so what one
    /// row cannot take passes to the next row and then to later groups. For example, 10 to move
    /// over sources holding 4 and 8 gives 4 and 6, and every later source gets 0.
    /// </summary>
    public void Init(IList<MoveFromLocationModel> moveFromLocations, decimal movingQty, bool skipAllocated)
    {
        var groups = new List<InventoryCountOrderMoveItemsFromGroupViewModel>();
        var isFirst = true;
        // GroupBy keeps first-seen order, which decides which group is FirstGroup and which
        // sources are filled first.
        foreach (var fromLocations in moveFromLocations.GroupBy(x => x.Location?.Id)) {
            var fromItems = new List<MoveFromLocationModel>();
            var group = DependencyLocatorBase.Resolve<InventoryCountOrderMoveItemsFromGroupViewModel>();
            group.Location = fromLocations.FirstOrDefault()?.Location;
            // Sums the real sources only, before any empty placeholder is added.
            group.AvailableQty = fromLocations.Sum(x => x.Location.Qty);
            group.FirstGroup = isFirst;

            // The entry without a pallet is the location's loose stock. When there is none, a
            // zero-quantity placeholder for the same location is made so that each group still
            // starts with one.
            var standartLocation = fromLocations.FirstOrDefault(x => x.Pallet == null);
            if (standartLocation is null) {
                standartLocation = new MoveFromLocationModel() {
                    Pallet = null,
                    Location = fromLocations.First().Location.DeepClone(),
                    Qty = decimal.Zero,
                    Item = fromLocations.First().Item
                };
                // The location was deep-cloned first so that zeroing this Qty leaves the first
                // real source's location unchanged.
                standartLocation.Location.Qty = decimal.Zero;
            }

            // Except drops the pallet-less entry so it is not listed twice; a synthesized
            // placeholder matches nothing and removes nothing.
            var other = fromLocations.Except([standartLocation]).ToList();
            fromItems.Add(standartLocation);
            fromItems.AddRange(other);

            // With skipAllocated, sources tied to a sale order are left out entirely and take none
            // of the quantity.
            var itemsFromView = fromItems
                .Where(x => !skipAllocated || x.SaleOrder == null)
                .Select(fromLocation => {
                    var itemsFromView = DependencyLocatorBase.Initialize<InventoryCountOrderMoveItemsFromItemViewModel>();
                    itemsFromView.Model = fromLocation;
                    itemsFromView.ParentGroupViewModel = group;
                    itemsFromView.ParentViewModel = this;
                    // The flag is written onto the source model itself, which the panel later
                    // returns in its save result.
                    fromLocation.NotAllocated = skipAllocated;
                    // Each row takes the smaller of what is left and what its location holds, so a
                    // placeholder, holding 0, takes 0.
                    itemsFromView.SetMoveQty(movingQty > fromLocation.Location.Qty
                            ? fromLocation.Location.Qty
                            : movingQty
                    );
                    itemsFromView.Initialize().Forget();
                    // Subtracting what the row actually received carries the remainder forward;
                    // this depends on ToList running the Select at once and in order.
                    movingQty -= itemsFromView.MoveQty.Value;

                    return itemsFromView;
                }).ToList();

            group.ItemsFrom = new ObservableCollection<InventoryCountOrderMoveItemsFromItemViewModel>(itemsFromView);
            group.UpdateMoveQty();
            group.Initialize().Forget();

            groups.Add(group);
            isFirst = false;
        }

        // The whole collection is replaced in one step, which raises a single change notification.
        GroupsFrom = new ObservableCollection<InventoryCountOrderMoveItemsFromGroupViewModel>(groups);
    }

    /// <summary>
    /// Only stores the flag and notifies; it does not re-check the panel's commands.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    public override void RaiseCanExecuteChanged()
    {
        // The panel's Save reads the rows' ticks and errors, so it is re-checked along with the row's own commands.
        ParentViewModel?.RaiseCanExecuteChanged();
        base.RaiseCanExecuteChanged();
    }
}
