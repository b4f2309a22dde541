/*
 * Backs one line of a bill being edited. It wraps a BillItemModel and exposes the line's item,
 * quantity, cost, amount, unit of measure, location, carton, note and description data for
 * binding, keeping them consistent as the user edits. Map loads a line into the row. Choosing an
 * item runs SetItem, which loads the item's additional info, fills in default quantity, cost, unit
 * and location, and, for a group item, replaces this row in the parent's OrderItems with a group
 * header, one row per member and a footer. Quantity, cost and amount recompute each other, and
 * unit changes go through a server conversion before cases, pallets and CBM are recalculated by
 * the carton case manager. The search commands fill the bound lists page by page, starting a new
 * list whenever Skip is zero.
 */
using MireDex.Client.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.CashRegister;
using OMS.Client.Data.Core;
using OMS.Core.Base.Events;
using OMS.Core.Managers;
using OMS.Domain.Base;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.CartonCBM;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.Managers.InventoryLocations;
using OMS.Models.Shared.Item.Item;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Orders.Bill;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Bill;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Extensions;
using OMS.View.Core.Models;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.ArchiveItem.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Core.Navigation;
using Dto = OMS.Models.Shared.CartonCBMRules;
using OMS.ViewModels.Core.Validation;
using Utils = OMS.Utils;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;

