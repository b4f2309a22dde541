namespace OMS.ViewModels.Packing;

using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Models;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

/// <summary>
/// Item view model.
/// </summary>
public class PackingItemViewModel : ValidationViewModel, ISelectableItemViewModel
{
    private WeakReferenceEx<PackingViewModel> _parentViewModel;
    private bool _selected;
    private bool _showChildren = true;
    private bool _isVisible = true;
    private int _level;
    private int? _casesQty;
    private decimal? _splitQty;
    private IList<PackingItemViewModel> _childrenCollection;
    private bool _excludedFromFreight;

    /// <inheritdoc />
    public PackingItemViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Utils.Helpers.Messenger.Messenger messenger,
        MireDex.Client.Utils.ViewParams viewParams)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
    }

    /// <summary>
    /// Command to delete a <see cref="PackingItemViewModel" />.
    /// </summary>
    public MireDex.Client.Commands.DelegateCommand DeleteCommand
    {
        get
        {
            return GetCommand(() => DeleteCommand, Delete);
        }
    }

    /// <summary>
    /// Command to unlink a <see cref="PackingItemViewModel" />.
    /// </summary>
    public MireDex.Client.Commands.DelegateCommand UnlinkCommand
    {
        get
        {
            return GetCommand(() => UnlinkCommand, Unlink);
        }
    }

    /// <summary>
    /// Gets <see cref="Model" />.
    /// </summary>
    public Models.Shared.Packing.PackingItemBase Model { get; private set; }

    /// <summary>
    /// Gets parent <see cref="PackingViewModel" />.
    /// </summary>
    public PackingViewModel ParentViewModel
    {
        get
        {
            return _parentViewModel?.Target;
        }
        private set
        {
            // The packing screen is held through a weak reference so this item does not keep it
            // alive. The getter returns null once the target has been collected.
            _parentViewModel = new WeakReferenceEx<PackingViewModel>(value);
        }
    }

    /// <summary>
    /// Gets a value indicating whether the current <see cref="PackingItemViewModel" /> has been selected.
    /// </summary>
    public bool Selected { get => _selected; set => SetSelected(value); }

    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelected(value); }

    /// <summary>
    /// Gets a value indicating whether the current <see cref="PackingItemViewModel" />'s children need to be shown.
    /// </summary>
    public bool ShowChildren { get => _showChildren; set => SetProperty(() => ShowChildren, ref _showChildren, value); }
    
    /// <summary>
    /// Gets a value indicating whether the current <see cref="PackingItemViewModel" /> is visible.
    /// </summary>
    public bool IsVisible => _isVisible;

    /// <summary>
    /// Gets a value indicating whether the current <see cref="PackingItemViewModel" /> can be selected:
    /// only a line the packing view shows (visible and not excluded from freight).
    /// </summary>
    public bool CanSelect => IsVisible && !ExcludedFromFreight;

    /// <summary>
    /// Gets a value indicating whether the current <see cref="PackingItemViewModel" /> can be deleted.
    /// </summary>
    public bool CanDelete
    {
        get
        {
            // Only top-level units can be deleted, and only if they are neither an OrderLine nor
            // an OrderItem.
            return ParentPackingItem == null
                   && FreightPacking.Type != FreightPackingType.OrderLine
                   && FreightPacking.Type != FreightPackingType.OrderItem;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the current <see cref="PackingItemViewModel" /> can be unlinked.
    /// </summary>
    public bool CanUnlink
    {
        get
        {
            if (ParentPackingItem == null)
            {
                return false;
            }

            // A unit can be unlinked from any parent except a top-level OrderItem. If the
            // OrderItem is itself nested, unlinking is allowed.
            return ParentPackingItem.FreightPacking.Type != FreightPackingType.OrderItem
                   || ParentPackingItem.ParentPackingItem != null;
        }
    }

    /// <summary>
    /// Gets a parent <see cref="PackingItemViewModel" />.
    /// </summary>
    public Models.Shared.Packing.PackingItemBase ParentPackingItem { get => Model.ParentPackingItem; set { Model.ParentPackingItem = value; RaisePropertyChanged(() => ParentPackingItem); } }
    /// <summary>
    /// Gets a split quantity.
    /// </summary>
    [LessThanOrEqualsNumericRule(OppositeProperty = nameof(Qty), ErrorMessage = "Lot Qty could not be more than {0:0.#####}")]
    public decimal? SplitQty { get => _splitQty; set => SetProperty(() => SplitQty, ref _splitQty, value); }

    /// <summary>
    /// Gets a quantity.
    /// </summary>
    public decimal? Qty
    {
        // Qty reads and writes straight through to the model, so a sum written by UpdateInfo
        // changes the model as well.
        get => Model.Qty;
        set
        {
            Model.Qty = value;
            RaisePropertyChanged(() => Qty);
        }
    }

    /// <summary>
    /// Gets a <see cref="FreightPackingDto" />.
    /// </summary>
    public FreightPackingDto FreightPacking => Model.FreightPacking;

    /// <summary>
    /// Gets a case index.
    /// </summary>
    public int? CaseIndex => Model.CaseIndex;

    /// <summary>
    /// Gets a level of nesting.
    /// </summary>
    public int Level
    {
        get => _level;
        private set
        {
            _level = value;
            RaisePropertyChanged(() => Level);
        }
    }

    /// <summary>
    /// Gets a collection of children <see cref="PackingItemViewModel" />.
    /// </summary>
    public IList<PackingItemViewModel> ChildrenCollection
    {
        get => _childrenCollection;
        private set
        {
            _childrenCollection = value;
            RaisePropertyChanged(() => ChildrenCollection);
        }
    }

    /// <summary>
    /// Gets a cases quantity.
    /// </summary>
    /// <remarks>
    /// Applicable only to pallets.
    /// Calculation depends on sub-packing type:
    /// Palltet can only contain cases - qty of cases.
    /// Pallets can only contain pallets - qty of pallets.
    /// Totes can only contain totes - qty of totes.
    /// If you can put a pallet and box into a pallet - we presume there are no reasons to do that, if so - we don't calculate such skewed pallet as it does not make sense
    /// In case we have other sub-packing type, we just calculate a number of cases within the pallet - regardless of it's level of nesting.
    /// </remarks>
    public int? CasesQty
    {
        get => _casesQty;
        private set
        {
            _casesQty = value;
            RaisePropertyChanged(() => CasesQty);
        }
    }

    /// <summary>
    /// Gets a height in inches.
    /// </summary>
    public decimal? Height
    {
        get => Model.Height;
        private set
        {
            Model.Height = value;
            RaisePropertyChanged(() => Height);
        }
    }

    /// <summary>
    /// Gets a width in inches.
    /// </summary>
    public decimal? Width
    {
        get => Model.Width;
        private set
        {
            Model.Width = value;
            RaisePropertyChanged(() => Width);
        }
    }

    /// <summary>
    /// Gets a length in inches.
    /// </summary>
    public decimal? Length
    {
        get => Model.Length;
        private set
        {
            Model.Length = value;
            RaisePropertyChanged(() => Length);
        }
    }

    /// <summary>
    /// Gets a weight in pounds.
    /// </summary>
    public decimal? Weight
    {
        get => Model.Weight;
        private set
        {
            Model.Weight = value;
            RaisePropertyChanged(() => Weight);
        }
    }

    /// <summary>
    /// Gets an expiration date.
    /// </summary>
    public DateTime? ExpirationDate => Model.ExpirationDate;

    /// <summary>
    /// Gets a <see cref="IBaseOrderItemViewModel" />.
    /// </summary>
    public IBaseOrderItemViewModel OrderItem { get; set; }

    /// <summary>
    /// Gets a description.
    /// </summary>
    public string Description
    {
        get
        {
            // Null when there is no OrderItem, no descriptions, or none marked ShowAsDefault. If
            // several are marked, the first one wins.
            return OrderItem?.Descriptions?
                .FirstOrDefault(x => x.ShowAsDefault)?
                .Text;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the current <see cref="PackingItemViewModel" /> must be excluded from freight or not.
    /// </summary>
    public bool ExcludedFromFreight { get => _excludedFromFreight; set => SetProperty(() => ExcludedFromFreight, ref _excludedFromFreight, value); }

    /// <summary>
    /// Sets <see cref="Selected" /> state.
    /// </summary>
    /// <param name="value">Value to set into <see cref="Selected" />.</param>
    public void SetSelected(bool value)
    {
        // Selection cascades to the whole subtree, parent first. Each node raises its own change
        // notification.
        _selected = value;

        RaisePropertyChanged(() => Selected);

        if (ChildrenCollection?.Count > 0)
        {
            foreach (var child in ChildrenCollection)
            {
                child.SetSelected(value);
            }
        }
    }
    /// <summary>
    /// Sets <see cref="IsVisible" />.
    /// </summary>
    /// <param name="value">Value to set into <see cref="IsVisible" />.</param>
    public void SetIsVisible(bool value)
    {
        // Visibility cascades to all descendants in the same way, so hiding a unit hides
        // everything nested in it.
        _isVisible = value;

        RaisePropertyChanged(() => IsVisible);

        if (ChildrenCollection?.Count > 0)
        {
            foreach (var child in ChildrenCollection)
            {
                child.SetIsVisible(value);
            }
        }
    }

    /// <summary>
    /// Sets info <see cref="PackingItemViewModel" />.
    /// </summary>
    /// <param name="model"><see cref="Models.Shared.Packing.PackingItemBase" /> model.</param>
    /// <param name="parentViewModel">Parent <see cref="PackingViewModel" />.</param>
    public void SetInfo(Models.Shared.Packing.PackingItemBase model, PackingViewModel parentViewModel)
    {
        Model = model;
        ParentViewModel = parentViewModel;

        // Model must be assigned before Initialize and CalculateLevel, since both read from it.
        Initialize();

        CalculateLevel();
    }

    /// <summary>
    /// Adds a child <see cref="PackingItemViewModel" />.
    /// </summary>
    /// <param name="viewModel">Instance of <see cref="PackingItemViewModel" />.</param>
    public void AddChild(PackingItemViewModel viewModel)
    {
        if (ChildrenCollection == null)
        {
            ChildrenCollection = new List<PackingItemViewModel>();
        }

        // Duplicates are not checked. A view model added twice is counted twice in Qty and
        // CasesQty.
        ChildrenCollection.Add(viewModel);

        UpdateInfo();
    }

    /// <summary>
    /// Removes a child <see cref="PackingItemViewModel" />.
    /// </summary>
    /// <param name="viewModel">Instance of <see cref="PackingItemViewModel" />.</param>
    public void RemoveChild(PackingItemViewModel viewModel)
    {
        // Removing from a null collection or removing an absent item still recalculates Qty, Level
        // and CasesQty.
        ChildrenCollection?.Remove(viewModel);

        UpdateInfo();
    }

    /// <summary>
    /// Inits children collection.
    /// </summary>
    /// <param name="childrenCollection">Incoming children collection.</param>
    public void InitChildrenCollection(IEnumerable<PackingItemViewModel> childrenCollection)
    {
        // Only items whose parent's UniqueIdentifier matches this model are kept, so the caller
        // can pass every item in the screen. Items with no parent are skipped. This replaces any
        // existing children rather than merging with them.
        ChildrenCollection = new List<PackingItemViewModel>(childrenCollection.Where(x => x.ParentPackingItem != null && x.ParentPackingItem.UniqueIdentifier == Model.UniqueIdentifier));

        UpdateInfo();
    }

    private void Delete()
    {
        ParentViewModel.Delete(this);
    }

    private void Unlink()
    {
        ParentViewModel.Unlink(this);
    }

    private void UpdateInfo()
    {
        // An OrderLine keeps its own Qty. Every other type takes the sum of its direct children.
        if (FreightPacking.Type != FreightPackingType.OrderLine)
        {
            if (ChildrenCollection?.Count > 0)
            {
                // Sum over decimal? skips null quantities and returns 0 if every child's Qty is
                // null. With no children, Qty is left as it was.
                Qty = ChildrenCollection.Sum(x => x.Qty);
            }
        }

        // Level is recomputed here before the dimension check below, because the item may have
        // been re-parented since SetInfo ran.
        CalculateLevel();

        // Only top-level units keep their own size and weight. Any nested unit has Height, Width,
        // Length and Weight cleared in its model, so moving a unit under a parent discards those
        // values.
        if (Level != 0)
        {
            Height = null;
            Width = null;
            Length = null;
            Weight = null;
        }

        CalculateChildrenCount();
    }

    private void CalculateLevel()
    {
        // The recursive helper counts the item itself as 1, so subtracting 1 makes a top-level
        // unit level 0. For a root, then a child, then a grandchild, the grandchild's helper
        // returns 3 and its Level is 2.
        Level = CalculateLevel(Model) - 1;
    }

    /// <summary>
    /// Обчислює кількість цілих палет, ящиків чи коробок, що потрапляють в паллет, чи ящик.
    /// </summary>
    public void CalculateChildrenCount()
    {
        // A null collection gives a null count. An empty list gives 0 for OrderItem, Box and Tote.
        if (ChildrenCollection is null)
        {
            CasesQty = null;

            return;
        }

        switch (FreightPacking.Type)
        {
            case FreightPackingType.OrderItem:
                // An OrderItem counts its direct children.
                CasesQty = ChildrenCollection.Count;
                break;
            case FreightPackingType.Box:
                // A Box counts its grandchildren: for each child that has children, the size of
                // that child's collection is added.
                CasesQty = ChildrenCollection.Where(x => x.ChildrenCollection is not null)
                    .Sum(x => x.ChildrenCollection.Count);

                break;
            case FreightPackingType.Tote:
                // A Tote counts its direct Box children plus the children of its OrderItem
                // children. For example, 2 boxes and one OrderItem holding 3 units give 5.
                CasesQty = ChildrenCollection.Count(x => x.FreightPacking.Type == FreightPackingType.Box) + ChildrenCollection
                    .Where(x => x.FreightPacking.Type == FreightPackingType.OrderItem && x.ChildrenCollection is not null)
                    .Sum(x => x.ChildrenCollection.Count);

                break;
            default:
                // Any other type has no count, so it shows null.
                CasesQty = null;

                break;
        }
    }

    /// <summary>
    /// Walks up through Model.ParentPackingItem rather than through view models, so it works before
    /// any children collection is built.
    /// </summary>
    private static int CalculateLevel(Models.Shared.Packing.PackingItemBase packingItem)
    {
        var result = 1;

        if (packingItem.ParentPackingItem == null)
        {
            return result;
        }

        result += CalculateLevel(packingItem.ParentPackingItem);

        return result;
    }
}
