/*
 * Backs one expense line of a sale order, wrapping a SaleOrderItemModel and exposing its fields
 * with validation rules for the "Items Tab" group. Picking an item goes through SetItemAsync,
 * which loads the item's additional info and then sets cost, tax code, quantity, notes,
 * descriptions, rate, status and, when the line is added from a main order line, a single
 * allocation to that line. Expense allocations tie the expense quantity to main order lines: they
 * are edited in a dialog and kept in step by TryDeleteExpenseAllocations and
 * TryUpdateQtyByMainItem, and UpdateDescriptionByExpenseAllocations appends the linked line names
 * to the default description. The parent SaleOrderViewModel is held weakly and is told about
 * changes through its counts, totals, command states and validation group state.
 * UpdateAvailableQty picks the allocation type from stock figures and the parent's company
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Events;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.SaleOrder.Expense;
using OMS.Models.Shared.Taxes;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Helpers.Interfaces;
using OMS.ViewModels.SaleOrder.Edit.Converters;

namespace OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses
{
    public partial class SaleOrderItemExpenseItemViewModel : EditViewModel<SaleOrderItemModel>, ITaxableItemViewModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Holds the last item search results; SearchItemsByName replaces the whole collection, and
        /// items made in the quick editor are inserted at index 0.
        /// </summary>
        private ObservableRangeCollection<SellingItemModel> _items;
        /// <summary>
        /// Holds the last tax code search results and is replaced on each search.
        /// </summary>
        private ObservableRangeCollection<TaxCodeDto> _taxCodes;
        /// <summary>
        /// Marks the placeholder row; while true, the required rules on SelectedItem, Ordered,
        /// ActualCost and Rate are disabled. SetItemAsync clears it on the first item pick.
        /// </summary>
        private bool _isEmptyItem;
        private bool _selected;
        /// <summary>
        /// Cached flag, recomputed only by UpdateLandedCostIsFullyApplied, so any code that changes
        /// allocations or Ordered has to call that method to keep it current.
        /// </summary>
        private bool _landedCostIsFullyApplied;

        private readonly NavigationExplorer _navigationExplorer;
        private readonly TaxCodeService _taxCodeService;
        private readonly ItemService _itemService;
        /// <summary>
        /// Shared parameter bag used to pass inputs ("Id", "InputModel", "Items") to dialogs opened
        /// through _navigationExplorer.
        /// </summary>
        private readonly ViewParams _viewParams;
        /// <summary>
        /// Weak reference, so the line does not keep the order view model alive; ParentViewModel
        /// returns null once the target is gone. SetItemAsync, UpdateStatus, UpdateAvailableQty and
        /// CalculateTax use the parent without a null check, so it must be assigned before they
        /// run.
        /// </summary>
        private WeakReferenceEx<SaleOrderViewModel> _parentViewModel;
        /// <summary>
        /// Set at the end of UpdateAvailableQty to whether NonAvailableQty is zero.
        /// </summary>
        private bool _allQtyIsAvaliable;
        /// <summary>
        /// Computed by UpdateCanChangeActualCost rather than derived on read, so it changes only
        /// when that method runs.
        /// </summary>
        private bool _canChangeActualCost;
        /// <summary>
        /// Built by CalculateTax from the line's tax item; null when the line has no tax item.
        /// </summary>
        private string _taxMessage;

        /// <summary>
        /// Only stores the services; validationManager, navigationManager and messenger are handed
        /// to the base class.
        /// </summary>
        public SaleOrderItemExpenseItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, ViewParams viewParams, NavigationExplorer navigationExplorer, Messenger messenger, ItemService itemService, TaxCodeService taxCodeService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _viewParams = viewParams;
            _navigationExplorer = navigationExplorer;
            _itemService = itemService;
            _taxCodeService = taxCodeService;
        }

        /// <summary>
        /// The string argument of this command is not used by AddNewItem.
        /// </summary>
        public DelegateCommand AddNewItemOrderCommand => this.GetCommand<DelegateCommand, string>(() => AddNewItemOrderCommand, AddNewItem);

        /// <summary>
        /// The bool result of SearchItemsByName reports whether any item matched the search text.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => this.GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByName);

        public DelegateCommand EditSettingsCommand => this.GetCommand<DelegateCommand>(() => EditSettingsCommand, EditSettings);

        /// <summary>
        /// Passes false to UpdateAvailableQty, which then skips the allocation decision and only
        /// refreshes AllQtyIsAvaliable from the current NonAvailableQty.
        /// </summary>
        public DelegateCommand LostFocusQtyCommand => this.GetCommand<DelegateCommand>(() => LostFocusQtyCommand, QtyLostTextBoxFocus);

        public DelegateCommand ShowQtyAllocationCommand => this.GetCommand<DelegateCommand>(() => ShowQtyAllocationCommand, ShowQtyAllocation);

        public AsyncDelegateCommand<SearchFilterModel> SearchTaxCodesByNameCommand => this.GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTaxCodesByNameCommand, SearchTaxCodesByName);

        /// <summary>
        /// Null for lines not yet saved; in that case UniqueSystemIdentificator is used to match
        /// allocations to lines.
        /// </summary>
        public long? Id => Model.Id;

        public SaleOrderViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<SaleOrderViewModel>(value);
        }

        /// <summary>
        /// Uses the field-backed SetProperty overload, not the model-backed one overridden below.
        /// </summary>
        public bool Selected { get => _selected; set => SetProperty(() => Selected, ref _selected, value); }

        /// <summary>
        /// Read-only from the model, yet validated to lie between 0.01 and 100.
        /// </summary>
        [NumericMinValueRule(Order = 0, MinValue = 0.01, RuleGroup = "Items Tab")]
        [NumericMaxValueRule(Order = 1, MaxValue = 100, RuleGroup = "Items Tab")]
        public decimal? MarginPercent => Model.MarginPercent;

        public decimal ShippedQty => Model.ShippedQty;

        public decimal? InvoicedQty => Model.InvoicedQty;

        /// <summary>
        /// False when no parent is set; when true it disables the invoiced-quantity rule on
        /// Ordered.
        /// </summary>
        public bool IsAdvanceBilling => ParentViewModel?.AdvanceBillingInvoice ?? false;

        /// <summary>
        /// Required unless the row is the placeholder, at least 0.001, and not below the shipped or
        /// invoiced quantity while CanChangeQty is true; the invoiced check is off under advance
        /// billing. For example, with 5 shipped, an Ordered of 4 fails.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem), RuleGroup = "Items Tab")]
        [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "The quantity should be greater than zero", RuleGroup = "Items Tab")]
        [GreaterOrEqualsThanValueNumericRule(Order = 1, OppositeProperty = nameof(InvoicedQty), ErrorMessage = "Must be greater or equals than invoiced quantity {0:#,0.#####}.", IsEnableValidationProperty = nameof(CanChangeQty), IsDisableValidationProperty = nameof(IsAdvanceBilling), ComparisonType = ComparisonType.GreaterOrEqual, RuleGroup = "Items Tab")]
        [GreaterOrEqualsThanValueNumericRule(Order = 1, OppositeProperty = nameof(ShippedQty), ErrorMessage = "Must be greater or equals than shipped quantity {0:#,0.#####}.", IsEnableValidationProperty = nameof(CanChangeQty), ComparisonType = ComparisonType.GreaterOrEqual, RuleGroup = "Items Tab")]
        public decimal? Ordered
        {
            get => Model.Qty;
            set => SetProperty(() => Ordered, () => Model.Qty, Model, value);
        }

        /// <summary>
        /// Set by TryUpdateQtyByMainItem; this class never resets it.
        /// </summary>
        public bool OrderedChangedByMainItem { get; set; }

        /// <summary>
        /// Writes straight to the model without raising a change notification.
        /// </summary>
        public decimal? OriginalQty { get => Model.OriginalQty; set => Model.OriginalQty = value; }

        public UnitOfMeasureDto UnitOfMeasure => Model.UnitOfMeasure;

        public decimal? ExpenseActualCostByLinkedDocuments => Model.ExpenseActualCostByLinkedDocuments;

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem), RuleGroup = "Items Tab")]
        [NotNegativeRule(Order = 1, RuleGroup = "Items Tab")]
        public decimal? ActualCost { get => Model.ActualCost; set => SetProperty(() => ActualCost, () => Model.ActualCost, Model, value); }

        /// <summary>
        /// Usually filled by UpdatePriceLevelInfo from the matching price level; null when no price
        /// level matches.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem), RuleGroup = "Items Tab")]
        [NotNegativeRule(Order = 1, RuleGroup = "Items Tab")]
        public decimal? Rate
        {
            get => Model.Rate;
            set => SetProperty(() => Rate, () => Model.Rate, Model, value);
        }

        /// <summary>
        /// An explicit taxItem takes precedence over the code's own TaxItem. The model is written
        /// directly, bypassing the SelectedTaxCode setter, and Tax is recomputed before the
        /// notification so bound views see the new tax together with the new code.
        /// </summary>
        public void UpdateTaxCode(TaxCodeDto taxCode, TaxItemDto taxItem)
        {
            Model.TaxCode = taxCode;
            Model.TaxItem = taxItem ?? taxCode?.TaxItem;
            CalculateTax();
            RaisePropertyChanged(() => SelectedTaxCode, false, true);
        }

        /// <summary>
        /// Wraps this view model in a TaxableSaleOrderItem.
        /// </summary>
        public ITaxableOrderItem Taxable()
        {
            return new TaxableSaleOrderItem(this);
        }

        public bool ActualCostManuallyEntered => Model.ActualCostManuallyEntered;

        /// <summary>
        /// Returns the cached flag; see UpdateLandedCostIsFullyApplied for when it is refreshed.
        /// </summary>
        public bool LandedCostIsFullyApplied => _landedCostIsFullyApplied;

        /// <summary>
        /// Null rate or quantity count as zero; for example, a Rate of 2.5 and Ordered 4 give 10
        /// before rounding, and a missing Rate gives 0.
        /// </summary>
        public decimal Amount => (Rate.GetValueOrDefault() * Ordered.GetValueOrDefault()).RoundTotal(MidpointRounding.AwayFromZero);

        /// <summary>
        /// ValidateQtySum checks that the allocated quantities add up to Ordered while the order is
        /// not processed.
        /// </summary>
        [ActionRule(Order = 1, Action = nameof(ValidateQtySum), ErrorMessage = "Sum of allocation Qty should be equal to Expense Qty", RuleGroup = "Items Tab")]
        public IList<SaleOrderExpenseAllocationQtyModel> ExpenseAllocations => Model.ExpenseAllocations;

        public bool VoidedByPurchaseOrderItem => Model.VoidedByPurchaseOrderItem;

        /// <summary>
        /// The status is recalculated only when the value actually changes, because
        /// AfterChangeAllocationType runs only when SetProperty reports a change.
        /// </summary>
        public AllocationType AllocationType
        {
            get => Model.AllocationType;
            set
            {
                if (SetProperty(() => AllocationType, () => Model.AllocationType, Model, value))
                {
                    AfterChangeAllocationType();
                }
            }
        }

        public NotReserveAllocationSubType NotReserveAllocationSubType
        {
            get => Model.NotReserveAllocationSubType;
            set => SetProperty(() => NotReserveAllocationSubType, () => Model.NotReserveAllocationSubType, Model, value);
        }

        /// <summary>
        /// Does nothing when the same item is selected again, since SetProperty returns false. qty
        /// multiplies the main line's quantity when addedFromItem is given, includeInSOTotal is
        /// applied as is, and addedFromItem links the expense to that main line.
        /// </summary>
        public async Task SetItemAsync(SellingItemModel value, decimal? qty = null, bool includeInSOTotal = false, SaleOrderItemViewModel addedFromItem = null)
        {
            if (SetProperty(() => SelectedItem, () => Model.Item, Model, value))
            {
                IncludeInSOTotal = includeInSOTotal;
                RaisePropertyChanged(() => IncludeInSOTotal, false, true);
                // The first item picked on the placeholder row turns it into a real line: it is
                // linked to the selected order lines, inventory items default to CreateNewPO under
                // the PurchaseStock company setting, and the parent's counts are refreshed.
                if (IsEmptyItem)
                {
                    IsEmptyItem = false;
                    ParentViewModel.LinkToSelectedOrderItems(this);
                    if (ParentViewModel.DefaultAllocationType == CompanySettingsAllocationType.PurchaseStock &&
                        Model.Item.Type == ItemType.InventoryItem)
                    {
                        AllocationType = AllocationType.CreateNewPO;
                    }

                    ParentViewModel.UpdateCounts();
                }

                // Marks the order changed and lets the parent check its empty expense rows now
                // that this row holds an item.
                ParentViewModel.IsChanged = true;
                ParentViewModel.CheckAddNewEmptyOrderExpense();
                // Notes and descriptions from the previous item are dropped before those of the
                // new item are set up below.
                Notes = null;
                Descriptions = null;
                // Additional info is loaded only for saved items that lack it. The item is
                // captured in a local, so the result is stored on the item selected at call time
                // even if SelectedItem changes during the await.
                if (SelectedItem is { Id: not null } && SelectedItem.AdditionalInfo is null)
                {
                    var selectedItem = SelectedItem;
                    selectedItem.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
                    {
                        Ids = new List<long> { SelectedItem.Id.GetValueOrDefault() },
                        UomType = UnitOfMeasureBusinessObjectType.Item,
                        WarehouseId = ParentViewModel?.Warehouse?.Id,
                        CheckOtherStock = ParentViewModel?.CheckOtherStores ?? false,
                        CustomerId = ParentViewModel?.SelectedCustomer?.Id,
                        AllocationWarehouseId = ParentViewModel?.AllocationWarehouse?.Id,
                        ExcludeStorageLocations = ParentViewModel?.DontAutomaticallyAllocateFromStorageLocation ?? false,
                        LoadAllPriceLevels = true
                    });
                }

                // Defaults the cost to the item's average cost, or 0; it is written to the model
                // directly, and the change is announced later by RaisePropertiesChanged.
                Model.ActualCost = SelectedItem?.AdditionalInfo?.AvgCost ?? 0;
                CanCreatePoRequest = SelectedItem?.Settings?.CanCreatePoRequest ?? false;
                Model.IsExpenseItem = true;
                // The tax code follows the customer and item that are current at this point.
                SetTaxCode();
                if (SelectedItem != null)
                {
                    // A quantity already on the line is kept. Otherwise it is qty (default 1)
                    // times the main line's Ordered (default 1); for example, qty 2 added from a
                    // line ordering 5 gives 10.
                    if (Ordered == null)
                    {
                        Ordered = qty.GetValueOrDefault(1) * (addedFromItem?.Ordered ?? 1);
                    }

                    // The in-stock figure of the item feeds UpdateAvailableQty; with no item it is
                    // reset to 0.
                    RealAvailableQty = SelectedItem.InStock;
                }
                else
                {
                    RealAvailableQty = 0;
                }

                Model.TryInitOrderNotes(BusinessObjectType.SaleOrderItem, SelectedItem?.InternalNote);
                if (SelectedItem != null)
                {
                    Model.TryInitOrderDescriptions(BusinessObjectType.SaleOrderItem, SelectedItem?.Description, SelectedItem.SecondaryDescription, Model.Item.DefaultDescriptionType);
                }
                else
                {
                    Model.TryInitOrderDescriptions(BusinessObjectType.SaleOrderItem, string.Empty, string.Empty, DefaultItemDescriptionType.Primary);
                }
                Model.UnitOfMeasure = SelectedItem?.AdditionalInfo?.UnitOfMeasure;
                Model.Brands = SelectedItem?.AdditionalInfo?.Brands;
                Model.Categories = SelectedItem?.AdditionalInfo?.Categories;
                // Skip lines start with SkipReservedQty; every other type starts with
                // None.
                Model.NotReserveAllocationSubType = AllocationType == AllocationType.Skip ? NotReserveAllocationSubType.SkipReservedQty : NotReserveAllocationSubType.None;
                // Allocations are validated again because the sum rule depends on Ordered, which
                // may have just been set.
                Validate(() => ExpenseAllocations);
                ParentViewModel?.RaiseCanExecuteChanged();
                RaisePropertiesChanged();
                // The rate is loaded first; after it, CanChangeActualCost and Status are refreshed
                // because AllocationType and IsEmptyItem may have changed above.
                await UpdatePriceLevelInfo();
                UpdateCanChangeActualCost();
                UpdateStatus();
                // When added from a main line, OrderedInGroup keeps the multiplier, and a single
                // allocation takes the whole Ordered and refers to that line by Id and
                // UniqueSystemIdentificator. The main line's descriptions are deep-cloned, so
                // later edits here do not change that line, and the linked-to text is then
                // appended.
                if (addedFromItem != null)
                {
                    Model.OrderedInGroup = qty;
                    Model.ExpenseAllocations = new List<SaleOrderExpenseAllocationQtyModel> { new SaleOrderExpenseAllocationQtyModel { Name = addedFromItem?.SelectedItemShortModel?.Name, Qty = Ordered, UniqueSystemIdentificator = addedFromItem.UniqueSystemIdentificator, Id = addedFromItem.Id } };
                    RaisePropertyChanged(() => ExpenseAllocations, false, true);
                    // Gives the main line an empty description list if it has none, so the loop
                    // below can run.
                    addedFromItem.Descriptions ??= new List<OrderDescriptionModel>();
                    List<OrderDescriptionModel> clonedDescriptions = new List<OrderDescriptionModel>();
                    foreach (OrderDescriptionModel description in addedFromItem.Descriptions)
                    {
                        if (description != null)
                        {
                            clonedDescriptions.Add(description.DeepClone());
                        }
                    }
                    Descriptions = clonedDescriptions;
                    UpdateDescriptionByExpenseAllocations();
                }

                // Runs last so the flag and the order total see the final quantity and
                // allocations.
                UpdateLandedCostIsFullyApplied();
                ParentViewModel?.CalculateTotalAmount();
            }
        }

        /// <summary>
        /// Returns false only when no item is selected. Additional info is loaded when a saved item
        /// lacks it or when updateAdditionalInfo forces a reload.
        /// </summary>
        public async Task<bool> UpdatePriceLevelInfo(bool updateAdditionalInfo = false)
        {
            if (SelectedItem == null)
            {
                return false;
            }

            // The item's preferred price level type wins; otherwise the customer's type is used;
            // with neither, None is matched.
            PriceLevelType priceLevelType = PriceLevelType.None;
            if (SelectedItem != null && ((SelectedItem.Id != null && SelectedItem.AdditionalInfo == null) || updateAdditionalInfo))
            {
                var selectedItem = SelectedItem;
                selectedItem.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
                {
                    Ids = new List<long> { SelectedItem.Id.GetValueOrDefault() },
                    UomType = UnitOfMeasureBusinessObjectType.Item,
                    WarehouseId = ParentViewModel?.Warehouse?.Id,
                    CheckOtherStock = ParentViewModel?.CheckOtherStores ?? false,
                    CustomerId = ParentViewModel?.SelectedCustomer?.Id,
                    AllocationWarehouseId = ParentViewModel?.AllocationWarehouse?.Id,
                    ExcludeStorageLocations = ParentViewModel?.DontAutomaticallyAllocateFromStorageLocation ?? false,
                    LoadAllPriceLevels = true
                });
            }

            if (SelectedItem?.AdditionalInfo is { PreferredPriceLevelType: not null })
            {
                priceLevelType = (PriceLevelType)SelectedItem.AdditionalInfo.PreferredPriceLevelType;
            }
            else if (ParentViewModel?.SelectedCustomer?.AdditionalInfo != null)
            {
                priceLevelType = ParentViewModel.SelectedCustomer.AdditionalInfo.PriceLevelType;
            }

            // The first price level of the chosen type gives the rate; if none matches, Rate
            // becomes null. For example, an item with no preferred type and a customer with
            // additional info takes the customer's type.
            Rate = SelectedItem?.AdditionalInfo?.PriceLevels?.Where(x => x.PriceLevelType == priceLevelType).FirstOrDefault()?.SalesPrice;
            return true;
        }

        /// <summary>
        /// Validation group state changes are forwarded to the parent, so the order can reflect
        /// errors on this line.
        /// </summary>
        protected override void AttachEvents()
        {
            ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
        }

        /// <summary>
        /// Removes the handler so the validation manager no longer holds this view model once it is
        /// destroyed.
        /// </summary>
        protected override void DestroyInternal()
        {
            ValidationManager?.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
            base.DestroyInternal();
        }

        /// <summary>
        /// Every change made through this overload also refreshes the parent's command states,
        /// unless the caller asks to skip can-execute updates.
        /// </summary>
        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            bool refresh = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
            if (refresh && !skipCanExecuteRaise)
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }

            return refresh;
        }

        /// <summary>
        /// Status comes from the line model plus the parent's order status and type, and is left
        /// unchanged when the parent does not allow updates.
        /// </summary>
        public void UpdateStatus()
        {
            if (ParentViewModel.IsAllowUpdate)
            {
                Status = SaleOrderItemStatusConverter.Convert(Model, ParentViewModel.SalesOrderStatus, ParentViewModel.SaleOrderType, false);
            }
        }

        /// <summary>
        /// With raiseAllocationType false, only AllQtyIsAvaliable is refreshed. The parent and its
        /// model must be set, since they are read before any check.
        /// </summary>
        public void UpdateAvailableQty(bool raiseAllocationType)
        {
            // A reallocation of an unprocessed line resets its point-of-sale processing action.
            if (raiseAllocationType && !IsProcessed)
            {
                Model.PointOfSaleProcessingActionType = PointOfSaleProcessingActionType.None;
            }

            // Only existing purchase orders of the same drop-ship kind as this line are
            // candidates.
            var existingPoList = ParentViewModel.Model.CanAddIntoExistingPOFromSOModels?.Where(x => x.IsDropShip == Model.IsDropShip).ToList();
            bool isServiceOrNonstockItemType = SelectedItem != null && (SelectedItem.Type.IsServiceType() || SelectedItem.Type == ItemType.NonInventoryItem);
            // The allocation type is chosen only when the line is not already AddIntoExistingPO
            // and the order or line is unprocessed, or the order is a transfer.
            if (raiseAllocationType && AllocationType != AllocationType.AddIntoExistingPO && (ParentViewModel.Model.Status.IsNotProcessed() || !IsProcessed || ParentViewModel.Model.SaleOrderType == SaleOrderType.Transfer))
            {
                var actionType = AllocationType;
                var notReserveAllocationSubType = NotReserveAllocationSubType;
                // When matching purchase orders exist and an auto-add setting is on, stock items
                // (and service or non-inventory items that may request POs) join an existing PO.
                // The PO already holding this saved line is kept, else the first candidate is
                // used; the method returns without recomputing quantities.
                if (ParentViewModel.Model.CanAddIntoExistingPOFromSOModels != null && existingPoList.Count > 0)
                {
                    if (ParentViewModel.AutoAddItemToExistingPO || ParentViewModel.AutoAddItemToExistingPOAndMergeQty)
                    {
                        if (!isServiceOrNonstockItemType || (isServiceOrNonstockItemType && CanCreatePoRequest))
                        {
                            if (ParentViewModel.AutoAddItemToExistingPO)
                            {
                                AllocationType = AllocationType.AddIntoExistingPOwithAutomaticCreatePO;
                            }
                            else
                            {
                                AllocationType = AllocationType.AddIntoExistingPOAndMergeQtyWithAutomaticCreatePO;
                            }

                            if (Model.AddIntoExistingPurchaseOrder == null)
                            {
                                if (Model.Id != null)
                                {
                                    Model.AddIntoExistingPurchaseOrder = existingPoList.FirstOrDefault(x => x.SaleOrderItemIds.Contains(Model.Id.Value));
                                }
                            }

                            if (Model.AddIntoExistingPurchaseOrder == null)
                            {
                                Model.AddIntoExistingPurchaseOrder = existingPoList.FirstOrDefault();
                            }

                            AllQtyIsAvaliable = NonAvailableQty == 0;
                            return;
                        }
                    }
                }

                if (IsDropShip)
                {
                    actionType = AllocationType.CreateNewPO;
                    notReserveAllocationSubType = NotReserveAllocationSubType.None;
                }
                else if (ParentViewModel.CanSkipAllocation)
                {
                    actionType = AllocationType.Skip;
                    if (Ordered != null)
                    {
                        if (SelectedItem?.AdditionalInfo != null && SelectedItem?.Type.IsInventoryOrAssembly() == true)
                        {
                            decimal realAvailableQty = RealAvailableQty;
                            // Under PurchaseStockIfNoStock, incoming PO quantity counts as
                            // available: in stock -3 with 10 incoming gives 10; in stock 4 with 10
                            // incoming gives 14.
                            if (ParentViewModel.DefaultAllocationType == CompanySettingsAllocationType.PurchaseStockIfNoStock)
                            {
                                realAvailableQty = realAvailableQty < 0 ? SelectedItem.AdditionalInfo.IncomingPoQty : realAvailableQty + SelectedItem.AdditionalInfo.IncomingPoQty;
                            }

                            // A shortage, or the PurchaseStock setting, picks a non-reserve
                            // sub-type or a purchase or assembly route from the company settings
                            // and item kind.
                            if (realAvailableQty < Ordered || ParentViewModel.DefaultAllocationType == CompanySettingsAllocationType.PurchaseStock)
                            {
                                bool stockItem = SelectedItem?.AdditionalInfo?.StockItem == true;
                                if (!SelectedItem.AdditionalInfo.Orderable)
                                {
                                    if (ParentViewModel.SaleOrderDisplayCheckStockStatusForNonOrderableItems)
                                    {
                                        notReserveAllocationSubType = NotReserveAllocationSubType.NotOrderable;
                                    }
                                    else
                                    {
                                        notReserveAllocationSubType = NotReserveAllocationSubType.SkipAvailbleQty;
                                    }
                                }
                                else if (ParentViewModel.DefaultAllocationType == CompanySettingsAllocationType.Skip)
                                {
                                    notReserveAllocationSubType = NotReserveAllocationSubType.NotOrderDate;
                                }
                                else if (ParentViewModel.DefaultAllocationType == CompanySettingsAllocationType.OverrideLastPrice)
                                {
                                    notReserveAllocationSubType = NotReserveAllocationSubType.SkipReservedQty;
                                }
                                else if (!stockItem && SelectedItem?.Type == ItemType.AssemblyItem)
                                {
                                    if (ParentViewModel.AssemblyItemsToBeCheckStockIfNoStock)
                                    {
                                        notReserveAllocationSubType = NotReserveAllocationSubType.NotOrderable;
                                    }
                                    else
                                    {
                                        actionType = AllocationType.Assembling;
                                    }
                                }
                                else if (!stockItem || ParentViewModel.DefaultAllocationType == CompanySettingsAllocationType.PurchaseStock)
                                {
                                    actionType = AllocationType.CreateNewPO;
                                }

                                // Stock items end up NotOrderable unless SkipAvailbleQty was
                                // chosen above.
                                if (notReserveAllocationSubType != NotReserveAllocationSubType.SkipAvailbleQty && stockItem)
                                {
                                    notReserveAllocationSubType = NotReserveAllocationSubType.NotOrderable;
                                }
                            }
                            else
                            {
                                // This test uses the raw RealAvailableQty, not the
                                // incoming-adjusted figure. For example, with 3 in stock, 10
                                // incoming and 5 ordered, the adjusted 13 covers the order, yet 3
                                // < 5 gives PartialAllocationAndBackorder.
                                if (RealAvailableQty >= Ordered)
                                {
                                    actionType = AllocationType.FullAllocation;
                                }
                                else if (RealAvailableQty <= 0)
                                {
                                    actionType = AllocationType.Backorder;
                                }
                                else
                                {
                                    actionType = AllocationType.PartialAllocationAndBackorder;
                                }
                            }

                            // An inventory item that allows PO requests is switched to
                            // CreateNewPO whenever it cannot be fully allocated. This
                            // overrides the sub-type decisions above.
                            if (SelectedItem?.Type == ItemType.InventoryItem && SelectedItem.AdditionalInfo.CanCreatePoRequest && actionType != AllocationType.FullAllocation)
                            {
                                actionType = AllocationType.CreateNewPO;
                            }

                            // A pick-up line is never left as Skip; it gets a purchase
                            // order instead.
                            if (actionType == AllocationType.Skip && IsPickUpItem)
                            {
                                actionType = AllocationType.CreateNewPO;
                            }

                            // A Skip assembly line becomes NotOrderable or Assembling depending on
                            // the parent's assembly setting.
                            if (actionType == AllocationType.Skip && SelectedItem?.Type == ItemType.AssemblyItem)
                            {
                                if (ParentViewModel.AssemblyItemsToBeCheckStockIfNoStock)
                                {
                                    notReserveAllocationSubType = NotReserveAllocationSubType.NotOrderable;
                                }
                                else
                                {
                                    actionType = AllocationType.Assembling;
                                }
                            }
                        }

                        // Splits the quantity: ordering 8 with 5 in stock gives 5 available and 3
                        // missing; ordering 4 gives 4 and 0; with -2 in stock, ordering 8 gives -2
                        // and 10.
                        if (Ordered > RealAvailableQty)
                        {
                            AvailableQty = RealAvailableQty;
                            NonAvailableQty = Math.Abs(AvailableQty - Ordered.Value);
                        }
                        else
                        {
                            AvailableQty = Ordered.Value;
                            NonAvailableQty = 0;
                        }

                        // Service and non-inventory items override all of the above, taking
                        // CreateNewPO when they may request POs and PurchaseOnly otherwise.
                        if (SelectedItem != null && (SelectedItem.Type.IsServiceType() || SelectedItem.Type == ItemType.NonInventoryItem))
                        {
                            actionType = CanCreatePoRequest ? AllocationType.CreateNewPO : AllocationType.PurchaseOnly;
                        }

                        // Assigned last, so the status is recalculated once for the final type if
                        // it changed.
                        AllocationType = actionType;
                        NotReserveAllocationSubType = notReserveAllocationSubType;
                    }
                }
                else
                {
                    // When skipping is not allowed, inventory-type items go to CreateNewPO if
                    // drop-ship or PO requests are allowed, else PurchaseOnly; this reads
                    // AdditionalInfo without a null check.
                    if (SelectedItem != null && !SelectedItem.Type.IsServiceType() && SelectedItem.Type != ItemType.NonInventoryItem)
                    {
                        if (IsDropShip)
                        {
                            AllocationType = AllocationType.CreateNewPO;
                        }
                        else if (SelectedItem.AdditionalInfo.CanCreatePoRequest)
                        {
                            AllocationType = AllocationType.CreateNewPO;
                        }
                        else
                        {
                            AllocationType = AllocationType.PurchaseOnly;
                        }
                    }

                    if (SelectedItem != null && (SelectedItem.Type.IsServiceType() || SelectedItem.Type == ItemType.NonInventoryItem))
                    {
                        AllocationType = CanCreatePoRequest ? AllocationType.CreateNewPO : AllocationType.PurchaseOnly;
                    }
                    else if (Ordered != null)
                    {
                        if (Ordered > RealAvailableQty)
                        {
                            AvailableQty = RealAvailableQty;
                            NonAvailableQty = Math.Abs(AvailableQty - Ordered.Value);
                        }
                        else
                        {
                            AvailableQty = Ordered.Value;
                            NonAvailableQty = 0;
                        }

                        // For items that are neither service nor non-inventory, drop-ship forces
                        // CreateNewPO and assembly items are assembled; a transfer order then
                        // overrides both with FullAllocation.
                        if (IsDropShip)
                        {
                            AllocationType = AllocationType.CreateNewPO;
                        }
                        else if (SelectedItem != null && SelectedItem.Type == ItemType.AssemblyItem)
                        {
                            AllocationType = AllocationType.Assembling;
                        }

                        if (ParentViewModel.Model.SaleOrderType == SaleOrderType.Transfer)
                        {
                            AllocationType = AllocationType.FullAllocation;
                        }
                    }
                }
            }

            AllQtyIsAvaliable = NonAvailableQty == 0;
        }

        /// <summary>
        /// TaxCodeHelper chooses between the customer's and the item's tax codes. Assigning the
        /// code does not recompute Tax.
        /// </summary>
        public void SetTaxCode()
        {
            SelectedTaxCode = (TaxCodeDto)TaxCodeHelper.GetTaxCode(ParentViewModel?.SelectedCustomer?.AdditionalInfo?.TaxCode, SelectedItem?.AdditionalInfo?.TaxCode);
        }

        /// <summary>
        /// Tax is zero without a code or for a non-taxable code. Otherwise the rounded amount is
        /// taxed at the line's tax item rate, or the parent's rate; for example, 3 × 10 = 30 at 8%
        /// gives 2.4, which is not rounded here.
        /// </summary>
        public void CalculateTax()
        {
            if (SelectedTaxCode is null || SelectedTaxCode.Type == TaxCodeType.NonTaxable)
            {
                Tax = decimal.Zero;
                return;
            }

            decimal amount = Ordered.GetValueOrDefault(0) * Rate.GetValueOrDefault(0);
            amount = amount.RoundTotal(MidpointRounding.AwayFromZero);
            decimal taxRate = ParentViewModel.TaxRate / 100;
            if (Model.TaxItem != null)
            {
                taxRate = Model.TaxItem.TaxRate / 100;
                // The message shows the tax with up to six decimals after a literal dollar sign.
                TaxMessage = $"{Model.TaxItem.Name} ({Model.TaxItem.TaxRateRounded} %) = ${amount * taxRate:0.######}";
            }
            else
            {
                TaxMessage = null;
            }

            Tax = amount * taxRate;
        }

        /// <summary>
        /// Cost is editable only on real lines that are unsaved or unprocessed, and then only under
        /// CreateNewPO or for items that cannot request POs. For example, a new line with
        /// CanCreatePoRequest and PurchaseOnly is locked.
        /// </summary>
        public void UpdateCanChangeActualCost()
        {
            CanChangeActualCost = !IsEmptyItem && (!Model.Id.HasValue || !IsProcessed) && (AllocationType == AllocationType.CreateNewPO || !CanCreatePoRequest);
        }

        public IList<string> GetAllValidationErrors()
        {
            return ValidationManager.GetAllErrors();
        }

        /// <summary>
        /// Unhandled errors fail the check before the regular validation errors are consulted.
        /// </summary>
        public bool IsValid()
        {
            if (HasUnhandledErrors)
            {
                return false;
            }

            return !HasErrors;
        }

        private void AfterChangeAllocationType()
        {
            UpdateStatus();
        }

        /// <summary>
        /// The result goes through the SelectedItem setter, which starts SetItemAsync without
        /// awaiting it.
        /// </summary>
        private async void AddNewItem(string value)
        {
            SelectedItem = await GetNewItemModel();
        }

        /// <summary>
        /// Opens the quick item editor and returns the created item as a selling item, placed at the
        /// top of Items so it can be selected; null when the editor closes without an item.
        /// </summary>
        private async Task<SellingItemModel> GetNewItemModel()
        {
            // Clears any Id left in the shared parameters before the quick editor is shown.
            _viewParams["Id"] = null;
            var item = _navigationExplorer.ShowQuickItemEdit().GetOutputResult<ItemDto>();
            if (item == null)
            {
                return null;
            }

            // The created item is loaded again as a selling item with the sales order
            // unit-of-measure type, so it fits the Items list.
            var newItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
            {
                Ids = new List<long> { item.Id.GetValueOrDefault() },
                UomType = UnitOfMeasureBusinessObjectType.SalesOrder
            });

            Items?.Insert(0, newItem);
            return newItem;
        }

        private void QtyLostTextBoxFocus()
        {
            // Nothing to do until both a quantity and an item exist.
            if (Ordered == null || SelectedItem == null)
            {
                return;
            }

            UpdateAvailableQty(false);
        }

        private void EditSettings()
        {
            // Delegates to the parent, passing false and this line.
            ParentViewModel.CheckAllocationInfoExpenses(false, this);
        }

        /// <summary>
        /// The dialog gets this line's model and the candidate main lines: non-empty lines with
        /// loaded info that accept landed cost, are not of Service type and are not group footers.
        /// </summary>
        private void ShowQtyAllocation()
        {
            _viewParams["InputModel"] = Model;
            List<SaleOrderItemViewModel> items = ParentViewModel.OrderItems.Where(x =>
            {
                if (!x.IsEmptyItem)
                {
                    if (x.SelectedItemShortModel?.AdditionalInfo != null && !x.SelectedItemShortModel.AdditionalInfo.DontApplyLandedCost && x.SelectedItemShortModel.Type != ItemType.Service)
                    {
                        return x is not SaleOrderGroupItemFooterViewModel;
                    }
                }

                return false;
            }).ToList();

            _viewParams["Items"] = items;
            // On confirm, the dialog's result replaces Model, so everything is revalidated and
            // re-announced; on cancel, nothing changes.
            SaleOrderItemModel saleOrderItem = _navigationExplorer.ShowSaleOrderExpenseAllocationDialog(Model.Item?.Name).GetOutputResult<SaleOrderItemModel>();
            if (saleOrderItem != null)
            {
                Model = saleOrderItem;
                Validate();
                RaisePropertiesChanged();
                ParentViewModel.RaiseCanExecuteChanged();
                if (Model.ExpenseAllocations != null && Model.ExpenseAllocations.Count > 0)
                {
                    // Each allocated main line is marked as having expenses and takes this line's
                    // status as its expense status.
                    foreach (var item in Model.ExpenseAllocations)
                    {
                        var orderItem = ParentViewModel.OrderItems.FirstOrDefault(x => x.UniqueSystemIdentificator == item.UniqueSystemIdentificator);
                        if (orderItem != null)
                        {
                            orderItem.HasExpenses = true;
                            orderItem.ExpenseStatus = Status;
                        }
                    }
                }

                UpdateLandedCostIsFullyApplied();
                UpdateDescriptionByExpenseAllocations();
            }
        }

        /// <summary>
        /// The expense counts as fully applied when its allocations cover the whole ordered quantity.
        /// </summary>
        public void UpdateLandedCostIsFullyApplied()
        {
            // For example, allocations of 2 and 3 with Ordered 5 give true, Ordered 6 gives false,
            // and no allocations at all give false.
            _landedCostIsFullyApplied = ExpenseAllocations != null && ExpenseAllocations.Count > 0
                && ExpenseAllocations.Sum(x => x.Qty.GetValueOrDefault(0)) >= Ordered.GetValueOrDefault(0);
            RaisePropertyChanged(() => LandedCostIsFullyApplied);
        }

        /// <summary>
        /// Passes without a parent, model or allocations, and on processed orders.
        /// </summary>
        private bool ValidateQtySum()
        {
            if (ParentViewModel == null || Model == null || ExpenseAllocations == null || ExpenseAllocations.Count == 0)
            {
                return true;
            }

            if (ParentViewModel.SalesOrderStatus.IsNotProcessed())
            {
                // An exact match is required: allocations of 2 and 3 pass for Ordered 5 and fail
                // for 4 or 6.
                return ExpenseAllocations.Sum(x => x.Qty.GetValueOrDefault(0)) == Ordered.GetValueOrDefault(0);
            }

            return true;
        }

        /// <summary>
        /// Saved main lines are matched by Id, unsaved ones by UniqueSystemIdentificator. When
        /// nothing matches, the method returns before any refresh; otherwise the list is replaced
        /// by a new filtered list rather than changed in place.
        /// </summary>
        public void TryDeleteExpenseAllocations(SaleOrderItemModel saleOrderItem)
        {
            // A null list becomes an empty one first, so the counts below cannot fail.
            if (Model.ExpenseAllocations == null)
            {
                Model.ExpenseAllocations = new List<SaleOrderExpenseAllocationQtyModel>();
            }

            if (saleOrderItem.Id != null)
            {
                if (Model.ExpenseAllocations.Count(x => x.Id == saleOrderItem.Id) == 0)
                {
                    return;
                }

                Model.ExpenseAllocations = Model.ExpenseAllocations.Where(x => x.Id != saleOrderItem.Id).ToList();
            }
            else
            {
                if (Model.ExpenseAllocations.Count(x => x.UniqueSystemIdentificator == saleOrderItem.UniqueSystemIdentificator) == 0)
                {
                    return;
                }

                Model.ExpenseAllocations = Model.ExpenseAllocations.Where(x => x.UniqueSystemIdentificator != saleOrderItem.UniqueSystemIdentificator).ToList();
            }

            UpdateDescriptionByExpenseAllocations();
            UpdateLandedCostIsFullyApplied();
            Validate();
            RaisePropertiesChanged();
            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Follows a quantity change of a linked main line: its allocation takes the line's
        /// quantity and the expense quantity becomes the sum of its allocations. Saved lines are
        /// matched by Id, unsaved ones by UniqueSystemIdentificator, as in TryDeleteExpenseAllocations.
        /// </summary>
        public void TryUpdateQtyByMainItem(SaleOrderItemModel saleOrderItem)
        {
            var allocation = saleOrderItem.Id != null
                ? ExpenseAllocations?.FirstOrDefault(x => x.Id == saleOrderItem.Id)
                : ExpenseAllocations?.FirstOrDefault(x => x.UniqueSystemIdentificator == saleOrderItem.UniqueSystemIdentificator);

            // Lines not linked to this expense, or links already holding the same quantity, are
            // left alone.
            if (allocation == null || allocation.Qty == saleOrderItem.Qty)
            {
                return;
            }

            allocation.Qty = saleOrderItem.Qty;
            // For example, allocations of 2 and 3 with the main line changed to 4 give Ordered 7.
            Ordered = ExpenseAllocations.Sum(x => x.Qty ?? 0);
            // Read on save, so the landed cost of the expense is applied again.
            OrderedChangedByMainItem = true;

            Validate();
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Makes sure descriptions exist, then, while there are allocations, rewrites the default
        /// description so it ends with the linked-to marker and the allocated line names.
        /// </summary>
        public void UpdateDescriptionByExpenseAllocations()
        {
            if (Descriptions == null || Descriptions.Count == 0)
            {
                if (SelectedItem != null)
                {
                    Model.TryInitOrderDescriptions(BusinessObjectType.SaleOrderItem, SelectedItem?.Description, SelectedItem?.SecondaryDescription, Model.Item.DefaultDescriptionType);
                }
                else
                {
                    Model.TryInitOrderDescriptions(BusinessObjectType.SaleOrderItem, string.Empty, string.Empty, DefaultItemDescriptionType.Primary);
                }
            }

            if (Descriptions == null)
            {
                Descriptions = new List<OrderDescriptionModel>();
            }

            if (ExpenseAllocations != null && ExpenseAllocations.Count > 0)
            {
                var shownDescription = Descriptions.FirstOrDefault(x => x.ShowAsDefault);
                if (shownDescription != null)
                {
                    if (shownDescription.Text == null)
                    {
                        shownDescription.Text = string.Empty;
                    }

                    // With exactly one allocation, the expense copies that main line's
                    // descriptions (deep-cloned) and looks up its default description again in the
                    // copy.
                    if (ExpenseAllocations.Count == 1)
                    {
                        SaleOrderItemViewModel parentOrderItem = null;
                        var expenseAllocation = ExpenseAllocations.First();
                        if (expenseAllocation.Id != null)
                        {
                            parentOrderItem = ParentViewModel.OrderItems.FirstOrDefault(x => x.Model.Id == expenseAllocation.Id);
                        }
                        else
                        {
                            parentOrderItem = ParentViewModel.OrderItems.FirstOrDefault(x => x.Model.UniqueSystemIdentificator == expenseAllocation.UniqueSystemIdentificator);
                        }

                        if (parentOrderItem != null)
                        {
                            if (parentOrderItem.Descriptions?.Count > 0)
                            {
                                var clonedDescriptions = new List<OrderDescriptionModel>();
                                foreach (OrderDescriptionModel description in parentOrderItem.Descriptions)
                                {
                                    if (description != null)
                                    {
                                        clonedDescriptions.Add(description.DeepClone());
                                    }
                                }

                                Descriptions = clonedDescriptions;
                                shownDescription = Descriptions.FirstOrDefault(x => x.ShowAsDefault);
                            }
                        }
                    }

                    if (shownDescription != null)
                    {
                        if (shownDescription.Text == null)
                        {
                            shownDescription.Text = string.Empty;
                        }

                        // Allocations without a name are left out; if none remain, only the old
                        // marker text is removed.
                        List<string> allocationNames = new List<string>();
                        foreach (SaleOrderExpenseAllocationQtyModel expenseAllocation in Model.ExpenseAllocations)
                        {
                            if (!string.IsNullOrEmpty(expenseAllocation.Name))
                            {
                                allocationNames.Add(expenseAllocation.Name);
                            }
                        }

                        // Everything from the marker onward is cut before the new suffix is added,
                        // so repeated calls do not stack suffixes. For example, "Freight" with
                        // allocations A and B becomes "Freight", a line break, then the marker, a
                        // space and "A, B".
                        if (shownDescription.Text.Contains(Resources.Dictionary.ExpenseLinkedTo))
                        {
                            int index = shownDescription.Text.IndexOf(Resources.Dictionary.ExpenseLinkedTo, StringComparison.Ordinal);
                            shownDescription.Text = shownDescription.Text.Substring(0, index);
                            shownDescription.Text = shownDescription.Text.TrimEnd('\r', '\n');
                        }

                        if (allocationNames.Count > 0)
                        {
                            shownDescription.Text += "\r\n" + Resources.Dictionary.ExpenseLinkedTo + " " + string.Join(", ", allocationNames);
                        }

                        shownDescription.Text = shownDescription.Text.TrimEnd('\r', '\n');
                        shownDescription.Text = shownDescription.Text.TrimStart('\r', '\n');
                    }
                }
            }
        }

        /// <summary>
        /// Only non-inventory, service, form and insurance items are searched, with the type flags
        /// combined.
        /// </summary>
        private async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            var result = await _itemService.LoadSellingItems(new LoadSellingItemsModel
            {
                Type = ItemType.NonInventoryItem | ItemType.Service | ItemType.Form | ItemType.Insurance,
                SearchFilter = filter.Search
            });

            Items = new ObservableRangeCollection<SellingItemModel>(result);
            return result.Any();
        }

        /// <summary>
        /// The results replace TaxCodes; the bool result reports whether any code matched.
        /// </summary>
        private async Task<bool> SearchTaxCodesByName(SearchFilterModel filter)
        {
            var taxCodes = (await _taxCodeService.Search(filter.Search)).ToArray();
            TaxCodes = new ObservableRangeCollection<TaxCodeDto>(taxCodes);
            return taxCodes.Any();
        }

        /// <summary>
        /// Forwards the event unchanged; does nothing when the parent is gone.
        /// </summary>
        private void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            ParentViewModel?.GroupValidationStateChanged(sender, e);
        }

        /// <summary>
        /// Notifies the parent that the expense selection changed.
        /// </summary>
        private void SelectedInternal()
        {
            ParentViewModel.SelectionChangedExpenses();
        }

        /// <summary>
        /// Setting it does not recompute Tax; UpdateTaxCode sets the code and recomputes Tax
        /// together.
        /// </summary>
        [RequiredRule("“Tax” field is required", IsDisableValidationProperty = "IsDisableValidationSelectedTaxCode", RuleGroup = "Items Tab")]
        public virtual TaxCodeDto SelectedTaxCode
        {
            get => Model.TaxCode;
            set => SetProperty(() => SelectedTaxCode, () => Model.TaxCode, Model, value);
        }

        public decimal Tax
        {
            get => Model.Tax;
            set => SetProperty(() => Tax, () => Model.Tax, Model, value);
        }

        public string TaxMessage
        {
            get => _taxMessage;
            set
            {
                _taxMessage = value;
                RaisePropertyChanged(() => TaxMessage, false, true);
            }
        }

        public bool IsDropShip => Model.IsDropShip;

        public bool IsPickUpItem => Model.IsPickUpItem;

        public ObservableRangeCollection<SellingItemModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items, false, true);
            }
        }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem), RuleGroup = "Items Tab")]
        public SellingItemModel SelectedItem
        {
            get => Model.Item;
            // SetItemAsync runs synchronously up to its first await, so Model.Item already holds
            // the new item when the setter returns; the rest finishes later, and the setter does
            // not wait for it.
            set => SetItemAsync(value).Forget();
        }

        public UnitOfMeasureDto SelectedUnitOfMeasure => Model.UnitOfMeasure;

        public ObservableCollection<OrderNoteModel> Notes
        {
            get => Model.Notes;
            set => SetProperty(() => Notes, () => Model.Notes, Model, value);
        }

        /// <summary>
        /// Writes straight to the model without a change notification.
        /// </summary>
        public List<OrderDescriptionModel> Descriptions { get => Model.Descriptions; set => Model.Descriptions = value; }

        public bool CanVoidItem { get => Model.CanVoidItem; set => Model.CanVoidItem = value; }

        public bool CanRejectItem => Model.CanRejectItem;

        public bool CanDeleteItem { get => Model.CanDeleteItem; set => Model.CanDeleteItem = value; }

        public bool IsEmptyItem
        {
            get => _isEmptyItem;
            set
            {
                _isEmptyItem = value;
                RaisePropertyChanged(() => IsEmptyItem, false, true);
            }
        }

        public bool CanCreatePoRequest
        {
            get => Model.CanCreatePoRequest;
            set => SetProperty(() => CanCreatePoRequest, () => Model.CanCreatePoRequest, Model, value);
        }

        public bool IsProcessed => Model.IsProcessed;

        /// <summary>
        /// Shown for inventory items with a positive quantity whose status is neither fully
        /// allocated nor PO created.
        /// </summary>
        public bool IsNeedToDisplayNotification =>
            SelectedItem != null && SelectedItem.Type == ItemType.InventoryItem
                                 && Ordered > 0 && Status != SaleOrderItemStatus.AllqtyAllocated
                                 && Status != SaleOrderItemStatus.POcreated;

        public decimal RealAvailableQty
        {
            get => Model.RealAvailableQty;
            set => SetProperty(() => RealAvailableQty, () => Model.RealAvailableQty, Model, value);
        }

        public bool AllQtyIsAvaliable
        {
            get => _allQtyIsAvaliable;
            set
            {
                _allQtyIsAvaliable = value;
                RaisePropertyChanged(() => AllQtyIsAvaliable, false, true);
            }
        }

        public SaleOrderItemStatus Status
        {
            get => Model.Status;
            set => SetProperty(() => Status, () => Model.Status, Model, value);
        }

        public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;

        public decimal AvailableQty
        {
            get => Model.AvailableQty;
            set => SetProperty(() => AvailableQty, () => Model.AvailableQty, Model, value);
        }

        public decimal NonAvailableQty
        {
            get => Model.NonAvailableQty;
            set => SetProperty(() => NonAvailableQty, () => Model.NonAvailableQty, Model, value);
        }

        /// <summary>
        /// Quantity stays editable for placeholder, unsaved or unprocessed lines, and for processed
        /// lines that are partly allocated, backordered, PO requested or on an open PO. For
        /// example, a processed, saved line fully allocated is locked.
        /// </summary>
        public bool CanChangeQty => !(!IsEmptyItem && Id.HasValue && IsProcessed && Status != SaleOrderItemStatus.PartialQtyAllocated && Status != SaleOrderItemStatus.BackOrder && Status != SaleOrderItemStatus.POrequested && Status != SaleOrderItemStatus.OpenPO);

        public bool CanChangeActualCost
        {
            get => _canChangeActualCost;
            set
            {
                _canChangeActualCost = value;
                RaisePropertyChanged(() => CanChangeActualCost, false, true);
            }
        }

        /// <summary>
        /// Set from SetItemAsync's includeInSOTotal argument each time a different item is picked.
        /// </summary>
        public bool IncludeInSOTotal
        {
            get => Model.IncludeInSOTotal;
            set => SetProperty(() => IncludeInSOTotal, () => Model.IncludeInSOTotal, Model, value);
        }

        public bool IncludeInPDF => Model.IncludeInPDF;

        public ObservableRangeCollection<TaxCodeDto> TaxCodes
        {
            get => _taxCodes;
            set
            {
                _taxCodes = value;
                RaisePropertyChanged(() => TaxCodes, false, true);
            }
        }
    }
}
