/*
 * Wraps a selling item model as a selectable list row that exposes the model's identity, name,
 * description, rate and brands as read-only values. The row keeps its own selected flag and
 * reaches its parent list only through a WeakReferenceEx wrapper, so whether the parent is told of
 * a change depends on which entry point is used.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.SaleOrder.SplitSaleOrderComparison;
using System.Collections.Generic;

namespace OMS.ViewModels.SaleOrder;

/// <summary>
/// Selection is changed through SetSelected, so every change raises a notification.
/// </summary>
public class SellingItemViewModel : NotificationObject<SellingItemModel>, ISelectableItemViewModel
{
    #region constructors
    public SellingItemViewModel(SellingItemModel model, ISelectableBaseViewModel parent)
    {
        Model = model;
        ParentViewModel = parent;
    }
    #endregion

    #region fields
    /// <summary>
    /// Replaced by a new wrapper on every ParentViewModel assignment; the getter reads its Target.
    /// </summary>
    private WeakReferenceEx<ISelectableBaseViewModel> _parentViewModel;
    private bool _selected;
    #endregion

    #region properties
    public ISelectableBaseViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ISelectableBaseViewModel>(value);
    }

    /// <summary>
    /// Unlike calling SetSelected directly, assigning here also calls the parent's
    /// SelectionChanged, after the flag and its notification are already updated.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelected(value); ParentViewModel?.SelectionChanged(); } }

    public long? Id => Model.Id;

    public string Name => Model.Name;
    public string Description => Model.Description;
    public decimal Rate => Model.Rate;
    /// <summary>
    /// Null when the model has no AdditionalInfo.
    /// </summary>
    public List<BrandDto> Brands => Model.AdditionalInfo?.Brands;
    #endregion

    #region Public Method
    public void SetSelected(bool val)
    {
        _selected = val;
        RaisePropertyChanged(() => Selected);
    }
    #endregion

}
