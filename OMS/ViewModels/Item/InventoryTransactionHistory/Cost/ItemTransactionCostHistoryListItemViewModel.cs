/*
 * Wraps one cost-history row DTO for display in a list, passing its fields through read-only and
 * adding a derived per-unit total and a landed-cost message. Two commands hand an order type and
 * id to the transaction navigation helper: one for the row's own order, one for an order passed in
 * from the view. The parent list sets ParentViewModel when it builds the row, and selection is
 * changed through SetSelection so that Selected raises its change notification.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.TransactionHistory;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.InventoryTransactionHistory.Cost {
  public class ItemTransactionCostHistoryListItemViewModel : EditViewModel<ItemTransactionCostHistoryListItemDto>,
    IBaseListItemModel, IIdModel, ISelectableItemViewModel {
    private bool _selected;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    /// <summary>
    /// Null until ParentViewModel is assigned; the getter then returns null through the
    /// null-conditional access instead of throwing.
    /// </summary>
    private WeakReferenceEx<ItemTransactionCostHistoryListViewModel> _parentViewModel;

    public ItemTransactionCostHistoryListItemViewModel(IValidationManager validationManager, ViewParams viewParams,
      Utils.Helpers.Messenger.Messenger messenger, NavigationManager navigationManager,
      ITransactionNavigationHelper transactionNavigationHelper)
      : base(validationManager, viewParams, navigationManager, messenger) {
      _transactionNavigationHelper = transactionNavigationHelper;
    }

    /// <summary>
    /// Awaits navigation to the row's own order, using the model's OrderType and OrderId.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenSourceOrderCommand => GetAsyncCommand(() => OpenSourceOrderCommand, OpenSourceOrder);
    /// <summary>
    /// The parameter arrives from the view as an INameModel, such as an entry of SltOrders.
    /// </summary>
    public DelegateCommand OpenCltOrderCommand => GetCommand<INameModel>(() => OpenCltOrderCommand, OpenCltOrder);

    public ItemTransactionCostHistoryListViewModel ParentViewModel {
      get => _parentViewModel?.Target;
      set => _parentViewModel = new WeakReferenceEx<ItemTransactionCostHistoryListViewModel>(value);
    }

    public decimal? LandedCostAmount => Model.LandedCostAmount;

    /// <summary>
    /// The fixed prefix is joined with whatever FormatTotalString returns for the nullable amount.
    /// </summary>
    public string LandedCostMessage => "Applied landed cost: $" + RoundHelper.FormatTotalString(LandedCostAmount);

    public string OrderNumber => Model.OrderNumber;

    public DateTime OrderDate => Model.OrderDate;

    public string ItemName => Model.ItemName;

    public string ItemDescription => Model.ItemDescription;

    public decimal ItemCost => Model.ItemCost;

    public decimal ItemAmount => Model.ItemAmount;

    /// <summary>
    /// Per-unit cost plus per-unit landed cost, with a missing landed cost counted as zero and no
    /// Qty factor: ItemCost 10.00 and LandedCostPerQty 1.25 give 11.25; a null LandedCostPerQty
    /// gives 10.00.
    /// </summary>
    public decimal Total => Model.ItemCost + Model.LandedCostPerQty.GetValueOrDefault();

    public decimal Qty => Model.Qty;

    public string Warehouse => Model.Warehouse;

    public string Location => Model.Location;

    public decimal? LandedCostPerQty => Model.LandedCostPerQty;

    public UnitOfMeasureDto UnitOfMeasure => Model.UnitOfMeasure;

    public IList<NameDto> SltOrders => Model.SltOrders;

    public bool Selected => _selected;

    private async Task OpenSourceOrder() {
      await _transactionNavigationHelper.OpenTransaction(Model.OrderType, Model.OrderId);
    }

    private void OpenCltOrder(INameModel model) {
      // A null parameter or a null Id ends the command without navigating, so Id.Value below
      // cannot throw.
      if (model?.Id == null) {
        return;
      }

      // The handler is synchronous, so the navigation task is started and released with Forget
      // rather than awaited.
      _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id.Value).Forget();
    }

    public void SetSelection(bool value) {
      _selected = value;
      RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// Routing the interface setter through SetSelection keeps the change notification on every
    /// path that writes the flag.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

    long? IIdModel.Id {
      get => base.Id;
      set => base.Id = value;
    }
  }
}