namespace OMS.ViewModels.Bill.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// Exposes the attention-needed reason, line id and item name through the Attention* members
    /// and LineEntityId for IAttentionLineItemSource. SetItem casts this to BillGroupItemViewModel
    /// and swaps rows of the two types in the parent's OrderItems, so group header rows share this
    /// class's behaviour.
    /// </summary>
    public class BillItemViewModel : BaseOrderItemWithCustomDataViewModel<BillItemModel, BillViewModel>, IAttentionLineItemSource
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ItemService _itemService;
        private readonly LinkedExpensesService _linkedExpensesService;
        private readonly CustomerService _customerService;
        private readonly UnitOfMeasureManager _unitOfMeasureManager;
        private readonly InventoryLocationsManager _inventoryLocationsManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ICartonCaseManager _cartonCaseManager;
        private readonly MessageDialog _messageDialog;
        private readonly VendorItemsService _vendorItemsService;
        private readonly BillItemService _billItemService;
        private readonly IArchiveItemManager _archiveItemManager;

        /// <summary>
        /// Holds the most recent non-null previous unit, so UpdateItemCost can still convert when
        /// it is given no old unit. Example: changing the unit from A to none stores A and converts
        /// nothing; changing from none to B then converts from A.
        /// </summary>
        private UnitOfMeasureDto _lastSelectedMeasure;
        private bool _hasLinkedExpenses;
        private bool _hasUomExtendedSettings;

        private ObservableRangeCollection<SellingItemModel> _items;

        private ObservableCollection<InventoryLocationDto> _locations;

        private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;

        private ObservableRangeCollection<CustomerShortDto> _customers;

        /// <summary>
        /// These three flags are written only by UpdateFields, so NeedQty, NeedCost and NeedAmount
        /// change only when that method runs.
        /// </summary>
        private bool _needQty;
        private bool _needCost;
        private bool _needAmount;

        /// <summary>
        /// Starts as an empty list so HasLinkedExpenses and bindings work before Map or
        /// SearchExpenses replace it.
        /// </summary>
        private IList<string> _linkedExpenses = new List<string>();

        /// <summary>
        /// These edit flags default to true; Map narrows them for saved and consignment lines, and
        /// Map and SetItem set CanChangeUnitOfMeasure.
        /// </summary>
        public bool CanChangeItem { get; set; } = true;
        public bool CanChangeQty { get; set; } = true;
        public bool CanChangeUnitOfMeasure { get; set; } = true;

        /// <summary>
        /// Stores the injected services. Only Items is created here, so paging the item search can
        /// append at once; Locations, UnitOfMeasures and Customers are first created by a search
        /// call with Skip zero, and later pages are added to those lists.
        /// </summary>
        public BillItemViewModel(
            IValidationManager validationManager,
            NavigationExplorer navigationExplorer,
            ItemService itemService,
            LinkedExpensesService linkedExpensesService,
            CustomerService customerService,
            MireDex.Client.Utils.ViewParams viewParams,
            Utils.Helpers.Messenger.Messenger messenger,
            UnitOfMeasureManager unitOfMeasureManager,
            NavigationManager navigationManager,
            InventoryLocationsManager inventoryLocationsManager,
            ITransactionNavigationHelper transactionNavigationHelper,
            ICartonCaseManager cartonCaseManager,
            MessageDialog messageDialog,
            VendorItemsService vendorItemsService,
            BillItemService billItemService,
            IArchiveItemManager archiveItemManager,
            OMS.Remote.Services.Dictionaries.CustomDictionaryService customDictionaryService) : base(validationManager, viewParams, navigationManager, messenger, customDictionaryService)
        {
            _linkedExpensesService = linkedExpensesService;
            _customerService = customerService;
            _itemService = itemService;
            _unitOfMeasureManager = unitOfMeasureManager;
            _inventoryLocationsManager = inventoryLocationsManager;
            _navigationExplorer = navigationExplorer;
            _transactionNavigationHelper = transactionNavigationHelper;
            _cartonCaseManager = cartonCaseManager;
            _messageDialog = messageDialog;
            _vendorItemsService = vendorItemsService;
            _billItemService = billItemService;
            _archiveItemManager = archiveItemManager;

            Items = new ObservableRangeCollection<SellingItemModel>();
        }

        /// <summary>
        /// Each search handler below receives the control's Search, Skip and Take values and
        /// returns whether the page had any results.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync);
        public DelegateCommand OpenPurchaseOrderCommand => GetCommand<DelegateCommand, INameModel>(() => OpenPurchaseOrderCommand, OpenPurchase);

        public AsyncDelegateCommand<string> AddNewItemOrderCommand => GetAsyncCommand(() => AddNewItemOrderCommand, AddNewItem);

        public AsyncDelegateCommand<string> OpenAddItemDialogCommand => GetAsyncCommand(() => OpenAddItemDialogCommand, OpenArchiveItemsDialog);

        public AsyncDelegateCommand<ResolveExactMatchModel> ResolveItemExactMatchCommand => GetAsyncCommand(() => ResolveItemExactMatchCommand, ResolveItemExactMatch);

        public AsyncDelegateCommand<SearchFilterModel> LoadLocationsByNameCommand => GetAsyncCommand(() => LoadLocationsByNameCommand, LoadLocationsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfMeasuresCommand => GetAsyncCommand(() => SearchUnitsOfMeasuresCommand, SearchUnitsOfMeasures);

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

        public DelegateCommand AddNewCustomerCommand => GetCommand<DelegateCommand, string>(() => AddNewCustomerCommand, AddNewCustomer);

        /// <summary>
        /// Bound to the description editor; it decides whether the edited description should be
        /// linked to the vendor.
        /// </summary>
        public DelegateCommand CheckVendorDescriptionCommand => GetCommand(() => CheckVendorDescriptionCommand, CheckVendorDescription);

        /// <summary>
        /// Opens the unit selector for the current item; SetItem also opens it without a user
        /// action when the item's settings require it.
        /// </summary>
        public SimpleAsyncDelegateCommand ShowUomSelectorEditDialogCommand => GetAsyncCommand(() => ShowUomSelectorEditDialogCommand, ShowUomSelectorEditDialog);

        public long? Id => Model.Id;

        public long? ImageId => Model.Item?.ImageId;

        /// <summary>
        /// Returns false, so the location is shown and required, only when the bill tracks
        /// inventory, the item is an inventory or assembly item, the line has no purchase orders
        /// and no item receipt line, and the line is not drop-ship. Any other case returns true,
        /// which also turns off the required rule on SelectedLocation.
        /// </summary>
        public virtual bool NotNeedShowItemLocation
        {
            get
            {
                // For example, an inventory item on a tracked bill with no purchase order or
                // receipt gets its answer from IsDropShip, so only a drop-ship line skips the
                // location.
                if (!ParentViewModel.NotTrackableInventoryOrder && SelectedItem != null && SelectedItem.Type.IsInventoryOrAssembly() && !HasPurchaseOrders && !ItemReceiptItemId.HasValue)
                {
                    return base.Model.IsDropShip;
                }
                return true;
            }
        }

        public bool HasPurchaseOrders => PurchaseOrders != null && PurchaseOrders.Count > 0;

        public bool HasLinkedExpenses { get => _hasLinkedExpenses; set { _hasLinkedExpenses = value; RaisePropertyChanged(() => HasLinkedExpenses); } }

        public IList<string> LinkedExpenses { get => _linkedExpenses; set { _linkedExpenses = value; RaisePropertyChanged(() => LinkedExpenses); } }

        public bool IsInventoryOrAssemblyItem => SelectedItem != null && SelectedItem.Type.IsInventoryOrAssembly();

        /// <summary>
        /// The required rule is off while the row is the empty entry row; the action rule fails for
        /// a sales tax item even when everything else is valid.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem),
            RuleGroup = "Items Tab")]
        [ActionRule(Order = 1, Action = nameof(ValidateSalesTaxItem), ValidateNullValue = true,
            ErrorMessage = "Sales tax item cannot be added to the order and synced to QB", RuleGroup = "Items Tab")]
        public SellingItemModel SelectedItem
        {
            get => Model.Item;
            set
            {
                // Captured before SetProperty replaces Model.Item, so SetItem can tell whether the
                // row held a group that has to be taken apart.
                var previousItem = Model.Item;
                if (SetProperty(() => SelectedItem, () => Model.Item, Model, value))
                {
                    // Not awaited: the setter returns as soon as the new item is stored, and the
                    // rest of the setup (additional info, defaults, notes, group rows) completes
                    // later, raising its own property changes.
                    SetItem(previousItem).Forget();
                }
            }
        }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(NotNeedShowItemLocation),
            RuleGroup = "Items Tab")]
        public InventoryLocationDto SelectedLocation { get => Model.InventoryLocation; set => SetProperty(() => SelectedLocation, () => Model.InventoryLocation, Model, value); }

        /// <summary>
        /// Header rows show no location name even when one is stored.
        /// </summary>
        public string SelectedLocationName => IsHeader ? null : SelectedLocation?.Name;

        public string ItemNameString => Model?.Item?.Name;

        public long? ItemId => Model.Item?.Id;

        public long? GroupId { get => Model.GroupId; set => Model.GroupId = value; }

        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(() => Customers); } }

        public ObservableCollection<InventoryLocationDto> Locations { get => _locations; set { _locations = value; RaisePropertyChanged(() => Locations); } }

        public override List<OrderDescriptionModel> Descriptions { get => Model.Descriptions; set => Model.Descriptions = value; }

        public ObservableRangeCollection<SellingItemModel> Items { get => _items; set { _items = value; RaisePropertyChanged(() => Items); } }

        public decimal? AllocatedInventoriesQty => Model.AllocatedInventoriesQty;

        public decimal? ShippedOrPartiallyShippedInventoriesQty => Model.ShippedOrPartiallyShippedInventoriesQty;

        public bool NeedQty => _needQty;

        public bool NeedCost => _needCost;

        public bool NeedAmount => _needAmount;

        /// <summary>
        /// True only when negative inventory is allowed and the quantity is positive but below the
        /// quantity already shipped, for example Qty 3 with 5 shipped. When the shipped quantity is
        /// null the comparison is false, so no warning appears.
        /// </summary>
        public bool ShowNegativeInventoryWarning => Qty > 0 && Qty < ShippedOrPartiallyShippedInventoriesQty && SupportNegativeInventory;

        public decimal? PurchaseOrderItemQty => Model.PurchaseOrderItemQty;

        [RequiredRule(Order = 0, RuleGroup = "Items Tab")]
        [NotNegativeRule(Order = 1, RuleGroup = "Items Tab")]
        public virtual decimal? Qty { get => Model.Qty; set { if (SetProperty(() => Qty, () => Model.Qty, Model, value)) UpdateAmount(); } }

        public decimal ReturnedQty => Model.ReturnedQty;

        [RequiredRule(Order = 0, RuleGroup = "Items Tab")]
        public virtual decimal? ItemCost { get => Model.ActualCost; set { if (SetProperty(() => ItemCost, () => Model.ActualCost, Model, value)) UpdateAmount(); } }

        /// <summary>
        /// Baseline cost for CostIsChanged; Map and SetItem set it after all cost defaults are
        /// applied, and a unit conversion replaces it with the converted initial cost.
        /// </summary>
        public decimal? InitialItemCost { get; set; }

        /// <summary>
        /// Example: with a baseline of 10 and a current cost of 12, this is true, unless the item
        /// is flagged not to update its cost automatically, in which case it is always false.
        /// </summary>
        public bool CostIsChanged => InitialItemCost != ItemCost && !DontUpdateCostAutomatically;

        public bool DontUpdateCostAutomatically => SelectedItem?.AdditionalInfo?.DontUpdateCostAutomatically == true;

        public decimal? OriginalCost { get => Model.OriginalCost; set { Model.OriginalCost = value; RaisePropertyChanged(() => OriginalCost); } }

        /// <summary>
        /// A missing original cost counts as unchanged.
        /// </summary>
        public bool CostIsNotChanged => OriginalCost == null || OriginalCost == ItemCost;

        [RequiredRule(Order = 0, RuleGroup = "Items Tab")]
        public decimal? Amount { get => Model.Amount; set { if (SetProperty(() => Amount, () => Model.Amount, Model, value)) UpdateItemCost(); } }

        public long? ItemReceiptItemId => Model.ItemReceiptItemId;

        public CustomerShortDto Customer { get => Model.Customer; set { Model.Customer = value; RaisePropertyChanged(() => Customer); } }

        public bool Billable => Model.Billable;

        [RequiredRule(IsDisableValidationProperty = nameof(NotNeedUnitOfMeasure),
            RuleGroup = "Items Tab")]
        public UnitOfMeasureDto SelectedUnitOfMeasure
        {
            get => Model.UnitOfMeasure;
            // Not awaited. The description update and the store into the model happen before
            // SetUnitOfMeasure reaches its first await, so the getter shows the new unit at once,
            // while the converted cost and quantity arrive when the server call completes.
            set => SetUnitOfMeasure(value).Forget();
        }

        public ObservableCollection<TagModel> Tags => Model.Tags;

        /// <summary>
        /// Off by default; Map enables it for items with a unit or saved lines with a stored unit,
        /// and SetItem enables it for items with a unit.
        /// </summary>
        public bool CanUseUnitsOfMeasure { get; set; } = false;

        public bool NotNeedUnitOfMeasure => !CanUseUnitsOfMeasure;

        public bool LinkedToConsignment => Model.LinkedToConsignment;

        /// <summary>
        /// A null cost or per-quantity landed cost makes the sum null, which formats as empty text
        /// after the label. Example: cost 10 with 2.5 landed per unit shows "Total per Item:
        /// 12.50".
        /// </summary>
        public string TotalPerItemTooltip => $"Total per Item: {ItemCost + LandedCostAmountPerQty:N2}";

        /// <summary>
        /// Spreads the landed cost over the quantity. A missing quantity, or one of 1 or less,
        /// carries the whole landed amount. Example: 25 over Qty 4 gives 6.25 before RoundTotal,
        /// while 25 over Qty 0.5 stays 25. A missing or zero landed cost gives null rather than 0.
        /// </summary>
        public decimal? LandedCostAmountPerQty
        {
            get
            {
                var defaultLandedCostQtyValue = 1;
                if (LandedCostAmount == null || LandedCostAmount == 0m)
                {
                    return null;
                }

                if (Qty == null || Qty <= defaultLandedCostQtyValue)
                {
                    return LandedCostAmount;
                }
                return (LandedCostAmount / Qty).Value.RoundTotal();
            }
        }

        public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures { get => _unitOfMeasures; set { _unitOfMeasures = value; RaisePropertyChanged(() => UnitOfMeasures); } }

        public int OpenUserTasksCount => Model.OpenUserTasksCount;

        public ObservableCollection<OrderNoteModel> Notes { get => Model.Notes; set { Model.Notes = value; RaisePropertyChanged(() => Notes); } }

        public List<BrandDto> SelectedBrands { get => Model.Brands; set { Model.Brands = value; RaisePropertyChanged(() => SelectedBrands); } }

        public IList<NameDto> PurchaseOrders => Model.PurchaseOrders;

        public List<NameDescriptionDto> SelectedCategories { get => Model.Categories; set { Model.Categories = value; RaisePropertyChanged(() => SelectedCategories); } }

        /// <summary>
        /// Compares the item's description with the text of the description marked ShowAsDefault,
        /// using a case-sensitive culture-invariant comparison. A null item description counts as
        /// changed only when the default has non-whitespace text. With no item selected the result
        /// is false.
        /// </summary>
        public bool IsDescriptionChanged
        {
            get
            {
                var defaultDescription = Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Text;
                return SelectedItem != null && ((SelectedItem.Description == null && !string.IsNullOrWhiteSpace(defaultDescription)) ||
                                                (SelectedItem.Description != null && !SelectedItem.Description.Equals(defaultDescription, StringComparison.InvariantCulture)));
            }
        }

        public bool IsVendorDescriptionSet
        {
            get => Model.IsVendorDescriptionSet;
            set => Model.IsVendorDescriptionSet = value;
        }

        public decimal? OriginalQty
        {
            get => Model.OriginalQty;
            set => Model.OriginalQty = value;
        }

        public bool IsApproveDropsShipIncrease { get; set; }

        public bool SupportNegativeInventory { get; set; }

        public bool HasUomExtendedSettings { get => _hasUomExtendedSettings; set { _hasUomExtendedSettings = value; RaisePropertyChanged(() => HasUomExtendedSettings); } }

        public NameDescriptionDto SelectedArea => Model.DynamicDictionaryArea;

        public NameDescriptionDto SelectedClass => Model.DynamicDictionaryClass;

        public AttentionNeededReasonDto AttentionNeededReason { get => Model.AttentionNeededReason; set { Model.AttentionNeededReason = value; RaisePropertyChanged(() => AttentionNeededReason); } }

        /// <summary>
        /// The attention members below all derive from the model's attention-needed reason and id;
        /// HasAttention is the same flag under the interface's name.
        /// </summary>
        public bool HasAttentionNeeded => Model?.AttentionNeededReason != null;

        public bool HasAttention => HasAttentionNeeded;

        public long? LineEntityId => Model?.Id;

        public string AttentionReasonName => AttentionNeededReason?.Name;

        public string AttentionReasonDescription => AttentionNeededReason?.Description;

        public string AttentionItemName => ItemNameString;

        /// <summary>
        /// The empty entry row and a row without a model can never be deleted.
        /// </summary>
        public bool CanDelete()
        {
            if (Model == null || IsEmptyItem)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null list is replaced by an empty one, so LandedCostAmount sums to 0 rather than null,
        /// and LandedCostAmountPerQty still returns null because it treats 0 like no landed cost.
        /// Both are raised since they depend only on the documents.
        /// </summary>
        public void UpdateLandedCostDocuments(IList<LandedCostLinkedToOrderItemDocumentModel> landedCostDocuments)
        {
            if (landedCostDocuments is null)
            {
                landedCostDocuments = new List<LandedCostLinkedToOrderItemDocumentModel>();
            }

            Model.LandedCostDocuments = landedCostDocuments;

            RaisePropertyChanged(() => LandedCostAmount);
            RaisePropertyChanged(() => LandedCostAmountPerQty);
        }

        /// <summary>
        /// Loads a line into the row. The method returns to its caller at the first await, so for a
        /// new bill that needs a cost lookup, the cost defaults, notes, descriptions, edit flags
        /// and UpdateFields run when the lookup completes.
        /// </summary>
        public virtual async void Map(BillItemModel model)
        {
            Model = model;

            // Header rows come from the item's IsHeader flag; lines without an item are not
            // headers.
            IsHeader = Model.Item?.IsHeader ?? false;

            // Snapshot of the quantity as loaded, kept on the model.
            OriginalQty = Qty;

            // Validation is set up before any property below is assigned, so those assignments
            // validate against the new model.
            InitValidationManager();
            ValidationManager.Enabled = DefaultValidationMode;

            var matchedItem = default(ItemCostExtendedDto);

            LinkedExpenses = model.LinkedExpenses ?? new List<string>();
            HasLinkedExpenses = LinkedExpenses.Any();

            // Changing the unit needs a bill that can be updated or one that does not track
            // inventory, and is never allowed for a line linked to consignment.
            CanChangeUnitOfMeasure = (ParentViewModel.CanUpdate || ParentViewModel.NotTrackableInventoryOrder) && !Model.LinkedToConsignment;
            // Because && binds tighter than ||, this is true when the item has a unit, or when the
            // line is saved and has a stored unit.
            CanUseUnitsOfMeasure = Model.Item?.UnitOfMeasure != null || model.Id != null && model.UnitOfMeasure != null;
            if (CanUseUnitsOfMeasure)
            {
                SelectedUnitOfMeasure = model.UnitOfMeasure;
            }

            // Only a new bill that is not built from merged bills reloads the cost, for the line's
            // item, unit and the selected vendor; other bills keep their stored cost.
            if (ParentViewModel.IsNew && ParentViewModel.BillMergeModel?.BillIds == null)
            {
                if (Model.Item?.Id != null)
                {
                    var items = await _itemService.LoadItemCosts(new[]
                    {
                        new ItemUomParamDto
                        {
                            ItemId = Model.Item.Id.Value,
                            UnitOfMeasureId = SelectedUnitOfMeasure?.Id
                        }
                    }, ParentViewModel.SelectedVendor?.Id);

                    // The first returned cost for the selected item wins; when none matches, the
                    // item's own ItemCost is used below.
                    matchedItem = items.FirstOrDefault(x => x.Id == SelectedItem.Id);
                }

                ItemCost = matchedItem?.ItemCost ?? SelectedItem?.ItemCost;
                // The original cost starts equal to the loaded cost, so CostIsNotChanged is true
                // until the user edits the cost.
                OriginalCost = ItemCost;
            }

            // Group items carry no notes of their own, so their notes are cleared instead of
            // initialised.
            if (SelectedItem?.Type != ItemType.Group)
            {
                Model.TryInitOrderNotes(BusinessObjectType.Bill, SelectedItem?.InternalNote);
                RaisePropertyChanged(() => Notes);
            }
            else
            {
                Notes = null;
            }

            TryCreateDescriptions();
            TryCreateNotes(new List<OrderNoteModel>());

            // A saved line keeps its item; only unsaved lines may change it.
            if (Id != null)
            {
                CanChangeItem = false;
            }

            // Consignment-linked lines never allow quantity edits; others follow the parent's
            // CanUpdate, and a missing parent means no edits.
            if (LinkedToConsignment)
            {
                CanChangeQty = false;
            }
            else
            {
                CanChangeQty = ParentViewModel?.CanUpdate ?? false;
            }
            // Taken after any cost reload above, so the baseline matches what the user first sees.
            InitialItemCost = ItemCost;
            HasUomExtendedSettings = SelectedItem?.AdditionalInfo?.HasUomExtendedSettings ?? false;

            // Header rows always hold quantity 0; the Qty setter then makes the amount 0 too.
            if (IsHeader)
            {
                Qty = 0;
            }

            UpdateFields();
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Replaces the linked expenses with the names the service marks as selected for this
        /// line's id.
        /// </summary>
        public async Task SearchExpenses(string itemName = default)
        {
            var expenses = await _linkedExpensesService.SearchExpenseItemsByNameAsync(itemName, Id, LinkedExpensesTypes.Item);
            LinkedExpenses = expenses.Where(x => x.IsSelected).Select(x => x.Name).ToList();
            HasLinkedExpenses = LinkedExpenses.Any();
        }

        /// <summary>
        /// Unhandled errors fail the row before the usual validation errors are checked.
        /// </summary>
        public bool IsValid()
        {
            if (HasUnhandledErrors)
            {
                return false;
            }

            return !HasErrors;
        }

        /// <summary>
        /// A null selection is ignored; the transaction is opened without waiting for it.
        /// </summary>
        private void OpenPurchase(INameModel model)
        {
            if (model == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, model.Id).Forget();
        }

        /// <summary>
        /// Shows the parent's busy state while the archive manager adds a new item, with the typed
        /// text as the search and the bill's vendor and warehouse as context, then always reports
        /// success.
        /// </summary>
        private async Task<bool> AddNewItem(string value)
        {
            ParentViewModel.Wait(true);
            await _archiveItemManager.AddNewItem(new ArchiveItemOpenDialogParam
            {
                Search = value,
                CustomerId = ParentViewModel.SelectedVendor?.Id,
                WarehouseId = ParentViewModel.Warehouse?.Id,
                UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.Bill
            });
            ParentViewModel.Wait(false);
            return true;
        }

        /// <summary>
        /// Opens the item dialog with the same search, vendor, warehouse and bill context as
        /// AddNewItem and returns the dialog's own result.
        /// </summary>
        protected async Task<bool> OpenArchiveItemsDialog(string search)
        {
            return await _archiveItemManager.OpenAddItemDialog(new ArchiveItemOpenDialogParam
            {
                Search = search,
                CustomerId = ParentViewModel.SelectedVendor?.Id,
                WarehouseId = ParentViewModel.Warehouse?.Id,
                UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.Bill
            });
        }

        /// <summary>
        /// Event handlers cannot be awaited, so the task is started and not waited on.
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
        /// Subscribes to archive results and to group validation changes; DestroyInternal removes
        /// the same two handlers before the base cleanup, so a destroyed row stops receiving them.
        /// </summary>
        protected override void AttachEvents()
        {
            _archiveItemManager?.AddSearchResultFromArchive.Add(AddSearchResultFromArchiveEventHandler);

            ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
        }

        protected override void DestroyInternal()
        {
            _archiveItemManager?.AddSearchResultFromArchive.Remove(AddSearchResultFromArchiveEventHandler);

            ValidationManager.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
            base.DestroyInternal();
        }

        /// <summary>
        /// Searches receiving locations for the selected item, unit and warehouse, so changing any
        /// of them changes what a new search returns.
        /// </summary>
        private async Task<bool> LoadLocationsByName(SearchFilterModel filter)
        {
            var locations = await _inventoryLocationsManager.SearchForReceive(filter, SelectedItem?.Id, SelectedUnitOfMeasure?.Id, ParentViewModel.Warehouse?.Id);
            // Skip zero starts a new list; later pages are appended to the existing one.
            if (filter.Skip == 0)
            {
                Locations = new ObservableRangeCollection<InventoryLocationDto>(locations);
            }
            else
            {
                _locations.AddRange(locations);
            }

            return locations.Any();
        }

        /// <summary>
        /// Runs only when the description differs from the default. With automatic linking the flag
        /// is set without asking; otherwise, if linking is enabled the user is asked and a No
        /// answer clears the flag. With neither setting on, the flag is left as it was.
        /// </summary>
        private void CheckVendorDescription()
        {
            if (!IsDescriptionChanged)
            {
                return;
            }

            if (ParentViewModel.AutomateLinkingItemDescriptionToVendor)
            {
                IsVendorDescriptionSet = true;
                return;
            }

            if (ParentViewModel.LinkItemDescriptionToVendor)
            {
                IsVendorDescriptionSet = _messageDialog.Show(Dictionary.m_wantToSetVendorDescription,
                        MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            }
        }

        #region overrides

        /// <summary>
        /// Goes through the SelectedItem setter, so the full private SetItem flow runs; the
        /// returned task completes before that flow does.
        /// </summary>
        public override Task SetItem(SetItemModel item)
        {
            SelectedItem = item.Item;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Applies a newly chosen item to the row, given the item it replaced. It loads the item's
        /// additional info when missing, rebuilds group rows when the row was or becomes a group,
        /// fills in default quantity, cost, unit, location, cartons, notes and descriptions, and
        /// finally refreshes the parent's counts, numbering and columns.
        /// </summary>
        private async Task SetItem(SellingItemModel previousItem)
        {
            // Picking the first item on the empty entry row turns it into a real line: validation
            // is started, the empty flag is cleared and the parent is asked to add a new empty
            // row.
            if (IsEmptyItem)
            {
                InitValidationManager();
                ValidationManager.Enabled = DefaultValidationMode;

                IsEmptyItem = false;

                ParentViewModel.CheckAddNewEmptyOrderItem();
            }

            // Notes and descriptions are cleared so they are rebuilt for the new item below.
            Notes = null;
            Descriptions = null;
            // Additional info is loaded once per item instance and kept on it. The local keeps the
            // instance chosen before the await, so the result is stored on that item even if the
            // selection changes in the meantime.
            if (SelectedItem != null && SelectedItem.Id != null && SelectedItem.AdditionalInfo == null)
            {
                var item = SelectedItem;

                var additionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
                {
                    Ids = new List<long> { SelectedItem.Id.Value },
                    UomType = UnitOfMeasureBusinessObjectType.Bill,
                    WarehouseId = ParentViewModel?.Warehouse?.Id,
                    VendorId = ParentViewModel?.SelectedVendor?.Id
                });

                item.AdditionalInfo = additionalInfo;
            }

            SelectedBrands = SelectedItem?.AdditionalInfo?.Brands;
            SelectedCategories = SelectedItem?.AdditionalInfo?.Categories;
            // The model's header flag follows the new item; the row's IsHeader is synced from it
            // near the end.
            Model.IsHeader = SelectedItem?.IsHeader == true;

            // The row held a group, so it is a group header row: its member rows are removed from
            // the parent's list. If the new item is not a group either, the header row is replaced
            // at the same index by a plain row that takes over the same model.
            if (previousItem?.Type == ItemType.Group)
            {
                var billGroupItemViewModel = (BillGroupItemViewModel)this;

                var groupItems = billGroupItemViewModel.GroupItems;
                if (groupItems != null && groupItems.Count > 0 && ParentViewModel != null)
                {
                    ParentViewModel.OrderItems.RemoveRange(groupItems);
                }

                if (SelectedItem?.Type != ItemType.Group && ParentViewModel != null)
                {
                    var index = ParentViewModel.OrderItems.IndexOf(this);
                    ParentViewModel.OrderItems.Remove(this);
                    var newItem = ParentViewModel.AddNewEmptyOrderItem(false);
                    newItem.Model = Model;
                    ParentViewModel.OrderItems.Insert(index, newItem);
                }
            }

            // A group was chosen: a group header row mapped to the same model replaces this row at
            // the same index, then one row per group member and a footer row are inserted directly
            // after it. Example: a header at index 3 with two members places them at 4 and 5 and
            // the footer at 6.
            if (SelectedItem?.Type == ItemType.Group && ParentViewModel != null)
            {
                var billGroupItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<BillGroupItemViewModel>();

                billGroupItemViewModel.ParentViewModel = ParentViewModel;
                billGroupItemViewModel.Map(Model);

                await billGroupItemViewModel.Initialize();

                var itemIndex = ParentViewModel.OrderItems.IndexOf(this);
                ParentViewModel.OrderItems.Remove(this);
                ParentViewModel.OrderItems.Insert(itemIndex, billGroupItemViewModel);

                CustomOrderDataManager.OverrideOrderItemData(ParentViewModel, billGroupItemViewModel,
                    SelectedItem?.AdditionalInfo);

                // The member list is loaded for the group, the bill's warehouse and the selected
                // vendor; each member becomes a sub-row linked to the header.
                var items = await _itemService.LoadGroupSellingItems(SelectedItem.Id.Value, null, ParentViewModel.Warehouse?.Id, ParentViewModel?.SelectedVendor?.Id, null);
                foreach (var o in items)
                {
                    var billGroupSubItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<BillGroupSubItemViewModel>();

                    billGroupSubItemViewModel.ParentViewModel = ParentViewModel;
                    // Each sub-row starts in the empty-row state before its member item is
                    // assigned, like a fresh entry row.
                    billGroupSubItemViewModel.IsEmptyItem = true;

                    await billGroupSubItemViewModel.Initialize();
                    billGroupSubItemViewModel.SelectedItem = o;
                    billGroupSubItemViewModel.Validate();
                    billGroupSubItemViewModel.GroupId = billGroupItemViewModel.Id;
                    billGroupSubItemViewModel.HeaderItem = billGroupItemViewModel;

                    CustomOrderDataManager.OverrideOrderItemData(ParentViewModel, billGroupSubItemViewModel, o?.AdditionalInfo);

                    billGroupItemViewModel.GroupItems.Add(billGroupSubItemViewModel);

                    ParentViewModel.OrderItems.Insert(++itemIndex, billGroupSubItemViewModel);

                    // Each member's quantity comes from how many of it the group orders, which is
                    // also stored as OrderedInGroup.
                    billGroupSubItemViewModel.Qty = billGroupSubItemViewModel.OrderedInGroup = o.AdditionalInfo.OrderedInGroup;
                }

                var footerItem = DependencyLocatorBase.DependencyContainer.Resolve<BillGroupFooterItemViewModel>();

                footerItem.ParentViewModel = ParentViewModel;
                billGroupItemViewModel.FooterItem = footerItem;
                footerItem.HeaderItem = billGroupItemViewModel;
                footerItem.GroupId = billGroupItemViewModel.Id;
                await footerItem.Initialize();

                // A header without a quantity gets the item's rule quantity, or 1.
                if (billGroupItemViewModel.Qty == null)
                {
                    billGroupItemViewModel.Qty = SelectedItem.RuleQty ?? 1;
                }

                ParentViewModel.OrderItems.Insert(++itemIndex, footerItem);

                // The group rows were placed by index, so any sort on the parent's list is cleared
                // after they are inserted.
                if (ParentViewModel.IsSorted)
                {
                    ParentViewModel.ClearSorting();
                }
                billGroupItemViewModel.UpdateFooterAmount();
            }
            else
            {
                // A quantity already on the row is kept. Otherwise, an item whose default purchase
                // carton rule has a case unit takes the rule's quantity in that unit, and any
                // other item takes its rule quantity or 1.
                if (Qty == null)
                {
                    var defaultCaseUom = SelectedItem?.AdditionalInfo?.DefaultPurchaseCartonCBMRule?.CaseUnitOfMeasure;
                    if (defaultCaseUom != null)
                    {
                        Qty = SelectedItem.AdditionalInfo.DefaultPurchaseCartonCBMRule.QtyInCaseUom;
                    }
                    else
                    {
                        Qty = SelectedItem?.RuleQty ?? 1;
                    }
                }

                // The cost is always replaced with the vendor cost for the new item, which may be
                // null; the original cost follows it.
                ItemCost = SelectedItem?.AdditionalInfo?.VendorCost;
                OriginalCost = ItemCost;

                // The location requirement depends on the item type, so it is revalidated for the
                // new item.
                Validate(() => SelectedLocation);

                CustomOrderDataManager.OverrideOrderItemData(ParentViewModel, this, SelectedItem?.AdditionalInfo);
            }

            // Only bills that use cartons pick up the item's default purchase carton rule.
            if (ParentViewModel.UseCartons)
            {
                SelectedCartonCBMRule = SelectedItem?.AdditionalInfo?.DefaultPurchaseCartonCBMRule;
            }

            CanUseUnitsOfMeasure = SelectedItem?.UnitOfMeasure != null;
            // The assignment runs SetUnitOfMeasure, which converts cost and quantity from the
            // row's previous unit whenever the unit actually changes.
            SelectedUnitOfMeasure = SelectedItem?.GetUnitOfMeasureByExtendedSettings();
            CanChangeUnitOfMeasure = CanUseUnitsOfMeasure;

            SelectedLocation = SelectedItem?.AdditionalInfo?.DefaultLocation;

            // Freight and package items carry no carton or case data, so any left from the
            // previous item is cleared.
            if (SelectedItem != null && SelectedItem.IsFreightOrPackage)
            {
                ResetPackage();
            }

            base.Model.TryInitOrderNotes(BusinessObjectType.Bill, SelectedItem?.InternalNote);
            RaisePropertyChanged(() => Notes);

            TryCreateDescriptions();

            // With both a vendor and an item, vendor-specific notes are loaded; TryCreateNotes
            // adds them, or falls back to the item's internal note when the vendor has none.
            if (ParentViewModel.SelectedVendor?.Id != null && SelectedItem?.Id != null)
            {
                var notes = await _vendorItemsService.LoadNotes(SelectedItem.Id.Value, ParentViewModel.SelectedVendor.Id.Value, BusinessObjectType.Bill);
                TryCreateNotes(notes);
            }

            // The baseline is taken after the vendor cost and any unit conversion started above
            // have been applied to ItemCost.
            InitialItemCost = ItemCost;

            ParentViewModel?.UpdateCounts();
            ParentViewModel?.RaiseCanExecuteChanged();

            HasUomExtendedSettings =
                SelectedItem?.AdditionalInfo?.HasUomExtendedSettings == true;

            // The unit popup opens automatically only when the item has extended unit settings and
            // asks to always show the popup.
            if (SelectedItem?.AdditionalInfo is
                {
                    HasUomExtendedSettings: true, AlwaysShowUnitOfMeasurePopupOnPo: true
                })
            {
                await ShowUomSelectorEditDialog();
            }

            if (Model != null)
            {
                IsHeader = Model.IsHeader;
            }

            // Run after IsHeader is synced, so header rows stop requiring quantity, cost and
            // amount.
            UpdateFields();

            ParentViewModel?.UpdateRowNumbers();
            ParentViewModel.ColumnSelector.Refresh();
            ParentViewModel.CheckAddNewEmptyOrderItem();

            RaisePropertiesChanged();

        }

        /// <summary>
        /// With an item, the model builds descriptions from the item's primary and secondary text
        /// and its default description type; without one, they are cleared.
        /// </summary>
        public void TryCreateDescriptions()
        {
            if (SelectedItem != null)
            {
                Model.TryInitOrderDescriptions(BusinessObjectType.Bill, SelectedItem.Description, SelectedItem.SecondaryDescription, SelectedItem.DefaultDescriptionType);
            }
            else
            {
                Descriptions = null;
            }
            RaisePropertyChanged(nameof(Descriptions));
        }

        /// <summary>
        /// An empty list falls back to the item's internal note; otherwise each given note is added
        /// to the model's existing notes. The list must not be null, and with no item the notes are
        /// cleared.
        /// </summary>
        public void TryCreateNotes(IList<OrderNoteModel> notes)
        {
            if (SelectedItem != null)
            {
                if (notes.Count == 0)
                {
                    Model.TryInitOrderNotes(BusinessObjectType.Bill, SelectedItem?.InternalNote);
                }
                else
                {
                    foreach (var item in notes)
                    {
                        Model.Notes.AddNote(item);
                    }
                }
            }
            else
            {
                Notes = null;
            }

            RaisePropertyChanged(nameof(Notes));
        }

        /// <summary>
        /// Converts the line to a new unit on the server, sending the current cost, original cost,
        /// allocated, shipped and ordered quantities along with the old and new unit ids, then
        /// writes the converted values back. With no new unit nothing is converted and null is
        /// returned, but the old unit is still remembered.
        /// </summary>
        private async Task<UomBillLineItem> UpdateItemCost(UnitOfMeasureDto oldMeasure, UnitOfMeasureDto newMeasure, bool doNotUpdateQty = false)
        {
            if (oldMeasure != null)
            {
                _lastSelectedMeasure = oldMeasure;
            }

            if (newMeasure != null)
            {
                if (oldMeasure == null)
                {
                    oldMeasure = _lastSelectedMeasure;
                }

                var result = await _billItemService.ConvertMeasures(new UomBillLineItem
                {
                    UnitOfMeasureId = newMeasure.Id,
                    ItemCost = ItemCost,
                    InitialItemCost = OriginalCost,
                    AllocatedInventoriesQty = Model.AllocatedInventoriesQty,
                    ShippedInventoriesQty = Model.ShippedOrPartiallyShippedInventoriesQty,
                    Qty = Model.Qty
                }, new UomObject
                {
                    UnitOfMeasureId = oldMeasure?.Id
                });

                // Setting ItemCost recomputes the amount with the current quantity; when the
                // quantity is converted too, the Qty setter recomputes it again.
                ItemCost = result.ItemCost;
                Model.AllocatedInventoriesQty = result.AllocatedInventoriesQty;
                Model.ShippedOrPartiallyShippedInventoriesQty = result.ShippedInventoriesQty;
                // The converted initial cost becomes both the baseline and the original cost, so a
                // unit change alone does not count as a cost edit.
                InitialItemCost = result.InitialItemCost;
                OriginalCost = result.InitialItemCost;

                // When the caller asks to keep the quantity, only cost and inventory quantities
                // are converted.
                if (!doNotUpdateQty)
                {
                    Qty = result.Qty;
                }

                Validate(() => Qty);
                RaisePropertyChanged(() => LandedCostAmountPerQty);
                RaisePropertyChanged(() => ShowNegativeInventoryWarning);

                return result;
            }

            return null;
        }

        /// <summary>
        /// Needs an item id and a unit set id. The request goes through
        /// ViewParams["InputParameter"] just before the dialog is shown, and the dialog call
        /// returns its result directly. A confirmed choice with a unit applies that unit,
        /// converting the quantity only when the user asked for it.
        /// </summary>
        private async Task ShowUomSelectorEditDialog()
        {
            if (SelectedItem?.Id == null || SelectedItem.AdditionalInfo?.UnitOfMeasureSetId == null)
            {
                return;
            }

            var request = new UnitOfMeasureSelectorNavigationModel
            {
                ItemId = SelectedItem.Id.Value,
                UnitOfMeasureSetId = SelectedItem.AdditionalInfo.UnitOfMeasureSetId.Value,
                BusinessObjectType = BusinessObjectType.Vendor,
                CustomerId = ParentViewModel.SelectedVendor?.Id,
                SelectedUnitOfMeasure = SelectedUnitOfMeasure ?? SelectedItem?.AdditionalInfo?.UnitOfMeasure
            };

            ViewParams["InputParameter"] = request;
            var response = _navigationExplorer.ShowUnitOfMeasureSelectorEditDialog();

            if (response.Result == true)
            {
                var result = response.GetOutputResult<UnitOfMeasureSelectorResult>();
                if (result.UnitOfMeasure != null)
                {
                    await SetUnitOfMeasure(result.UnitOfMeasure, !result.ConvertQty);

                    // Rounding up applies only when the quantity was converted: for example 2.4
                    // becomes 3.
                    if (result.ConvertQty && result.RoundUpQty)
                    {
                        if (Qty.HasValue)
                        {
                            Qty = Math.Ceiling(Qty.Value);
                        }
                    }

                    // Any confirmed unit choice marks the bill as changed.
                    ParentViewModel.IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Runs before the new unit is stored, so SelectedUnitOfMeasure is still the old unit. The
        /// old unit's description is cut off the end of the primary description and the new one's
        /// is appended. Example: "Widget Box" moving from unit "Box" to unit "Case" becomes "Widget
        /// Case"; a new unit without a description only removes the old suffix.
        /// </summary>
        private void UpdateDescription(UnitOfMeasureDto unitOfMeasureModel)
        {
            if (unitOfMeasureModel == null || Descriptions == null || !Descriptions.Any())
            {
                return;
            }

            var mainDescription = Descriptions.First(c => c.DescriptionType == DefaultItemDescriptionType.Primary);

            if (SelectedUnitOfMeasure != null && !String.IsNullOrEmpty(SelectedUnitOfMeasure.Description))
            {
                if (mainDescription.Text?.EndsWith(SelectedUnitOfMeasure.Description) ?? false)
                {
                    mainDescription.Text = mainDescription.Text.Substring(0, mainDescription.Text.LastIndexOf(SelectedUnitOfMeasure.Description)).TrimEnd();
                }
            }

            if (!String.IsNullOrEmpty(unitOfMeasureModel.Description))
            {
                mainDescription.Text = mainDescription.Text + " " + unitOfMeasureModel.Description;
            }
        }

        /// <summary>
        /// Searches the units in the selected item's unit set by name, paged like the other
        /// searches.
        /// </summary>
        private async Task<bool> SearchUnitsOfMeasures(SearchFilterModel filter)
        {
            var unitOfMeasures = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter
            {
                UnitOfMeasureSetId = SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(unitOfMeasures);
            }
            else
            {
                UnitOfMeasures.AddRange(unitOfMeasures);
            }

            return unitOfMeasures.Any();
        }

        /// <summary>
        /// Skip zero starts a new customer list; later pages are appended.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var users = await _customerService.SearchCustomersByName(filter);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(users);
            }
            else
            {
                Customers.AddRange(users);
            }

            return users.Any();
        }

        /// <summary>
        /// Opens the quick-add window with the typed name, in vendor mode. A confirmed customer
        /// with an id is put first in the list and selected; a cancelled window or a result without
        /// an id changes nothing.
        /// </summary>
        private void AddNewCustomer(string customerName)
        {
            ViewParams["AddNewSearch"] = customerName;
            ViewParams["InputParameter"] = true;
            ViewParams["OrderType"] = CompanyType.Vendor;

            var quickAdd = _navigationExplorer.ShowQuickAddCustomerWindow();

            if (quickAdd.Result == true)
            {
                var customer = quickAdd.GetOutputResult<CustomerShortDto>();

                if (customer?.Id == null)
                {
                    return;
                }

                Customers.Insert(0, customer);
                Customer = customer;
            }
        }

        /// <summary>
        /// Missing values count as 0: cost 12.5 by quantity 4 gives 50, and a missing quantity
        /// gives 0. The amount is then revalidated and the bill total updated.
        /// </summary>
        protected virtual void UpdateAmount()
        {
            Model.Amount = ItemCost.GetValueOrDefault() * Qty.GetValueOrDefault();

            RaisePropertyChanged(() => Amount);

            Validate(() => Amount);

            ParentViewModel.UpdateTotal();
        }

        /// <summary>
        /// Derives the unit cost from the amount. A missing or zero quantity counts as 1 to avoid
        /// dividing by zero: amount 50 with quantity 4 gives 12.5, with quantity 0 it gives 50, and
        /// a missing amount gives 0.
        /// </summary>
        protected virtual void UpdateItemCost()
        {
            int defaultQtyValue = 1;
            var qty = Qty;
            if (qty == null || qty == 0)
            {
                qty = defaultQtyValue;
            }
            Model.ActualCost = Amount.GetValueOrDefault() / qty;

            RaisePropertyChanged(() => ItemCost);

            Validate(() => ItemCost);

            ParentViewModel.UpdateTotal();
        }

        /// <summary>
        /// Fails only for a row that is not the empty entry row and holds a sales tax item.
        /// </summary>
        private bool ValidateSalesTaxItem()
        {
            if (!IsEmptyItem && SelectedItem != null && SelectedItem.Type == ItemType.SalesTaxItem)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Group validation changes are passed to the parent bill, which may be absent.
        /// </summary>
        private void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            ParentViewModel?.GroupValidationStateChanged(sender, e);
        }

        /// <summary>
        /// CBM STUFF
        /// </summary>

        public SimpleAsyncDelegateCommand OpenCartonCBMSelectorCommand => 
            GetAsyncCommand(() => OpenCartonCBMSelectorCommand, OpenCartonCBMSelector);

        /// <summary>
        /// The carton rule picker needs a saved item id, an editable quantity, purchase carton
        /// rules on the item and a bill that uses cartons.
        /// </summary>
        public bool CanSelectCartonCBMRule =>
           SelectedItem?.Id != null && CanChangeQty &&
           (SelectedItem?.AdditionalInfo?.HasPurchaseCartonCBMRules ?? false) && (ParentViewModel?.UseCartons ?? false);
        
        /// <summary>
        /// Both this and IsUomBasedCase read the unit's IsCased flag and are false without a unit.
        /// </summary>
        public bool IsCasedUom => SelectedUnitOfMeasure?.IsCased ?? false;

        public bool IsUomBasedCase => SelectedUnitOfMeasure?.IsCased ?? false;

        /// <summary>
        /// These warn when the value is fractional: a case pack of 2.5 warns, 3 does not; a missing
        /// value never warns.
        /// </summary>
        public bool WarningsCasePack => CasePack.HasValue ? Math.Round(CasePack.Value) != CasePack.Value : false;
        public bool WarningsPallet => NumberOfPallets.HasValue ? Math.Round(NumberOfPallets.Value) != NumberOfPallets.Value : false;
        public Dto.CartonCBMRuleDto SelectedCartonCBMRule { get => Model.CartonCBMRule; set { Model.CartonCBMRule = value; RaisePropertyChanged(() => SelectedCartonCBMRule); } }
       
        public decimal? CBM { get => Model.CBM; set { Model.CBM = value; RaisePropertyChanged(() => CBM); } }

        /// <summary>
        /// A changed units-per-case value lets the carton manager recompute cases, quantity and
        /// pallets. The quantity goes through the Qty setter, so the amount updates too.
        /// </summary>
        public virtual decimal? QtyCasePack
        {
            get { return Model.QtyCasePack; }
            set
            {
                if (SetProperty(() => QtyCasePack, () => Model.QtyCasePack, Model, value))
                {
                    var result = _cartonCaseManager.CalculateByQtyCasePack(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
                    Model.CasePack = result.CasePack;
                    Qty = result.OrderItemQty;
                    Model.CasePerPallet = result.CasePerPallet;
                    Model.NumberOfPallets = result.NumberOfPallets;

                    // A rule whose units per case no longer match is dropped, then a purchase rule
                    // of the item with the new units per case is picked if there is one. Example:
                    // a 12-unit rule with 24 entered is replaced by a 24-unit rule, or left empty.
                    if(SelectedCartonCBMRule != null)
                    {
                        if (QtyCasePack != SelectedCartonCBMRule.UnitsPerCase) Model.CartonCBMRule = null;
                    }

                    if (Model.CartonCBMRule == null)
                    {
                        if (QtyCasePack.HasValue)
                        {
                            Model.CartonCBMRule = SelectedItem?.AdditionalInfo?.PurchaseCartonCBMRules?.Where(x => x.UnitsPerCase == QtyCasePack)?.FirstOrDefault();
                        }
                    }

                    RaisePropertyChanged(() => CasePack);
                    RaisePropertyChanged(() => WarningsCasePack);
                    RaisePropertyChanged(() => WarningsPallet);
                    RevalidateCases();
                    RaisePropertyChanged(() => ShowNegativeInventoryWarning);
                    ParentViewModel.UpdateTotal();
                }
            }
        }

        public virtual decimal? CasePack { get => Model.CasePack; set { Model.CasePack = value; RaisePropertyChanged(() => CasePack); } }
        public decimal? CasePerPallet => Model.CasePerPallet;
        public decimal? NumberOfPallets => Model.NumberOfPallets;

        /// <summary>
        /// Rounds the carton figures with the manager and applies the result like any other carton
        /// change.
        /// </summary>
        public void Roundup()
        {
            var result = _cartonCaseManager.Roundup(GetCartonCaseManagerModel());
            ApplyCartonCaseManagerResult(result);
        }

        /// <summary>
        /// Validates and raises the four case fields together because each is derived from the
        /// others, then lets the parent refresh its commands.
        /// </summary>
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

        /// <summary>
        /// Opens the carton rule picker with the current rule, quantity and unit. UseCaseUom
        /// applies the rule, which may switch to its case unit and convert the quantity;
        /// PreserveQty applies the rule and then puts back the quantity the line had before.
        /// </summary>
        private async Task OpenCartonCBMSelector()
        {
            if (SelectedItem?.Id == null)
            {
                return;
            }

            ViewParams["InputParameter"] = new CartonCBMRuleSelectorModel
            {
                ItemId = SelectedItem.Id.Value,
                RuleType = CartonCBMRuleType.PurchaseCarton,
                Extended = true,
                CartonCBMRule = SelectedCartonCBMRule,
                CurrentQty = Qty,
                UnitOfMeasure = SelectedUnitOfMeasure
            };

            // A null result means the dialog returned nothing and the line stays as it is.
            var response = _navigationExplorer.ShowCartonCBMRuleSelectorEditDialog().GetOutputResult<CartonCBMRuleSelectorResultModel>();

            if (response != null)
            {
                if (response.ActionType == CartonCBMRuleActionType.UseCaseUom)
                {
                    var _casePack = CasePack;
                    var result = await SetCartonCBMRule(response.Rule);

                    // No unit conversion took place, so the case pack held before the rule was
                    // applied is restored.
                    if (result == null)
                    {
                        Model.CasePack = null;
                        CasePack = _casePack;
                    }
                    else
                    {
                        // Model.Qty is cleared first, so assigning Qty differs from the stored
                        // value and runs the setter's amount update.
                        Model.Qty = null;
                        Qty = result.Qty;
                    }
                }
                else if (response.ActionType == CartonCBMRuleActionType.PreserveQty)
                {
                    // Holds the quantity from before the rule, restored below the same way.
                    var _casePack = Qty;
                    await SetCartonCBMRule(response.Rule);
                    Model.Qty = null;
                    Qty = _casePack;
                }
            }
        }

        /// <summary>
        /// Derives cases, units per case and pallets from the current quantity and unit; the
        /// quantity itself is left untouched.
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

        /// <summary>
        /// Takes the volume from the current snapshot, so it must run after the case fields are
        /// updated.
        /// </summary>
        public void RecalculateCbm()
        {
            CBM = _cartonCaseManager.CalculateCbm(GetCartonCaseManagerModel());
        }
        /// <summary>
        /// A fresh snapshot of the current carton fields, quantity, unit and rule; the manager
        /// computes from this copy, and results are written back by the callers.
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
                CartonCbmRule = SelectedCartonCBMRule
            };
        }

        /// <summary>
        /// The quantity is written straight to the model, bypassing the Qty setter, so validation,
        /// notification and the amount update are done by hand here. The case fields are then
        /// stored before RecalculateCbm, because the volume is computed from them.
        /// </summary>
        private void ApplyCartonCaseManagerResult(CartonCaseManagerResult result)
        {
            Model.Qty = result.OrderItemQty;
            this.Validate(() => Qty);
            RaisePropertyChanged(() => Qty);
            UpdateAmount();

            Model.QtyCasePack = result.QtyCasePack;
            Model.CasePack = result.CasePack;
            Model.CasePerPallet = result.CasePerPallet;
            Model.NumberOfPallets = result.NumberOfPallets;

            RecalculateCbm();
            RevalidateCases();

            // Every applied carton result marks the bill as changed.
            ParentViewModel.IsChanged = true;
            RaisePropertyChanged(() => ShowNegativeInventoryWarning);
            RaisePropertyChanged(() => IsUomBasedCase);

            RaisePropertyChanged(() => QtyCasePack);
            RaisePropertyChanged(() => CasePack);
            RaisePropertyChanged(() => CasePerPallet);
            RaisePropertyChanged(() => NumberOfPallets);
        }

        /// <summary>
        /// Clears the rule and all case and pallet fields and raises each of them; CBM is left as
        /// it was.
        /// </summary>
        private void ResetPackage()
        {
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
        /// Landed cost applied to this line: the sum of its linked landed cost documents, or null
        /// when none are loaded.
        /// </summary>
        public decimal? LandedCostAmount => Model.LandedCostDocuments?.Sum(x => x.Amount);

        /// <summary>
        /// A line can be moved to a split bill when it is a saved item line with a quantity, is not
        /// a group row and is not tied to consignment stock.
        /// </summary>
        public bool IsSplitable => !IsEmptyItem && Model.Id.HasValue && !IsHeader && (Qty ?? 0m) > 0m && !LinkedToConsignment
                                   && this is not BillGroupItemViewModel and not BillGroupFooterItemViewModel;

        /// <summary>
        /// Searches items for this bill's vendor and warehouse, including groups, assemblies and
        /// raw materials and leaving out discount items.
        /// </summary>
        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                UomType = UnitOfMeasureBusinessObjectType.Bill,
                IncludeGroups = true,
                IncludeAssemblyItems = true,
                WarehouseId = ParentViewModel.Warehouse?.Id,
                VendorId = ParentViewModel.SelectedVendor?.Id,
                ForceLoadRawMaterials = true,
                ExcludeDiscountItems = true
            });

            // Skip of zero marks a new search, so the list is replaced; later pages are appended.
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                Items.AddRange(items);
            }

            // False once a page comes back empty, which signals there is nothing more to load.
            return items.Any();
        }

        /// <summary>
        /// Resolves a scanned barcode to one item. Only a single match resolves; zero or several
        /// leave the choice to the user.
        /// </summary>
        private async Task<bool> ResolveItemExactMatch(ResolveExactMatchModel request)
        {
            if (request is null || string.IsNullOrWhiteSpace(request.Search))
            {
                return false;
            }

            // Five results are enough to tell a single match from several.
            var items = await _itemService.Search(new SellingItemFilter(request.Search, skip: 0, take: 5)
            {
                UomType = UnitOfMeasureBusinessObjectType.Bill,
                IncludeGroups = true,
                IncludeAssemblyItems = true,
                SearchOnlyByBarcode = true,
                WarehouseId = ParentViewModel.Warehouse?.Id,
                VendorId = ParentViewModel.SelectedVendor?.Id,
                ForceLoadRawMaterials = true,
                ExcludeDiscountItems = true
            });

            // Results without an id are ignored when counting matches.
            var allItems = items?.Where(x => x.Id.HasValue).ToList() ?? [];
            if (allItems.Count != 1)
            {
                return false;
            }

            var matchedId = allItems[0].Id;
            // The instance already in the caller's list is preferred.
            request.MatchedItem = request.Items?.OfType<SellingItemModel>().FirstOrDefault(x => x.Id == matchedId) ?? allItems[0];
            return true;
        }

        /// <summary>
        /// Sets the line's unit of measure; the cost, and unless doNotUpdateQty the quantity, are
        /// converted from the previous unit, then cases and volume are recalculated. Returns null
        /// when the unit did not change.
        /// </summary>
        public async Task<UomBillLineItem> SetUnitOfMeasure(UnitOfMeasureDto value, bool doNotUpdateQty = false)
        {
            // Captured before SetProperty overwrites Model.UnitOfMeasure, so the cost update can
            // convert from the old unit to the new one.
            var oldValue = Model.UnitOfMeasure;
            // Runs before the unit changes so it can strip the old unit's text; it runs even when
            // the same unit is set again.
            UpdateDescription(value);

            if (!SetProperty(() => SelectedUnitOfMeasure, () => Model.UnitOfMeasure, Model, value, false, false))
                return null;

            // Converts before the case recalculation, so cases and volume are computed from the
            // converted quantity.
            var res = await UpdateItemCost(oldValue, SelectedUnitOfMeasure, doNotUpdateQty);

            // Every real unit change marks the bill as changed, whether or not the server
            // conversion altered anything.
            ParentViewModel.IsChanged = true;

            RaisePropertyChanged(() => IsCasedUom, false, true);
            CalculateCasesByQty();
            RecalculateCbm();
            RaisePropertyChanged(() => WarningsCasePack, false, true);
            RaisePropertyChanged(() => WarningsPallet, false, true);
            RaisePropertyChanged(() => IsUomBasedCase, false, true);
            RevalidateCases();

            return res;
        }

        /// <summary>
        /// Applies a carton/CBM rule: a rule with a case unit switches the line to that unit, then
        /// cases are recalculated from the rule. Returns the unit conversion result, or null when
        /// the unit was kept or the rule did not change.
        /// </summary>
        private async Task<UomBillLineItem> SetCartonCBMRule(Dto.CartonCBMRuleDto value)
        {
            // Nothing happens when the same rule is selected again.
            if (SetProperty(() => SelectedCartonCBMRule, () => Model.CartonCBMRule, Model, value))
            {
                UomBillLineItem uomRowItem = null;

                // Only a rule with a case unit changes the line's unit; the conversion result from
                // that change is what the method returns.
                if (value?.CaseUnitOfMeasure != null)
                {
                    uomRowItem = await SetUnitOfMeasure(value.CaseUnitOfMeasure);
                }

                // Runs even when the rule was cleared.
                var result = _cartonCaseManager.CalculateByCartonCbmRule(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);

                // The manager's result replaces the quantity and all case fields and recalculates
                // the volume.
                ApplyCartonCaseManagerResult(result);

                return uomRowItem;
            }

            return null;
        }

        /// <summary>
        /// Header rows and the empty entry row need no quantity, cost or amount; any other line
        /// requires them.
        /// </summary>
        private void UpdateFields()
        {
            // Example: a header row or the empty entry row gets all three flags false; a normal
            // item line gets all three true.
            var needValues = !IsEmptyItem && !IsHeader;
            _needQty = needValues;
            _needCost = needValues;
            _needAmount = needValues;

            RaisePropertyChanged(() => NeedQty);
            RaisePropertyChanged(() => NeedCost);
            RaisePropertyChanged(() => NeedAmount);
        }
    }
}
