/*
 * Backs one editable line of an invoice by wrapping an InvoiceItemModel and exposing its quantity,
 * rate, amount, tax code, discount, unit of measure and carton/pallet fields as bindable,
 * validated properties. A change to quantity or rate runs through CalculateAmount, which
 * recomputes amount, weight, discount and line total, then recalculates tax and asks the parent
 * invoice view model to refresh its total. SetItem prepares a line loaded from an existing model:
 * available stock, edit permissions and which fields are needed. SetSelectedItem handles picking a
 * new selling item: it loads its additional info, tax code, price levels and default quantity, and
 * expands group items into header, sub-item and footer rows in the parent's OrderItems.
 * ParentViewModel is shared state that most methods read and change without a null check, so it
 * must be set before they run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Managers;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Taxes;
using OMS.Navigation;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UnitOfMeasure.Models.Item;
using OMS.Utils;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.ArchiveItem.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.SaleOrder.Edit;

namespace OMS.ViewModels.Invoice.Edit
{
    public partial class InvoiceItemViewModel : BaseOrderItemWithCustomDataViewModel<InvoiceItemModel, InvoiceViewModel>,
        Shared.Common.Discount.Interfaces.Models.Item.IDiscountableItemModel,
        Core.Base.Interfaces.ICalculateSubtotalBase,
        Core.Base.Interfaces.ITaxableItemViewModel
    {
        /// <summary>
        /// Loads a selling item's additional info (price levels, stock, cartons) and the member
        /// items of a group item.
        /// </summary>
        protected readonly ItemService ItemService;

        private readonly UnitOfMeasureManager _unitOfMeasureManager;
        private readonly InvoiceService _invoiceService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly Core.Helpers.MessageDialog _messageDialog;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly IArchiveItemManager _archiveItemManager;
        private readonly OMS.Shared.Common.Managers.CartonsCase.Interfaces.ICartonCaseManager _cartonCaseManager;
        private readonly Core.Managers.IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly Remote.Services.Dictionaries.DynamicDictionaryService _dynamicDictionaryService;
        private readonly OMS.ViewModels.Managers.Calculator.ICalculatorManager _calculatorManager;
        protected readonly Remote.Services.Dictionaries.Taxes.TaxCodeService TaxCodeService;

        /// <summary>
        /// Set to false by SetItem once the line has a database id, so a saved line keeps its item.
        /// </summary>
        public bool CanChangeItem { get; set; } = true;

        /// <summary>
        /// Computed by SetItem from consignment linkage, the parent's edit rights and invoice type,
        /// and checked before the quantity calculator opens.
        /// </summary>
        public bool CanChangeQty { get; set; } = true;
        
        
        public InvoiceItemViewModel(
            Core.Validation.IValidationManager validationManager,
            NavigationExplorer navigationExplorer,
            NavigationManager navigationManager,
            OMS.Utils.Helpers.Messenger.Messenger messenger,
            ViewParams viewParams,
            Remote.Services.Dictionaries.Taxes.TaxCodeService taxCodeService,
            UnitOfMeasureManager unitOfMeasureManager,
            ItemService itemService,
            InvoiceService invoiceService,
            Shared.Common.Discount.Interfaces.IDiscountManager discountManager,
            Core.Helpers.MessageDialog messageDialog,
            ITransactionNavigationHelper transactionNavigationHelper,
            IArchiveItemManager archiveItemManager,
            OMS.Shared.Common.Managers.CartonsCase.Interfaces.ICartonCaseManager cartonCaseManager,
            Core.Managers.IFormBuilderSettingsManager formBuilderSettingsManager,
            Remote.Services.Dictionaries.CustomDictionaryService customDictionaryService,
            Remote.Services.Dictionaries.DynamicDictionaryService dynamicDictionaryService,
            OMS.ViewModels.Managers.Calculator.ICalculatorManager calculatorManager)
            : base(validationManager, viewParams, navigationManager, messenger, customDictionaryService)
        {
            TaxCodeService = taxCodeService;
            _unitOfMeasureManager = unitOfMeasureManager;
            ItemService = itemService;
            _invoiceService = invoiceService;
            DiscountManager = discountManager;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _transactionNavigationHelper = transactionNavigationHelper;
            _archiveItemManager = archiveItemManager;
            _cartonCaseManager = cartonCaseManager;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _dynamicDictionaryService = dynamicDictionaryService;
            _calculatorManager = calculatorManager;
        }

        /// <summary>
        /// Opens the linked purchase order when there is one, and otherwise the linked sale order.
        /// </summary>
        public DelegateCommand OpenSaleOrPurchaseOrderCommand => GetCommand(() => OpenSaleOrPurchaseOrderCommand, OpenSaleOrPurchaseOrder);

        /// <summary>
        /// Search commands page their results: a filter with Skip 0 replaces the bound collection
        /// and a later page appends to it.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchTaxCodesByNameCommand => GetAsyncCommand(() => SearchTaxCodesByNameCommand, SearchTaxCodesByName);

        public AsyncDelegateCommand<string> AddNewItemOrderCommand => GetAsyncCommand(() => AddNewItemOrderCommand, AddNewItem);

        public AsyncDelegateCommand<string> OpenAddItemDialogCommand => GetAsyncCommand(() => OpenAddItemDialogCommand, OpenArchiveItemsDialog);

        public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfmeasureCommand => GetAsyncCommand(() => SearchUnitsOfmeasureCommand, SearchUnitsOfmeasure);

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByName);

        public AsyncDelegateCommand<View.Core.Controls.AutoComplete.ResolveExactMatchModel> ResolveItemExactMatchCommand => GetAsyncCommand(() => ResolveItemExactMatchCommand, ResolveItemExactMatch);

        

        public AsyncDelegateCommand<SearchFilterModel> SearchAreasByNameCommand => GetAsyncCommand(() => SearchAreasByNameCommand, SearchAreasByName);

        public DelegateCommand OpenDiscountCommand => GetCommand(() => OpenDiscountCommand, OpenDiscount);

        public DelegateCommand DeleteSubtotalCommand => GetCommand(() => DeleteSubtotalCommand, DeleteSubtotal);

        private bool _isHidden;
        public bool IsHidden { get => _isHidden; set => SetProperty(() => IsHidden, ref _isHidden, value); }

        /// <summary>
        /// Turns off the Required rules on Qty and Rate, and forces the stock check off in
        /// SetDisableQtyCheckByItemType. SetItem sets it for lines without an item, lines whose
        /// quantity cannot change, and sales tax items.
        /// </summary>
        public bool DisableValidation { get; set; }

        public bool LinkedToConsignment => Model.LinkedToConsignment;

        public bool IsDropShip => Model.IsDropShip;

        public bool HasLinkedExpenses => Model.HasLinkedExpenses;

        /// <summary>
        /// The three NotNeed flags are computed at the end of SetItem from the selected item's type
        /// and emptiness.
        /// </summary>
        private bool _notNeedQty;

        public bool NotNeedQty { get => _notNeedQty; set => SetProperty(() => NotNeedQty, ref _notNeedQty, value); }

        private bool _notNeedRate;

        public bool NotNeedRate { get => _notNeedRate; set => SetProperty(() => NotNeedRate, ref _notNeedRate, value); }

        private bool _notNeedAmount;

        public bool NotNeedAmount { get => _notNeedAmount; set => SetProperty(() => NotNeedAmount, ref _notNeedAmount, value); }

        public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;

        private ObservableRangeCollection<SellingItemModel> _items;
        public ObservableRangeCollection<SellingItemModel> Items { get => _items; set => SetProperty(() => Items, ref _items, value); }

        private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;
        public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures { get => _unitOfMeasures; set => SetProperty(() => UnitOfMeasures, ref _unitOfMeasures, value); }
        
        private bool _isEmptyItem;
        /// <summary>
        /// Keeps its own copy of the flag and also forwards the value to the base implementation.
        /// </summary>
        public override bool IsEmptyItem { get => _isEmptyItem; set { _isEmptyItem = value; base.IsEmptyItem = value; } }

        public long? Id => Model.Id;

        public AttentionNeededReasonDto AttentionNeededReason => Model.AttentionNeededReason;

        public bool HasAttentionNeeded => AttentionNeededReason != null;

        public string AttentionNeededUserName => Model.AttentionNeededUserName;

        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;

        public long? ImageId => Model.ImageId;

        public string ManufacturerPartNumber => Model.Item?.ManufacturerPartNumber;

        public decimal? ReturnedQty => Model.ReturnedQty;

        public decimal TaxAmount { get => Model.TaxAmount; set => SetProperty(() => TaxAmount, () => Model.TaxAmount, Model, value); }

        private string _taxMessage;
        public string TaxMessage { get => _taxMessage; set => SetProperty(() => TaxMessage, ref _taxMessage, value); }

        /// <summary>
        /// Disables the "only N available" rule on Qty. It is true when the item type already
        /// disables the check; otherwise it follows the parent's SupportNegativeInventory, and it
        /// is false when there is no parent.
        /// </summary>
        public bool DisableQtyCheck
        {
            get
            {
                if (DisableQtyCheckByItemType)
                {
                    return true;
                }

                return ParentViewModel?.SupportNegativeInventory ?? false;
            }
        }

        public bool DisableQtyCheckByItemType { get; set; }

        /// <summary>
        /// A negative quantity marks a return, which switches off the NotNegative rule on Qty.
        /// </summary>
        public bool IsItemReturn => Model.Qty < 0;

        public decimal? OriginalQty { get; set; }

        /// <summary>
        /// Counterpart of DisableQtyCheck: when negative inventory is allowed the stock limit is
        /// not validated, but a warning shows instead. For example, Qty 12 against RealAvailableQty
        /// 10 gives true, unless the item type disables the check.
        /// </summary>
        public bool ShowNegativeInventoryWarning
        {
            get
            {
                if (DisableQtyCheckByItemType)
                {
                    return false;
                }

                return (ParentViewModel?.SupportNegativeInventory ?? false)
                       && Qty > RealAvailableQty;
            }
        }


        private decimal _realAvailableQty;

        /// <summary>
        /// Qty is required unless validation is disabled, must not be negative unless it is a
        /// return, and must not exceed RealAvailableQty unless DisableQtyCheck is true. The setter
        /// recalculates the amount only when SetProperty reports an actual change.
        /// </summary>
        [Core.Attributes.RequiredRule(IsDisableValidationProperty = nameof(DisableValidation), RuleGroup = "Items Tab")]
        [Core.Attributes.NotNegativeRule(Order = 1, IsDisableValidationProperty = nameof(IsItemReturn), RuleGroup = "Items Tab")]
        [Core.Attributes.LessThanOrEqualsNumericRule(OppositeProperty = nameof(RealAvailableQty), IsDisableValidationProperty = nameof(DisableQtyCheck), ErrorMessage = "Only {0:0.#####} items available in stock", RuleGroup = "Items Tab")]
        public virtual decimal? Qty { get => Model.Qty; set { if (SetProperty(() => Qty, () => Model.Qty, Model, value)) CalculateAmount(); } }

        /// <summary>
        /// Upper bound for the stock rule on Qty. SetItem and SetSelectedItemBase derive it from
        /// the item's InStock and, in some paths, the current quantity.
        /// </summary>
        public decimal RealAvailableQty { get => _realAvailableQty; set => SetProperty(() => RealAvailableQty, ref _realAvailableQty, value); }

        /// <summary>
        /// Filled from the group item's additional info when InitGroupItem creates sub-item rows.
        /// </summary>
        public decimal? OrderedInGroup { get => Model.OrderedInGroup; set => SetProperty(() => OrderedInGroup, () => Model.OrderedInGroup, Model, value); }

        /// <summary>
        /// Negative rates are rejected only for inventory and non-inventory items, so other item
        /// types may carry a negative rate.
        /// </summary>
        public bool NotNegativeRateValidationEnabled =>
            SelectedItem is { Type: ItemType.InventoryItem or ItemType.NonInventoryItem };

        [Core.Attributes.RequiredRule(IsDisableValidationProperty = nameof(DisableValidation), Order = 0, RuleGroup = "Items Tab")]
        [Core.Attributes.NotNegativeRule(Order = 1, IsEnableValidationProperty = nameof(NotNegativeRateValidationEnabled), ErrorMessage = "Negative Rate is not allowed", RuleGroup = "Items Tab")]
        public virtual decimal? Rate { get => Model.Rate; set { if (SetProperty(() => Rate, () => Model.Rate, Model, value)) CalculateAmount(); } }

        /// <summary>
        /// False when the line has no item.
        /// </summary>
        public bool DontOverrideRateOnCustomerChange => Model.Item?.DontOverrideRateOnCustomerChange ?? false;

        

        /// <summary>
        /// Decides whether a tax code is required. It is required only when an item is selected,
        /// the parent supports tax, the item is not empty, and the item is neither an other-charge
        /// nor a sales tax item.
        /// </summary>
        public virtual bool IsDisableValidationSelectedTaxCode
        {
            get
            {
                var isDisableValidation = false;

                if (SelectedItem == null)
                {
                    return true;
                }

                isDisableValidation = !ParentViewModel.SupportTax;

                if (SelectedItem is { IsEmpty: true })
                {
                    isDisableValidation = true;
                }

                if (SelectedItem != null)
                {
                    if (SelectedItem.Type == ItemType.OtherChargeItem || SelectedItem.Type == ItemType.SalesTaxItem)
                    {
                        isDisableValidation = true;
                    }
                }

                return isDisableValidation;
            }
        }

        /// <summary>
        /// Sales tax lines cannot take a tax code themselves.
        /// </summary>
        public bool CanUseTax => SelectedItem != null && SelectedItem.Type != ItemType.SalesTaxItem;

        public long? SalesTaxCodeId => Model.TaxCode?.Id;

        [Core.Attributes.RequiredRule(IsDisableValidationProperty = nameof(IsDisableValidationSelectedTaxCode), RuleGroup = "Items Tab")]
        public virtual TaxCodeDto SelectedTaxCode { get => Model.TaxCode; set => SetProperty(() => SelectedTaxCode, () => Model.TaxCode, Model, value); }


        private ObservableCollection<NameDescriptionDto> _dynamicDictionaryAreas;
        public ObservableCollection<NameDescriptionDto> DynamicDictionaryAreas { get => _dynamicDictionaryAreas; set => SetProperty(() => DynamicDictionaryAreas, ref _dynamicDictionaryAreas, value); }

        public NameDescriptionDto SelectedArea => Model.DynamicDictionaryArea;

        public decimal? Amount { get => Model.Amount; set => SetProperty(() => Amount, () => Model.Amount, Model, value); }

        

        private ObservableRangeCollection<TaxCodeDto> _taxCodes;
        /// <summary>
        /// Remembered by UpdateItemCost, so that a change from no measure to a measure can still
        /// convert from the last measure that was set.
        /// </summary>
        private UnitOfMeasureDto _lastSelectedMeasure;

        private ObservableRangeCollection<Core.PriceLevels.PriceLevelRateViewModel> _priceLevelRates;
        private Core.PriceLevels.PriceLevelRateViewModel _selectedPriceLevelRate;
        private string _rateInfoMessage;

        

        public void SetItem(InvoiceItemModel item)
        {
            // The validation manager is initialised before it is enabled with the default mode.
            InitValidationManager();

            ValidationManager.Enabled = DefaultValidationMode;

            // A purchase order number takes precedence over the sale order number.
            SaleOrderNumber = item.PurchaseOrderNumber ?? item.SaleOrderNumber;

            // Available quantity is the line's own positive quantity plus positive stock, so a
            // saved line can keep what it already holds. For example, Qty 3 and InStock 5 give 8;
            // a return with Qty -2 and InStock 5 gives 5.
            RealAvailableQty = 0; 

            if (Qty > 0) 
                RealAvailableQty += Qty ?? 0; 
 
            if (item.Item != null && item.Item.InStock > 0) 
                RealAvailableQty += item.Item!.InStock; 

            if (item.Item != null)
            {
                // Price levels are mapped without awaiting, so they may finish after SetItem
                // returns.
                _ = MapPriceLevels(item.Item.AdditionalInfo);

                UpdateTotalAmount();
                ParentViewModel.UpdateCounts();

                if (item.UnitOfMeasure != null)
                {
                    CanUseUnitsOfMeasure = true;
                }

                IsHeader = item.Item.IsHeader;
            }
            else
            {
                DisableValidation = true;
            }

            if (item.Id.HasValue)
            {
                CanChangeItem = false;
            }

            // The quantity is editable only when the line is not linked to consignment, the parent
            // allows changes, and the invoice type is not InvoiceType.Invoice.
            if (LinkedToConsignment || !ParentViewModel.CanModify)
            {
                CanChangeQty = false;
            }
            else
            {
                CanChangeQty = ParentViewModel.Type != InvoiceType.Invoice;
            }

            // Lines whose quantity is locked skip validation, so their values cannot block the
            // invoice.
            if (!CanChangeQty)
            {
                DisableValidation = true;
            }

            // Captured before any unit-of-measure change, which converts it along with the other
            // quantities in UpdateItemCost.
            OriginalQty = Qty;


            Model.TryInitOrderNotes(BusinessObjectType.InvoiceItem, SelectedItem?.InternalNote);
            RaisePropertyChanged(nameof(Notes));


            if (SelectedItem != null && SelectedItem.Type == ItemType.SalesTaxItem)
            {
                DisableValidation = true;
            }

            // Runs after DisableValidation has its final value, because it copies that flag.
            SetDisableQtyCheckByItemType();

            // Quantity is not needed for charge, discount, sales tax and subtotal items, or when
            // there is no real item.
            NotNeedQty = SelectedItem?.Type == ItemType.OtherChargeItem 
                         || SelectedItem?.Type == ItemType.DiscountItem 
                         || SelectedItem?.Type == ItemType.SalesTaxItem
                         || SelectedItem?.Type == ItemType.Subtotal || SelectedItem?.IsEmpty == true || SelectedItem == null;


            NotNeedRate = SelectedItem?.IsEmpty == true || SelectedItem == null;

            NotNeedAmount = SelectedItem?.IsEmpty == true || SelectedItem == null;
        }

        /// <summary>
        /// Turns the stock check off when the order does not track inventory, when the item is not
        /// an inventory or assembly type, or when the line comes from a purchase order. Disabled
        /// validation always forces it on. With no item, the previous value stays unless validation
        /// is disabled.
        /// </summary>
        public void SetDisableQtyCheckByItemType()
        {
            if (Model.Item != null)
            {
                if (ParentViewModel.NotTrackableInventoryOrder)
                {
                    DisableQtyCheckByItemType = true;
                }
                else
                {
                    DisableQtyCheckByItemType = !Model.Item.Type.IsInventoryOrAssembly() ||
                                                Model.PurchaseOrderId.HasValue;
                }
            }

            if (DisableValidation)
            {
                DisableQtyCheckByItemType = DisableValidation;
            }
        }

        /// <summary>
        /// Builds the description entries from the selected item's primary and secondary texts, or
        /// clears them when no item is selected. In both cases it raises the change.
        /// </summary>
        public void TryCreateDescriptions()
        {
            if (SelectedItem != null)
            {
                Model.TryInitOrderDescriptions(BusinessObjectType.InvoiceItem, SelectedItem.Description, SelectedItem.SecondaryDescription, SelectedItem.DefaultDescriptionType);
            }
            else
            {
                Descriptions = null;
            }
            RaisePropertyChanged(nameof(Descriptions));
        }

        

        /// <summary>
        /// Reloads additional info with all price levels when the selected item has an id but no
        /// info yet, or whenever updateAdditionalInfo is true. It then applies the price level
        /// through UpdatePriceLevelInfoBase.
        /// </summary>
        public async Task<bool> UpdatePriceLevelInfo(bool updateAdditionalInfo = false)
        {
            if (SelectedItem?.Id != null && SelectedItem.AdditionalInfo == null || updateAdditionalInfo)
            {
                var item = SelectedItem;

                item.AdditionalInfo = await ItemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
                {
                    Ids = new List<long> { SelectedItem.Id ?? 0 },
                    UomType = UnitOfMeasureBusinessObjectType.ItemTransfer,
                    CustomerId = ParentViewModel?.SelectedCustomer?.Id,
                    WarehouseId = ParentViewModel?.Warehouse?.Id,
                    AllocationWarehouseId = ParentViewModel?.AllocationWarehouse?.Id,
                    ExcludeStorageLocations = ParentViewModel?.DontAutomaticallyAllocateFromStorageLocation ?? false,
                    LoadAllPriceLevels = true
                });
            }

            return await UpdatePriceLevelInfoBase();
        }

        /// <summary>
        /// Maps the price levels, then picks the level type and sets Rate to that level's sales
        /// price, which recalculates the amount through the Rate setter. It always returns true.
        /// </summary>
        public async Task<bool> UpdatePriceLevelInfoBase()
        {
            if (SelectedItem?.AdditionalInfo != null)
            {
                await MapPriceLevels(SelectedItem.AdditionalInfo);
            }

            var type = PriceLevelType.PriceLevelA;

            // The item's preferred price level wins over the customer's level; price level A is the
            // fallback.
            if (SelectedItem?.AdditionalInfo?.PreferredPriceLevelType != null)
            {
                type = (PriceLevelType)SelectedItem.AdditionalInfo.PreferredPriceLevelType;
            }
            else if (ParentViewModel?.SelectedCustomer?.AdditionalInfo?.PriceLevelType != null)
            {
                type = (PriceLevelType)ParentViewModel.SelectedCustomer.AdditionalInfo.PriceLevelType;
            }

            // If the item has no price level of the chosen type, priceLevel is null and Rate
            // becomes null.
            var priceLevel = SelectedItem?.AdditionalInfo?.PriceLevels?.FirstOrDefault(x => x.PriceLevelType == type);

            Rate = priceLevel?.SalesPrice;

            var discountRate = priceLevel?.DiscountRate;

            PriceLevelType = type;

            // A discount rate stored on the price level is applied at once, with the current
            // DiscountAmount passed as the original amount.
            if (discountRate != null && discountRate > 0)
            {
                var discount = DiscountAmount;

                ApplyDiscount((decimal) discountRate, ref discount, DiscountTaxable);
            }

            return true;
        }

        

        /// <summary>
        /// Runs the selection logic, then refreshes the parent's counts, the subtotal title and
        /// description visibility from the invoice form builder settings, the parent's commands,
        /// its trailing empty row and its discount flag.
        /// </summary>
        public async Task SetSelectedItem(SellingItemModel value, bool dontCheckStock = false)
        {
            await SetSelectedItemBase(value, dontCheckStock);
            
            ParentViewModel.UpdateCounts();

            CanShowSubtotalTitle = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Item?.DisplayOnUi ?? false;

            CanShowSubtotalDescription = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Description?.DisplayOnUi == true;

            RaisePropertiesChanged();
            ParentViewModel.RaiseCanExecuteChanged();
            ParentViewModel.CheckAddNewEmptyOrderItem();
            ParentViewModel.CheckItemsHasDiscount();
        }

        /// <summary>
        /// Central selection routine. It expands or collapses group rows, loads additional info,
        /// and defaults tax code, brands, categories, quantity, rate, unit of measure, stock and
        /// carton rule for the new item.
        /// </summary>
        public virtual async Task SetSelectedItemBase(SellingItemModel value, bool dontCheckStock = false)
        {
            // Locked items are ignored and the current selection stays.
            if (value?.Locked == true)
            {
                return;
            }

            // True only when an item was already selected and the new one has a different id; it
            // later forces a rate refresh even if Rate is already filled.
            var isDiffrentItem = SelectedItem != null && SelectedItem.Id != value?.Id;

            var original = SelectedItem;

            // When the same item is set again, SetProperty returns false and, with dontCheckStock,
            // only the stock bound is refreshed as the larger of InStock and Qty. For example,
            // InStock 4 and Qty 6 give 6; a null Qty makes the comparison false and gives 0.
            if (!SetProperty(() => SelectedItem, () => Model.Item, Model, value))
            {
                if (dontCheckStock && value != null)
                {        
                    RealAvailableQty = value.InStock > Qty ? value.InStock : Qty ?? 0;
                }

                return;
            }

            // Notes and descriptions are cleared here and rebuilt from the new item near the end.
            Notes = null;
            Descriptions = null;

            // When a group header is replaced, its sub-item and footer rows are removed. Saved
            // rows are matched by GroupId equal to this line's Id and unsaved rows by TempGroupId.
            if (original is { Type: ItemType.Group })
            {
                var orders = new List<InvoiceItemViewModel>();

                if (Id.HasValue)
                {
                    orders = ParentViewModel.OrderItems.Where(x => x is InvoiceGroupSubItemViewModel subItem && subItem.GroupId.Value == Id.Value || x is InvoiceGroupFooterItemViewModel footerItem && footerItem.GroupId.Value == Id.Value).ToList();
                }
                else
                {
                    var header = (InvoiceGroupItemViewModel)this;

                    orders = ParentViewModel.OrderItems.Where(x => x is InvoiceGroupSubItemViewModel { TempGroupId: var tempGroupId } && tempGroupId == header.TempGroupId || x is InvoiceGroupFooterItemViewModel { TempGroupId: var groupId } && groupId == header.TempGroupId).ToList();
                    // Resetting TempGroupId lets InitGroupItem expand this header again if the new
                    // item is also a group.
                    header.TempGroupId = Guid.Empty;
                }
                
                ParentViewModel.OrderItems.RemoveRange(orders);

                // When the new item is not a group, this header row is replaced at the same index
                // by a new plain row from AddNewEmptyItem, initialised with the same Model.
                if (SelectedItem?.Type != ItemType.Group)
                {
                    var index = ParentViewModel.OrderItems.IndexOf(this);

                    ParentViewModel.OrderItems.Remove(this);
                    var item = await ParentViewModel.AddNewEmptyItem();
                    item.SetItem(Model);
                    ParentViewModel.OrderItems.Insert(index, item);
                }
            }

            // A newly selected group is expanded into header, sub-item and footer rows, and the
            // parent's sorting is cleared afterwards.
            if (SelectedItem?.Type == ItemType.Group)
            {
                await InitGroupItem(SelectedItem);
                ParentViewModel.ClearSorting();
            }

            if (value != null)
            {
                IsEmptyItem = false;
                
                SetDisableQtyCheckByItemType();

                // Additional info is loaded once and then feeds the tax code, brands, categories,
                // price levels, unit of measure and carton rule below.
                if (value.AdditionalInfo == null)
                {
                    value.AdditionalInfo = await ItemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
                    {
                        Ids = new List<long> { value.Id ?? 0 },
                        UomType = UnitOfMeasureBusinessObjectType.ItemTransfer,
                        CustomerId = ParentViewModel?.SelectedCustomer?.Id,
                        WarehouseId = ParentViewModel?.Warehouse?.Id,
                        AllocationWarehouseId = ParentViewModel?.AllocationWarehouse?.Id,
                        ExcludeStorageLocations = ParentViewModel?.DontAutomaticallyAllocateFromStorageLocation ?? false,
                        LoadAllPriceLevels = true
                    });
                }

                SetTaxCode();

                if (ParentViewModel.UseBrands)
                {
                    SelectedBrands = value.AdditionalInfo.Brands;
                }

                SelectedCategories = value.AdditionalInfo.Categories;

                // The discount counts as taxable only when the tax code's type is Taxable.
                DiscountTaxable = SelectedTaxCode?.Type == Shared.Common.Enums.Dictionaries.TaxCodeType.Taxable;

                await MapPriceLevels(value.AdditionalInfo);

                // The default quantity is set only when the line has none: the default carton
                // rule's quantity in case UOM first, then the item's RuleQty, then 1.
                if (Qty == null)
                {
                    if (SelectedItem?.AdditionalInfo?.DefaultSellingCartonCBMRule?.CaseUnitOfMeasure != null)
                    {
                        Qty = SelectedItem.AdditionalInfo.DefaultSellingCartonCBMRule.QtyInCaseUom;
                    }
                    else
                        Qty = value.RuleQty ?? 1;
                }
                // The price level rate is looked up only when the rate is empty or the item
                // changed, so a typed rate survives reselecting the same item.
                if (Rate == null || isDiffrentItem)
                {
                    await UpdatePriceLevelInfo();
                }

                // The rate tooltip lists item cost, average cost and list cost on separate lines.
                RateInfoMessage = string.Format(Resources.Dictionary.m_saleOrderItemRateInfoMessage, value.ItemCost,
                    Environment.NewLine, value.AdditionalInfo?.AvgCost, Environment.NewLine, value.AdditionalInfo?.ListCost);

                CanUseUnitsOfMeasure = value.AdditionalInfo?.UnitOfMeasure != null;

                SelectedUnitOfMeasure = value.AdditionalInfo?.UnitOfMeasure;

                // With dontCheckStock the bound is the larger of stock and current quantity;
                // otherwise it is the item's stock alone.
                if (dontCheckStock)
                {
                    RealAvailableQty = value.InStock > Qty ? value.InStock : Qty ?? 0;
                }
                else
                {
                    RealAvailableQty = value.InStock;
                }
            }

            if (Model.Item != null)
            {
                IsHeader = Model.Item.IsHeader;
            }
            
            // Header rows always carry a zero rate.
            if (IsHeader)
            {
                Rate = 0;
            }

            OMS.ViewModels.Core.Managers.CustomOrderData.CustomOrderDataManager.OverrideOrderItemData(ParentViewModel, this, SelectedItem?.AdditionalInfo);

            Model.TryInitOrderNotes(BusinessObjectType.InvoiceItem, SelectedItem?.InternalNote);
            RaisePropertyChanged(nameof(Notes));
            TryCreateDescriptions();
            
            // Row numbers are renumbered because group expansion or row replacement can shift
            // positions.
            ParentViewModel.UpdateRowNumbers();
            
            // With cases enabled, the item's default selling carton rule is applied and rule
            // availability is re-announced.
            if (ParentViewModel.UseCases)
            {
                RaisePropertyChanged(() => CanSelectCartonCBMRule);

                SelectedCartonCBMRule = SelectedItem?.AdditionalInfo?.DefaultSellingCartonCBMRule;
            }

            // Freight and package items start with no carton or pallet data.
            if (SelectedItem?.IsFreightOrPackage == true)
            {
                ResetPackage();
            }

            ParentViewModel?.ValidateTaxItem();
        }

        /// <summary>
        /// Amount is RoundTotal(Qty × Rate) with nulls treated as 0; for example, Qty 3 and Rate
        /// 2.5 give 7.5 before rounding. The model is written directly and the change raised by
        /// hand. Weight, discount and total then follow, in that order.
        /// </summary>
        public virtual void CalculateAmount()
        {
            Model.Amount = Shared.Common.Helpers.RoundHelper.RoundTotal((Qty ?? 0) * (Rate ?? 0));
            RaisePropertyChanged(() => Amount);
            Validate(() => Amount);

            CalculateWeight();
            RecalculateDiscount(false);
            UpdateTotalAmount();
        }

        /// <summary>
        /// When the discount applies to the group, the line total equals the amount; otherwise it
        /// is the amount minus the discount, so 100 with a discount of 15 gives 85. Tax and the
        /// parent total are then recalculated.
        /// </summary>
        public virtual void UpdateTotalAmount()
        {
            Model.TotalAmount = DiscountAppliedToGroup ? Amount : Amount - (DiscountAmount ?? 0);

            RaisePropertyChanged(() => TotalAmount);
            Validate(() => TotalAmount);

            CalculateTax();
            ParentViewModel.UpdateTotal();
        }

        /// <summary>
        /// A Delete result clears every discount field and recalculates. Otherwise the result's
        /// amount is passed both as the original amount and as the fixed discount amount.
        /// </summary>
        public void SetDiscount(Domain.Models.Discount.DiscountPriceResult discountResult)
        {
            decimal? original;

            if (discountResult.Delete == true)
            {
                IsDiscountApplied = false;
                DiscountRate = null;
                DiscountAmount = null;
                DiscountTaxable = false;
                CalculateAmount();
                return;
            }

            original = discountResult.DiscountAmount;

            ApplyDiscount(discountResult.DiscountRate.GetValueOrDefault(), ref original, discountResult.DiscountTaxable, discountResult.DiscountAmount);
        }

        /// <summary>
        /// Gets the discount from DiscountManager for the current amount. When an original amount
        /// is given, the discount is capped at it and the remainder is returned through ref. For
        /// example, original 10 and discount 15 give -5, so original becomes 0 and the discount
        /// becomes 10.
        /// </summary>
        public virtual void ApplyDiscount(decimal rate, ref decimal? original, bool taxable, decimal? discountAmount = null)
        {
            var discount = DiscountManager.ApplyDiscount(new Shared.Common.Discount.Data.Models.ApplyDiscountModel()
            {
                Rate = rate,
                OriginalAmount = Amount.GetValueOrDefault(),
                Amount = discountAmount,
            }, false).DiscountAmount;

            if (original.HasValue)
            {
                original = original - discount;

                if (original < 0)
                {
                    var value = Math.Abs(original.Value);
                    original = original + value;
                    discount = discount - value;
                }
            }

            DiscountRate = rate;
            DiscountAmount = discount;
            DiscountTaxable = taxable;
            IsDiscountApplied = true;

            UpdateTotalAmount();
            ParentViewModel.UpdateTotal();
            RaisePropertyChanged(() => DiscountInfo);
            RaisePropertyChanged(() => TotalAmount);
            ParentViewModel.CheckItemsHasDiscount();
        }

        /// <summary>
        /// Stores the chosen price level, copies its type and rate, and calls CalculateAmount
        /// explicitly so the amount is refreshed even when the rate value did not change.
        /// </summary>
        public void SetPriceLevelRate(Core.PriceLevels.PriceLevelRateViewModel value)
        {
            _selectedPriceLevelRate = value;
            PriceLevelType = SelectedPriceLevelRate.PriceLevelType;
            Rate = SelectedPriceLevelRate.Rate;

            CalculateAmount();
        }

        /// <summary>
        /// Only an applied discount is recomputed, from the current Amount and the stored
        /// DiscountRate, so the discount amount follows the rate when quantity or price changes.
        /// </summary>
        public virtual void RecalculateDiscount(bool useSavedAmount = true)
        {
            if (IsDiscountApplied)
            {
                var discount = DiscountManager.ApplyDiscount(new Shared.Common.Discount.Data.Models.ApplyDiscountModel()
                {
                    OriginalAmount = Amount.GetValueOrDefault(),
                    Rate = DiscountRate,
                }, false);

                DiscountAmount = discount.DiscountAmount;

                RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// Wraps the line in the adapter used by tax calculation.
        /// </summary>
        public ITaxableOrderItem Taxable()
        {
            return new TaxableSaleOrderItem(this);
        }

        /// <summary>
        /// When no tax item is given, the tax code's own tax item is used.
        /// </summary>
        public void UpdateTaxCode(TaxCodeDto taxCode, TaxItemDto taxItem)
        {
            Model.TaxCode = taxCode;
            Model.TaxItem = taxItem ?? taxCode?.TaxItem;

            CalculateTax();
            RaisePropertyChanged(() => SelectedTaxCode);
        }

        protected override OMS.Models.Shared.Item.SellingItem.SellingItemModel GetSelectedItemModel()
        {
            return SelectedItem;
        }

        /// <summary>
        /// Detaches the two handlers that AttachEvents registers.
        /// </summary>
        protected override void DestroyInternal()
        {
            _archiveItemManager?.AddSearchResultFromArchive.Remove(AddSearchResultFromArchiveEventHandler);
            ValidationManager.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
            base.DestroyInternal();
        }

        /// <summary>
        /// Opens the discount dialog pre-filled with the line's values. The dialog is view-only
        /// when the parent cannot be modified, and delete is offered only when a rate exists and
        /// editing is allowed. The dialog is typed as a sale order item discount.
        /// </summary>
        public virtual void OpenDiscount()
        {
            if (ParentViewModel == null)
            {
                return;
            }

            ViewParams["DiscountPriceInitParam"] = new Domain.Models.Discount.DiscountPriceInitParam
            {
                IsView = !ParentViewModel.CanModify,
                CanDelete = DiscountRate != null && ParentViewModel.CanModify,
                Amount = Amount,
                DiscountRate = DiscountRate,
                DiscountAmount = DiscountAmount,
                DiscountTaxable = DiscountTaxable,
                BusinessObjectType = BusinessObjectType.SaleOrderItem
            };

            var result = _navigationExplorer.ShowDiscountPriceDialog(BusinessObjectType.SaleOrderItem);

            if (result.Result.HasValue && result.Result.Value && result.HasOutputResult<Domain.Models.Discount.DiscountPriceResult>())
            {
                var discountResult = result.GetOutputResult<Domain.Models.Discount.DiscountPriceResult>();

                if (discountResult.Delete == true)
                {
                    DiscountRate = null;
                    DiscountAmount = null;
                    DiscountTaxable = false;
                    IsDiscountApplied = false;
                    CalculateAmount();

                    // Deleting a line discount also refreshes header and footer amounts of every
                    // group on the invoice.
                    foreach (var header in ParentViewModel.OrderItems.Where(x => x is InvoiceGroupItemViewModel).OfType<InvoiceGroupItemViewModel>().ToList())
                    {
                        header.UpdateFooterAndHeaderAmount(false);
                    }

                    ParentViewModel.UpdateTotal();
                    ParentViewModel.CheckItemsHasDiscount();
                }
                else
                {
                    var original = discountResult.DiscountAmount;

                    ApplyDiscount(discountResult.DiscountRate.GetValueOrDefault(), ref original, discountResult.DiscountTaxable);
                }
            }
        }

        /// <summary>
        /// Works the rate back from TotalAmount: rate = Total × 100 / (qty × (100 − discount
        /// rate)), ignoring the rate when the discount applies to the group. For example, Total 90,
        /// qty 2 and discount 10 give 9000 / 180 = 50, and the amount becomes 100.
        /// </summary>
        protected virtual void CalculateItemPrice()
        {
            var rate = DiscountAppliedToGroup ? null : DiscountRate;
            var quantity = Qty;

            // A null or zero quantity is treated as 1, both for the rate and for the amount below.
            if (quantity == null || quantity == 0)
            {
                quantity = 1;
            }

            var rateValue = (TotalAmount ?? 0) * 100 / (quantity.Value * (100 - (rate ?? 0)));

            
            Model.Rate = Shared.Common.Helpers.RoundHelper.RoundRate(rateValue);
            RaisePropertyChanged(() => Rate);
            Validate(() => Rate);

            Model.Amount = Shared.Common.Helpers.RoundHelper.RoundTotal(quantity.Value * (Rate ?? 0));
            RaisePropertyChanged(() => Amount);
            Validate(() => Amount);

            RecalculateDiscount(false);

            if (PriceLevelRates != null)
            {
                // The price level whose rate equals the new rate is selected; if none matches, the
                // level becomes custom.
                PriceLevelType = PriceLevelRates.FirstOrDefault(x => x.Rate == Rate)?.PriceLevelType ?? PriceLevelType.PriceLevelCustom;
            }

            CalculateTax();
            ParentViewModel.UpdateTotal();
        }

        protected override void SelectedInternal()
        {
            ParentViewModel.SelectionChanged();
        }

        void OpenSaleOrPurchaseOrder()
        {
            if (PurchaseOrderId.HasValue)
            {
                OpenPurchaseOrder();

                return;
            }

            OpenSaleOrder();
        }

        void OpenPurchaseOrder()
        {
            if (PurchaseOrderId.HasValue)
            {
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, PurchaseOrderId);
            }
        }

        void OpenSaleOrder()
        {
            if (SaleOrderId.HasValue)
            {
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, SaleOrderId);
            }
        }

        #region Commands

        /// <summary>
        /// Searches tax codes; Skip 0 starts a new list and later pages append. It returns whether
        /// this page had any results.
        /// </summary>
        async Task<bool> SearchTaxCodesByName(SearchFilterModel filter)
        {
            var codes = await TaxCodeService.Search(filter);

            if (filter.Skip == 0)
            {
                TaxCodes = new ObservableRangeCollection<TaxCodeDto>(codes);
            }
            else
            {
                TaxCodes.AddRange(codes);
            }

            return codes.Any();
        }

        private void CalculateWeight()
        {
            var model = GetCartonCaseManagerModel();
            Model.Weight = _cartonCaseManager.CalculateWeight(model);
        }

        /// <summary>
        /// Updates the cost tooltip and rewrites every existing price level's rate and UOM id from
        /// the converted UOM data; levels with no match keep their old values.
        /// </summary>
        private void UpdatePricesByUom(SaleOrderItemUomModel uomModel)
        {
            RateInfoMessage = string.Format(Resources.Dictionary.m_saleOrderItemRateInfoMessage, uomModel.ItemCost, Environment.NewLine, uomModel.AvgCost, Environment.NewLine, uomModel.ListCost);

            if (PriceLevelRates == null || PriceLevelRates.Count == 0)
                return;

            foreach (var priceLevel in PriceLevelRates)
            {
                var uomPriceLevel = uomModel.PriceLevelRates?.FirstOrDefault(x => x.PriceLevelType == priceLevel.PriceLevelType);
                if (uomPriceLevel != null)
                {
                    priceLevel.Rate = uomPriceLevel.SalesPrice;
                    priceLevel.Model.UnitOfMeasureId = uomPriceLevel.UnitOfMeasureId;
                }
            }
        }

        /// <summary>
        /// Resolves a price level view model from the container, starts its Initialize without
        /// awaiting, then assigns the model.
        /// </summary>
        private Core.PriceLevels.PriceLevelRateViewModel MapPriceLevelViewModel(SellingItemPriceLevelModel model)
        {
            var vm = Core.Locators.DependencyLocatorBase.DependencyContainer.Resolve<Core.PriceLevels.PriceLevelRateViewModel>();
            vm.Initialize().Forget();
            vm.Model = model;
            return vm;
        }

        /// <summary>
        /// Searches units of measure limited to the selected item's UnitOfMeasureSetId, with the
        /// same replace-or-append paging as the other searches.
        /// </summary>
        async Task<bool> SearchUnitsOfmeasure(SearchFilterModel filter)
        {
            var measures = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter
            {
                UnitOfMeasureSetId = SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(measures);
            }
            else
            {
                UnitOfMeasures.AddRange(measures);
            }

            return measures.Any();
        }

        /// <summary>
        /// Returns null when the measure did not change, so no conversion runs.
        /// </summary>
        private async Task<SaleOrderItemUomModel> SetUnitOfMeasure(UnitOfMeasureDto value)
        {
            var oldMeasure = Model.UnitOfMeasure;

            if (!SetProperty(() => SelectedUnitOfMeasure, () => Model.UnitOfMeasure, Model, value))
            {
                return null;
            }

            return await UpdateItemCost(oldMeasure, value);
        }

        /// <summary>
        /// Converts rate, invoice, ordered, shipped and original quantities from the old measure to
        /// the new one. When the old measure is null, the last remembered measure is used, and
        /// nothing happens when the new measure is null.
        /// </summary>
        private async Task<SaleOrderItemUomModel> UpdateItemCost(UnitOfMeasureDto? oldMeasure, UnitOfMeasureDto? newMeasure)
        {
            if (oldMeasure != null)
            {
                _lastSelectedMeasure = oldMeasure;
            }

            if (newMeasure != null)
            {
                oldMeasure ??= _lastSelectedMeasure;

                var uomModel = await _unitOfMeasureManager.RecalculateItemRate(Rate, oldMeasure, newMeasure, SelectedItem?.ItemCost, SelectedItem?.AdditionalInfo?.AvgCost, SelectedItem?.AdditionalInfo?.ListCost, PriceLevelRates.Select(x => x.Model).ToList(), ordered: OrderedQty, shipped: ShippedQty, originalQty: OriginalQty, invoiceQty: Qty);
                Qty = uomModel.InvoiceQty;
                OrderedQty = uomModel.Ordered;
                ShippedQty = uomModel.Shipped;
                OriginalQty = uomModel.OriginalQty;
                // Rate goes straight to the model and the change is raised by hand;
                // CalculateAmount at the end uses the converted rate and quantity together.
                Model.Rate = uomModel.Rate;
                RaisePropertyChanged(() => Rate);
                UpdatePricesByUom(uomModel);

                // Available stock is reloaded in the new measure for the parent's warehouse: by
                // line id for saved lines, by item id otherwise.
                if (!DisableQtyCheckByItemType)
                {
                    RealAvailableQty = Model.Id != null 
                        ? await _invoiceService.LoadAvailableInStock(Model.Id.Value, newMeasure.Id.Value, ParentViewModel.Warehouse?.Id) 
                        : await _unitOfMeasureManager.LoadAvailableQty(SelectedItem.Id.Value, newMeasure.Id, ParentViewModel.Warehouse?.Id);
                }
                
                CalculateAmount();
                return uomModel;
            }

            return null;
        }
        #endregion

        #region Items
        

        /// <summary>
        /// Shows the parent's busy state around creating a new item from the typed search text, and
        /// always returns true.
        /// </summary>
        async Task<bool> AddNewItem(string value)
        {
            ParentViewModel.Wait(true);

            await _archiveItemManager.AddNewItem(new ArchiveItemOpenDialogParam
            {
                Search = value,
                CustomerId = ParentViewModel.SelectedCustomer?.Id,
                WarehouseId = ParentViewModel.Warehouse?.Id,
                UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.SalesOrder,
            });

            ParentViewModel.Wait(false);

            return true;
        }

        protected async Task<bool> OpenArchiveItemsDialog(string search)
        {
            var success = await _archiveItemManager.OpenAddItemDialog(new ArchiveItemOpenDialogParam
            {
                Search = search,
                CustomerId = ParentViewModel.SelectedCustomer?.Id,
                WarehouseId = ParentViewModel.Warehouse?.Id,
                UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.SalesOrder,
            });

            return success;
        }

        #endregion

        /// <summary>
        /// Event handlers cannot be awaited, so the archive result is added without waiting.
        /// </summary>
        protected void AddSearchResultFromArchiveEventHandler(object sender, AddItemFromArchiveResultEventArgs e)
        {
            _ = AddSearchResultFromArchive(e.Data);
        }

        protected async Task<bool> AddSearchResultFromArchive(AddItemFromArchiveResult? result)
        {
            return await this.AddSearchResultFromArchiveToOrderItem(result);
        }

        /// <summary>
        /// Paired with DestroyInternal, which removes the same two handlers.
        /// </summary>
        protected override void AttachEvents()
        {
            _archiveItemManager?.AddSearchResultFromArchive.Add(AddSearchResultFromArchiveEventHandler);
            ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
        }

        /// <summary>
        /// Replaces this row with a group header at the same index, then inserts one sub-item per
        /// member item followed by a footer. For example, a row at index 4 with three members gives
        /// header 4, sub-items 5–7 and footer 8.
        /// </summary>
        private async Task InitGroupItem(SellingItemModel item)
        {
            // A header that already has a temporary group id has been expanded, so the method
            // returns.
            if (this is InvoiceGroupItemViewModel groupHeader && groupHeader.TempGroupId != Guid.Empty)
            {
                return;
            }

            var header = await ParentViewModel.InitGroupItem();
            // A new temporary id links the unsaved header, sub-items and footer until the rows get
            // real ids.
            header.TempGroupId = Guid.NewGuid();
            header.SelectedItem = item;

            var index = ParentViewModel.OrderItems.IndexOf(this);

            ParentViewModel.OrderItems.RemoveAt(index);

            ParentViewModel.OrderItems.Insert(index, header);

            var groupItems = await ItemService.LoadGroupSellingItems(item.Id.Value, ParentViewModel?.SelectedCustomer?.Id, ParentViewModel?.Warehouse?.Id);

            foreach (var groupItem in groupItems)
            {
                var initGroupSubItem = await ParentViewModel.InitGroupSubItem();
                initGroupSubItem.SelectedItem = groupItem;
                initGroupSubItem.TempGroupId = header.TempGroupId;
                // Each member's default quantity and OrderedInGroup both come from its
                // OrderedInGroup value.
                initGroupSubItem.Qty = groupItem.AdditionalInfo?.OrderedInGroup;
                initGroupSubItem.OrderedInGroup = groupItem.AdditionalInfo?.OrderedInGroup;
                ParentViewModel.OrderItems.Insert(++index, initGroupSubItem);
            }

            var initGroupFooterItem = await ParentViewModel.InitGroupFooterItem();
            initGroupFooterItem.TempGroupId = header.TempGroupId;
            ParentViewModel.OrderItems.Insert(++index, initGroupFooterItem);

            // Group amounts, invoice total and counts are refreshed once, after all rows are in
            // place.
            header.UpdateFooterAndHeaderAmount(false);

            ParentViewModel.UpdateTotal();
            ParentViewModel.UpdateCounts();
        }

        /// <summary>
        /// A discount item is valid only with a negative total, and a null total fails; every other
        /// item type passes.
        /// </summary>
        private bool ValidateDiscountItemAmount()
        {
            if (Model.ItemType != ItemType.DiscountItem)
            {
                return true;
            }

            return TotalAmount < 0;
        }

        /// <summary>
        /// Removing the subtotal flag and its description makes the parent recompute subtotal
        /// amounts.
        /// </summary>
        private void DeleteSubtotal()
        {
            IsSubtotal = false;
            Model.SubtotalDescription = null;
            ParentViewModel.CalculateSubtotalAmount();
        }

        private bool ValidateSalesTaxItem()
        {
            return !IsSalesTax(ParentViewModel.TaxItem);
        }

        /// <summary>
        /// Searches the Locations dynamic dictionary and maps each entry's Value to Name. The area
        /// list is replaced on every search, with no paging.
        /// </summary>
        private async Task<bool> SearchAreasByName(SearchFilterModel filter)
        {
            var data = (await _dynamicDictionaryService.SearchItems(new OMS.Models.Shared.Filter.DynamicDictionary.DynamicDictionaryItemFilter
            {
                Name = filter.Search,
                DictionaryType = OMS.Shared.Common.Enums.Dictionaries.DynamicDictionaryType.Locations
            })).ToArray();

            var listData = data?.Select(x => new NameDescriptionDto
            {
                Id = x.Id,
                Name = x.Value,
                Description = x.Description
            }).ToList();


            DynamicDictionaryAreas = new ObservableRangeCollection<NameDescriptionDto>(listData);

            return data.Any();
        }

        private void GroupValidationStateChanged(object sender, OMS.Core.Base.Events.GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            ParentViewModel?.GroupValidationStateChanged(sender, e);
        }

        public DelegateCommand CheckCustomerDescriptionCommand => GetCommand(() => CheckCustomerDescriptionCommand, CheckCustomerDescription);

        public AsyncDelegateCommand<KeyEventArgs> OpenQtyCalculatorCommand => GetAsyncCommand(() => OpenQtyCalculatorCommand, OpenQtyCalculator);

        public AsyncDelegateCommand<KeyEventArgs> OpenAmountCalculatorCommand => GetAsyncCommand(() => OpenAmountCalculatorCommand, OpenAmountCalculator);

        public AsyncDelegateCommand<KeyEventArgs> OpenRateCalculatorCommand => GetAsyncCommand(() => OpenRateCalculatorCommand, OpenRateCalculator);

        /// <summary>
        /// Compares the default description text with the item's own description, case-sensitively.
        /// For example, a null item description and text "abc" give true; a null description with
        /// blank text gives false.
        /// </summary>
        public bool IsDescriptionChanged
        {
            get
            {
                var text = Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Text;

                return SelectedItem != null
                       && (SelectedItem.Description == null && !string.IsNullOrWhiteSpace(text)
                           || SelectedItem.Description != null && !SelectedItem.Description.Equals(text, StringComparison.InvariantCulture));
            }
        }

        public bool IsCustomerDescriptionSet { get { return Model.IsCustomerDescriptionSet; } set { Model.IsCustomerDescriptionSet = value; } }

        /// <summary>
        /// Asks about linking the description to the customer only when linking is enabled, the
        /// text changed and automatic linking is off. Automatic linking always sets the flag, and
        /// the parent is always marked changed.
        /// </summary>
        public void CheckCustomerDescription()
        {
            if (ParentViewModel.LinkItemDescriptionToCustomer && IsDescriptionChanged && !ParentViewModel.AutomateLinkingItemDescriptionToCustomer)
            {
                IsCustomerDescriptionSet = (_messageDialog.Show(Resources.Dictionary.m_wantToSetCustomerDescription,
                                               Shared.Common.Enums.MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes);
            }

            if (ParentViewModel.AutomateLinkingItemDescriptionToCustomer)
            {
                IsCustomerDescriptionSet = true;
            }

            ParentViewModel.Changed = true;
        }

        

        /// <summary>
        /// The value is assigned only when the calculator returns something different, so the
        /// setter's recalculation runs only on a real change.
        /// </summary>
        private async Task<bool> OpenQtyCalculator(KeyEventArgs args)
        {
            if (!CanChangeQty)
            {
                return false;
            }

            var currentQty = await _calculatorManager.OpenAmountCalculatorDialog(args, Qty, true);

            if (currentQty != Qty)
            {
                Qty = currentQty;
            }

            return true;
        }

        /// <summary>
        /// Amount and rate calculators require edit rights on the parent instead of CanChangeQty.
        /// </summary>
        private async Task<bool> OpenAmountCalculator(KeyEventArgs args)
        {
            if (!ParentViewModel.CanModify)
            {
                return false;
            }

            var amount = await _calculatorManager.OpenAmountCalculatorDialog(args, TotalAmount, false);

            if (amount != TotalAmount)
            {
                TotalAmount = amount;
            }

            return true;
        }

        private async Task<bool> OpenRateCalculator(KeyEventArgs args)
        {
            if (!ParentViewModel.CanModify)
            {
                return false;
            }

            var rate = await _calculatorManager.OpenAmountCalculatorDialog(args, Rate, false);

            if (rate != Rate)
            {
                Rate = rate;
            }

            return true;
        }

        

        #region Packages

        

        #region CartonCBM

        public SimpleAsyncDelegateCommand OpenCartonCBMSelectorCommand =>
            GetAsyncCommand(() => OpenCartonCBMSelectorCommand, OpenCartonCBMSelector);

        public bool IsCasedUom => SelectedUnitOfMeasure?.IsCased ?? false;

        /// <summary>
        /// Warns when the case count is fractional, for example 2.5; a whole number such as 3 gives
        /// false, and so does a null count.
        /// </summary>
        public bool WarningsCasePack
        {
            get
            {
                if (CasePack == null)
                {
                    return false;
                }
                else
                {
                    return Math.Round(CasePack.Value) != CasePack.Value;
                }
            }
        }

        public bool WarningsPallet
        {
            get
            {
                if (NumberOfPallets == null)
                {
                    return false;
                }
                else
                {
                    return Math.Round(NumberOfPallets.Value) != NumberOfPallets.Value;
                }
            }
        }

        /// <summary>
        /// Carton rules can be chosen only for a saved item that has selling carton rules, and only
        /// when the parent uses cases.
        /// </summary>
        public bool CanSelectCartonCBMRule
        {
            get
            {
                if (SelectedItem?.Id != null)
                {
                    if (SelectedItem.AdditionalInfo?.HasSellingCartonCBMRules == true)
                    {
                        return ParentViewModel?.UseCases == true;
                    }
                }

                return false;
            }
        }

        public OMS.Models.Shared.CartonCBMRules.CartonCBMRuleDto SelectedCartonCBMRule { get => Model.CartonCBMRule; set => SetProperty(() => SelectedCartonCBMRule, () => Model.CartonCBMRule, Model, value); }
        public virtual decimal? QtyCasePack { get => Model.QtyCasePack; set => SetProperty(() => QtyCasePack, () => Model.QtyCasePack, Model, value); }
        public virtual decimal? CasePack { get => Model.CasePack; set => SetProperty(() => CasePack, () => Model.CasePack, Model, value); }
        public decimal? CasePerPallet => Model.CasePerPallet;
        public bool IsUomBasedCase => SelectedUnitOfMeasure?.IsCased ?? false;
        public decimal? NumberOfPallets => Model.NumberOfPallets;


        /// <summary>
        /// Does nothing unless the case count or pallet count is fractional; otherwise it applies
        /// the manager's rounded result.
        /// </summary>
        public void Roundup()
        {
            if (!WarningsCasePack && !WarningsPallet) return;

            var result = _cartonCaseManager.Roundup(GetCartonCaseManagerModel());

            ApplyCartonCaseManagerResult(result);
        }

        private void RevalidateCases()
        {
            Validate(() => QtyCasePack);
            Validate(() => CasePack);
            Validate(() => CasePerPallet);
            Validate(() => NumberOfPallets);

            RaisePropertyChanged(() => QtyCasePack);
            RaisePropertyChanged(() => CasePack);
            RaisePropertyChanged(() => CasePerPallet);
            RaisePropertyChanged(() => NumberOfPallets);

            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Opens the carton rule selector for the current item, rule, quantity and unit of measure.
        /// The chosen action decides whether the rule's quantity or the current quantity is kept.
        /// </summary>
        private async Task OpenCartonCBMSelector()
        {
            ViewParams["InputParameter"] = new Domain.Models.CartonCBM.CartonCBMRuleSelectorModel()
            {
                ItemId = SelectedItem.Id.Value,
                RuleType = OMS.Shared.Common.Enums.CartonCBMRules.CartonCBMRuleType.SellingCarton,
                Extended = true,
                CartonCBMRule = SelectedCartonCBMRule,
                CurrentQty = Qty,
                UnitOfMeasure = SelectedUnitOfMeasure
            };

            var result = _navigationExplorer.ShowCartonCBMRuleSelectorEditDialog().GetOutputResult<Domain.Models.CartonCBM.CartonCBMRuleSelectorResultModel>();

            if (result != null)
            {
                if (result.ActionType == OMS.Shared.Common.Enums.CartonCBMRules.CartonCBMRuleActionType.UseRuleQty)
                {
                    var casePack = CasePack;

                    var itemUomModel = await SetCartonCBMRule(result.Rule);

                    // With no UOM result, Model.CasePack is cleared first so that restoring the
                    // old value counts as a change and is announced.
                    if (itemUomModel == null)
                    {
                        Model.CasePack = null;
                        CasePack = casePack;
                    }
                    else
                    {
                        // Clearing the model quantity first makes the Qty setter see a change and
                        // recalculate the amount even if the value is the same.
                        Model.Qty = null;
                        Qty = itemUomModel.InvoiceQty;
                    }
                }
                else if (result.ActionType == OMS.Shared.Common.Enums.CartonCBMRules.CartonCBMRuleActionType.UseCurrentQty)
                {
                    var qty = Qty;
                    await SetCartonCBMRule(result.Rule);

                    Model.Qty = null;
                    Qty = qty;
                }
            }
        }

        /// <summary>
        /// Derives case, per-case, per-pallet and pallet counts from the current quantity, passing
        /// the parent's choice not to recalculate quantity after the unit per case changes.
        /// </summary>
        public void CalculateCasesByQty()
        {
            var result = _cartonCaseManager.CalculateCasesByQty(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);

            Model.CasePack = result.CasePack;
            Model.QtyCasePack = result.QtyCasePack;
            Model.CasePerPallet = result.CasePerPallet;
            Model.NumberOfPallets = result.NumberOfPallets;

            RaisePropertyChanged(() => WarningsCasePack);
            RaisePropertyChanged(() => WarningsPallet);
            RevalidateCases();
        }

        /// <summary>
        /// Writes all four packing values at once and revalidates them, without recalculating the
        /// amount.
        /// </summary>
        public void UpdatePackingInfo(decimal? qtyCasePack, decimal? casePack, decimal? casePerPallet, decimal? numberOfPallets)
        {
            Model.QtyCasePack = qtyCasePack;
            Model.CasePack = casePack;
            Model.CasePerPallet = casePerPallet;
            Model.NumberOfPallets = numberOfPallets;

            RevalidateCases();
        }

        /// <summary>
        /// Takes a snapshot of the line's packing values, quantity, unit of measure, case UOMs and
        /// carton rule for the carton/case manager.
        /// </summary>
        private OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel GetCartonCaseManagerModel()
        {
            return new OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel
            {
                QtyCasePack = this.Model.QtyCasePack,
                CasePack = this.Model.CasePack,
                CasePerPallet = this.Model.CasePerPallet,
                NumberOfPallets = this.Model.NumberOfPallets,
                Qty = this.Qty,
                UnitOfMeasure = this.SelectedUnitOfMeasure,
                CaseUnitOfMeasures = this.Model.CaseUnitOfMeasures?.Cast<OMS.Shared.Common.Interfaces.IUnitOfMeasure>().ToList(),
                CartonCbmRule = this.SelectedCartonCBMRule
            };
        }

        /// <summary>
        /// Applies a rounding result: the quantity goes straight to the model and is validated.
        /// QtyCasePack is cleared first so its setter raises a change, and the amount is
        /// recalculated last from the new quantity.
        /// </summary>
        private void ApplyCartonCaseManagerResult(OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerResult result)
        {
            Model.Qty = result.OrderItemQty;
            Validate(() => Qty);
            RaisePropertyChanged(nameof(Qty));

            Model.QtyCasePack = null;
            QtyCasePack = result.QtyCasePack;
            Model.CasePerPallet = result.CasePerPallet;
            Model.NumberOfPallets = result.NumberOfPallets;
            RevalidateCases();

            CalculateAmount();

            RaisePropertyChanged(() => IsUomBasedCase);
        }

        /// <summary>
        /// Clears the carton rule and every packing value, and announces each change.
        /// </summary>
        private void ResetPackage()
        {
            Model.CartonCBMRule = null;
            Model.QtyCasePack = null;
            Model.CasePack = null;
            Model.CasePerPallet = null;
            Model.NumberOfPallets = null;

            RaisePropertyChanged(() => IsUomBasedCase);
            RaisePropertyChanged(() => SelectedCartonCBMRule);
            RaisePropertyChanged(() => QtyCasePack);
            RaisePropertyChanged(() => CasePack);
            RaisePropertyChanged(() => CasePerPallet);
            RaisePropertyChanged(() => NumberOfPallets);
        }

        #endregion

        #endregion
    }
}
