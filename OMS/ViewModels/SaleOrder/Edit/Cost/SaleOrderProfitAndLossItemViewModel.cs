/*
 * Backs one row of a sale-order profit-and-loss grid, wrapping a SaleOrderProfitAndLossItemModel
 * and mirroring a linked SaleOrderItemViewModel taken from the parent's SaleOrderView.OrderItems.
 * Picking an item runs SetItem, which loads extra item data, hands the choice to the linked order
 * row, copies that row's quantity, price, discount and status back, and then recomputes amounts.
 * Editing either estimated-cost field pushes the value to the linked row, raises change events for
 * the cost and net figures, refreshes an assembly header's summed estimate, and asks the parent to
 * recalculate grand totals. Parent and linked rows are reached through WeakReferenceEx wrappers,
 * and most derived figures read ParentViewModel, so it must be assigned before they are used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.Cost;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.SaleOrder;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Data.Models;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.SaleOrder.Interfaces;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Order;
using OMS.Shared.Common.Models.Pricing;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Edit.Cost.DetailedPanel.Enums;
using OMS.Core.Base.Security;
using OMS.Remote.Services.Dictionaries;

namespace OMS.ViewModels.SaleOrder.Edit.Cost;

public partial class SaleOrderProfitAndLossItemViewModel : EditItemWithCustomDataViewModel<SaleOrderProfitAndLossItemModel, SaleOrderProfitAndLossViewModel>,
    ISaleOrderProfitAndLossItem, IOrderItemRowNumber, ISelectableItemViewModel
{
    #region Fields

    /// <summary>
    /// Used for paged item search, for loading a quick-created item, and for loading a selected
    /// item's additional info.
    /// </summary>
    private readonly ItemService _itemService;
    /// <summary>
    /// Shared parameter bag; AddNewItem writes its Id and AddNewSearch keys just before opening the
    /// quick item editor.
    /// </summary>
    private readonly ViewParams _viewParams;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly IDiscountManager _discountManager;
    private readonly SecurityManager _securityManager;
    /// <summary>
    /// Backing value for TotalAmount; UpdateTotalAmount writes it directly, clamped at zero, and
    /// then raises the change event itself.
    /// </summary>
    private decimal? _totalAmount;
    private int? _rowOrderNumber;
    private int? _rowOrderNumberGroupEndNumber;
    private bool _isHeader;
    /// <summary>
    /// Set once SetItem has accepted a new item and cleared again after the copied fields and
    /// parent refreshes are done.
    /// </summary>
    private bool _isSettingItemNow;
    /// <summary>
    /// Empty rows are skipped by EditSettings, block the discount command, and make IsView true,
    /// which switches off the required rules.
    /// </summary>
    private bool _isEmptyItem;
    /// <summary>
    /// Search results for the item picker: a first page replaces the list, later pages append to
    /// it, and a quick-created item is inserted at the head.
    /// </summary>
    private ObservableRangeCollection<SellingItemModel> _items;
    private WeakReferenceEx<SaleOrderProfitAndLossViewModel> _parentViewModel;
    private WeakReferenceEx<SaleOrderItemViewModel> _linkedSaleOrderItemViewModel;
    private bool _selected;
    private string _newItemName;
    private bool _isItemsHidden;
    private bool _isHidden;

    #endregion

    #region Constructors

    /// <summary>
    /// The base class receives the validation, view-parameter, navigation, messenger and dictionary
    /// services; the rest are kept for search, quick-add, discounts and the permission check.
    /// </summary>
    public SaleOrderProfitAndLossItemViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        ViewParams viewParams,
        Messenger messenger,
        NavigationExplorer navigationExplorer,
        IDiscountManager discountManager,
        ItemService itemService,
        SecurityManager securityManager,
        CustomDictionaryService customDictionaryService) : base(validationManager, viewParams, navigationManager, messenger, customDictionaryService)
    {
        _viewParams = viewParams;
        _navigationExplorer = navigationExplorer;
        _discountManager = discountManager;
        _itemService = itemService;
        _securityManager = securityManager;
    }

    #endregion

    #region General

    /// <summary>
    /// Returns null until a parent has been assigned; TotalCost, CommissionPerPiece and the
    /// assembly branches dereference it without a null check.
    /// </summary>
    public SaleOrderProfitAndLossViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;

        set => _parentViewModel = new WeakReferenceEx<SaleOrderProfitAndLossViewModel>(value);
    }

    /// <summary>
    /// The order-item row this row mirrors; when it is still unset, SetItem fills it from the order
    /// item at this row's index.
    /// </summary>
    public SaleOrderItemViewModel LinkedSaleOrderItemViewModel
    {
        get => _linkedSaleOrderItemViewModel?.Target;

        set => _linkedSaleOrderItemViewModel = new WeakReferenceEx<SaleOrderItemViewModel>(value);
    }

    public IBaseOrderItemCustomData CustomDataModel => Model;

    #endregion

    #region Commands

    /// <summary>
    /// Each command comes from GetCommand with its property expression and handler; the other-cost
    /// and discount commands also pass a can-execute check.
    /// </summary>
    public DelegateCommand OpenActualCostInfoCommand => GetCommand(() => OpenActualCostInfoCommand, OpenActualCostInfo);

    public DelegateCommand OpenEstimatedCostCostInfoCommand => GetCommand(() => OpenEstimatedCostCostInfoCommand, OpenEstimatedCostCostInfo);

    public DelegateCommand OpenOtherCostInfoCommand => GetCommand(() => OpenOtherCostInfoCommand, OpenOtherCostInfo, CanOpenOtherCostInfo);

    public DelegateCommand AddNewItemOrderCommand => GetCommand(() => AddNewItemOrderCommand, AddNewItem);

    /// <summary>
    /// The search handler returns whether the requested page held any items.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
        GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByName);

    public DelegateCommand EditSettingsCommand => GetCommand(() => EditSettingsCommand, EditSettings);

    public DelegateCommand OpenDiscountCommand => GetCommand(() => OpenDiscountCommand, OpenDiscount, CanOpenDiscount);

    #endregion

    #region Row Order Number

    public int? RowOrderNumber { get => _rowOrderNumber; set => SetProperty(() => RowOrderNumber, ref _rowOrderNumber, value); }

    public int? RowOrderNumberGroupEndNumber { get => _rowOrderNumberGroupEndNumber; set => SetProperty(() => RowOrderNumberGroupEndNumber, ref _rowOrderNumberGroupEndNumber, value); }

    #endregion

    #region Item Selection and Search

    /// <summary>
    /// Reads straight from Model.Item; the setter calls SetItem, which is async void, so the
    /// assignment returns before loading and copying finish.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsView))]
    public SellingItemModel SelectedItem
    {
        get => Model.Item;
        set => SetItem(value);
    }

    /// <summary>
    /// Replaced or extended by SearchItemsByName, and AddNewItem inserts into it.
    /// </summary>
    public ObservableRangeCollection<SellingItemModel> Items { get => _items; set => SetProperty(() => Items, ref _items, value); }

    public bool Selected { get => _selected; set => SetProperty(() => Selected, ref _selected, value); }

    public List<BrandDto> SelectedBrands => Model.Brands;

    public List<OrderDescriptionModel> Descriptions => Model.Descriptions;

    public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

    public UnitOfMeasureDto SelectedUnitOfMeasure { get => Model.UnitOfMeasure; set => Model.UnitOfMeasure = value; }

    /// <summary>
    /// False when no unit of measure is set.
    /// </summary>
    public bool IsCasedUom => SelectedUnitOfMeasure?.IsCased ?? false;

    #endregion

    #region Item Quantity and Stock

    /// <summary>
    /// Required unless IsView, and never negative. The setter does not recompute totals;
    /// CalculateAmount does that.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsView))] 
    [NotNegativeRule(Order = 1)]
    public decimal? Qty { get => Model.Qty; set => SetProperty(() => Qty, () => Model.Qty, Model, value); }

    /// <summary>
    /// Null when no item is chosen or the item is not inventory or assembly; otherwise the local
    /// stock plus other-store stock, for example 5 + 3 = 8.
    /// </summary>
    public decimal? AvailableInStock =>
        SelectedItem == null || !SelectedItem.Type.IsInventoryOrAssembly() ? null : SelectedItem.InStock + SelectedItem.OtherStoreInStock;

    #endregion

    #region Item Costs

    /// <summary>
    /// Acts only when the value actually changed. It copies the value onto the linked row's model,
    /// marks the row as not empty, raises events for every figure built from costs, and then
    /// refreshes the assembly header and the parent totals.
    /// </summary>
    public decimal? EstimatedExpenseAmount
    {
        get => Model.EstimatedExpenseAmount;
        set
        {
            if (SetProperty(() => EstimatedExpenseAmount, () => Model.EstimatedExpenseAmount, Model, value))
            {
                if (LinkedSaleOrderItemViewModel != null)
                {
                    LinkedSaleOrderItemViewModel.Model.EstimatedExpenseAmount = value;
                }

                IsEmptyItem = false;

                RaisePropertyChanged(() => ItemCost);
                RaisePropertyChanged(() => TotalCost);
                RaisePropertyChanged(() => TotalCostMultipliedByQty);
                RaisePropertyChanged(() => TotalCostPerPieceQty);
                RaisePropertyChanged(() => NetValue);
                RaisePropertyChanged(() => TotalNetValue);
                RaisePropertyChanged(() => NetPercent);
                RaisePropertyChanged(() => CostDiff);

                // For a child of an assembly, the header row is the parent item whose Model.Id
                // equals this row's GroupId, and its estimate is re-summed from its group.
                // ParentViewModel is dereferenced here without a null check.
                if (IsAssemblyItemChild)
                {
                    ParentViewModel
                        .Items
                        .FirstOrDefault(x => x.Model.Id == Model.GroupId)
                        ?.UpdateEstimateCostOfParentItem();
                }

                // Runs after the header update so the grand totals include the header's new
                // estimate.
                ParentViewModel?.CalculateTotalAmounts();
            }
        }
    }

    public bool UseEstimatedCostOnPo { get => Model.UseEstimatedCostOnPo; set => Model.UseEstimatedCostOnPo = value; }

    /// <summary>
    /// Same flow as EstimatedExpenseAmount, except the value goes to the linked row's EstimatedCost
    /// property rather than straight onto its model.
    /// </summary>
    public decimal? EstimateCost
    {
        get => Model.EstimateCost;
        set
        {
            if (SetProperty(() => EstimateCost, () => Model.EstimateCost, Model, value))
            {
                if (LinkedSaleOrderItemViewModel != null)
                {
                    LinkedSaleOrderItemViewModel.EstimatedCost = value;
                }

                IsEmptyItem = false;

                RaisePropertyChanged(() => ItemCost);
                RaisePropertyChanged(() => TotalCost);
                RaisePropertyChanged(() => TotalCostMultipliedByQty);
                RaisePropertyChanged(() => TotalCostPerPieceQty);
                RaisePropertyChanged(() => NetValue);
                RaisePropertyChanged(() => TotalNetValue);
                RaisePropertyChanged(() => NetPercent);
                RaisePropertyChanged(() => CostDiff);

                // The header's EstimateCost is assigned through this same setter, so it pushes to
                // its own linked row and recalculates the parent totals as well.
                if (IsAssemblyItemChild)
                {
                    ParentViewModel
                        .Items
                        .FirstOrDefault(x => x.Model.Id == Model.GroupId)
                        ?.UpdateEstimateCostOfParentItem();
                }

                ParentViewModel?.CalculateTotalAmounts();
            }
        }
    }

    /// <summary>
    /// Margin between actual and estimated cost from CustomerPriceHelper.CalculateMargin, rounded
    /// with RoundTotal.
    /// </summary>
    public decimal CostDiff => CustomerPriceHelper.CalculateMargin(ActualCost, EstimateCost).RoundTotal();

    public decimal? ActualCost => Model.ActualCost;

    public decimal EstimateLabor => Model.EstimateLabor;

    public decimal ActualLabor => Model.ActualLabor;

    public decimal? ApprovedCostFromVendorQuote => Model.ApprovedCostFromVendorQuote;

    /// <summary>
    /// Processed rows use the actual cost and other rows the estimate, with ActualLabor added in
    /// both cases and null costs counting as zero. For example, an unprocessed row with estimate 10
    /// and labor 2 gives 12.
    /// </summary>
    public decimal ItemCost => IsProcessed ? ActualCost.GetValueOrDefault() + ActualLabor : EstimateCost.GetValueOrDefault() + ActualLabor;

    public decimal LinkExpense => Model.LinkExpense;

    /// <summary>
    /// True only when the documents flag is set, the list exists, and at least one document is an
    /// inventory adjustment.
    /// </summary>
    public bool ActualCostFromInventoryAdjustment
    {
        get
        {
            if (HasActualCostDocuments && ActualCostDocuments != null)
            {
                return ActualCostDocuments.Count(x => x.OrderType == BusinessObjectType.InventoryAdjustment) > 0;
            }

            return false;
        }
    }

    #endregion

    #region Commissions and Totals

    public decimal? Commission { get => Model.Commission; set => Model.Commission = value; }

    /// <summary>
    /// Zero when the commission is null or zero or the parent hides commissions. Otherwise it is
    /// the commission divided by Qty, with a null or zero Qty treated as 1, so 30 over Qty 4 gives
    /// 7.5 and 30 over Qty 0 gives 30.
    /// </summary>
    public decimal CommissionPerPiece => Commission is not (null or 0m) && ParentViewModel.ShowCommission
        ? Commission.Value / (Qty is not (null or 0m) ? Qty.Value : 1)
        : decimal.Zero;

    #endregion

    #region Other Item Properties

    public string NewItemName => _newItemName;

    /// <summary>
    /// Cost of one piece: the item cost, plus commission per piece, plus the estimated expense
    /// while the order is not processed, or the linked expense once it is. For example, 12 + 7.5 +
    /// 1 = 20.5.
    /// </summary>
    public decimal TotalCost
    {
        get
        {
            var result = ItemCost + CommissionPerPiece;

            if (ParentViewModel.SaleOrderStatus.IsNotProcessed())
            {
                result += EstimatedExpenseAmount.GetValueOrDefault(decimal.Zero);
            }
            else
            {
                result += LinkExpense;
            }

            return result;
        }
    }

    /// <summary>
    /// A null Qty counts as zero, so the product is then 0.
    /// </summary>
    public decimal TotalCostMultipliedByQty => TotalCost * Qty.GetValueOrDefault();

    /// <summary>
    /// TotalCost is already per piece (item cost, commission and expense of one piece).
    /// </summary>
    public decimal TotalCostPerPieceQty => TotalCost;

    public long? ItemId => Model.Item?.Id;

    /// <summary>
    /// Unlike TotalCost, this leaves out labor and ignores the order status, always using the
    /// estimated expense.
    /// </summary>
    public decimal EstimatedTotalCost => EstimateCost.GetValueOrDefault(decimal.Zero) + EstimatedExpenseAmount.GetValueOrDefault(decimal.Zero) + CommissionPerPiece;

    /// <summary>
    /// Always uses the actual cost and the linked expense, whatever the order status, and leaves
    /// out labor.
    /// </summary>
    public decimal ActualTotalCost => ActualCost.GetValueOrDefault() + LinkExpense + CommissionPerPiece;

    /// <summary>
    /// Required unless IsView; changing it does not recompute totals until CalculateAmount runs.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsView))] 
    public decimal? SalePrice { get => Model.SalePrice; set => SetProperty(() => SalePrice, () => Model.SalePrice, Model, value); }

    /// <summary>
    /// Plain pass-through with no change event; RefreshDiscountAmount overwrites it whenever a
    /// discount rate is set.
    /// </summary>
    public decimal? DiscountAmount { get => Model.DiscountAmount; set => Model.DiscountAmount = value; }

    public decimal? DiscountRate { get => Model.DiscountRate; set => Model.DiscountRate = value; }

    public IList<ActualCostDocumentModel> ActualCostDocuments => Model.ActualCostDocuments;

    public bool HasActualCostDocuments => Model.HasActualCostDocuments;

    public IList<SaleOrderProfitAndLossItemModel> OtherExpenses => Model.OtherExpenses;

    public bool HasOtherExpenses => Model.HasOtherExpenses;

    public AllocationType AllocationType => Model.AllocationType;

    public NotReserveAllocationSubType NotReserveAllocationSubType => Model.NotReserveAllocationSubType;

    public decimal? TotalSalePrice => Model.TotalSalePrice;

    /// <summary>
    /// Usually written by UpdateTotalAmount through the backing field; this setter is the path that
    /// raises the change event via SetProperty.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsView))] 
    [NotNegativeRule(Order = 1)]
    public decimal? TotalAmount { get => _totalAmount; set => SetProperty(() => TotalAmount, ref _totalAmount, value); }

    /// <summary>
    /// Per-piece profit: the amount per piece (Qty of null or zero treated as 1) minus TotalCost,
    /// rounded. For example, TotalAmount 100 and Qty 4 give 25 - 20.5 = 4.5.
    /// </summary>
    public decimal NetValue =>
        (TotalAmount.GetValueOrDefault() / (Qty is not (null or 0m) ? Qty.Value : 1) - TotalCost)
        .RoundTotal();

    /// <summary>
    /// Subtracts Qty times item cost plus linked expense, leaving out commission and estimated
    /// expense whatever the order status.
    /// </summary>
    public decimal TotalNetValueWithoutCommission => (TotalAmount.GetValueOrDefault() - Qty.GetValueOrDefault() * (ItemCost + LinkExpense)).RoundTotal();

    public string OriginalSKU => SelectedItem?.AdditionalInfo?.SKUNumber;

    public SaleOrderItemStatus Status { get => Model.SaleOrderItemStatus; set => Model.SaleOrderItemStatus = value; }

    public ItemType? SelectedItemType => SelectedItem?.Type;

    public bool IsPartiallySubStatusShipped => Model.IsPartiallySubStatusShipped;

    public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;

    public bool IsProcessed => Model.IsProcessed;

    public decimal? PiecesQty { get => Model.PiecesQty; set => Model.PiecesQty = value; }

    public decimal? RatePerPiece => Model.RatePerPiece;

    /// <summary>
    /// Whole-line profit: 100 - 20.5 × 4 = 18 for the figures above.
    /// </summary>
    public decimal TotalNetValue => (TotalAmount.GetValueOrDefault() - TotalCostMultipliedByQty).RoundTotal();

    /// <summary>
    /// Zero when there is no TotalAmount; otherwise the per-piece amount and TotalCost go to
    /// CalculatePercentByRate together with the parent's UseMarkupForCommissions flag.
    /// </summary>
    public decimal NetPercent => TotalAmount == null
        ? decimal.Zero
        : CustomerPriceHelper.CalculatePercentByRate(TotalAmount / (Qty is not (null or 0m) ? Qty.Value : 1), TotalCost, ParentViewModel.UseMarkupForCommissions).RoundTotal();

    #endregion

    #region Indicators/Flags

    public bool IsEmptyItem { get => _isEmptyItem; set => SetProperty(() => IsEmptyItem, ref _isEmptyItem, value); }

    public string ChannelName => Model.ChannelName;

    public bool IsHeader { get => _isHeader; set => SetProperty(() => IsHeader, ref _isHeader, value); }

    #endregion

    #region Methods

    /// <summary>
    /// The order matters: TotalSalePrice must be set before the discount is recomputed from it, and
    /// the discount before TotalAmount. For example, Qty 4 at 30 gives 120, a discount of 20 leaves
    /// 100. Pass false to skip the parent recalculation when a caller updates many rows and totals
    /// them once afterwards.
    /// </summary>
    public void CalculateAmount(bool calculateTotalAmounts = true)
    {
        Model.TotalSalePrice = (Qty.GetValueOrDefault() * SalePrice.GetValueOrDefault()).RoundTotal();
        RaisePropertyChanged(() => TotalSalePrice);
        RefreshDiscountAmount();
        UpdateTotalAmount();
        RaisePropertyChanged(() => HasPiecePerUnitRule);
        RaisePropertyChanged(() => NetValue);
        RaisePropertyChanged(() => TotalNetValue);
        RaisePropertyChanged(() => NetPercent);
        RaisePropertyChanged(() => TotalCost);
        RaisePropertyChanged(() => TotalCostMultipliedByQty);
        RaisePropertyChanged(() => TotalCostPerPieceQty);
        if (calculateTotalAmounts)
        {
            ParentViewModel?.CalculateTotalAmounts();
        }
    }

    /// <summary>
    /// A discount larger than the sale price clamps the amount to zero. When TotalSalePrice is null
    /// the result stays null, because the comparison with zero is false, and validation then
    /// reports the required rule.
    /// </summary>
    public void UpdateTotalAmount()
    {
        var totalAmount = TotalSalePrice - DiscountAmount.GetValueOrDefault();
        _totalAmount = totalAmount < 0m ? 0m : totalAmount;
        RaisePropertyChanged(() => TotalAmount);
        Validate(() => TotalAmount);
    }

    /// <summary>
    /// Only a set rate recomputes the amount; with no rate, the existing DiscountAmount is kept. A
    /// null TotalSalePrice is passed as zero.
    /// </summary>
    public void RefreshDiscountAmount()
    {
        if (DiscountRate.HasValue)
        {
            var model = new ApplyDiscountModel
            {
                Rate = DiscountRate,
                OriginalAmount = TotalSalePrice.GetValueOrDefault()
            };

            var result = _discountManager.ApplyDiscount(model: model);

            DiscountAmount = result.DiscountAmount;
        }
    }

    #endregion

    #region Item Search and Add

    /// <summary>
    ///     Search items by name command
    /// </summary>
    private async Task<bool> SearchItemsByName(SearchFilterModel filter)
    {
        // The search filter is built from the parent order's warehouse, allocation warehouse,
        // customer and stock options.
        var order = ParentViewModel.SaleOrderView;

        // Restricts results to service items only when both order flags are set.
        var showOnlyServiceItems = order.ShowServiceItems && order.CanSearchOnlyServiceItems;

        var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            UomType = UnitOfMeasureBusinessObjectType.SalesOrder,
            IncludeAssemblyItems = true,
            WarehouseId = order.Warehouse?.Id,
            AllocationWarehouseId = order.AllocationWarehouse?.Id,
            CheckOtherStock = order.CheckOtherStores,
            CustomerId = order.SelectedCustomer?.Id,
            ShowOnlyServiceItems = showOnlyServiceItems,
            ExcludeStorageLocations = order.DontAutomaticallyAllocateFromStorageLocation
        });

        // Skip of zero marks a new search, so the list is replaced; later pages append, which
        // needs Items to exist already.
        if (filter.Skip == 0)
        {
            Items = new ObservableRangeCollection<SellingItemModel>(items);
        }
        else
        {
            Items.AddRange(items);
        }

        // Reporting whether the page held items lets the picker stop asking for more pages.
        return items.Any();
    }

    /// <summary>
    ///     Add new item command
    /// </summary>
    private async void AddNewItem(string value)
    {
        // Async void handler: the wait indicator is shown first and cleared at the end. The Id key
        // is nulled so the quick editor creates a new item, and the typed text is passed along as
        // its search value.
        ParentViewModel.Wait();

        _viewParams[ViewParamsDefaultKeys.Id] = null;
        _viewParams[ViewParamsDefaultKeys.AddNewSearch] = value;

        var item = _navigationExplorer.ShowQuickItemEdit().GetOutputResult<ItemDto>();

        // No item is added when the editor returns no result.
        if (item != null)
        {
            var newItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
            {
                Ids = new List<long> { item.Id.GetValueOrDefault() },
                UomType = UnitOfMeasureBusinessObjectType.SalesOrder,
                CustomerId = ParentViewModel?.Customer?.Id,
                WarehouseId = ParentViewModel?.SaleOrderView?.Warehouse?.Id,
                CheckOtherStock = ParentViewModel?.SaleOrderView?.CheckOtherStores ?? false,
                AllocationWarehouseId = ParentViewModel?.SaleOrderView?.AllocationWarehouse?.Id,
                ExcludeStorageLocations = ParentViewModel?.SaleOrderView?.DontAutomaticallyAllocateFromStorageLocation ?? false
            });

            // The new item goes to the head of the list and is then selected, which runs SetItem.
            Items.Insert(0, newItem);

            SelectedItem = newItem;
        }

        ParentViewModel.Wait(false);
    }

    #endregion

    #region Item Management

    /// <summary>
    ///     Sets the selected item and fills the row from the linked order item
    /// </summary>
    private async void SetItem(SellingItemModel value)
    {
        // Everything below runs only when the chosen item differs from the current one.
        if (SetProperty(() => SelectedItem, () => Model.Item, Model, value))
        {
            _isSettingItemNow = true;

            // Linking is positional: this row's index in the parent's Items must match the
            // order-item index in SaleOrderView.OrderItems. The unique id is copied so both rows
            // refer to the same order line.
            if (LinkedSaleOrderItemViewModel == null)
            {
                var index = ParentViewModel.Items.IndexOf(this);
                var orderItemViewModel = ParentViewModel.SaleOrderView.OrderItems[index];
                Model.InternalUniqueId = orderItemViewModel.Model.InternalUniqueId;
                LinkedSaleOrderItemViewModel = orderItemViewModel;
            }

            ParentViewModel.Wait();

            // Additional info is loaded only for items that have an id and lack it; the estimate
            // below is read from it.
            if (SelectedItem?.Id != null && SelectedItem.AdditionalInfo == null)
            {
                SelectedItem.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
                {
                    Ids = new List<long> { SelectedItem.Id.GetValueOrDefault() },
                    UomType = UnitOfMeasureBusinessObjectType.SalesOrder,
                    WarehouseId = ParentViewModel?.SaleOrderView?.Warehouse?.Id,
                    CheckOtherStock = ParentViewModel?.SaleOrderView?.CheckOtherStores ?? false,
                    CustomerId = ParentViewModel?.SaleOrderView?.SelectedCustomer?.Id,
                    AllocationWarehouseId = ParentViewModel?.SaleOrderView?.AllocationWarehouse?.Id,
                    ExcludeStorageLocations = ParentViewModel?.SaleOrderView?.DontAutomaticallyAllocateFromStorageLocation ?? false
                });
            }

            // The linked order row applies the item with the flag set given here. Its resulting
            // fields are the source for this row.
            await LinkedSaleOrderItemViewModel.SetItemAsync(
                value,
                false,
                false,
                null,
                true,
                false,
                true,
                true,
                false,
                null,
                null,
                null,
                false);

            // fill model 
            Model.Item = LinkedSaleOrderItemViewModel.SelectedItemShortModel;
            // These writes go to Model directly rather than through SelectedItem, so SetItem is
            // not entered again.
            Model.Descriptions = LinkedSaleOrderItemViewModel.Descriptions;
            Model.Brands = LinkedSaleOrderItemViewModel.SelectedBrands;
            Model.Notes = LinkedSaleOrderItemViewModel.Notes;
            Qty = LinkedSaleOrderItemViewModel.Ordered;
            SalePrice = LinkedSaleOrderItemViewModel.Rate;
            DiscountRate = LinkedSaleOrderItemViewModel.DiscountRate;
            // Prefers the list cost and falls back to the average cost, read from the item now in
            // Model.Item. The setter pushes the value to the linked row and recalculates the
            // parent totals.
            EstimateCost = SelectedItem?.AdditionalInfo?.ListCost ?? SelectedItem?.AdditionalInfo?.AvgCost;
            PiecesQty = LinkedSaleOrderItemViewModel.PiecesQty;
            Status = LinkedSaleOrderItemViewModel.Status;
            SelectedUnitOfMeasure = LinkedSaleOrderItemViewModel.SelectedUnitOfMeasure;
            IsEmptyItem = false;
            // Runs after all copies so the totals use the new quantity, price and discount rate.
            CalculateAmount();

            ParentViewModel?.UpdateHasUom();
            ParentViewModel?.UpdateItemIndexes();
            ParentViewModel?.ColumnSelector?.Refresh();
            // The commission recalculation is started without being awaited.
            ParentViewModel?.RecalculateCommission(this).Forget();

            _isSettingItemNow = false;

            ParentViewModel?.Wait(false);
        }
    }

    #endregion

    #region Cost Management

    /// <summary>
    ///     Estimated Cost Details command
    /// </summary>
    private void OpenEstimatedCostCostInfo()
    {
        // Opens the parent's estimated-cost panel for this row's model.
        ParentViewModel.EstimatedCostDetailedPanel.Show(Model);
    }
    

    /// <summary>
    ///     Actual Cost Details command
    /// </summary>
    private void OpenActualCostInfo()
    {
        // The tab is chosen before Show so the panel opens on cost details.
        ParentViewModel.CostDetailedPanel.SelectedTabMenu = SaleOrderCostItemsDetailedPanelTabMenu.CostDetails;
        ParentViewModel.CostDetailedPanel.Show(Model);
    }

    /// <summary>
    ///     Other Cost Details command
    /// </summary>
    private void OpenOtherCostInfo()
    {
        ParentViewModel.CostDetailedPanel.SelectedTabMenu = SaleOrderCostItemsDetailedPanelTabMenu.OtherCost;
        ParentViewModel.CostDetailedPanel.Show(Model);
    }

    /// <summary>
    /// Enables the other-cost command only when the row has other expenses.
    /// </summary>
    private bool CanOpenOtherCostInfo() => HasOtherExpenses;

    /// <summary>
    ///     Open item settings command
    /// </summary>
    private void EditSettings()
    {
        // The allocation check on the linked row can change statuses and allocation types, so
        // every non-empty linked row copies them back afterwards.
        ParentViewModel.SaleOrderView.CheckAllocationInfo(false, LinkedSaleOrderItemViewModel);

        foreach (var item in ParentViewModel.Items.Where(x => !x.IsEmptyItem))
        {
            if (item.LinkedSaleOrderItemViewModel != null)
            {
                item.Status = item.LinkedSaleOrderItemViewModel.Status;
                item.Model.AllocationType = item.LinkedSaleOrderItemViewModel.AllocationType;
            }
        }
    }

    #endregion

    #region Item Settings

    private bool CanOpenDiscount() => CanAddDiscount;

    /// <summary>
    /// A line discount needs an editable row with a linked order row, no order-level discount rate,
    /// and a current user holding the discount permission role. Any null along the way yields
    /// false.
    /// </summary>
    public bool CanAddDiscount => ParentViewModel is not null
                                      && CanChange
                                      && ParentViewModel.SaleOrderView is not null
                                      && !ParentViewModel.SaleOrderView.DiscountRate.HasValue
                                      && !IsEmptyItem
                                      && LinkedSaleOrderItemViewModel is not null
                                      && _securityManager.CurrentUser is not null
                                      && _securityManager.CurrentUser.Roles.Contains(UserRoles.UserHasDiscountPermission);

    /// <summary>
    /// The discount is edited on the linked order row, and its rate and amount are copied here.
    /// CalculateAmount then recomputes the amount from the rate when one is set.
    /// </summary>
    private void OpenDiscount()
    {
        LinkedSaleOrderItemViewModel.OpenDiscount();

        DiscountRate = LinkedSaleOrderItemViewModel.DiscountRate;

        DiscountAmount = LinkedSaleOrderItemViewModel.DiscountAmount;
       
        CalculateAmount();
    }

    #endregion

    #region Access Properties

    /// <summary>
    /// False for cancelled, closed, part-cancelled-part-closed or waiting-for-processing rows, and
    /// whenever the parent is missing or cannot change.
    /// </summary>
    public bool CanChange =>
        Status
        is not SaleOrderItemStatus.Canceled
        and not SaleOrderItemStatus.Closed
        and not SaleOrderItemStatus.PartCancelledPartClosed
        and not SaleOrderItemStatus.WaitingForProcessing
        && ParentViewModel?.CanChange == true;

    /// <summary>
    /// Same status exclusions, but gated on the parent's CanChangeProcessedFields instead of
    /// CanChange.
    /// </summary>
    public bool CanChangeRate =>
        Status
        is not SaleOrderItemStatus.Canceled
        and not SaleOrderItemStatus.Closed
        and not SaleOrderItemStatus.PartCancelledPartClosed
        and not SaleOrderItemStatus.WaitingForProcessing
        && ParentViewModel?.CanChangeProcessedFields == true;

    /// <summary>
    /// Only rows without a stored Id may swap their item.
    /// </summary>
    public bool CanChangeItem => CanChange && IsNew;

    public bool IsNew => !Model.Id.HasValue;

    /// <summary>
    /// When true, the required rules on item, Qty, SalePrice and TotalAmount are switched off.
    /// </summary>
    public bool IsView => IsEmptyItem || !CanChange;

    public bool HasPiecePerUnitRule => LinkedSaleOrderItemViewModel?.HasPiecePerUnitRule ?? false;

    #endregion
    
    #region Item Expand Collapse

    public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);

    public bool IsItemsHidden { get => _isItemsHidden; set => SetProperty(() => IsItemsHidden, ref _isItemsHidden, value); }

    /// <summary>
    /// Child rows of a header; ChangeItemsVisibility and UpdateGroupItemsQty iterate it without a
    /// null check, so it must be set before they are called.
    /// </summary>
    public IList<SaleOrderProfitAndLossItemViewModel> GroupItems { get; set; }

    public bool IsGroupHeader => Model.IsGroupHeader;

    public bool IsAssemblyItemHeader => Model.IsAssemblyItemHeader;

    public bool IsAssemblyItemChild => Model.IsAssemblyItemChild;

    public bool IsGroupChild => Model.IsGroupChild;

    public bool ParentAssemblyItemInGeneralVendorFlow { get; set; }

    public OrderItemGroupMode OrderItemGroupMode => Model.OrderItemGroupMode;

    public long? GroupId => Model.GroupId;

    public decimal? OrderedInGroup => Model.OrderedInGroup;

    public bool IsHidden { get => _isHidden; set => SetProperty(() => IsHidden, ref _isHidden, value); }

    /// <summary>
    ///     Update estimate cost of parent item when child item model changed.
    /// </summary>
    public void UpdateEstimateCostOfParentItem()
    {
        // Sums each child's estimate times its OrderedInGroup (1 when null), each term rounded
        // with RoundRate. For example, 2.5 × 4 + 3 × 1 = 13. Without children the estimate is left
        // unchanged.
        if (GroupItems is { Count: > 0 })
        {
            EstimateCost = GroupItems
                .Sum(x => (x.EstimateCost.GetValueOrDefault() * x.OrderedInGroup.GetValueOrDefault(1))
                .RoundRate());
        }
    }

    /// <summary>
    ///     Method to change visibility of child items of assembly items.
    /// </summary>
    public void ChangeItemsVisibility(bool isVisible)
    {
        // Hides or shows every child and records the state on the header.
        foreach (var item in GroupItems)
        {
            item.IsHidden = !isVisible;
        }

        IsItemsHidden = !isVisible;
    }

    /// <summary>
    ///     Update Qty of child group item model depend on OrderedInGroup.
    /// </summary>
    public void UpdateGroupItemsQty()
    {
        // Each child's Qty becomes the header Qty times its OrderedInGroup, with 1 when null, so 3
        // × 4 = 12; a null header Qty leaves the children alone. Children do not recompute their
        // amounts here.
        foreach (var item in GroupItems)
        {
            if (Qty is not null)
            {
                item.Qty = (Qty * (item.OrderedInGroup ?? 1));
            }
        }
    }

    /// <summary>
    /// Passing the current hidden flag as the visibility toggles it: hidden rows are shown, visible
    /// rows are hidden.
    /// </summary>
    private void CollapseItems()
    {
        ChangeItemsVisibility(IsItemsHidden);
    }

    #endregion
}
