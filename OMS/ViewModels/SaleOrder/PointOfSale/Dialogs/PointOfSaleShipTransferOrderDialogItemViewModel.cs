/*
 * Row view model for one transfer order item in a point-of-sale ship dialog. It exposes the item's
 * name, quantities, customers and pallets from the wrapped model, and takes a quantity to ship
 * plus a selection flag. Changes to the selection are reported to the parent dialog. ShipQty is
 * checked against the remaining quantity, and that check can be switched off through
 * SkipQtyValidation. Linked documents open through the transaction navigation helper.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

public class PointOfSaleShipTransferOrderDialogItemViewModel 
    : EditViewModel<TransferOrderItemModel>, ISelectableItemViewModel
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    /// <summary>
    /// The getter yields null when no parent has been set. Each set wraps the new value in a fresh
    /// WeakReferenceEx.
    /// </summary>
    private WeakReferenceEx<PointOfSaleShipTransferOrderDialogViewModel> _parentViewModel;

    private bool _selected;
    private bool _skipQtyValidation;
    private decimal? _shipQty;

    private ObservableRangeCollection<NameDto> _pallets;

    public PointOfSaleShipTransferOrderDialogItemViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper) 
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }
	 
    public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>
        (() => OpenLinkedDocumentCommand, OpenLinkedDocument);

    public PointOfSaleShipTransferOrderDialogViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PointOfSaleShipTransferOrderDialogViewModel>(value);
    }
    
    public string Name => Model.Item?.Name;
        
    public long? ItemId => Model.Item?.Id;

    public long? TransferOrderItemId => Model.Id;

    public string Description => Model.Item?.Description;

    public TransferOrderItemStatus Status => Model.Status;

    public decimal? Qty => Model.Qty;

    public decimal ShippedQty => Model.ShippedQty;

    /// <summary>
    /// Qty is nullable, and a null Qty makes the comparison false, so such an item cannot ship.
    /// With Qty 10 and ShippedQty 10, CanShip is false.
    /// </summary>
    public bool CanShip => Qty > ShippedQty;

    public List<NameDto> ConnectedObjects { get; set; }

    public List<NameDto> Customers { get; set; }

    public ObservableRangeCollection<NameDto> Pallets => _pallets;
    
    public bool SkipQtyValidation
    {
        get => _skipQtyValidation;
        set
        {
            // An item that cannot ship always skips validation, whatever value is passed. ShipQty
            // is revalidated so its error state follows the new flag.
            _skipQtyValidation = !CanShip || value;
            Validate(() => ShipQty);
        }
    }

    public string ShipQtyErrorMessage { get; set; }

    [RequiredRule(IsDisableValidationProperty = "SkipQtyValidation")]
    [ActionRule(Action = "ValidateShipQty", ErrorMessageProperty = "ShipQtyErrorMessage")]
    public decimal? ShipQty { get => _shipQty; set => SetProperty(() => ShipQty, ref _shipQty, value); }

    /// <summary>
    /// SelectInternal sets the flag and raises the change notification without calling back into
    /// the parent. This setter does both.
    /// </summary>
    public bool Selected { get => _selected; set { SelectInternal(value); ParentViewModel?.SelectionChanged(); } }

    /// <summary>
    /// This is null when Qty is null.
    /// </summary>
    private decimal? CanShipQty => Qty - ShippedQty;

    public void SelectInternal(bool value)
    {
        _selected = value;
        RaisePropertyChanged(nameof(Selected));
    }

    protected override Task<bool> InitializeInternal()
    {
        var task = base.InitializeInternal();
        
        // Validation starts switched off, so an empty ShipQty shows no error right after
        // initialization.
        SkipQtyValidation = true;
        Customers = Model.CustomerNames.Select(x => new NameDto { Name = x })
            .ToList();
        _pallets = new ObservableRangeCollection<NameDto>(Model.Pallets);
        
        return task;
    }

    private bool ValidateShipQty()
    {
        // An empty quantity passes here, because RequiredRule decides whether a value is needed.
        if (!ShipQty.HasValue)
        {
            ShipQtyErrorMessage = null;
            return true;
        }
        
        // With Qty 10 and ShippedQty 4, CanShipQty is 6, so a ShipQty of 7 fails and the message
        // is built with QtyShortStringFormat. A null Qty makes the comparison false, so every
        // value fails.
        var ok = ShipQty.Value <= CanShipQty;
        if (!ok)
        {
            ShipQtyErrorMessage = "Qty can’t be more than " +
                                  string.Format(RoundConstants.QtyShortStringFormat, CanShipQty);
        }

        return ok;
    }

    private void OpenLinkedDocument(INameModel model)
    {
        // A null model, or one without an Id, is ignored.
        if (model == null || model.Id is not { } id)
        {
            return;
        }
        
        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, id);
    }
}
