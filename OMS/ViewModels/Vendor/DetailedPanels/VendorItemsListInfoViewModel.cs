/*
 * Represents one item linked to a vendor as a list row: it mirrors LinkedItemVendorModel and adds
 * an OrderQty checked by attribute rules. Selected has a public setter and an
 * ISelectableItemViewModel setter, and both write the same field. When command state is
 * recomputed, the row forwards that to the panel two parents up, so the panel's save check sees
 * this row's errors.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.VendorItems;
using OMS.UnitOfMeasure.Models;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Vendor.DetailedPanels;

public class VendorItemsListInfoViewModel : ValidationViewModel, IBaseListItemModel, ISelectableItemViewModel
{
    private bool _selected;
    private LinkedItemVendorModel _model;
    private decimal? _orderQty;
    private WeakReferenceEx<VendorLinkedItemsListViewModel> _parentViewModel;

    public VendorItemsListInfoViewModel(IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams) : base(validationManager, navigationManager, messenger, viewParams)
    {
    }

    public bool Selected { get => _selected; set => SetProperty(() => Selected, ref _selected, value); }
    /// <summary>
    /// This setter assigns the field and raises the change itself instead of calling SetProperty.
    /// Either path leaves both views of Selected in step.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); } }

    public VendorLinkedItemsListViewModel? ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<VendorLinkedItemsListViewModel>(value);
    }

    public LinkedItemVendorModel Model { get => _model; set => SetProperty(() => Model, ref _model, value); }

    public long? Id => Model.Id;
    /// <summary>
    /// Writes go through to Model, so Model must be set before Id is used.
    /// </summary>
    long? IIdModel.Id { get => Model.Id; set => Model.Id = value; }

    public long ItemId => Model.ItemId;

    public string? ItemName => Model.Name;

    public string? ItemDescription => Model.ItemDescription;

    public decimal? LastCost => Model.LastCost;

    public decimal? ListCost => Model.ListCost;

    public decimal AvailableQty => Model.AvailableQty;

    public decimal IncomingPO => Model.IncomingPO;

    public decimal SoldInLast30Days => Model.SoldInLast30Days;

    public decimal SoldMore30Less60Days => Model.SoldMore30Less60Days;

    public decimal SoldMore60Less90Days => Model.SoldMore60Less90Days;

    public decimal SoldMore90Days => Model.SoldMore90Days;

    /// <summary>
    /// A missing unit of measure yields null.
    /// </summary>
    public string? UnitOfMeasure => Model.UnitOfMeasure?.Abbreviation;

    public DateTime? LastCountedDate => Model.LastCountedDate;

    public IList<OrderNoteModel> Notes => Model.Notes;

    /// <summary>
    /// The Required rule only applies while Selected is true, because it is enabled by that
    /// property. The rules run in their Order values. For example, an unticked row with no quantity
    /// passes, but a ticked row with 0 fails the third rule.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(Selected))]
    [NotNegativeRule(Order = 1)]
    [NotZeroQtyRule(Order = 2)]
    public decimal? OrderQty { get => _orderQty; set => SetProperty(() => OrderQty, ref _orderQty, value); }

    public override void RaiseCanExecuteChanged()
    {
        base.RaiseCanExecuteChanged();
        // The list's parent is the panel that InitData assigns. Raising its commands here
        // re-evaluates its CanSave whenever this row changes.
        ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged();
    }
}
