/*
 * Holds one row of the purchase order item list. It wraps a PurchaseOrderItemListItemDto and
 * exposes its fields read-only for binding. The row keeps its list through a WeakReferenceEx, so
 * ParentViewModel can return null. A tick on the row is passed up to the list's own parent so that
 * Save can be re-evaluated. Two commands open the purchase order, or a linked order of any
 * business object type, through the navigation helper.
 */
using System;
using System.Collections.Generic;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.PurchaseOrder.List;

public class PurchaseOrderItemListItemViewModel : EditViewModel<PurchaseOrderItemListItemDto>, IBaseListItemModel,
    ISelectableItemViewModel
{
    private bool _selected;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private WeakReferenceEx<PurchaseOrderItemListViewModel> _parentViewModel;

    public PurchaseOrderItemListItemViewModel(IValidationManager validationManager, ViewParams viewParams,
        Messenger messenger, NavigationManager navigationManager, ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager,
        viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public DelegateCommand OpenPurchaseOrderCommand =>
        GetCommand(() => OpenPurchaseOrderCommand, OpenPurchaseOrder);

    public DelegateCommand OpenCltOrderCommand => GetCommand<DelegateCommand, INameModel>(() => OpenCltOrderCommand, OpenCltOrder);

    public PurchaseOrderItemListViewModel ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        set { _parentViewModel = new WeakReferenceEx<PurchaseOrderItemListViewModel>(value); }
    }

    public long? Id => Model.Id;
    /// <summary>
    /// Writing through the interface changes the wrapped model's Id, which the public Id reads
    /// back.
    /// </summary>
    long? IIdModel.Id { get => Model.Id; set => Model.Id = value; }

    public string PurchaseOrderNumber => Model.PurchaseOrderNumber;
    public DateTime PurchaseOrderDate => Model.PurchaseOrderDate;
    public string VendorName => Model.VendorName;
    public string ItemName => Model.ItemName;
    public string ItemDescription => Model.ItemDescription;
    public decimal ItemCost => Model.ItemCost;
    public decimal Qty => Model.Qty;

    public decimal? LandedCostAmount => Model.LandedCostAmount;

    /// <summary>
    /// The literal dollar sign comes before the formatted amount. The amount is passed on even when
    /// it is null.
    /// </summary>
    public string LandedCostMessage => $"Applied landed cost: ${RoundHelper.FormatTotalString(LandedCostAmount)}";

    public UnitOfMeasureDto UnitOfMeasure => Model.UnitOfMeasure;
    public IList<NameDateDto> SltOrders => Model.SltOrders;
    public List<NameDto> ContainerNumbers => Model.ContainerNumbers;

    /// <summary>
    /// A tick goes through SetSelection, which raises the change notice, and tells the list's
    /// panel, whose Save needs a ticked row.
    /// </summary>
    public bool Selected
    {
        get => _selected;
        set { SetSelection(value); ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged(); }
    }

    /// <summary>
    /// Sets the flag and raises the change notice only. Unlike the Selected setter, it does not
    /// notify the list's parent.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// Selection through the interface skips the parent notice, so a bulk change does not
    /// re-evaluate the parent once per row.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

    private void OpenPurchaseOrder()
    {
        // Opens the purchase order that owns this item, by PurchaseOrderId rather than the row's
        // Id.
        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, Model.PurchaseOrderId);
    }
    private void OpenCltOrder(INameModel model)
    {
        // A null model or a model without an Id is ignored. A linked order with no saved Id has
        // nothing to open.
        if (model?.Id == null)
            return;

        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id.Value);
    }
}
