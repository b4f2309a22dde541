/*
 * Presents one purchase-order line to the order edit grid, wrapping a PurchaseOrderItemShortModel
 * while ParentViewModel supplies order status, vendor, warehouse and order-wide settings. Map
 * fills the line from a loaded model. SetItemAsync runs when an item is picked: it checks for
 * duplicates, loads item data, picks a default quantity, unit of measure and cost, and builds
 * notes and descriptions. For a group item it replaces this row in the order's list with a header,
 * sub-item rows and a footer. Qty, ItemCost and Amount stay linked, and unit changes convert cost
 * and quantities through the service. The Carton CBM region keeps case, pallet and quantity fields
 * in step through the carton-case manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.CartonCBM;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UnitOfMeasure.Models.PurchaseOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.AutoComplete;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.ArchiveItem.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.PurchaseOrder.Edit.Commands;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class PurchaseOrderItemViewModel : BaseOrderItemWithCustomDataViewModel<PurchaseOrderItemShortModel, PurchaseOrderViewModel>, ICalculateSubtotalWithDimensionHeader, IObjectNameDescription
    {
        private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;
        private readonly ItemService _itemService;
        private readonly PurchaseOrderItemService _purchaseOrderItemService;
        private readonly AllocationManagerService _allocationManagerService;
        private readonly MessageDialog _messageDialog;
        private readonly VendorItemsService _vendorItemsService;
        private readonly SecurityManager _securityManager;
        private readonly IArchiveItemManager _archiveItemManager;
        private readonly UnitOfMeasureManager _unitOfMeasureManager;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Remembers the last non-null old unit passed to UpdateItemCost, so a later conversion
        /// called with a null old unit still has a source unit to convert from.
        /// </summary>
        private UnitOfMeasureDto _lastSelectedMeasure;

        /// <summary>
        /// Map and SetItemAsync recompute this from whether the item has a unit and from the order
        /// status, so a value set from outside lasts only until the next item load.
        /// </summary>
        public bool CanChangeUnitOfMeasure { get; set; } = true;
        private bool _canChangeQty;
        private bool _canChange;
        /// <summary>
        /// Turns on the check in the Qty setter that prompts when the quantity falls below the
        /// received quantity. It also gates the received-items branch of the ItemCost setter.
        /// </summary>
        private bool _validateGreaterThanReceivedQty;
        private string _newItemName;
        private string _manufacturerPartNumber;
        private bool _showInStock;
        private bool _canManageLandedCost;
        private bool _needQty;
        private bool _needCost;
        private bool _needAmount;
        private bool _hasChannels;
        private bool _canUseUnitsOfMeasure;

        /// <summary>
        /// Items starts as an empty collection. UnitOfMeasures and DynamicDictionaryAreas stay null
        /// until their search commands first fill them.
        /// </summary>
        public PurchaseOrderItemViewModel(IValidationManager validationManager, Navigation.NavigationExplorer navigationExplorer, ItemService itemService,
            MireDex.Client.Utils.ViewParams viewParams, OMS.Utils.Helpers.Messenger.Messenger messenger, PurchaseOrderItemService purchaseOrderItemService, MessageDialog messageDialog, UnitOfMeasureManager unitOfMeasureManager,
            NavigationManager navigationManager, ICartonCaseManager cartonCaseManager, AllocationManagerService allocationManagerService, VendorItemsService vendorItemsService, SecurityManager securityManager, IArchiveItemManager archiveItemManager, CustomDictionaryService customDictionaryService, DynamicDictionaryService dynamicDictionaryService, CompanySettingsProvider companySettingsProvider)
        : base(validationManager, viewParams, navigationManager, messenger, customDictionaryService)
        {
            _itemService = itemService;
            _unitOfMeasureManager = unitOfMeasureManager;
            _purchaseOrderItemService = purchaseOrderItemService;
            _messageDialog = messageDialog;
            _navigationExplorer = navigationExplorer;
            _cartonCaseManager = cartonCaseManager;
            _allocationManagerService = allocationManagerService;
            _vendorItemsService = vendorItemsService;
            _securityManager = securityManager;
            _archiveItemManager = archiveItemManager;
            _dynamicDictionaryService = dynamicDictionaryService;
            _companySettingsProvider = companySettingsProvider;
            Items = new ObservableRangeCollection<SellingItemModel>();
        }

        /// <summary>
        /// Each command wraps the handler given as its last argument. The autocomplete and dialog
        /// commands call the private handlers further down.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, Search); }
        }

        public AsyncDelegateCommand<string> AddNewItemOrderCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<string>, string>(() => AddNewItemOrderCommand, AddNewItem); }
        }

        public AsyncDelegateCommand<string> OpenAddItemDialogCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<string>, string>(() => OpenAddItemDialogCommand, OpenArchiveItemsDialog); }
        }

        public AsyncDelegateCommand<ResolveExactMatchModel> ResolveItemExactMatchCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<ResolveExactMatchModel>, ResolveExactMatchModel>(() => ResolveItemExactMatchCommand, ResolveItemExactMatch); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfmeasureCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUnitsOfmeasureCommand, SearchUnitsOfmeasure); }
        }

        public DelegateCommand CheckVendorDescriptionCommand
        {
            get { return GetCommand(() => CheckVendorDescriptionCommand, CheckVendorDescription); }
        }

        public SimpleAsyncDelegateCommand LostFocusRateCommand
        {
            get { return GetAsyncCommand(() => LostFocusRateCommand, LostFocusRate); }
        }

        public DelegateCommand OpenWarehousesInfoCommand
        {
            // Enabled only while the order has a selected warehouse, because OpenItemWarehouses
            // shows that warehouse's data for this line.
            get { return GetCommand(() => OpenWarehousesInfoCommand, OpenWarehousesInfo, () => ParentViewModel?.SelectedWarehouse != null); }
        }

        public DelegateCommand ShowItemTransactionInfoDialogCommand
        {
            // The command parameter picks which tab of the item transaction dialog opens first.
            get { return GetCommand<DelegateCommand, ItemOverviewTabMenu>(() => ShowItemTransactionInfoDialogCommand, ShowItemTransactionInfoDialog); }
        }

        public SimpleAsyncDelegateCommand ShowUomSelectorEditDialogCommand
        {
            get { return GetAsyncCommand(() => ShowUomSelectorEditDialogCommand, ShowUomSelectorEditDialog); }
        }

        public DelegateCommand DeleteSubtotalCommand
        {
            get { return GetCommand(() => DeleteSubtotalCommand, DeleteSubtotal); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchAreasByNameCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAreasByNameCommand, SearchAreasByName); }
        }

        /// <summary>
        /// Hides the base Id and reads the model's own Id. The Id stays null until the line has
        /// been saved, which LostFocusRate relies on to skip unsaved lines.
        /// </summary>
        public new long? Id
        {
            get { return ((IdModel)Model).Id; }
        }

        public bool CanUseUnitsOfMeasure
        {
            get { return _canUseUnitsOfMeasure; }
            set
            {
                _canUseUnitsOfMeasure = value;
                RaisePropertyChanged(() => CanUseUnitsOfMeasure);
            }
        }

        public long SLTCount
        {
            get { return Model.SLTCount; }
        }

        /// <summary>
        /// Switches off the required rule on SelectedUnitOfMeasure for items that have no unit of
        /// measure.
        /// </summary>
        public bool NotNeedUnitOfMeasure
        {
            get { return !CanUseUnitsOfMeasure; }
        }

        public bool CanEditSubtotalDescription
        {
            get { return true; }
        }

        public decimal? QuantityOnPurchaseOrders
        {
            get { return Model.QuantityOnPurchaseOrders; }
        }

        public decimal? TotalQuantityOnPurchaseOrders
        {
            get { return Model.TotalQuantityOnPurchaseOrders; }
        }

        public decimal? InStock
        {
            get { return Model.Item?.InStock; }
        }

        public string NewItemName => _newItemName;

        /// <summary>
        /// Assigning an item starts SetItem with the duplicate check and cost loading enabled, but
        /// does not await it. The rest of the line updates later through property notifications.
        /// </summary>
        [RequiredRule(Order = 0, RuleGroup = "Items Tab")]
        public SellingItemModel SelectedItem
        {
            get { return Model.Item; }
            set
            {
                SetItem(value, false, false).Forget();
            }
        }

        /// <summary>
        /// The setter starts SetUnitOfMeasure without awaiting it, so cost and quantity conversion
        /// finish after the binding returns.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(NotNeedUnitOfMeasure), RuleGroup = "Items Tab")]
        public UnitOfMeasureDto SelectedUnitOfMeasure
        {
            get { return Model.UnitOfMeasure; }
            set
            {
                SetUnitOfMeasure(value, false).Forget();
            }
        }

        public bool CanManageLandedCost => _canManageLandedCost;

        private ObservableRangeCollection<SellingItemModel> _items;
        public ObservableRangeCollection<SellingItemModel> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;
        public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures
        {
            get { return _unitOfMeasures; }
            set
            {
                _unitOfMeasures = value;
                RaisePropertyChanged(() => UnitOfMeasures);
            }
        }

        public ObservableCollection<OrderNoteModel> Notes
        {
            get { return Model.Notes; }
            set
            {
                Model.Notes = value;
                RaisePropertyChanged(() => Notes);
            }
        }

        public ObservableCollection<TagModel> Tags
        {
            get { return Model.Tags; }
            set
            {
                Model.Tags = value;
                RaisePropertyChanged(() => Tags);
            }
        }

        /// <summary>
        /// True when the cost differs from the one captured when the line was mapped and the item
        /// does not block automatic cost updates.
        /// </summary>
        public bool CostIsChangedWithCompanySettings => !CostIsNotChanged && !DontUpdateCostAutomatically;

        public bool DontUpdateCostAutomatically => SelectedItem?.AdditionalInfo?.DontUpdateCostAutomatically ?? false;

        /// <summary>
        /// True when the line's item is a service item.
        /// </summary>
        public bool ServiceItem => SelectedItem?.Type == ItemType.Service;

        /// <summary>
        /// With no parent it returns false. Under a Draft, Pending, POCheck, Shipped or Invoiced
        /// status, or an AwaitingAcceptanceApproval, Completed or Cancelled bucket, it returns
        /// true. Otherwise only an AwaitingApproval order falls into the inner check, because the
        /// status test there already excludes Invoiced. In that case editing depends on IsOnHold,
        /// and every other status returns true.
        /// </summary>
        public bool CanEditNotes
        {
            get
            {
                if (ParentViewModel != null)
                {
                    if (ParentViewModel.PurchaseOrderStatus != PurchaseOrderStatus.Draft &&
                              ParentViewModel.PurchaseOrderStatus != PurchaseOrderStatus.Pending &&
                              ParentViewModel.PurchaseOrderStatus != PurchaseOrderStatus.POCheck &&
                              ParentViewModel.PurchaseOrderStatus != PurchaseOrderStatus.Shipped &&
                              ParentViewModel.PurchaseOrderStatus != PurchaseOrderStatus.Invoiced &&
                              ParentViewModel.PurchaseOrderBucket != PurchaseOrderBucket.AwaitingAcceptanceApproval &&
                              ParentViewModel.PurchaseOrderBucket != PurchaseOrderBucket.Completed &&
                              ParentViewModel.PurchaseOrderBucket != PurchaseOrderBucket.Cancelled)
                    {
                        if (ParentViewModel?.PurchaseOrderStatus == PurchaseOrderStatus.AwaitingApproval &&
                            (ParentViewModel.PurchaseOrderBucket != PurchaseOrderBucket.OpenAllOpen ||
                             ParentViewModel.PurchaseOrderStatus != PurchaseOrderStatus.Invoiced))
                            return ParentViewModel.IsOnHold;
                    }

                    return true;
                }
                else return false;
            }
        }

        public bool NotAcknowledgement
        {
            // The && binds before ||, so header rows always get true. Other rows get false only
            // while the order is Pending or AwaitingApproval.
            get { return ParentViewModel?.PurchaseOrderStatus != PurchaseOrderStatus.Pending && ParentViewModel?.PurchaseOrderStatus != PurchaseOrderStatus.AwaitingApproval || IsHeader; }
        }

        public bool NeedQty => _needQty;
        public bool NeedCost => _needCost;
        public bool NeedAmount => _needAmount;

        /// <summary>
        /// The required and minimum rules are skipped on header rows. The action rule applies
        /// ValidateDropShipRequestsQty, which only restricts lines on draft drop-ship orders.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsHeader), RuleGroup = "Items Tab")]
        [NumericMinValueRule(Order = 1, MinValue = 0, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = nameof(IsHeader), RuleGroup = "Items Tab")]
        [ActionRule(Order = 2, Action = nameof(ValidateDropShipRequestsQty), ValidateNullValue = true, ErrorMessage = "Qty cannot be more than Requested Qty from SO", RuleGroup = "Items Tab")]
        public virtual decimal? Qty
        {
            get { return Model.Qty; }
            set
            {
                // UpdateAmount is passed as the change callback, so Amount is recomputed from the
                // new quantity and the current cost.
                this.HandlePropertyChanged(() => Qty, value, UpdateAmount);
                // Example: 5 received and the user types 3. The dialog offers to restore 5, and
                // answering Yes sets Qty back to 5. That re-enters this setter, but 5 is not below
                // 5, so no second prompt follows.
                if (CanChangeQty && Qty != null && ValidateGreaterThanReceivedQty && ReceivedQty != null && Qty < ReceivedQty)
                {
                    if (_messageDialog.Show(string.Format(Dictionary.m_qtyLessThanReceived, ReceivedQty), MessageType.Question, MessageBoxButton.YesNo, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                    {
                        Qty = ReceivedQty;
                    }
                }
            }
        }

        public string ManufacturerPartNumber
        {
            get { return _manufacturerPartNumber; }
            set
            {
                _manufacturerPartNumber = value;
                RaisePropertyChanged(() => ManufacturerPartNumber);
            }
        }

        public decimal? OriginalProcessedQty
        {
            get { return Model.OriginalProcessedQty; }
        }

        public decimal RequestedQty
        {
            // Adds up the warehouse rows' quantities, counting a null quantity as 0. With no
            // warehouse rows the result is 0.
            get { return Model.WarehouseInfos?.Sum(x => x.Qty ?? 0) ?? 0; }
        }

        /// <summary>
        /// Adds the per-unit landed cost to the unit cost. A null part makes the sum null, which
        /// then formats as empty text.
        /// </summary>
        public string TotalPerItemTooltip => $"Total per Item: {ItemCost + LandedCostAmountPerQty:N2}";

        /// <summary>
        /// Total of the landed-cost documents linked to the line; null when none are loaded.
        /// </summary>
        public decimal? LandedCostAmount => Model.LandedCostDocuments?.Sum(x => x.Amount);

        /// <summary>
        /// With no landed-cost documents, or a total of 0, only the bill's per-item landed amount
        /// is returned. For Qty null or at most 1, the whole landed total plus that bill amount is
        /// returned. Otherwise the total is spread over the quantity and the bill amount is not
        /// added. Example: total 100 and Qty 4 gives 25.00, while Qty 1 gives 100 plus the bill
        /// amount.
        /// </summary>
        public decimal? LandedCostAmountPerQty
        {
            get
            {
                var minNumberQtyLowerOrEqualsToCqp = 1;
                if (LandedCostAmount == null || LandedCostAmount == 0)
                {
                    return Model.BillLandedCostPerItemAmount;
                }
                else
                {
                    if (Qty == null || Qty <= minNumberQtyLowerOrEqualsToCqp)
                    {
                        return LandedCostAmount + Model.BillLandedCostPerItemAmount;
                    }

                    return RoundHelper.RoundTotal(LandedCostAmount.Value / Qty.Value);
                }
            }
        }

        public decimal? QtyReservedToStock
        {
            get { return Model.QtyReservedToStock; }
        }

        public PurchaseOrderItemStatus PurchaseOrderItemStatus
        {
            get { return Model.Status; }
            set { Model.Status = value; RaisePropertyChanged(() => PurchaseOrderItemStatus); }
        }

        [RequiredIfPropertyNotNull(Order = 0, RuleGroup = "Items Tab")]
        public decimal? ItemCost
        {
            get { return Model.ItemCost; }
            set
            {
                // The scope turns the wait indicator on before the body and off afterwards. The
                // early returns below still leave through the using block, so the scope is
                // disposed on every path.
                using (new OpenActionScope()
                {
                    BeforeAction = IsValid =>
                    {
                        Wait(true);
                        return true;
                    },
                    AfterAction = IsValid =>
                    {
                        Wait(false);
                        return true;
                    }
                })
                {
                    // Equals with a boxed decimal.Zero is false for a null ReceivedQty, so a line
                    // with nothing recorded as received also takes this branch. In this branch the
                    // rounded cost is stored and Amount is recomputed. A message about received
                    // items is shown on every assignment.
                    if (CanChangeQty && !Equals(ReceivedQty, decimal.Zero) && ValidateGreaterThanReceivedQty)
                    {
                        // A null cost becomes 0 before rounding, so clearing the cell stores 0
                        // rather than null.
                        var newValue = RoundHelper.RoundRate(value.GetValueOrDefault());
                        if (SetProperty(() => ItemCost, () => Model.ItemCost, Model, newValue, false, false))
                        {
                            UpdateAmount();
                        }

                        this.Validate(() => ItemCost);
                        _messageDialog.Show(Dictionary.m_receivedItemsQtyExits);
                    }
                    else if (PurchaseOrderItemStatus == PurchaseOrderItemStatus.PartiallyfilledUpdated && OriginalItemCost == null)
                        return;
                    else
                    {
                        var newValue = RoundHelper.RoundRate(value.GetValueOrDefault());
                        // For partially filled updated lines the typed cost is not stored. Only
                        // Amount is recomputed from the cost already on the model.
                        if (PurchaseOrderItemStatus == PurchaseOrderItemStatus.PartiallyfilledUpdated)
                        {
                            UpdateAmount();
                            return;
                        }

                        if (SetProperty(() => ItemCost, () => Model.ItemCost, Model, newValue, false, false))
                        {
                            UpdateAmount();
                        }
                    }

                    // Runs the rate save in the background after any path that did not return
                    // early. LostFocusRate then decides whether to persist the cost.
                    Task.Factory.StartNew(LostFocusRate).Forget();
                }
            }
        }

        /// <summary>
        /// Holds the cost last persisted or adopted as the baseline. LostFocusRate compares against
        /// it and writes it back, and SetItemAsync resets it to each newly loaded item's cost.
        /// </summary>
        public decimal? OriginalItemCost
        {
            get { return Model?.OriginalItemCost; }
            set
            {
                Model.OriginalItemCost = value;
                RaisePropertyChanged(() => OriginalItemCost);
            }
        }

        public bool OriginalCostIsNotChanged => OriginalItemCost == null || OriginalItemCost == ItemCost;

        /// <summary>
        /// Map captures the cost present when the line was loaded. CostIsNotChanged compares
        /// against this value, not against OriginalItemCost.
        /// </summary>
        public decimal? CurrentOriginalCost { get; set; }

        public bool CostIsNotChanged => CurrentOriginalCost == null || CurrentOriginalCost == ItemCost;

        public List<BrandDto> SelectedBrands
        {
            get { return Model.Brands; }
            set
            {
                Model.Brands = value;
                RaisePropertyChanged(() => SelectedBrands);
            }
        }

        public List<NameDescriptionDto> SelectedCategories
        {
            get { return Model.Categories; }
            set
            {
                Model.Categories = value;
                RaisePropertyChanged(() => SelectedCategories);
            }
        }

        public bool ShowInStock
        {
            get { return _showInStock; }
            set
            {
                _showInStock = value;
                RaisePropertyChanged(() => ShowInStock);
            }
        }

        [RequiredIfPropertyNotNull(RuleGroup = "Items Tab")]
        public decimal? Amount
        {
            get { return Model.Amount; }
            set
            {
                this.HandlePropertyChanged(() => Amount, value, UpdateItemCost);
            }
        }

        public decimal? ReceivedQty
        {
            get { return Model.ReceivedQty; }
            set
            {
                Model.ReceivedQty = value;
                RaisePropertyChanged(() => ReceivedQty);
            }
        }

        public decimal? CancelledQty
        {
            get { return Model.CancelledQty; }
        }

        public decimal? SellerShippedQty
        {
            get { return Model.SellerShippedQty; }
        }

        public bool HasSellerFulfillment => SellerShippedQty != null;

        public bool HasSellerCancellation => (CancelledQty ?? 0) > 0;

        /// <summary>
        /// Counts units received beyond what stayed open after the vendor cancelled part of the
        /// line. Example: Qty 10, cancelled 3, received 9 leaves 7 open, so the extra is 2. With no
        /// cancellation it is always 0.
        /// </summary>
        public decimal AcceptedExtraQty
        {
            get
            {
                if (!HasSellerCancellation) return 0;
                return Math.Max(0, (ReceivedQty ?? 0) - ((Qty ?? 0) - (CancelledQty ?? 0)));
            }
        }

        /// <summary>
        /// Reduces the cancelled quantity by the extra units that arrived anyway. In the example
        /// above, 3 cancelled less 2 extra gives 1.
        /// </summary>
        public decimal EffectiveCancelledQty => Math.Max(0, (CancelledQty ?? 0) - AcceptedExtraQty);

        /// <summary>
        /// Without seller shipments the backorder is ordered less received less cancelled.
        /// Otherwise the larger of shipped and received is used, together with the effective
        /// cancelled quantity. Example: Qty 10, shipped 6, received 4, cancelled 2 gives 10 − 6 − 2
        /// = 2. Both forms never go below 0.
        /// </summary>
        public decimal BackorderedQty
        {
            get
            {
                if (!HasSellerFulfillment) return Math.Max(0, (Qty ?? 0) - (ReceivedQty ?? 0) - (CancelledQty ?? 0));
                return Math.Max(0, (Qty ?? 0) - Math.Max(SellerShippedQty ?? 0, ReceivedQty ?? 0) - EffectiveCancelledQty);
            }
        }

        /// <summary>
        /// Example: shipped 6 and received 4 leaves 2 in transit. A null quantity counts as 0 and
        /// the result never goes below 0.
        /// </summary>
        public decimal ShippedNotReceivedQty => Math.Max(0, (SellerShippedQty ?? 0) - (ReceivedQty ?? 0));

        /// <summary>
        /// These values are computed and have no setters, so Map raises them together after it
        /// swaps in a new model.
        /// </summary>
        private void RaiseFulfillmentChanged()
        {
            RaisePropertyChanged(() => HasSellerFulfillment);
            RaisePropertyChanged(() => HasSellerCancellation);
            RaisePropertyChanged(() => AcceptedExtraQty);
            RaisePropertyChanged(() => EffectiveCancelledQty);
            RaisePropertyChanged(() => BackorderedQty);
            RaisePropertyChanged(() => ShippedNotReceivedQty);
        }

        public decimal? ReturnQty
        {
            get { return Model.ReturnQty; }
        }

        public DateTime? EstTimeOfArrival
        {
            get { return Model.EstTimeOfArrival; }
        }

        public decimal? AvailableQty
        {
            get
            {
                return Model.AvailableQty;
            }
            set
            {
                Model.AvailableQty = value;
                RaisePropertyChanged(() => AvailableQty);
            }
        }

        public decimal? ShippedQty
        {
            get { return Model.ShippedQty; }
        }

        /// <summary>
        /// The setter raises no change notification. CheckVendorDescription sets it to mark the
        /// description for copying to the vendor link.
        /// </summary>
        public bool IsVendorDescriptionSet
        {
            get
            {
                return Model.IsVendorDescriptionSet;
            }
            set
            {
                Model.IsVendorDescriptionSet = value;
            }
        }

        /// <summary>
        /// Compares the item's own description, case-sensitively, with the order description shown
        /// as default. A null item description counts as a change only when the default text has
        /// non-blank content. Example: item "Bolt" against default "Bolt M6" gives true. With no
        /// item selected it gives false.
        /// </summary>
        public bool IsDescriptionChanged
        {
            get
            {
                var defaultDescriptionModel = Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text;

                return SelectedItem != null &&
                      ((SelectedItem.Description == null && !string.IsNullOrWhiteSpace(defaultDescriptionModel)) ||
                      (SelectedItem.Description != null && !SelectedItem.Description.Equals(defaultDescriptionModel, StringComparison.InvariantCulture)));
            }
        }

        public long? ParentItemId
        {
            get;
            set;
        }

        public long? ItemId
        {
            get { return Model.ItemId; }
        }

        public decimal? OriginalQty { get; set; }
        public decimal? NewPoRequestsQty { get; set; }
        /// <summary>
        /// Map hands this value to SetEditMode. The Qty and ItemCost setters also check it before
        /// applying their received-quantity handling.
        /// </summary>
        public bool CanChangeQty { get => _canChangeQty; set { _canChangeQty = value; RaisePropertyChanged(() => CanChangeQty); } }

        public bool CanChange { get => _canChange; set { _canChange = value; RaisePropertyChanged(() => CanChange); } }

        public bool HasWarehouseInfosOnInit { get; set; }

        public bool HasChannels { get => _hasChannels; set { _hasChannels = value; RaisePropertyChanged(() => HasChannels); } }

        public bool ValidateGreaterThanReceivedQty
        {
            get { return _validateGreaterThanReceivedQty; }
            set
            {
                _validateGreaterThanReceivedQty = value;
                RaisePropertyChanged(() => ValidateGreaterThanReceivedQty);
            }
        }

        public int OpenUserTasksCount => Model.OpenUserTasksCount;

        public override List<OrderDescriptionModel> Descriptions
        {
            get
            {
                return Model.Descriptions;
            }
            set { Model.Descriptions = value; }
        }

        public string ItemNameString => Model?.Item?.Name;

        public long? GroupId
        {
            get { return Model.GroupId; }
            set
            {
                Model.GroupId = value;
                RaisePropertyChanged(() => GroupId);
            }
        }

        public OrderItemGroupMode OrderItemGroupMode
        {
            get { return Model.OrderItemGroupMode; }
            set
            {
                Model.OrderItemGroupMode = value;
                RaisePropertyChanged(() => OrderItemGroupMode);
            }
        }

        /// <summary>
        /// Derived row types can override this. The base line never reports itself as an assembly
        /// child.
        /// </summary>
        public virtual bool IsAssemblyItemChild => false;

        public string UnitOfMeasureAbbreviation => SelectedUnitOfMeasure?.Abbreviation;

        private bool _hasUomExtendedSettings;
        public bool HasUomExtendedSettings
        {
            get { return _hasUomExtendedSettings; }
            set
            {
                _hasUomExtendedSettings = value;
                RaisePropertyChanged(() => HasUomExtendedSettings);
            }
        }

        /// <summary>
        /// The setter raises no change notification. The parent's subtotal calculation writes it
        /// and refreshes the grid itself.
        /// </summary>
        public decimal? SubtotalAmount
        {
            get { return Model.SubtotalAmount; }
            set { Model.SubtotalAmount = value; }
        }

        public string SubtotalDescription
        {
            get { return Model.SubtotalDescription; }
        }

        public bool IsSubtotal
        {
            get { return Model.IsSubtotal; }
            set
            {
                Model.IsSubtotal = value;
                RaisePropertyChanged(() => IsSubtotal);
            }
        }

        public bool SkipSubTotal
        {
            // Closed lines report that they are left out of subtotals.
            get { return PurchaseOrderItemStatus == PurchaseOrderItemStatus.Closed; }
        }

        public bool CanShowSubtotalTitle => ParentViewModel?.CanShowSubtotalTitle ?? false;

        public bool CanShowSubtotalDescription => ParentViewModel?.CanShowSubtotalDescription ?? false;
        public decimal? TotalAmount => Amount;

        /// <summary>
        /// A line carrying a dimension group acts as that group's header row.
        /// </summary>
        public bool IsDimensionGroupHeader => DimensionsGroup != null;

        public DimensionGroupModel DimensionsGroup
        {
            get { return Model.DimensionsGroup; }
            set
            {
                Model.DimensionsGroup = value;
                RaisePropertyChanged(() => DimensionsGroup);
            }
        }

        public bool IsDimensionGroupItem { get => Model.IsDimensionGroupItem; set { Model.IsDimensionGroupItem = value; RaisePropertyChanged(() => IsDimensionGroupItem); } }

        private ObservableCollection<NameDescriptionDto> _dynamicDictionaryAreas;
        public ObservableCollection<NameDescriptionDto> DynamicDictionaryAreas
        {
            get { return _dynamicDictionaryAreas; }
            set
            {
                _dynamicDictionaryAreas = value;
                RaisePropertyChanged(() => DynamicDictionaryAreas);
            }
        }

        public NameDescriptionDto SelectedArea { get => Model.DynamicDictionaryArea; set { Model.DynamicDictionaryArea = value; RaisePropertyChanged(() => SelectedArea); } }

        /// <summary>
        /// Returns true when another line has the same item id, unit id, primary description text
        /// and cost. Two null ids count as equal. Comparing a line with itself returns false, so a
        /// search over all lines never matches the line that started it.
        /// </summary>
        public bool ShortCompare(object obj)
        {
            if (!(obj is PurchaseOrderItemViewModel))
            {
                return false;
            }
            var other = obj as PurchaseOrderItemViewModel;

            if (this == other)
            {
                return false;
            }
            string descText1 = this.Descriptions?.FirstOrDefault(c => c.DescriptionType == DefaultItemDescriptionType.Primary)?.Text;
            string descText2 = other.Descriptions?.FirstOrDefault(c => c.DescriptionType == DefaultItemDescriptionType.Primary)?.Text;
            if (this.SelectedItem?.Id == other.SelectedItem?.Id && this.SelectedUnitOfMeasure?.Id == other.SelectedUnitOfMeasure?.Id && descText1 == descText2 &&
                    this.ItemCost == other.ItemCost)
            {
                return true;
            }
            return false;
        }

        public virtual async Task Map(PurchaseOrderItemShortModel model, SellingItemModel selectedItem, bool decreaseByReceivedOrShipped = false)
        {
            // Validation is rebuilt before the model is swapped, so the rules attach to this line
            // with the default mode instead of running against half-loaded data.
            InitValidationManager(false);
            ValidationManager.Enabled = this.DefaultValidationMode;

            Model = model;
            Model.Item = selectedItem;

            ManufacturerPartNumber = selectedItem?.ManufacturerPartNumber;
            RaiseFulfillmentChanged();
            if (!IsEmptyItem)
            {
                // Package and charge items never show stock. An empty placeholder row keeps its
                // current setting.
                ShowInStock = selectedItem?.Type != ItemType.Package && selectedItem?.Type != ItemType.Charges;
            }
            if (Model.Item != null && Model.Item.IsHeader)
            {
                IsHeader = Model.Item.IsHeader;
                Validate(() => Qty);
            }

            // Group items carry no notes of their own. Other items get notes seeded from the
            // item's internal note.
            if (SelectedItem?.Type != ItemType.Group)
            {
                Model.TryInitOrderNotes(BusinessObjectType.PurchaseOrder, SelectedItem?.InternalNote);
                RaisePropertyChanged(() => Notes);
            }
            else
            {
                Notes = null;
            }

            TryCreateDescriptions();
            TryCreateNotes(new List<OrderNoteModel>());

            Model.ItemId = SelectedItem?.Id;
            Model.WarehouseInfos = model.WarehouseInfos;
            HasWarehouseInfosOnInit = model.WarehouseInfos?.Any() == true;

            OriginalQty = model.Qty;
            // A cost already kept on the model as the original is preserved. Only when it is
            // missing does the current cost become the baseline.
            if (OriginalItemCost == null)
            {
                OriginalItemCost = ItemCost;
            }

            CurrentOriginalCost = ItemCost;
            CanUseUnitsOfMeasure = selectedItem?.UnitOfMeasure != null;
            // A saved line keeps the unit stored on it and is not converted. A new line takes the
            // unit picked by the item's extended settings.
            if (CanUseUnitsOfMeasure)
            {
                if (model.Id != null)
                {
                    if (model.UnitOfMeasure != null)
                    {
                        await SetUnitOfMeasure(model.UnitOfMeasure, false);
                    }
                }
                else
                {
                    await SetUnitOfMeasure(selectedItem?.GetUnitOfMeasureByExtendedSettings(), false);
                }
            }

            // Used when a line is carried over after receipt on orders that are not drop-ship.
            // Example: Qty 10 with 4 received becomes Qty 6 with received reset to 0.
            if (decreaseByReceivedOrShipped && !ParentViewModel.IsDropShip)
            {
                Qty = Qty - ReceivedQty.GetValueOrDefault();
                ReceivedQty = 0;
            }

            Tags ??= new ObservableCollection<TagModel>();

            Validate(() => SelectedItem);
            RaisePropertyChanged(() => SelectedItem);
            SetEditMode(CanChangeQty);

            // When mapping, the unit stays editable on unsaved lines or on orders that are Opened,
            // Submitted, POCheck or Draft. SetItemAsync uses a different status list.
            CanChangeUnitOfMeasure = CanUseUnitsOfMeasure && (Model.Id == null || ParentViewModel.PurchaseOrderStatus == PurchaseOrderStatus.Opened || ParentViewModel.PurchaseOrderStatus == PurchaseOrderStatus.Submitted || ParentViewModel.PurchaseOrderStatus == PurchaseOrderStatus.POCheck || ParentViewModel.PurchaseOrderStatus == PurchaseOrderStatus.Draft);
            HasUomExtendedSettings = SelectedItem?.AdditionalInfo?.HasUomExtendedSettings ?? false;
            // Custom order data stored on the line is applied after the standard fields, so it
            // takes precedence over them.
            CustomOrderDataManager.OverrideOrderItemData(ParentViewModel, this, model.CustomData);

            UpdateFields();
            CalculateCbm();
        }

        /// <summary>
        /// Header rows always count as valid. Errors the validation rules cannot map to a property
        /// fail the line before the regular error state is checked.
        /// </summary>
        public bool IsValid()
        {
            if (IsHeader) return true;
            if (HasUnhandledErrors)
            {
                return false;
            }

            var u = HasErrors;
            return !HasErrors;
        }

        public void UpdateLandedCostDocuments(IList<LandedCostLinkedToOrderItemDocumentModel> landedCostDocuments)
        {
            // A null list is replaced with an empty one. LandedCostAmount then sums to 0 instead
            // of null, and the per-qty figure falls back to the bill amount.
            if (landedCostDocuments == null)
            {
                landedCostDocuments = new List<LandedCostLinkedToOrderItemDocumentModel>();
            }

            Model.LandedCostDocuments = landedCostDocuments;

            RaisePropertyChanged(() => LandedCostAmount);
            RaisePropertyChanged(() => LandedCostAmountPerQty);
        }

        /// <summary>
        /// Always loads the item's cost. The duplicate check follows the flag carried in the
        /// request.
        /// </summary>
        public override async Task SetItem(SetItemModel item)
        {
            await SetItem(item.Item, false, item.SkipDuplicates);
        }

        public async Task SetItem(SellingItemModel value, bool skipUpdateItemCost = false, bool skipDuplicates = false, bool openPoRequests = true, decimal? qty = null)
        {
            await SetItemAsync(value, skipUpdateItemCost, skipDuplicates, openPoRequests, qty: qty);
        }

        /// <summary>
        /// Returns the view model that represents the line once the call finishes. That is this
        /// line, or a new group header when a group item was picked. If the duplicate check refuses
        /// the item, nothing changes and this line is returned. Reselecting the current item skips
        /// the setup block but still runs the order-wide refresh at the end.
        /// </summary>
        public virtual async Task<PurchaseOrderItemViewModel> SetItemAsync(SellingItemModel value, bool skipUpdateItemCost = false, bool skipDuplicates = false, bool openPoRequests = true, IList<PurchaseOrderItemViewModel> orderItems = null, decimal? qty = null, string customDescription = null, DimensionGroupModel dimensionGroup = null)
        {
            var currentOrderItem = this;
            var oldValue = Model.Item;
            orderItems ??= ParentViewModel.OrderItems;
            var viewModel = this;
            if (skipDuplicates || await ParentViewModel.CheckItemDuplicate(_messageDialog, value, viewModel))
            {
                if (SetProperty(() => SelectedItem, () => Model.Item, Model, value, false, false))
                {
                    // The first item placed on the empty trailing row turns on validation. The
                    // parent is then asked to append a new empty row.
                    if (IsEmptyItem)
                    {
                        SetNotEmptyItem();
                    }

                    if (SelectedItem != null)
                    {
                        IsHeader = SelectedItem.IsHeader;
                    }

                    // Both are cleared here and rebuilt further down from the new item, so text
                    // from the previous item never remains.
                    Notes = null;
                    Descriptions = null;

                    Model.ItemId = SelectedItem?.Id;
                    RaisePropertyChanged(() => ItemId);
                    if (value != null)
                    {
                        ShowInStock = value.Type != ItemType.Package && value.Type != ItemType.Charges;
                    }
                    else
                    {
                        ShowInStock = false;
                    }

                    // Search results can arrive without additional info. It is then loaded for the
                    // order's warehouse and vendor, because the quantity, carton and unit defaults
                    // below read it.
                    if (SelectedItem is { Id: not null } && SelectedItem.AdditionalInfo == null)
                    {
                        var itemAdditionalInfo = SelectedItem;
                        var itemsAdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel { Ids = [SelectedItem.Id.GetValueOrDefault()], UomType = UnitOfMeasureBusinessObjectType.Item, WarehouseId = ParentViewModel?.SelectedWarehouse?.Id, VendorId = ParentViewModel?.SelectedVendor?.Id  });
                        itemAdditionalInfo.AdditionalInfo = itemsAdditionalInfo;
                    }

                    // Priority: an explicit quantity first. Next, for an empty quantity on orders
                    // that don't leave new quantities blank, the item's rule quantity or 1. Then
                    // the ordered-in-group count, then the default carton rule's case quantity.
                    // Example: empty Qty, no rule quantity, setting off gives 1.
                    if (qty != null)
                    {
                        Qty = qty;
                    }
                    else if (Qty == null && !ParentViewModel.EmptyItemQtyByDefaultOnPo)
                    {
                        Qty = SelectedItem?.RuleQty ?? 1;
                    }
                    else if (SelectedItem?.AdditionalInfo.OrderedInGroup != null)
                    {
                        Qty = SelectedItem?.AdditionalInfo.OrderedInGroup;
                    }
                    else if (SelectedItem.AdditionalInfo.DefaultPurchaseCartonCBMRule?.CaseUnitOfMeasure != null)
                    {
                        Qty = SelectedItem.AdditionalInfo.DefaultPurchaseCartonCBMRule.QtyInCaseUom;
                    }

                    // The unit is set before the cost is loaded, because SetItemCost requests the
                    // cost for the chosen unit.
                    CanUseUnitsOfMeasure = SelectedItem?.UnitOfMeasure != null;
                    if (CanUseUnitsOfMeasure)
                    {
                        await SetUnitOfMeasure(SelectedItem?.GetUnitOfMeasureByExtendedSettings(), false);
                    }

                    if (!skipUpdateItemCost)
                    {
                        await SetItemCost();
                    }

                    RaisePropertyChanged(() => CanUseUnitsOfMeasure);
                    RaisePropertyChanged(() => ManufacturerPartNumber);
                    ManufacturerPartNumber = SelectedItem?.ManufacturerPartNumber;

                    SelectedBrands = SelectedItem?.AdditionalInfo?.Brands;
                    SelectedCategories = SelectedItem?.AdditionalInfo?.Categories;

                    CustomOrderDataManager.OverrideOrderItemData(ParentViewModel, this, SelectedItem?.AdditionalInfo);
                    // A carton rule is preselected only when the order works in cartons.
                    if(ParentViewModel.UseCartons)
                        SelectedCartonCBMRule = SelectedItem?.AdditionalInfo?.DefaultPurchaseCartonCBMRule;
                    // Freight and package items carry no carton or pallet data, so any values left
                    // over are cleared.
                    if (SelectedItem != null && SelectedItem.IsFreightOrPackage)
                    {
                        ResetPackage();
                    }

                    // If the replaced item was a group, this instance is the group header. Its
                    // sub-item rows are removed from the order list.
                    if (oldValue?.Type == ItemType.Group)
                    {
                        var oldGroupHeader = (PurchaseOrderGroupItemViewModel)viewModel;
                        if (oldGroupHeader.GroupItems != null && oldGroupHeader.GroupItems.Count > 0)
                        {
                            foreach (var groupSubItemViewModel in oldGroupHeader.GroupItems)
                            {
                                orderItems.Remove(groupSubItemViewModel);
                            }
                            oldGroupHeader.GroupItems.Clear();
                        }

                        // When the new item is not a group, a plain line view model mapped to the
                        // same model takes this header's place at the same index.
                        if (SelectedItem?.Type != ItemType.Group)
                        {
                            var indexOfItem = orderItems.IndexOf(this);
                            orderItems.Remove(this);
                            var newEmptyItemViewModel = ParentViewModel.AddNewEmptyOrderItem(false);
                            await newEmptyItemViewModel.Map(Model, SelectedItem);
                            orderItems.Insert(indexOfItem, newEmptyItemViewModel);
                        }
                    }

                    // Skipped while property change is suppressed. Otherwise it reloads incoming
                    // and on-PO quantities for the item in the order's warehouse, with this
                    // order's id passed along. It then raises the stock columns.
                    if (value is { Id: not null } && !SuppressPropertyChange)
                    {
                        var itemTypeModels = new List<ShortSaleOrderItemTypeModel>();
                        itemTypeModels.Add(new ShortSaleOrderItemTypeModel { ItemId = value.Id.Value, UnitOfMeasureId = value.UnitOfMeasureId });
                        var quantities = await _allocationManagerService.LoadSaleOrderAllocationInfo(itemTypeModels, ParentViewModel.SelectedWarehouse?.Id, null, false, ((PurchaseOrderModel)ParentViewModel.Model).Id, null);
                        var currentQtyInfo = quantities.First(x => x.Id == value.Id);
                        this.Model.QuantityOnPurchaseOrders = currentQtyInfo.QuantityIncoming;
                        this.Model.TotalQuantityOnPurchaseOrders = currentQtyInfo.QuantityOnPurchaseOrders;
                        RaisePropertyChanged(() => QuantityOnPurchaseOrders);
                        RaisePropertyChanged(() => TotalQuantityOnPurchaseOrders);
                        RaisePropertyChanged(() => InStock);
                    }

                    if (SelectedItem?.Type == ItemType.Group)
                    {
                        // Parent notifications are suppressed while rows are inserted. A header
                        // row mapped to this model then replaces this line at the same index.
                        ParentViewModel.ChangeSuppressProperty(true);
                        var indexOfItem = orderItems.IndexOf(this);
                        var groupViewModel = ParentViewModel.AddNewEmptyGroupHeaderItem();
                        groupViewModel.IsEmptyItem = false;
                        await groupViewModel.Map(Model, SelectedItem);

                        groupViewModel.OrderItemGroupMode = OrderItemGroupMode.NotExplodedIntoWO;
                        orderItems.Remove(this);
                        orderItems.Insert(indexOfItem, groupViewModel);

                        var groupItemsTask = _itemService.LoadGroupSellingItems(SelectedItem.Id.Value, null, ParentViewModel.SelectedWarehouse?.Id, ParentViewModel?.SelectedVendor?.Id, null);
                        var groupItems = await groupItemsTask;
                        // Each component becomes a sub-item row inserted right after the previous
                        // one. Example: a header at index 3 with two components puts the sub-items
                        // at 4 and 5 and the footer at 6.
                        foreach (var groupItem in groupItems)
                        {
                            var subItemViewModel = ParentViewModel.AddNewGroupSubItem();
                            subItemViewModel.IsEmptyItem = false;
                            subItemViewModel.OrderItemGroupMode = OrderItemGroupMode.NotExplodedIntoWO;
                            await subItemViewModel.SetItem(groupItem);
                            subItemViewModel.GroupId = groupViewModel.Id;
                            subItemViewModel.HeaderItem = groupViewModel;
                            orderItems.Insert(++indexOfItem, subItemViewModel);
                            groupViewModel.GroupItems.Add(subItemViewModel);
                            // Set after SetItem so that the component's ordered-in-group count
                            // overrides the default quantity SetItem chose.
                            subItemViewModel.Qty = subItemViewModel.OrderedInGroup = groupItem.AdditionalInfo.OrderedInGroup;
                        }

                        if (SelectedItem.Type == ItemType.Group)
                        {
                            var footerViewModel = ParentViewModel.AddNewEmptyGroupFooterItem();
                            footerViewModel.IsEmptyItem = false;
                            footerViewModel.GroupId = groupViewModel.Id;
                            footerViewModel.ParentViewModel = ParentViewModel;
                            footerViewModel.OrderItemGroupMode = OrderItemGroupMode.NotExplodedIntoWO;
                            footerViewModel.HeaderItem = groupViewModel;
                            groupViewModel.FooterItem = footerViewModel;

                            orderItems.Insert(++indexOfItem, footerViewModel);
                            groupViewModel.UpdateGroupAmount();
                        }

                        // Notifications resume only after the whole group is in place. Channel
                        // info is refreshed once, and any active sort is cleared.
                        ParentViewModel.ChangeSuppressProperty(false);
                        ParentViewModel.UpdateChannelsInfo().Forget();
                        if (ParentViewModel.IsSorted)
                        {
                            ParentViewModel.ClearSorting();
                        }

                        // The header, not this discarded line, is what callers get back.
                        currentOrderItem = groupViewModel;
                    }
                    else if (this is not PurchaseOrderGroupSubItemViewModel && this is not PurchaseOrderGroupFooterItemViewModel)
                        ParentViewModel?.UpdateChannelsInfo();

                    // After an item is picked, the unit stays editable on unsaved lines of Opened
                    // orders, and on any line of Pending, AwaitingApproval, Submitted, POCheck or
                    // Draft orders. Items without units never allow it.
                    CanChangeUnitOfMeasure = CanUseUnitsOfMeasure && ((Model.Id == null && ParentViewModel.PurchaseOrderStatus == PurchaseOrderStatus.Opened) || ParentViewModel.PurchaseOrderStatus == PurchaseOrderStatus.Pending || ParentViewModel.PurchaseOrderStatus == PurchaseOrderStatus.AwaitingApproval || ParentViewModel.PurchaseOrderStatus == PurchaseOrderStatus.Submitted || ParentViewModel.PurchaseOrderStatus == PurchaseOrderStatus.POCheck || ParentViewModel.PurchaseOrderStatus == PurchaseOrderStatus.Draft);

                    Model.TryInitOrderNotes(BusinessObjectType.PurchaseOrder, SelectedItem?.InternalNote);
                    RaisePropertyChanged(() => Notes);
                    TryCreateDescriptions(customDescription);

                    // Vendor-specific notes for the item are loaded and added on top of the seeded
                    // notes, unless property change is suppressed.
                    if (ParentViewModel.SelectedVendor?.Id != null && SelectedItem?.Id != null && !SuppressPropertyChange)
                    {
                        var notes = await _vendorItemsService.LoadNotes(SelectedItem.Id.Value, ParentViewModel.SelectedVendor.Id.Value, BusinessObjectType.PurchaseOrder);

                        this.TryCreateNotes(notes);
                    }

                    ParentViewModel.RaiseServicePoStatus();

                    Tags ??= new ObservableCollection<TagModel>();

                    // For dimension variants, the default description text becomes the dimension
                    // value names joined by spaces.
                    if (dimensionGroup != null)
                    {
                        DimensionsGroup = dimensionGroup;
                        var defaultDescriptionModel = Descriptions?.FirstOrDefault(x => x.ShowAsDefault);
                        if (defaultDescriptionModel != null)
                        {
                            defaultDescriptionModel.Text = string.Join(" ", dimensionGroup.DimensionValueNames);
                        }
                    }

                    // Uses the non-short-circuit & on two bools. PO requests refresh in the
                    // background whenever an item is set and the flag allows it.
                    if (SelectedItem != null & openPoRequests)
                    {
                        ParentViewModel.PoRequests(true).Forget();
                    }

                    if (Model.Item != null)
                    {
                        IsHeader = Model.Item.IsHeader;
                    }
                    // Header rows carry no quantity.
                    if (IsHeader)
                    {
                        Qty = 0;
                    }
                    RaisePropertyChanged(() => CanSelectCartonCBMRule);
                    // The cost just loaded becomes the baseline, so LostFocusRate treats it as
                    // unchanged.
                    OriginalItemCost = ItemCost;
                    if (ParentViewModel.AutomaticallyRoundUpQty)
                    {
                        Roundup();
                    }

                    HasUomExtendedSettings = SelectedItem?.AdditionalInfo?.HasUomExtendedSettings ?? false;

                    // Items set to always ask for a unit on purchase orders open the unit selector
                    // right away.
                    if (SelectedItem?.AdditionalInfo is { HasUomExtendedSettings: true, AlwaysShowUnitOfMeasurePopupOnPo: true })
                    {
                        await ShowUomSelectorEditDialog();
                    }
                }

                // Counts, checklist, row numbers and column visibility are refreshed even when the
                // item was unchanged, as long as the duplicate check passed.
                UpdateFields();
                ParentViewModel.UpdateCounts();
                ParentViewModel.IsChanged = true;
                ParentViewModel.LoadOrderChecklistAsync(true).Forget();
                ParentViewModel.UpdateRowNumbers();
                ParentViewModel.RaisePropertyChanged(() => ParentViewModel.HasUom);
                ParentViewModel.ColumnSelector.Refresh();
            }

            return currentOrderItem;
        }

        /// <summary>
        /// A null cost or quantity counts as 0. Example: cost 2.5 × Qty 4 gives Amount 10.00 after
        /// total rounding, and the order total is then refreshed.
        /// </summary>
        protected virtual void UpdateAmount()
        {
            decimal amount = ((ItemCost ?? 0) * (Qty ?? 0));
            Model.Amount = RoundHelper.RoundTotal(amount);
            RaisePropertyChanged(() => Amount);
            this.Validate(() => Amount);
            ParentViewModel?.UpdateTotal();
        }

        /// <summary>
        /// Writes the model field directly so the ItemCost setter's dialogs and rate save do not
        /// run. A null or 0 quantity divides by 1. Example: Amount 10 and Qty 4 gives 2.5, while
        /// Qty 0 gives 10.
        /// </summary>
        protected virtual void UpdateItemCost()
        {
            decimal result = (Amount ?? 0) / (Qty == null || Qty == 0 ? 1 : Qty.Value);
            Model.ItemCost = RoundHelper.RoundRate(result);
            RaisePropertyChanged(() => ItemCost);
            this.Validate(() => ItemCost);
            ParentViewModel?.UpdateTotal();
        }

        /// <summary>
        /// Acts only when the description differs from the item's. The order either asks the user
        /// or links automatically, depending on its settings. A yes marks the order's notes and
        /// descriptions as changed and flags this line's description for the vendor.
        /// </summary>
        public void CheckVendorDescription()
        {
            if (ParentViewModel != null)
            {
                if (IsDescriptionChanged)
                {
                    if (ParentViewModel.LinkItemDescriptionToVendor)
                    {
                        ParentViewModel.ChangeDescription = _messageDialog.Show(Dictionary.m_wantToSetVendorDescription, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                    }
                    else if (ParentViewModel.AutomateLinkingItemDescriptionToVendor)
                    {
                        ParentViewModel.ChangeDescription = true;
                    }

                    if (ParentViewModel.ChangeDescription)
                    {
                        if ((Descriptions?.FirstOrDefault(x => x.ShowAsDefault) ?? Descriptions?.FirstOrDefault()) != null)
                        {
                            ParentViewModel.IsChangedNotesAndDescriptions = true;

                            IsVendorDescriptionSet = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the add-item flow prefilled with the typed text, vendor and warehouse, with the
        /// order's wait indicator shown around it. It always reports success.
        /// </summary>
        private async Task<bool> AddNewItem(string value)
        {
            ParentViewModel.Wait(true);
            var addItemParam = new ArchiveItemOpenDialogParam() { Search = value, CustomerId = ParentViewModel.VendorId, WarehouseId = ParentViewModel.SelectedWarehouse?.Id, UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.Item };
            await _archiveItemManager.AddNewItem(addItemParam);
            ParentViewModel.Wait(false);
            return true;
        }

        protected async Task<bool> OpenArchiveItemsDialog(string search)
        {
            return await _archiveItemManager.OpenAddItemDialog(new ArchiveItemOpenDialogParam(){Search = search, CustomerId = ParentViewModel.VendorId, WarehouseId = ParentViewModel.SelectedWarehouse?.Id, UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.Item});
        }

        /// <summary>
        /// The archive dialog raises this when the user picks an item. The result is applied to
        /// this line in the background.
        /// </summary>
        protected void AddSearchResultFromArchiveEventHandler(object sender, AddItemFromArchiveResultEventArgs e)
        {
            AddSearchResultFromArchive(e.Data).Forget();
        }

        protected async Task<bool> AddSearchResultFromArchive(AddItemFromArchiveResult result)
        {
            return await this.AddSearchResultFromArchiveToOrderItem(result);
        }

        /// <summary>
        /// Both subscriptions are removed again in DestroyInternal. Without that, the archive
        /// manager would keep calling into a destroyed line.
        /// </summary>
        protected override void AttachEvents()
        {
            _archiveItemManager?.AddSearchResultFromArchive.Add(AddSearchResultFromArchiveEventHandler);
            ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
        }

        protected override void DestroyInternal()
        {
            // The parent is cleared first, so any call that arrives during teardown sees no order.
            ParentViewModel = null;
            _archiveItemManager?.AddSearchResultFromArchive.Remove(AddSearchResultFromArchiveEventHandler);
            ValidationManager.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
            base.DestroyInternal();
        }

        /// <summary>
        /// Skips empty rows, draft orders, unsaved lines and unchanged costs. On a line with
        /// received units the cost is reverted to the original with a message. Otherwise the new
        /// cost is saved at once and becomes the baseline.
        /// </summary>
        private async Task LostFocusRate()
        {
            if (IsEmptyItem || ParentViewModel == null || ParentViewModel.PurchaseOrderStatus == PurchaseOrderStatus.Draft) return;
            if (ItemCost == OriginalItemCost) return;
            if (Id == null) return;
            if (ReceivedQty != null && ReceivedQty.Value > 0)
            {
                _messageDialog.Show(Dictionary.m_cantChangePOItemRate, MessageType.Info);
                // Reassigning goes through the ItemCost setter, which schedules this method again.
                // That second run stops at the unchanged-cost check.
                ItemCost = OriginalItemCost;
                return;
            }

            await _purchaseOrderItemService.UpdateItemCost(Id.Value, ItemCost);
            OriginalItemCost = ItemCost;
        }

        /// <summary>
        /// Once the quantity is back at its loaded value on a partially filled updated line, the
        /// received-quantity check is turned off. Any other change from the loaded value turns it
        /// back on.
        /// </summary>
        private void UpdateValidateGreaterThanReceivedQty()
        {
            if (PurchaseOrderItemStatus == PurchaseOrderItemStatus.PartiallyfilledUpdated && Qty == OriginalQty)
            {
                ValidateGreaterThanReceivedQty = false;
                return;
            }

            if (!ValidateGreaterThanReceivedQty && Qty != OriginalQty)
            {
                ValidateGreaterThanReceivedQty = true;
            }
        }

        /// <summary>
        /// Asks the service for the vendor's cost of the item in its current unit. The company
        /// setting chooses the estimated list cost or the item cost, falling back to the item's own
        /// cost. The result goes through the ItemCost setter, so rounding and the amount update
        /// apply.
        /// </summary>
        private async Task SetItemCost()
        {
            ItemCostExtendedDto selectedCost = null;
            if (SelectedItem?.Id != null)
            {
                var data = new[]
                {
                    new ItemUomParamDto()
                    {
                        ItemId = SelectedItem.Id.Value,
                        UnitOfMeasureId = SelectedUnitOfMeasure?.Id
                    }
                };
                var costs = await _itemService.LoadItemCosts(data, ParentViewModel.SelectedVendor?.Id);
                selectedCost = costs.FirstOrDefault(x => x.Id == SelectedItem.Id);
            }

            var companySettings = await _companySettingsProvider.Get();

            var cost = companySettings.UseListCostAsThePOPriceByDefault
                ? selectedCost?.EstimatedCost ?? SelectedItem?.ItemCost
                : selectedCost?.ItemCost ?? SelectedItem?.ItemCost;
            ItemCost = cost;
        }

        /// <summary>
        /// Validation starts only when the placeholder becomes a real line, and the parent keeps
        /// one empty row at the end.
        /// </summary>
        private void SetNotEmptyItem()
        {
            InitValidationManager(false);
            ValidationManager.Enabled = this.DefaultValidationMode;
            IsEmptyItem = false;

            ParentViewModel.CheckAddNewEmptyOrderItem();
        }

        /// <summary>
        /// With no new unit nothing changes and null is returned. Otherwise the service converts
        /// cost, quantity, stock, on-PO figures and weight from the old unit, or the last
        /// remembered one, to the new unit. Qty is replaced unless doNotUpdateQty is set.
        /// </summary>
        private async Task<UomPurchaseOrderLineItemEx> UpdateItemCost(UnitOfMeasureDto oldMeasure, UnitOfMeasureDto newMeasure, bool doNotUpdateQty = false)
        {
            if (oldMeasure != null)
            {
                _lastSelectedMeasure = oldMeasure;
            }

            if (newMeasure != null)
            {
                oldMeasure ??= _lastSelectedMeasure;

                var newCost = await _purchaseOrderItemService.ConvertMeasures(new()
                {
                    UnitOfMeasureId = newMeasure.Id,
                    ItemCost = ItemCost,
                    Qty = Qty,
                    InStock = Model.Item.InStock,
                    QuantityOnPurchaseOrders = Model.QuantityOnPurchaseOrders,
                    TotalQuantityOnPurchaseOrders = Model.TotalQuantityOnPurchaseOrders,
                    Weight = SelectedItem?.AdditionalInfo?.Weight
                }, new() { UnitOfMeasureId = oldMeasure?.Id });

                if (SelectedItem?.AdditionalInfo != null)
                {
                    SelectedItem.AdditionalInfo.Weight = newCost.Weight;
                }

                ItemCost = newCost.ItemCost;
                Model.Item.InStock = newCost.InStock;
                Model.QuantityOnPurchaseOrders = newCost.QuantityOnPurchaseOrders;
                Model.TotalQuantityOnPurchaseOrders = newCost.TotalQuantityOnPurchaseOrders;

                if (!doNotUpdateQty)
                {
                    Qty = newCost.Qty;
                }

                ParentViewModel.UpdateTotal();
                return newCost;
            }

            return null;
        }

        /// <summary>
        /// Searches units within the item's unit set. Skip 0 starts a new result list and later
        /// pages are appended. The return value reports whether this page had any results.
        /// </summary>
        private async Task<bool> SearchUnitsOfmeasure(SearchFilterModel filter)
        {
            var result = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter()
            {
                UnitOfMeasureSetId = SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(result);
            }
            else
            {
                UnitOfMeasures.AddRange(result);
            }

            return result.Any();
        }

        private void TryCreateDescriptions(string customDescription = null)
        {
            if (SelectedItem != null)
            {
                var itemDescription = SelectedItem.Description;
                // A custom description replaces the item's own only when the order shows
                // manufacturing descriptions.
                if (ParentViewModel.ShowManufacturingDescription && !string.IsNullOrEmpty(customDescription))
                {
                    itemDescription = customDescription;
                }
                Model.TryInitOrderDescriptions(BusinessObjectType.PurchaseOrder, itemDescription, SelectedItem.SecondaryDescription, SelectedItem.DefaultDescriptionType);
            }
            else
            {
                Descriptions = null;
            }

            RaisePropertyChanged(() => Descriptions);
        }

        private void OpenWarehousesInfo()
        {
            ParentViewModel.OpenItemWarehouses(this);
        }

        /// <summary>
        /// An empty list seeds notes from the item's internal note. A non-empty list is added note
        /// by note. With no item, existing notes are cleared.
        /// </summary>
        public void TryCreateNotes(IList<OrderNoteModel> notes)
        {
            if (SelectedItem != null)
            {
                if (notes.Count == 0)
                {
                    Model.TryInitOrderNotes(BusinessObjectType.PurchaseOrder, SelectedItem?.InternalNote);
                }
                else
                {
                    foreach (var note in notes)
                    {
                        Model.Notes.AddNote(note);
                    }
                }
            }
            else
            {
                Model.Notes?.Clear();
            }

            RaisePropertyChanged(() => Notes);
        }

        /// <summary>
        /// The dialog reads its tab, item, warehouse and read-only mode from the shared view
        /// parameters.
        /// </summary>
        private void ShowItemTransactionInfoDialog(ItemOverviewTabMenu selectedTab)
        {
            ViewParams["SelectedTab"] = selectedTab;
            ViewParams["ItemId"] = SelectedItem?.Id;
            ViewParams["WarehouseId"] = ParentViewModel?.SelectedWarehouse?.Id;
            ViewParams["ViewMode"] = ViewMode.View;
            _navigationExplorer.ShowItemTransactionInfoDialog();
        }

        /// <summary>
        /// Only items with an id and a unit-of-measure set can open the selector. The current unit
        /// is preselected, falling back to the item's default unit.
        /// </summary>
        private async Task ShowUomSelectorEditDialog()
        {
            if ((SelectedItem == null || SelectedItem?.Id == null) || !(SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId != null))
            {
                return;
            }

            var inputParam = new UnitOfMeasureSelectorNavigationModel();
            inputParam.ItemId = SelectedItem.Id.Value;
            inputParam.UnitOfMeasureSetId = SelectedItem.AdditionalInfo.UnitOfMeasureSetId.Value;
            inputParam.BusinessObjectType = default(BusinessObjectType);
            inputParam.CustomerId = ParentViewModel.SelectedVendor?.Id;
            inputParam.SelectedUnitOfMeasure = SelectedUnitOfMeasure ?? SelectedItem?.AdditionalInfo?.UnitOfMeasure;
            ViewParams["InputParameter"] = inputParam;
            var dialogResult = _navigationExplorer.ShowUnitOfMeasureSelectorEditDialog();
            if (dialogResult.Result == true)
            {
                var result = dialogResult.GetOutputResult<UnitOfMeasureSelectorResult>();
                if (result.UnitOfMeasure != null)
                {
                    // When the user did not ask for conversion, the second argument is true. With
                    // conversion and round-up both chosen, the converted quantity is rounded up.
                    // Example: 2.4 becomes 3.
                    await SetUnitOfMeasure(result.UnitOfMeasure, !result.ConvertQty);
                    if (result.ConvertQty && result.RoundUpQty)
                    {
                        if (Qty != null)
                        {
                            Qty = Math.Ceiling(Convert.ToDecimal(Qty));
                        }
                    }

                    RaisePropertyChanged(() => UnitOfMeasureAbbreviation);
                    ParentViewModel.IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Treats SelectedUnitOfMeasure as the outgoing unit. It strips that unit's description
        /// from the end of the primary description, then appends the new unit's. Example: "Bolt
        /// Box" with old "Box" and new "Each" becomes "Bolt Each".
        /// </summary>
        private void UpdateDescription(UnitOfMeasureDto unitOfMeasureModel)
        {
            if (unitOfMeasureModel == null || Descriptions == null || !Descriptions.Any())
                return;
            var f_description = Descriptions.First(c => c.DescriptionType == DefaultItemDescriptionType.Primary);
            if (SelectedUnitOfMeasure != null && !string.IsNullOrEmpty(SelectedUnitOfMeasure.Description))
            {
                if (f_description.Text?.EndsWith(SelectedUnitOfMeasure.Description) == true)
                {
                    f_description.Text = f_description.Text.Substring(0, f_description.Text.LastIndexOf(SelectedUnitOfMeasure.Description)).TrimEnd();
                }
            }

            if (!string.IsNullOrEmpty(unitOfMeasureModel.Description))
            {
                f_description.Text = f_description.Text + " " + unitOfMeasureModel.Description;
            }
        }

        /// <summary>
        /// Applies only to draft drop-ship orders, and not to closed lines or received orders. The
        /// quantity may not exceed the requested warehouse quantity. Example: requests of 3 and 2
        /// allow up to 5, so 6 fails.
        /// </summary>
        private bool ValidateDropShipRequestsQty()
        {
            if (ParentViewModel == null || !ParentViewModel.IsDraftDropship)
                return true;

            if (PurchaseOrderItemStatus == PurchaseOrderItemStatus.Closed || ParentViewModel.PurchaseOrderStatus == PurchaseOrderStatus.Received)
                return true;
            var res = ((RequestedQty) >= Qty.GetValueOrDefault(0));

            if (res == false)
                return false;
            return true;
        }

        /// <summary>
        /// Drops the subtotal flag and text from this line. The parent then recalculates all
        /// subtotals.
        /// </summary>
        private void DeleteSubtotal()
        {
            IsSubtotal = false;
            Model.SubtotalDescription = null;
            ParentViewModel.CalculateSubtotalAmount();
        }

        /// <summary>
        /// Area search is not paged. Each call replaces the whole list with the matches, mapped to
        /// id, value and description.
        /// </summary>
        private async Task<bool> SearchAreasByName(SearchFilterModel filter)
        {
            var dynamicDictionaries = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter { Name = filter.Search, DictionaryType = DynamicDictionaryType.Area });
            var result = dynamicDictionaries.ToArray();
            var areas = result.Select(x => new NameDescriptionDto { Id = x.Id, Name = x.Value, Description = x.Description }).ToList();
            DynamicDictionaryAreas = new ObservableRangeCollection<NameDescriptionDto>(areas);

            return result.Any();
        }

        public AttentionNeededReasonDto AttentionNeededReason => Model.AttentionNeededReason;

        public bool HasAttentionNeeded => Model?.AttentionNeededReason != null;

        public DateTime? AttentionNeededCreatedDate => Model?.AttentionNeededCreatedDate;

        public string AttentionNeededUserName => Model?.AttentionNeededUserName;

        /// <summary>
        /// Forwards the validation group's error-state change to the order, so the order can show
        /// state for the whole tab.
        /// </summary>
        private void GroupValidationStateChanged(object sender, OMS.Core.Base.Events.GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            ParentViewModel?.GroupValidationStateChanged(sender, e);
        }

        #region Carton CBM

        private readonly ICartonCaseManager _cartonCaseManager;
        public SimpleAsyncDelegateCommand OpenCartonCBMSelectorCommand
        {
            get { return GetAsyncCommand(() => OpenCartonCBMSelectorCommand, OpenCartonCBMSelector); }
        }

        /// <summary>
        /// Selectable only for saved items that have purchase carton rules, on orders that use
        /// cartons.
        /// </summary>
        public bool CanSelectCartonCBMRule
        {
            get
            {
                if (SelectedItem?.Id != null && (SelectedItem?.AdditionalInfo?.HasPurchaseCartonCBMRules ?? false))
                {
                    return ParentViewModel?.UseCartons ?? false;
                }
                return false;
            }
        }

        public bool IsCasedUom => SelectedUnitOfMeasure?.IsCased ?? false;

        public bool IsUomBasedCase => SelectedUnitOfMeasure?.IsCased ?? false;

        /// <summary>
        /// Flags a fractional case count. Example: 2.5 cases gives true, while 3 gives false.
        /// </summary>
        public bool WarningsCasePack
        {
            get
            {
                if (CasePack.HasValue)
                {
                    return (Math.Round(CasePack.Value) != CasePack.Value);
                }
                return false;
            }
        }

        public bool WarningsPallet
        {
            get
            {
                if (NumberOfPallets.HasValue)
                {
                    return (Math.Round(NumberOfPallets.Value) != NumberOfPallets.Value);
                }
                return false;
            }
        }

        public decimal? Weight
        {
            get { return Model.Weight; }
            set
            {
                Model.Weight = value;
                RaisePropertyChanged(() => Weight);
            }
        }

        private decimal? _totalCBM;
        public decimal? TotalCBM
        {
            get { return _totalCBM; }
            set
            {
                _totalCBM = value;
                RaisePropertyChanged(() => TotalCBM);
            }
        }

        public CartonCBMRuleDto SelectedCartonCBMRule
        {
            get { return Model.CartonCBMRule; }
            // The setter starts SetCartonCbmRule without awaiting it. OpenCartonCBMSelector awaits
            // it directly when it needs the conversion result.
            set
            {
                SetCartonCbmRule(value).Forget();
            }
        }

        /// <summary>
        /// The number of units per case. Clearing it sets Qty to 0. A value equal to the selected
        /// rule's units per case sets Qty to units × cases, with missing cases counting as 1.
        /// Example: 12 × 3 gives 36. Any other value selects the item's rule with that unit count,
        /// or no rule.
        /// </summary>
        public virtual decimal? QtyCasePack
        {
            get { return Model.QtyCasePack; }
            set
            {
                if (this.HandlePropertyChanged(() => QtyCasePack, value))
                {
                    if (value == null)
                    {
                        Qty = 0;
                    }

                    if (value == SelectedCartonCBMRule?.UnitsPerCase)
                    {
                        Qty = value == null ? null : value * (CasePack ?? 1);
                    }
                    else
                    {
                        if (SelectedCartonCBMRule != null &&
                            (CasePack == null || CasePack == 0))
                        {
                            CasePack = 1;
                        }
                        SelectedCartonCBMRule = value == null ? null : SelectedItem?.AdditionalInfo?.PurchaseCartonCBMRules?.FirstOrDefault(x => x.UnitsPerCase == value);
                    }
                    RevalidateCases();
                }
            }
        }

        /// <summary>
        /// The number of cases. It needs units per case, and without them it resets itself to null.
        /// That second pass sees no change and stops. Otherwise the quantity is recalculated from
        /// the cases, and the case figures from the new quantity.
        /// </summary>
        public virtual decimal? CasePack
        {
            get { return Model.CasePack; }
            set
            {
                if (this.HandlePropertyChanged(() => CasePack, value))
                {
                    if (QtyCasePack == null || QtyCasePack == 0)
                    {
                        CasePack = null;
                    }
                    else
                    {
                        CalculateCaseQty();
                        CalculateCasesByQty();
                    }
                    RevalidateCases();
                }
            }
        }

        public decimal? CasePerPallet
        {
            get { return Model.CasePerPallet; }
            set
            {
                // The manager's cache key is cleared after each assignment, so the next
                // calculation does not reuse results from the old pallet figure.
                this.HandlePropertyChanged(() => CasePerPallet, value, OnCasePerPalletChanged);
                _cartonCaseManager?.ClearCacheKey();
            }
        }

        /// <summary>
        /// Writes the model fields directly so the case and pallet setters do not run again. The
        /// order is marked changed only if a case, pallet or quantity field differs from the
        /// snapshot. The |= never clears a flag that is already set.
        /// </summary>
        private void OnCasePerPalletChanged()
        {
            using (new OpenActionScope() { AfterActionVoid = () => { RevalidateCases(); } })
            {
                using (var oldValue = Model.EditModel())
                {
                    var result = _cartonCaseManager.CalculateByCasePallet(GetCartonCaseManagerModel());
                    Model.CasePerPallet = result.CasePerPallet;
                    Model.NumberOfPallets = result.NumberOfPallets;
                    Model.Qty = result.OrderItemQty;
                    Validate(() => Qty);
                    RaisePropertyChanged(() => Qty);
                    ParentViewModel.IsChanged |= Model.IsEditFlag(oldValue, new[] { nameof(Model.QtyCasePack), nameof(Model.CasePack), nameof(Model.Qty), nameof(Model.CasePerPallet), nameof(Model.NumberOfPallets) });
                }
            }
        }

        public decimal? NumberOfPallets
        {
            get { return Model.NumberOfPallets; }
            set
            {
                this.HandlePropertyChanged(() => NumberOfPallets, value, OnNumberOfPalletsChanged);
                _cartonCaseManager?.ClearCacheKey();
            }
        }

        private void OnNumberOfPalletsChanged()
        {
            using (new OpenActionScope() { AfterActionVoid = () => { RevalidateCases(); } })
            {
                using (var oldValue = Model.EditModel())
                {
                    // The manager also gets the order setting that says whether quantity is kept
                    // after a units-per-case update.
                    var result = _cartonCaseManager.CalculateByNumberOfPallets(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
                    Model.CasePerPallet = result.CasePerPallet;
                    Model.NumberOfPallets = result.NumberOfPallets;
                    Model.Qty = result.OrderItemQty;
                    Validate(() => Qty);
                    RaisePropertyChanged(() => Qty);
                    ParentViewModel.IsChanged |= Model.IsEditFlag(oldValue, new[] { nameof(Model.QtyCasePack), nameof(Model.CasePack), nameof(Model.Qty), nameof(Model.CasePerPallet), nameof(Model.NumberOfPallets) });
                }
            }
        }

        public void Roundup()
        {
            // Rounds the quantity up to whole cases or pallets as the manager decides, then
            // applies every dependent field.
            var result = _cartonCaseManager.Roundup(GetCartonCaseManagerModel());
            ApplyCartonCaseManagerResult(result);
        }

        private void RevalidateCases()
        {
            this.Validate(() => QtyCasePack);
            this.Validate(() => CasePack);
            this.Validate(() => CasePerPallet);
            this.Validate(() => NumberOfPallets);
            RaisePropertyChanged(() => QtyCasePack);
            RaisePropertyChanged(() => CasePack);
            RaisePropertyChanged(() => CasePerPallet);
            RaisePropertyChanged(() => NumberOfPallets);
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        private async Task OpenCartonCBMSelector()
        {
            if (SelectedItem?.Id == null)
                return;

            ViewParams["InputParameter"] = new CartonCBMRuleSelectorModel()
            {
                ItemId = SelectedItem.Id.Value,
                RuleType = CartonCBMRuleType.PurchaseCarton,
                Extended = true,
                CartonCBMRule = SelectedCartonCBMRule,
                CurrentQty = Qty,
                UnitOfMeasure = SelectedUnitOfMeasure,
            };
            var result = _navigationExplorer.ShowCartonCBMRuleSelectorEditDialog().GetOutputResult<CartonCBMRuleSelectorResultModel>();

            if (result != null)
            {
                if (result.ActionType == CartonCBMRuleActionType.RecalculateQty)
                {
                    // RecalculateQty keeps the case count. If the new rule gives no conversion,
                    // the old case count is reapplied after clearing the model value, so the
                    // CasePack setter sees a change and recalculates. Otherwise the converted
                    // quantity is applied.
                    var casePack = CasePack;
                    var convert = await SetCartonCbmRule(result.Rule);
                    if (convert == null)
                    {
                        Model.CasePack = null;
                        CasePack = casePack;
                    }
                    else
                    {
                        Model.Qty = null;
                        Qty = convert.Qty;
                    }
                }
                else if (result.ActionType == CartonCBMRuleActionType.RecalculateCase)
                {
                    // RecalculateCase keeps the quantity. Clearing the model value first makes the
                    // Qty setter see a change and recompute cases, amount and validation.
                    var quantity = Qty;
                    await SetCartonCbmRule(result.Rule);
                    Model.Qty = null;
                    Qty = quantity;
                }
            }
        }

        /// <summary>
        /// Derives cases, units per case and pallets from the current quantity. The model fields
        /// are written directly so the case setters do not recalculate again.
        /// </summary>
        public void CalculateCasesByQty()
        {
            var result = _cartonCaseManager.CalculateCasesByQty(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
            Model.CasePack = result.CasePack;
            Model.QtyCasePack = result.QtyCasePack;
            Model.CasePerPallet = result.CasePerPallet;
            Model.NumberOfPallets = result.NumberOfPallets;
            RevalidateCases();
        }

        private void CalculateWeight()
        {
            Weight = _cartonCaseManager.CalculateWeight(GetCartonCaseManagerModel());
        }

        private void CalculateCbm()
        {
            TotalCBM = _cartonCaseManager.CalculateCbm(GetCartonCaseManagerModel());
        }

        /// <summary>
        /// Builds a fresh snapshot on every call, so the manager always sees the latest case,
        /// pallet, quantity, unit and rule values.
        /// </summary>
        private OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel GetCartonCaseManagerModel()
        {
            return new OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel
            {
                QtyCasePack = Model.QtyCasePack,
                CasePack = Model.CasePack,
                CasePerPallet = Model.CasePerPallet,
                NumberOfPallets = Model.NumberOfPallets,
                Qty = Qty,
                UnitOfMeasure = SelectedUnitOfMeasure,
                CaseUnitOfMeasures = Model.CaseUnitOfMeasures?.Cast<OMS.Shared.Common.Interfaces.IUnitOfMeasure>().ToList(),
                CartonCbmRule = SelectedCartonCBMRule
            };
        }

        private void ApplyCartonCaseManagerResult(CartonCaseManagerResult result)
        {
            // Quantity and amount are applied first, because the case, weight and volume figures
            // that follow are derived from the new quantity.
            Model.Qty = result.OrderItemQty;
            Validate(() => Qty);
            RaisePropertyChanged(() => Qty);
            UpdateAmount();

            // Clearing the model value makes the QtyCasePack setter see a change even when the
            // result is the same, so its quantity and rule logic runs.
            Model.QtyCasePack = null;
            QtyCasePack = result.QtyCasePack;
            CalculateWeight();
            CalculateCbm();
            Model.CasePerPallet = result.CasePerPallet;
            Model.NumberOfPallets = result.NumberOfPallets;

            RevalidateCases();
            ParentViewModel.IsChanged = true;

            RaisePropertyChanged(() => IsUomBasedCase);
        }

        private void ResetPackage()
        {
            // Writes the model fields directly so no case or quantity recalculation runs. The
            // bound columns are then refreshed.
            Model.CartonCBMRule = null;
            Model.QtyCasePack = null;
            Model.CasePack = null;
            Model.CasePerPallet = null;
            Model.NumberOfPallets = null;
            RaisePropertyChanged(() => SelectedCartonCBMRule);
            RaisePropertyChanged(() => QtyCasePack);
            RaisePropertyChanged(() => CasePack);
            RaisePropertyChanged(() => CasePerPallet);
            RaisePropertyChanged(() => NumberOfPallets);
            RaisePropertyChanged(() => IsUomBasedCase);
        }

        #endregion

        /// <summary>
        /// The orders this line is connected to, kept on the model.
        /// </summary>
        public IList<OMS.Models.Shared.ConnectedObjectDto> ConnectedItems
        {
            get => Model?.ConnectedItems;
            set
            {
                Model.ConnectedItems = value;
                RaisePropertyChanged(() => ConnectedItems);
            }
        }

        /// <summary>
        /// The line is the grid's current row. Clearing it leaves the order with no current row.
        /// </summary>
        public bool IsFocused
        {
            get => ParentViewModel != null && ParentViewModel.SelectedOrderItem == this;
            set
            {
                if (ParentViewModel == null)
                {
                    return;
                }

                if (value)
                {
                    ParentViewModel.SelectedOrderItem = this;
                }
                else if (ParentViewModel.SelectedOrderItem == this)
                {
                    ParentViewModel.SelectedOrderItem = null;
                }
            }
        }

        /// <summary>
        /// The first validation error of a property of the line, or null when it has none.
        /// </summary>
        public string this[string propertyName] => GetErrors(propertyName)?.Cast<object>().FirstOrDefault()?.ToString();

        /// <summary>
        /// The quantity the vendor came short by once receiving started: ordered less received and
        /// cancelled; null while nothing is received.
        /// </summary>
        public decimal? ShortedQty => Model?.ReceivedQty.HasValue == true && Qty.HasValue
            ? Qty - Model.ReceivedQty.Value - Model.CancelledQty.GetValueOrDefault()
            : null;
    }
}
