/*
 * Presents one inventory transaction history DTO as a read-only list row. Most members pass DTO
 * fields straight through; a few derive display values: whether the used-by details show, whether
 * a damage warning appears, and the warning's tooltip text. SltOrders does not come from the DTO:
 * it starts empty and is replaced by whoever loads SLT order names for the row. Two commands wrap
 * the OpenSource and OpenUsed handlers.
 */
using System;
using System.Collections.Generic;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Item;
using OMS.Navigation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.InventoryTransactionHistory {
  public partial class InventoryTransactionHistoryListItemViewModel : EditViewModel<InventoryTransactionHistoryItemDto>,
    IBaseListItemModel, IIdModel {
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    /// <summary>
    /// Starts as an empty list, so bindings see no SLT orders until the list view model assigns
    /// loaded names.
    /// </summary>
    private IList<NameDto> _sltOrders = new List<NameDto>();

    public InventoryTransactionHistoryListItemViewModel(IValidationManager validationManager, ViewParams viewParams,
      NavigationExplorer navigationExplorer, NavigationManager navigationManager,
      Utils.Helpers.Messenger.Messenger messenger,
      ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams,
      navigationManager, messenger) {
      _navigationExplorer = navigationExplorer;
      _transactionNavigationHelper = transactionNavigationHelper;
    }

    /// <summary>
    /// A plain auto-property: writing it raises no change notification.
    /// </summary>
    public bool Selected { get; set; }
    public DelegateCommand OpenSourceCommand => GetCommand(() => OpenSourceCommand, OpenSource);

    public DelegateCommand OpenUsedCommand => GetCommand(() => OpenUsedCommand, OpenUsed);

    /// <summary>
    /// Used-by details are shown for every transaction type except Put.
    /// </summary>
    public bool ShowUsed => Model.TransactionType != TransactionType.Put;
    /// <summary>
    /// Reads the Id declared on BaseDto through an explicit cast of the model.
    /// </summary>
    public long? Id => ((BaseDto)Model).Id;
    public long? ItemId => Model.ItemId;
    public long? AddedById => Model.AddedById;

    public string AddedByNumber => Model.AddedByNumber;
    public InventoryAddedByType AddedByType => Model.AddedByType;

    public decimal Qty => Model.Qty;

    public string UnitOfMeasureName => Model.UnitOfMeasureName;
    public string UsedByNumber => Model.UsedByNumber;
    public InventoryItemType UsedByType => Model.UsedByType;

    public bool IsAllocate => Model.IsAllocate;
    public bool IsReturn => Model.IsReturn;
    public bool IsShipped => Model.IsShipped;
    public bool DamagedInReview => Model.DamagedInReview;

    public string UsedByName => Model.UsedByName;
    public decimal? Rate => Model.Rate;

    public decimal? Cogs => Model.Cogs;
    public decimal? LandedCost => Model.LandedCost;
    public decimal? Total => Model.Total;

    public TransactionType TransactionType => Model.TransactionType;

    public string InventoryLocation => Model.InventoryLocation;

    public string Store => Model.Store;

    /// <summary>
    /// Balances map to the running quantity before and after this transaction.
    /// </summary>
    public decimal BalanceBefore => Model.RunningQtyBefore;
    public decimal BalanceAfter => Model.RunningQtyAfter;

    public DateTime Date => Model.Date;

    public IList<NameDto> SltOrders {
      get => _sltOrders;
      set => _sltOrders = value;
    }

    public string AssignedTo => Model.AssignedTo;

    /// <summary>
    /// Null and empty grade strings both hide the warning; any other text shows it.
    /// </summary>
    public bool ShowDamagedWarning => !string.IsNullOrEmpty(Model.GradeOfDamageStr);
    /// <summary>
    /// The quantity is shown unsigned with at most five decimals and no trailing zeros: DamagedQty
    /// -2.5 with unit "pcs" gives "Damaged - 2.5 pcs", and 3 gives "Damaged - 3 pcs".
    /// </summary>
    public string DamageWarningToolTip => $"Damaged - {Math.Abs(Model.DamagedQty):0.#####} {UnitOfMeasureName}";
  }
}
