/*
 * Keeps one editable line of a customer credit in step with its CustomerCreditItemModel: item,
 * unit of measure, quantity, rate, amount, discount, restocking fee, tax, cost source, case and
 * pallet figures and lot display. Choosing an item goes through SetItem into SetItemAsync, which
 * loads the item's additional info and then sets tax code, unit of measure, price levels, rate and
 * quantity. Changes to quantity, rate or case figures end in CalculateAmount, which rebuilds
 * amount, weight, discount, restocking fee, total and tax and then asks the parent credit to
 * update its totals. Lines can also be filled from an invoice return, a last-sold entry or an
 * archive search. The parent view model supplies customer, warehouses, tax rate, status, packing
 * items and settings, and AttachEvents subscribes to handlers that DestroyInternal removes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Events;
using OMS.Core.Managers;
using OMS.Domain.Models.CartonCBM;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Managers.InventoryLocations;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.CustomerCredit.InvoiceReturn;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Taxes;
using OMS.Navigation;
using OMS.Remote.Mappers.CustomerCredit;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Data.Models;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Helpers.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UnitOfMeasure.Models.Item;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.ArchiveItem.Models;
using OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice.Models;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.CustomerCredit.Edit
{
    public partial class CustomerCreditItemViewModel : BaseOrderItemWithCustomDataViewModel<CustomerCreditItemModel,
        CustomerCreditViewModel>, IDiscountableItemModel
    {
        /// <summary>
        /// Shows the discount price dialog and the carton CBM rule selector dialog; both take their
        /// input through ViewParams before the call.
        /// </summary>
        private readonly NavigationExplorer _navigationExplorer;

        /// <summary>
        /// Tax code and tax item services resolve invoice-return tax ids when no preloaded lookup
        /// has them; the tax code service also feeds the tax code search.
        /// </summary>
        private readonly TaxCodeService _taxCodeService;
        private readonly TaxItemService _taxItemService;
        /// <summary>
        /// Converts the rate and invoice quantities between units of measure, searches units within
        /// the item's set and loads cased units for an item.
        /// </summary>
        private readonly UnitOfMeasureManager _unitOfMeasureManager;
        /// <summary>
        /// Loads items for the search and barcode commands, plus additional info and price levels
        /// for a chosen item, always scoped to the credit's customer and warehouses.
        /// </summary>
        private readonly ItemService _itemService;
        private readonly InventoryLocationsManager _inventoryLocationsManager;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Computes cases, pallets, weight and quantity from the snapshot built by
        /// GetCartonCaseManagerModel.
        /// </summary>
        private readonly ICartonCaseManager _cartonCaseManager;
        private readonly IArchiveItemManager _archiveItemManager;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly CustomerCreditItemMapper _customerCreditItemMapper;

        private bool _isHidden;
        private bool _canChangeQty;
        /// <summary>
        /// The line total is not stored on the model: UpdateTotalAmount derives it from Amount
        /// minus the line's own discount and restocking fee.
        /// </summary>
        private decimal? _totalAmount;

        /// <summary>
        /// Filled only by the first page of the tax code search.
        /// </summary>
        private ObservableRangeCollection<TaxCodeDto> _taxCodes;

        private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;
        /// <summary>
        /// Remembers the last non-null unit, so moving from no unit back to a unit can still
        /// convert the rate from the unit used before.
        /// </summary>
        private UnitOfMeasureDto _lastSelectedUnitOfMeasure;
        private ObservableRangeCollection<SellingItemModel> _items;
        private ObservableCollection<InventoryLocationDto> _locations;

        /// <summary>
        /// Set straight on the field in Map when the stored line already has a discount, so
        /// CalculateAmount keeps recomputing it; this raises no change notice.
        /// </summary>
        private bool _isDiscountApplied;
        private PriceLevelRateViewModel _selectedPriceLevelRate;
        /// <summary>
        /// Holds the converted item, average and list cost text built by UpdatePricesByUom.
        /// </summary>
        private string _rateInfoMessage;
        /// <summary>
        /// Stays null until MapPriceLevels runs for the item; each run replaces the whole list.
        /// </summary>
        private ObservableRangeCollection<PriceLevelRateViewModel> _priceLevelRates;
        /// <summary>
        /// Set in Map when the stored line has a fee value and by ApplyRestockingFee; it gates
        /// RecalculateRestockingFee.
        /// </summary>
        private bool _isRestockingFeeApplied;

        /// <summary>
        /// These three flags switch off the quantity, rate and amount rules; Map and SetItemAsync
        /// set them from the item type.
        /// </summary>
        private bool _notNeedQty;
        private bool _notNeedRate;
        private bool _notNeedAmount;

        /// <summary>
        /// When true, every quantity change also raises ShowLotsQtyError, so a lot quantity
        /// mismatch shows at once.
        /// </summary>
        public bool CheckLotsAfterChangeQty;

        /// <summary>
        /// Set by CalculateTax only when the line has its own tax item; otherwise it is cleared.
        /// </summary>
        private string _taxMessage;

        /// <summary>
        /// Filled by the area search; each search replaces the list.
        /// </summary>
        private ObservableCollection<NameDescriptionDto> _dynamicDictionaryAreas;

        public CustomerCreditItemViewModel(
            IValidationManager validationManager,
            NavigationExplorer navigationExplorer,
            NavigationManager navigationManager,
            ViewParams viewParams,
            Messenger messenger,
            UnitOfMeasureManager unitOfMeasureManager,
            TaxCodeService taxCodeService,
            TaxItemService taxItemService,
            IDiscountManager discountManager,
            ItemService itemService,
            InventoryLocationsManager inventoryLocationsManager,
            MessageDialog messageDialog,
            ICartonCaseManager cartonCaseManager,
            IArchiveItemManager archiveItemManager,
            CustomDictionaryService customDictionaryService,
            DynamicDictionaryService dynamicDictionaryService,
            CustomerCreditItemMapper customerCreditItemMapper)
            : base(validationManager, viewParams, navigationManager, messenger, customDictionaryService)
        {
            _unitOfMeasureManager = unitOfMeasureManager;
            _taxCodeService = taxCodeService;
            _taxItemService = taxItemService;
            _navigationExplorer = navigationExplorer;
            DiscountManager = discountManager;
            _itemService = itemService;
            _inventoryLocationsManager = inventoryLocationsManager;
            _messageDialog = messageDialog;
            _cartonCaseManager = cartonCaseManager;
            _archiveItemManager = archiveItemManager;
            _dynamicDictionaryService = dynamicDictionaryService;
            _customerCreditItemMapper = customerCreditItemMapper;
            // Items starts as an empty collection so the item list binding has something to show
            // before the first search replaces it.
            Items = new ObservableRangeCollection<SellingItemModel>();
        }

        /// <summary>
        /// The search commands feed paged autocompletes: SearchFilterModel gives the text, Skip and
        /// Take, and each handler returns whether the page had results.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
            GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync);

        public AsyncDelegateCommand<string> AddNewItemOrderCommand =>
            GetAsyncCommand(() => AddNewItemOrderCommand, AddNewItem);

        public AsyncDelegateCommand<ResolveExactMatchModel> ResolveItemExactMatchCommand =>
            GetAsyncCommand(() => ResolveItemExactMatchCommand, ResolveItemExactMatch);

        public AsyncDelegateCommand<string> OpenAddItemDialogCommand =>
            GetAsyncCommand(() => OpenAddItemDialogCommand, OpenArchiveItemsDialog);

        public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfmeasureCommand =>
            GetAsyncCommand(() => SearchUnitsOfmeasureCommand, SearchUnitsOfMeasures);

        public AsyncDelegateCommand<SearchFilterModel> LoadLocationsByNameCommand =>
            GetAsyncCommand(() => LoadLocationsByNameCommand, LoadLocationsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchTaxCodesByNameCommand =>
            GetAsyncCommand(() => SearchTaxCodesByNameCommand, SearchTaxCodesByName);

        /// <summary>
        /// The discount dialog opens as view-only; only the restocking fee dialog edits the line.
        /// </summary>
        public DelegateCommand OpenDiscountCommand => GetCommand(() => OpenDiscountCommand, OpenDiscount);

        public DelegateCommand OpenRestockingFeeCommand => GetCommand(() => OpenRestockingFeeCommand, OpenRestockingFee);

        public AsyncDelegateCommand<SearchFilterModel> SearchAreasByNameCommand =>
            GetAsyncCommand(() => SearchAreasByNameCommand, SearchAreasByName);

        public decimal? NotTrackableItemCost => Model.NotTrackableItemCost;

        public decimal? NotTrackableTotalCost => Model.NotTrackableTotalCost;

        /// <summary>
        /// Replacing this object is how CalculatedCost turns a line with a chosen source into a
        /// manual entry.
        /// </summary>
        public CustomerCreditCostSourceDto CustomerCreditCostSourceDto { get => Model.CustomerCreditCostSourceDto; set { Model.CustomerCreditCostSourceDto = value; RaisePropertyChanged(() => CustomerCreditCostSourceDto); } }

        /// <summary>
        /// Edits the cost behind the line's cost source rather than the credit rate.
        /// </summary>
        public decimal? CalculatedCost
        {
            get => CustomerCreditCostSourceDto?.CalculatedCost;
            set
            {
                // If a cost source exists and the value changed, a non-manual source is replaced
                // by a new ManualEntry source that keeps the line and item ids but drops the
                // source date and reference. A manual source is only updated in place. In both
                // cases a null value is stored as 0. For example, a source showing 12.50 edited to
                // 10 becomes ManualEntry with cost 10 and no reference.
                if (CustomerCreditCostSourceDto is not null)
                {
                    if (CustomerCreditCostSourceDto.CalculatedCost != value)
                    {
                        if (CustomerCreditCostSourceDto.CostSource != CustomerCreditCostSourceType.ManualEntry)
                        {
                            CustomerCreditCostSourceDto = new CustomerCreditCostSourceDto
                            {
                                CustomerCreditItemId = CustomerCreditCostSourceDto.CustomerCreditItemId,
                                ItemId = CustomerCreditCostSourceDto.ItemId,
                                CalculatedCost = value ?? 0,
                                CostSource = CustomerCreditCostSourceType.ManualEntry,
                                SourceDate = null,
                                SourceReferenceId = null,
                                SourceReferenceName = null,
                            };
                        }
                        else
                        {
                            CustomerCreditCostSourceDto.CalculatedCost = value ?? 0;
                            RaisePropertyChanged(() => CalculatedCost);
                        }
                    }
                }
                else if (CustomerCreditCostSourceDto is null && value is not null)
                {
                    CustomerCreditCostSourceDto = new()
                    {
                        CustomerCreditItemId = Model.Id ?? 0,
                        ItemId = SelectedItem?.Id ?? 0,
                        CalculatedCost = value.Value,
                        CostSource = CustomerCreditCostSourceType.ManualEntry,
                        SourceDate = null,
                        SourceReferenceId = null,
                        SourceReferenceName = null,
                    };
                }
            }
        }

        /// <summary>
        /// Returns the DescriptionAttribute text of the cost source enum member, falls back to the
        /// member name, and shows a prompt when there is no source.
        /// </summary>
        public string CostSourceDescription
        {
            get
            {
                CustomerCreditCostSourceType? costSource = CustomerCreditCostSourceDto?.CostSource;

                if (!HasCostSource || !costSource.HasValue)
                {
                    return "Select Cost Source";
                }

                // Looks the member up by the enum's name string; a value with no named member
                // finds nothing and falls through to ToString.
                MemberInfo[] memberInfo = typeof(CustomerCreditCostSourceType).GetMember(costSource?.ToString()!);
                if (memberInfo?.Length > 0)
                {
                    var myAttributes = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (myAttributes?.Length > 0)
                    {
                        return ((DescriptionAttribute)myAttributes[0]).Description;
                    }
                }

                return costSource.ToString();
            }
        }

        /// <summary>
        /// True when the line's cost comes from a chosen cost source.
        /// </summary>
        public bool HasCostSource => CustomerCreditCostSourceDto != null;

        /// <summary>
        /// True when the line was returned against an invoice.
        /// </summary>
        public bool HasSourceInvoice => Model.SourceInvoiceId.HasValue;

        /// <summary>
        /// The id of the line's item; null on an empty line.
        /// </summary>
        public long? ItemId => Model.Item?.Id;

        /// <summary>
        /// The abbreviation of the line's unit of measure.
        /// </summary>
        public string Uom => SelectedUnitOfMeasure?.Abbreviation;

        /// <summary>
        /// The line's weight as used in the credit's delivery totals.
        /// </summary>
        public decimal TotalWeight => Weight ?? 0;

        /// <summary>
        /// The line's number of cases and of pallets, for the delivery totals.
        /// </summary>
        public decimal? CasesCount => CasePack;

        public decimal? PalletsCount => NumberOfPallets;

        /// <summary>
        /// True when the line is taxed (its tax code is a taxable one).
        /// </summary>
        public bool Tax => SelectedTaxCode?.Type == TaxCodeType.Taxable;

        #region Inherit Properties

        public bool IsHidden
        {
            get => _isHidden;
            set => SetProperty(() => IsHidden, ref _isHidden, value);
        }

        public bool CanChangeQty
        {
            get => _canChangeQty;
        }

        /// <summary>
        /// The returned-quantity cap is lifted on a completed credit or when the invoice quantity
        /// is exactly 0; a null invoice quantity does not count as 0.
        /// </summary>
        public bool NotNeedCheckReturnQty =>
            ParentViewModel.Status == CustomerCreditStatus.Completed || InvoiceItemQty == 0;

        public bool NotNeedQty
        {
            get => _notNeedQty;
            set => SetProperty(() => NotNeedQty, ref _notNeedQty, value);
        }

        public bool NotNeedRate
        {
            get => _notNeedRate;
            set => SetProperty(() => NotNeedRate, ref _notNeedRate, value);
        }

        public bool NotNeedAmount
        {
            get => _notNeedAmount;
            set => SetProperty(() => NotNeedAmount, ref _notNeedAmount, value);
        }

        /// <summary>
        /// A location is needed only for inventory or assembly items on a credit that tracks
        /// inventory; with no item it is not needed.
        /// </summary>
        public bool NotNeedLocation => ParentViewModel.Model.NotTrackableInventoryOrder || SelectedItem == null || !SelectedItem.Type.IsInventoryOrAssembly();

        /// <summary>
        /// No tax code is required without an item, for an empty item, when the credit does not
        /// support tax, or for other-charge and sales-tax items.
        /// </summary>
        public virtual bool IsDisableValidationSelectedTaxCode =>
            SelectedItem == null || SelectedItem.IsEmpty || !ParentViewModel.SupportTax
            || SelectedItem.Type == ItemType.OtherChargeItem || SelectedItem.Type == ItemType.SalesTaxItem;

        [RequiredRule(Order = 0, RuleGroup = "Items Tab",
            IsDisableValidationProperty = nameof(NotNeedLocation))]
        public InventoryLocationDto SelectedLocation
        {
            get => Model.InventoryLocation;
            set => SetProperty(() => SelectedLocation, () => Model.InventoryLocation, Model, value);
        }

        /// <summary>
        /// Computes discount amounts from a rate and a base amount; both the discount and the
        /// restocking fee go through it.
        /// </summary>
        protected IDiscountManager DiscountManager { get; }

        public long? Id => Model.Id;

        public long? GroupId { get => Model.GroupId; set => SetProperty(() => GroupId, () => Model.GroupId, Model, value); }

        public bool IsDamaged => Model.IsDamaged;

        public long? ImageId => Model.ImageId;

        public AttentionNeededReasonDto AttentionNeededReason => Model.AttentionNeededReason;

        /// <summary>
        /// MemberNotNullWhen tells the compiler AttentionNeededReason is not null wherever this is
        /// true.
        /// </summary>
        [MemberNotNullWhen(true, nameof(AttentionNeededReason))]
        public bool HasAttentionNeeded => AttentionNeededReason is not null;

        public string? AttentionNeededUserName => Model.AttentionNeededUserName;

        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;

        /// <summary>
        /// The setter starts SetItem without awaiting it, so loading additional info, price levels
        /// and the rest finishes after the setter returns. Code that needs the line fully set up
        /// awaits SetItem instead.
        /// </summary>
        [RequiredRule(Order = 0, RuleGroup = "Items Tab")]
        public SellingItemModel SelectedItem
        {
            get => Model.Item;
            set => SetItem(new SetItemModel { Item = value }).Forget();
        }

        /// <summary>
        /// A negative rate is refused only for inventory and assembly items; other item types, such
        /// as charges, may carry one.
        /// </summary>
        public bool NotNegativeRateValidationEnabled
        {
            get =>
                SelectedItem?.Type is ItemType.InventoryItem or ItemType.AssemblyItem;
        }

        /// <summary>
        /// A rate is required unless NotNeedRate is set. Setting a different value recomputes
        /// amount, discount, fee, total and tax through CalculateAmount; the same value does
        /// nothing.
        /// </summary>
        [RequiredRule(Order = 0, RuleGroup = "Items Tab",
            IsDisableValidationProperty = nameof(NotNeedRate))]
        [NotNegativeRule(Order = 1, RuleGroup = "Items Tab",
            ErrorMessage = "Negative Rate is not allowed",
            IsEnableValidationProperty = nameof(NotNegativeRateValidationEnabled))]
        public virtual decimal? ItemCost { get => Model.ItemCost; set { if (SetProperty(() => ItemCost, () => Model.ItemCost, Model, value)) CalculateAmount(); } }

        public PriceLevelType PriceLevelType { get => Model.PriceLevelType; set { Model.PriceLevelType = value; RaisePropertyChanged(() => PriceLevelType); } }

        public PriceLevelRateViewModel SelectedPriceLevelRate => _selectedPriceLevelRate;

        /// <summary>
        /// Null until MapPriceLevels has run for the current item.
        /// </summary>
        public ObservableRangeCollection<PriceLevelRateViewModel> PriceLevelRates
        {
            get => _priceLevelRates;
        }

        public string RateInfoMessage
        {
            get => _rateInfoMessage;
            set => SetProperty(() => RateInfoMessage, ref _rateInfoMessage, value);
        }

        public ObservableRangeCollection<SellingItemModel> Items
        {
            get => _items;
            set => SetProperty(() => Items, ref _items, value);
        }

        public ObservableRangeCollection<TaxCodeDto> TaxCodes { get => _taxCodes; set => SetProperty(() => TaxCodes, ref _taxCodes, value); }

        [RequiredRule(RuleGroup = "Items Tab",
            IsDisableValidationProperty = nameof(IsDisableValidationSelectedTaxCode))]
        public virtual TaxCodeDto? SelectedTaxCode
        {
            get => Model.TaxCode;
            set => SetProperty(() => SelectedTaxCode, () => Model.TaxCode, Model, value);
        }

        public decimal TaxAmount
        {
            get => Model.TaxAmount;
            set => SetProperty(() => TaxAmount, () => Model.TaxAmount, Model, value);
        }

        public string TaxMessage
        {
            get => _taxMessage;
            set => SetProperty(() => TaxMessage, ref _taxMessage, value);
        }

        /// <summary>
        /// Prefers the shipped quantity over the invoiced one and subtracts what was already
        /// returned. For example, invoiced 10, shipped 8, returned 3 gives 5; if both invoice
        /// figures are null, or the returned quantity is null, the result is null.
        /// </summary>
        public decimal? PossibleToReturnQty => (InvoiceShippedQty ?? InvoiceItemQty) - ReturnedQty;

        public decimal? AllocatedInventoriesQty => Model.AllocatedInventoriesQty;

        /// <summary>
        /// The rule that keeps Qty at or above the allocated inventories is off when negative
        /// inventory is allowed or the item is damaged.
        /// </summary>
        public bool NoNeedQtyValidation => SupportNegativeInventory || IsDamaged;

        /// <summary>
        /// Set from outside; it switches off the allocated-quantity rule and enables
        /// ShowNegativeInventoryWarning.
        /// </summary>
        public bool SupportNegativeInventory { get; set; }

        /// <summary>
        /// Covers the case the lifted rule no longer catches. For example, 5 units allocated and
        /// Qty 3 on a credit that allows negative inventory shows the warning, while Qty 0 or a
        /// damaged item does not.
        /// </summary>
        public bool ShowNegativeInventoryWarning
        {
            get =>
                Qty > 0 && Qty < AllocatedInventoriesQty && SupportNegativeInventory && !IsDamaged;
        }

        /// <summary>
        /// Rules run in order: required, not negative (unless NotNeedQty), at most
        /// PossibleToReturnQty (unless NotNeedCheckReturnQty), and at least AllocatedInventoriesQty
        /// (unless NoNeedQtyValidation).
        /// </summary>
        [RequiredRule(Order = 0, RuleGroup = "Items Tab")]
        [NotNegativeRule(Order = 1, RuleGroup = "Items Tab",
            IsDisableValidationProperty = nameof(NotNeedQty))]
        [LessThanOrEqualsNumericRule(
            Order = 2,
            OppositeProperty = nameof(PossibleToReturnQty),
            ErrorMessage = "The Return QTY could not be more than {0:#,0.#####}",
            RuleGroup = "Items Tab",
            IsDisableValidationProperty = nameof(NotNeedCheckReturnQty))]
        [MoreThanOrEqualsNumericRule(
            Order = 3,
            OppositeProperty = nameof(AllocatedInventoriesQty),
            ErrorMessage = "Can not be less than {0:#,0.#####} because of allocated inventories.",
            RuleGroup = "Items Tab",
            IsDisableValidationProperty = nameof(NoNeedQtyValidation))]
        public virtual decimal? Qty
        {
            get => Model.Qty;
            // Setting Qty always recalculates; SetQty leaves the rest of the line alone when the
            // value did not change.
            set => SetQty(value, true);
        }

        public decimal? ReturnedQty => Model.ReturnedQty;

        public virtual decimal? InvoiceItemQty { get => Model.InvoiceItemQty; set => SetProperty(() => InvoiceItemQty, () => Model.InvoiceItemQty, Model, value); }

        public decimal? InvoiceShippedQty { get => Model.InvoiceShippedQty; set => SetProperty(() => InvoiceShippedQty, () => Model.InvoiceShippedQty, Model, value); }

        public string? SourceInvoiceNumber => Model?.SourceInvoiceNumber;

        /// <summary>
        /// CalculateAmount and CalculateItemPrice write the amount straight to the model; this
        /// setter is for direct edits.
        /// </summary>
        public decimal? Amount { get => Model.Amount; set => SetProperty(() => Amount, () => Model.Amount, Model, value); }

        public bool CanDelete => Model.CanDelete;

        /// <summary>
        /// The setter starts SetUnitOfMeasure and does not wait for it, so the rate conversion for
        /// the new unit completes asynchronously.
        /// </summary>
        [RequiredRule(RuleGroup = "Items Tab",
            IsDisableValidationProperty = nameof(NotNeedUnitOfMeasure))]
        public UnitOfMeasureDto? SelectedUnitOfMeasure
        {
            get => Model.UnitOfMeasure;
            set => SetUnitOfMeasure(value);
        }

        public ObservableCollection<InventoryLocationDto> Locations
        {
            get => _locations;
            set => SetProperty(() => Locations, ref _locations, value);
        }

        public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures
        {
            get => _unitOfMeasures;
            set => SetProperty(() => UnitOfMeasures, ref _unitOfMeasures, value);
        }

        /// <summary>
        /// Set when the item's additional info has a unit of measure; the unit is required only in
        /// that case.
        /// </summary>
        public bool CanUseUnitsOfMeasure { get; set; }

        /// <summary>
        /// While true, CalculateAmount keeps recomputing the discount amount from the current
        /// Amount.
        /// </summary>
        public bool IsDiscountApplied { get => _isDiscountApplied; set => SetProperty(() => IsDiscountApplied, ref _isDiscountApplied, value); }

        public bool IsRestockingFeeApplied
        {
            get => _isRestockingFeeApplied;
            set => SetProperty(() => IsRestockingFeeApplied, ref _isRestockingFeeApplied, value);
        }

        /// <summary>
        /// When the discount belongs to a group, this line's DiscountAmount is not subtracted from
        /// its own total and its rate is ignored when the rate is derived back from the total.
        /// </summary>
        public bool DiscountAppliedToGroup { get => Model.DiscountAppliedToGroup; set => SetProperty(() => DiscountAppliedToGroup, () => Model.DiscountAppliedToGroup, Model, value); }

        /// <summary>
        /// Required unless NotNeedAmount is set. The setter writes only the field, and the next
        /// UpdateTotalAmount overwrites it.
        /// </summary>
        [RequiredRule(RuleGroup = "Items Tab", IsDisableValidationProperty = nameof(NotNeedAmount))]
        public decimal? TotalAmount { get => _totalAmount; set => SetProperty(() => TotalAmount, ref _totalAmount, value); }

        #endregion

        #region Discounts

        /// <summary>
        /// Amount is the amount before discount, so it is shown as the original price.
        /// </summary>
        public string DiscountInfo =>
            $"Discount: -{RoundHelper.FormatTotalString(DiscountRate)}% Original Price: ${RoundHelper.FormatTotalString(Amount)}";

        /// <summary>
        /// TotalAmount already has the fee taken off, so the fee is added back for the original
        /// price. For example, a total of 90 with a fee of 10 shows 100.
        /// </summary>
        public string RestockingFeeInfo =>
            $"Restocking Fee: -{RoundHelper.FormatTotalString(RestockingFeeRate)}% Original Price: ${RoundHelper.FormatTotalString(TotalAmount + (RestockingFeeValue ?? 0))}";

        public decimal? DiscountAmount { get => Model.DiscountAmount; set => SetProperty(() => DiscountAmount, () => Model.DiscountAmount, Model, value); }

        public decimal? DiscountRate { get => Model.DiscountRate; set => SetProperty(() => DiscountRate, () => Model.DiscountRate, Model, value); }

        public bool DiscountTaxable { get => Model.DiscountTaxable; set => SetProperty(() => DiscountTaxable, () => Model.DiscountTaxable, Model, value); }

        /// <summary>
        /// These restocking fee setters write the model and raise a notice even when the value is
        /// unchanged.
        /// </summary>
        public decimal? RestockingFeeRate { get => Model.RestockingFeeRate; set { Model.RestockingFeeRate = value; RaisePropertyChanged(() => RestockingFeeRate); } }

        public RestockingFeeType RestockingFeeType { get => Model.RestockingFeeType; set { Model.RestockingFeeType = value; RaisePropertyChanged(() => RestockingFeeType); } }

        public decimal? RestockingFeeValue { get => Model.RestockingFeeValue; set { Model.RestockingFeeValue = value; RaisePropertyChanged(() => RestockingFeeValue); } }

        public bool FeeAppliedToGroup => Model.FeeAppliedToGroup;

        public bool RestockingFeeTaxable { get => Model.RestockingFeeTaxable; set { Model.RestockingFeeTaxable = value; RaisePropertyChanged(() => RestockingFeeTaxable); } }

        /// <summary>
        /// Counts as having a fee either when one was applied in this session or when the model
        /// carries a fee value.
        /// </summary>
        public bool HasRestockingFee => IsRestockingFeeApplied || RestockingFeeValue.HasValue;

        /// <summary>
        /// Restocking fees are offered only for inventory, assembly, service and non-inventory
        /// items.
        /// </summary>
        public bool CanUseRestockingFee =>
            SelectedItem is not null &&
            (SelectedItem.Type.IsInventoryOrAssembly()
             || SelectedItem.Type == ItemType.Service
             || SelectedItem.Type == ItemType.NonInventoryItem);

        #endregion

        #region AlwaysDisabled

        public bool NotNeedUnitOfMeasure => !CanUseUnitsOfMeasure;

        public ObservableCollection<OrderNoteModel> Notes
        {
            get => Model.Notes;
            set => SetProperty(() => Notes, () => Model.Notes, Model, value);
        }

        public override List<OrderDescriptionModel> Descriptions
        {
            get => Model.Descriptions;
            set => SetProperty(() => Descriptions, () => Model.Descriptions, Model, value);
        }

        public ObservableCollection<TagModel> Tags
        {
            get => Model.Tags;
        }

        /// <summary>
        /// Set by ShowSelectedSellingItemCostWarning; the caller raises the notice there.
        /// </summary>
        public string? CostWarningMessage { get; set; }

        public List<BrandDto> SelectedBrands => Model.Brands;

        public List<NameDescriptionDto> SelectedCategories => Model.Categories;

        public ObservableCollection<NameDescriptionDto> DynamicDictionaryAreas
        {
            get => _dynamicDictionaryAreas;
            set => SetProperty(() => DynamicDictionaryAreas, ref _dynamicDictionaryAreas, value);
        }

        public NameDescriptionDto SelectedArea => Model.DynamicDictionaryArea;

        /// <summary>
        /// False when there is no item, so a customer change can override the rate.
        /// </summary>
        public bool DontOverrideRateOnCustomerChange => Model.Item?.DontOverrideRateOnCustomerChange ?? false;

        #endregion

        /// <summary>
        /// NotNeedLocation depends on the parent's tracking setting and on the item, which can
        /// change while the location stays the same. The flag is refreshed first so the required
        /// rule sees its new state before the location is revalidated.
        /// </summary>
        public void RaiseSelectedLocationValidatation()
        {
            RaisePropertyChanged(() => NotNeedLocation);
            Validate(() => SelectedLocation);
            RaisePropertyChanged(() => SelectedLocation);
        }

        /// <summary>
        /// TaxCodeHelper picks from the customer's and the item's default tax codes, and either may
        /// be missing.
        /// </summary>
        public void SetTaxCode()
        {
            SelectedTaxCode = (TaxCodeDto?)TaxCodeHelper.GetTaxCode(ParentViewModel?.SelectedCustomer?.AdditionalInfo?.TaxCode,
                SelectedItem?.AdditionalInfo?.TaxCode);
        }

        /// <summary>
        /// A missing or non-taxable tax code gives zero tax and returns before the tax message is
        /// touched.
        /// </summary>
        public void CalculateTax()
        {
            if (SelectedTaxCode == null || SelectedTaxCode.Type == TaxCodeType.NonTaxable)
            {
                TaxAmount = 0;
                return;
            }

            // Tax works from raw quantity times rate, not from the rounded Amount, and taxable
            // discount and fee percentages compound. For example, Qty 4 at 25 is 100; a taxable
            // 10% discount gives 90; a taxable 20% fee gives 72; at 8% the tax is 5.76.
            var currentAmount = (Qty ?? 0) * (ItemCost ?? 0);
            if (DiscountRate.HasValue && DiscountTaxable)
            {
                currentAmount *= 1 - (DiscountRate.Value / 100);
            }

            if (RestockingFeeRate.HasValue && RestockingFeeTaxable)
            {
                currentAmount *= 1 - (RestockingFeeRate.Value / 100);
            }

            // The credit's rate is a percentage; a tax item on the line replaces it, and only then
            // is the breakdown message shown.
            decimal taxRate = ParentViewModel.TaxRate / 100;

            if (Model.TaxItem != null)
            {
                taxRate = Model.TaxItem.TaxRate / 100;
                TaxMessage = $"{Model.TaxItem.Name} ({Model.TaxItem.TaxRateRounded} %) = ${currentAmount * taxRate:0.######}";
            }
            else
            {
                TaxMessage = null;
            }

            TaxAmount = currentAmount * taxRate;
        }

        /// <summary>
        /// Sets up an existing line for editing: validation is initialized, the applied flags come
        /// from stored amounts, notes load, and the quantity is filled in if it is missing. Weight,
        /// total, unit and price level state, descriptions, the cost source and the not-needed
        /// flags follow.
        /// </summary>
        public virtual void Map(CustomerCreditItemModel model, SellingItemModel selectedItem)
        {
            InitValidationManager();
            ValidationManager.Enabled = DefaultValidationMode;

            // Setting the fields directly makes later CalculateAmount runs recompute the stored
            // discount and fee, without raising change notices during mapping.
            if (model.DiscountAmount != null)
            {
                _isDiscountApplied = true;
            }

            if (model.RestockingFeeValue != null)
            {
                _isRestockingFeeApplied = true;
            }

            Notes = OrderNoteModelExtensions.TryInitOrderNotes(model, BusinessObjectType.CustomerCreditItem);
            // A new in-progress credit built from an invoice line starts with what is still
            // returnable. For example, shipped 8 of 10 with 3 returned gives 5; other lines take
            // model.Qty. Setting Qty also runs the full recalculation.
            if (Qty is null)
            {
                Qty = ParentViewModel.Status == CustomerCreditStatus.InProgress &&
                      model.InvoiceItemQty > 0 &&
                      (ParentViewModel?.Model?.IsNew ?? false)
                    ? (InvoiceShippedQty ?? InvoiceItemQty) - model.ReturnedQty
                    : model.Qty;
            }

            CalculateWeight();
            UpdateTotalAmount();
            // Decided from the selectedItem argument, which may differ from SelectedItem.
            CanUseUnitsOfMeasure = selectedItem?.AdditionalInfo?.UnitOfMeasure != null;
            IsHeader = selectedItem?.IsHeader ?? false;
            if (selectedItem?.AdditionalInfo != null)
            {
                // Price levels load in the background, so PriceLevelRates may still be null right
                // after Map returns.
                MapPriceLevels(selectedItem.AdditionalInfo).Forget();
            }

            if (Model.Descriptions == null || Model.Descriptions.Count == 0)
            {
                TryCreateDescriptions();
            }

            // A stored inventory cost becomes the line's cost source, defaulting to manual entry.
            // It is written to the model argument, so no change notice is raised.
            if (model.InventoryCost != null)
            {
                model.CustomerCreditCostSourceDto = new CustomerCreditCostSourceDto
                {
                    CalculatedCost = model.InventoryCost.Value,
                    CostSource = model.CostSource ?? CustomerCreditCostSourceType.ManualEntry
                };
            }

            NotNeedQty = SelectedItem?.Type is ItemType.Service or ItemType.AssemblyService or ItemType.Other
                         || SelectedItem?.IsEmpty == true;
            NotNeedRate = SelectedItem?.IsEmpty == true || SelectedItem?.Type == ItemType.Subtotal;
            NotNeedAmount = SelectedItem?.IsEmpty == true || SelectedItem?.Type == ItemType.Subtotal;
            RaisePropertyChanged(() => Descriptions);
        }

        /// <summary>
        /// Unhandled errors count as invalid even when no property has a validation error.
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
        /// For example, Amount 100, discount 10 and fee 5, neither applied to a group, give 85. A
        /// group-applied discount or fee is not subtracted here, and a null Amount gives a null
        /// total.
        /// </summary>
        public virtual void UpdateTotalAmount()
        {
            _totalAmount = DiscountAppliedToGroup
                ? Amount
                : Amount - (DiscountAmount ?? 0);

            _totalAmount = FeeAppliedToGroup
                ? _totalAmount
                : _totalAmount - (RestockingFeeValue ?? 0);

            CalculateTax();
            RaisePropertyChanged(() => TotalAmount);
            Validate(() => TotalAmount);
        }

        /// <summary>
        /// Loads additional info if a saved item lacks it, or on request, and rebuilds the price
        /// level choices. It then sets the rate from the chosen level: the item's preferred level,
        /// else the customer's, else level A. If that level is missing, the rate becomes null.
        /// </summary>
        public async Task<bool> UpdatePriceLevelInfo(bool updateAdditionalInfo = false)
        {
            if ((SelectedItem?.Id != null && SelectedItem?.AdditionalInfo == null) || updateAdditionalInfo)
            {
                var selectedItem = SelectedItem!;
                selectedItem.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(
                    new LoadSellingItemsAdditionalInfoModel
                    {
                        Ids = new List<long> { SelectedItem?.Id ?? 0 },
                        UomType = UnitOfMeasureBusinessObjectType.CustomerCredit,
                        CustomerId = ParentViewModel?.SelectedCustomer?.Id,
                        WarehouseId = ParentViewModel?.Warehouse?.Id,
                        AllocationWarehouseId = ParentViewModel?.AllocationWarehouse?.Id,
                        LoadAllPriceLevels = true
                    });
            }

            if (SelectedItem?.AdditionalInfo != null)
            {
                await MapPriceLevels(SelectedItem.AdditionalInfo);
            }

            PriceLevelType selectedPriceLevelType = PriceLevelType.PriceLevelA;

            if (SelectedItem?.AdditionalInfo?.PreferredPriceLevelType != null)
            {
                selectedPriceLevelType = (PriceLevelType)SelectedItem.AdditionalInfo.PreferredPriceLevelType;
            }
            else if (ParentViewModel?.SelectedCustomer?.AdditionalInfo?.PriceLevelType != null)
            {
                selectedPriceLevelType = ParentViewModel.SelectedCustomer.AdditionalInfo.PriceLevelType;
            }

            // If several entries share the chosen type, the first one in the list wins.
            var priceLevel =
                SelectedItem?.AdditionalInfo?.PriceLevels?.Where(x =>
                    x.PriceLevelType == selectedPriceLevelType).FirstOrDefault();
            // This setter recomputes amount and totals whenever the price changes.
            ItemCost = priceLevel?.SalesPrice;
            decimal? discountRate = priceLevel?.DiscountRate;
            PriceLevelType = selectedPriceLevelType;

            // The level's discount is applied only when it is positive. A copy of the current
            // DiscountAmount is passed by ref: when it has a value, ApplyDiscount caps the new
            // discount at it. For example, an existing 5 against a computed 8 keeps 5.
            if (discountRate is { } && discountRate > 0)
            {
                var discountAmount = DiscountAmount;
                ApplyDiscount(discountRate.Value, ref discountAmount, DiscountTaxable);
            }

            return true;
        }

        protected override SellingItemModel? GetSelectedItemModel()
        {
            return SelectedItem;
        }

        /// <summary>
        /// Amount is rate times quantity, rounded away from zero. The discount is recomputed from
        /// the new amount and the total rebuilt, so the restocking fee can be recomputed from that
        /// total before the total is rebuilt again. Tax and the parent's totals come last.
        /// </summary>
        protected virtual void CalculateAmount()
        {
            Model.Amount = RoundHelper.RoundTotal((ItemCost ?? 0) * (Qty ?? 0), MidpointRounding.AwayFromZero);
            RaisePropertyChanged(() => Amount);
            Validate(() => Amount);
            CalculateWeight();
            RecalculateDiscount(false);
            UpdateTotalAmount();
            // RecalculateRestockingFee takes its base from the freshly rebuilt total plus the
            // previous fee, so this must come after the first UpdateTotalAmount.
            RecalculateRestockingFee(false);
            UpdateTotalAmount();
            CalculateTax();
            ParentViewModel.UpdateTotal();
        }

        /// <summary>
        /// Derives the rate from the line total: rate = total × 100 / (qty × (100 − discount%)).
        /// For example, total 90, Qty 3 and a 10% line discount give 33.33 after RoundRate. A null
        /// or zero Qty is treated as 1, and a group discount is ignored.
        /// </summary>
        protected virtual void CalculateItemPrice()
        {
            decimal qty = Qty == null || Qty == 0 ? decimal.One : Qty.Value;
            var discountRate = DiscountAppliedToGroup ? null : DiscountRate;
            var itemCost = (TotalAmount ?? 0) * 100 / (qty * (100 - (discountRate ?? 0)));

            Model.ItemCost = RoundHelper.RoundRate(itemCost, MidpointRounding.AwayFromZero);
            RaisePropertyChanged(() => ItemCost);
            Validate(() => ItemCost);

            // For example, a derived rate of 33.33 that matches no level's rate marks the line as
            // a custom price level.
            PriceLevelType = PriceLevelRates.FirstOrDefault(x => x.Rate == ItemCost)?.PriceLevelType ??
                             PriceLevelType.PriceLevelCustom;

            // Amount is rebuilt from the rounded rate, so it can differ slightly from the total
            // the rate was derived from.
            Model.Amount = RoundHelper.RoundTotal((ItemCost ?? 0) * (Qty ?? 0), MidpointRounding.AwayFromZero);
            RaisePropertyChanged(() => Amount);
            Validate(() => Amount);
            RecalculateDiscount(false);
            RecalculateRestockingFee(false);
            CalculateTax();
            ParentViewModel.UpdateTotal();
        }

        /// <summary>
        /// Shows the parent's wait state around the archive manager's new-item flow; the command
        /// result is true whatever that flow returns.
        /// </summary>
        private async Task<bool> AddNewItem(string value)
        {
            ParentViewModel.Wait();
            await _archiveItemManager.AddNewItem(
                new ArchiveItemOpenDialogParam
                {
                    Search = value,
                    CustomerId = ParentViewModel.SelectedCustomer?.Id,
                    WarehouseId = ParentViewModel.Warehouse?.Id,
                    UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.CustomerCredit,
                });
            ParentViewModel.Wait(false);
            return true;
        }

        /// <summary>
        /// Opens the archive item dialog for the search text, scoped to the credit's customer,
        /// warehouse and credit unit type.
        /// </summary>
        protected async Task<bool> OpenArchiveItemsDialog(string search)
        {
            return await _archiveItemManager.OpenAddItemDialog(
                new ArchiveItemOpenDialogParam
                {
                    Search = search,
                    CustomerId = ParentViewModel.SelectedCustomer?.Id,
                    WarehouseId = ParentViewModel.Warehouse?.Id,
                    UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.CustomerCredit,
                });
        }

        /// <summary>
        /// Event handlers cannot be awaited, so adding the archive result runs in the background.
        /// </summary>
        protected void AddSearchResultFromArchiveEventHandler(object? sender, AddItemFromArchiveResultEventArgs e)
        {
            AddSearchResultFromArchive(e.Data).Forget();
        }

        protected async Task<bool> AddSearchResultFromArchive(AddItemFromArchiveResult result)
        {
            return await this.AddSearchResultFromArchiveToOrderItem(result);
        }

        protected override void AttachEvents()
        {
            // Subscribes to archive results and to validation group changes; DestroyInternal
            // removes the same handlers.
            _archiveItemManager?.AddSearchResultFromArchive.Add(AddSearchResultFromArchiveEventHandler);

            ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
        }

        protected override void DestroyInternal()
        {
            // Unsubscribes before the base teardown so a destroyed line no longer reacts to
            // archive results or validation changes.
            _archiveItemManager?.AddSearchResultFromArchive.Remove(AddSearchResultFromArchiveEventHandler);

            ValidationManager.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
            base.DestroyInternal();
        }

        /// <summary>
        /// Pages the items that can be returned into the line's item list: the first page replaces
        /// the list, later pages are appended. An empty page returns false.
        /// </summary>
        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            // Results are scoped to the credit's customer and warehouses. Assemblies are always
            // included; groups depend on SearchItemsWithGroup.
            var result = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                UomType = UnitOfMeasureBusinessObjectType.CustomerCredit,
                IncludeGroups = SearchItemsWithGroup,
                IncludeAssemblyItems = true,
                CustomerId = ParentViewModel.SelectedCustomer?.Id,
                WarehouseId = ParentViewModel.Warehouse?.Id,
                AllocationWarehouseId = ParentViewModel.AllocationWarehouse?.Id
            });

            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(result);
            }
            else
            {
                Items.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Resolves a scanned or typed barcode to a single item; zero or several matches leave the
        /// choice to the user.
        /// </summary>
        private async Task<bool> ResolveItemExactMatch(ResolveExactMatchModel request)
        {
            if (request is null || string.IsNullOrWhiteSpace(request.Search))
            {
                return false;
            }

            // Searches by barcode only and takes at most five results, which is enough to tell one
            // match from several.
            var items = await _itemService.Search(new SellingItemFilter(request.Search, skip: 0, take: 5)
            {
                UomType = UnitOfMeasureBusinessObjectType.CustomerCredit,
                IncludeGroups = SearchItemsWithGroup,
                IncludeAssemblyItems = true,
                SearchOnlyByBarcode = true,
                CustomerId = ParentViewModel.SelectedCustomer?.Id,
                WarehouseId = ParentViewModel.Warehouse?.Id,
                AllocationWarehouseId = ParentViewModel.AllocationWarehouse?.Id
            });

            // Results without an id are dropped before counting, so a single real item next to
            // id-less entries still counts as a match.
            var allItems = items?.Where(x => x.Id.HasValue).ToList() ?? [];
            if (allItems.Count != 1)
            {
                return false;
            }

            var matchedId = allItems[0].Id;
            // Prefers the instance already in the request's item list with the same id, so the
            // bound list and the selection share one object.
            request.MatchedItem = request.Items?.OfType<SellingItemModel>().FirstOrDefault(x => x.Id == matchedId) ?? allItems[0];
            return true;
        }

        /// <summary>
        /// Sets the line's quantity. With recalculate the cases, weight, amount and tax follow the
        /// new quantity and the lots are rechecked when the line asks for it.
        /// </summary>
        private void SetQty(decimal? value, bool recalculate)
        {
            // An unchanged value, or a call without recalculation, leaves cases, amount and
            // warnings untouched.
            if (!SetProperty(() => Qty, () => Model.Qty, Model, value) || !recalculate)
            {
                return;
            }

            // Cases follow the quantity only when the credit works in cases; CalculateCasesByQty
            // writes the model directly, so it does not loop back here.
            if (ParentViewModel?.UseCases == true)
            {
                CalculateCasesByQty();
            }

            CalculateAmount();
            RaisePropertyChanged(() => ShowNegativeInventoryWarning);
            if (CheckLotsAfterChangeQty)
            {
                RaisePropertyChanged(() => ShowLotsQtyError);
            }
        }

        /// <summary>
        /// Sets the line's unit of measure and converts its rate and invoice quantities into it;
        /// null when the unit did not change.
        /// </summary>
        private async Task<SaleOrderItemUomModel?> SetUnitOfMeasure(UnitOfMeasureDto? value)
        {
            // Captured before SetProperty replaces it, because the rate conversion needs the unit
            // being left.
            var oldMeasure = Model.UnitOfMeasure;

            if (!SetProperty(() => SelectedUnitOfMeasure, () => Model.UnitOfMeasure, Model, value))
            {
                return null;
            }

            RaisePropertyChanged(() => IsUomBasedCase);
            RaisePropertyChanged(() => Uom);
            // CheckCasedUnitOfMeasure is not awaited, so case units may still be loading while the
            // rate is converted.
            CheckCasedUnitOfMeasure();
            return await UpdateItemCost(oldMeasure, value);
        }

        /// <summary>
        /// Loads the item's price levels when they are missing and shows them as the line's rate
        /// choices, standard levels before custom prices.
        /// </summary>
        private async Task<ObservableRangeCollection<PriceLevelRateViewModel>> MapPriceLevels(SellingItemAdditionalInfoModel model)
        {
            // Price levels are fetched only when missing or empty, and stored on the shared
            // additional info so later calls reuse them.
            if (model.PriceLevels == null || model.PriceLevels.Count == 0)
            {
                model.PriceLevels = await _itemService.LoadSellingItemsPriceLevels(
                    new LoadSellingItemPriceLevelsModel
                    {
                        Ids = new List<long> { model.ItemId ?? 0 },
                        UomType = UnitOfMeasureBusinessObjectType.PriceLevel,
                        CustomerId = ParentViewModel?.SelectedCustomer?.Id,
                        WarehouseId = ParentViewModel?.Warehouse?.Id,
                    });
            }

            // false sorts before true, so standard levels come first, then custom prices, each
            // ordered by level type.
            var list = new ObservableRangeCollection<PriceLevelRateViewModel>(
                model.PriceLevels.OrderBy(x => x.IsCustomPrice).ThenBy(x => x.PriceLevelType).Select(MapPriceLevelViewModel));

            _priceLevelRates = list;
            RaisePropertyChanged(() => PriceLevelRates);
            return list;
        }

        /// <summary>
        /// Sets the line up for its newly chosen item: the item's additional info, tax code, brands
        /// and categories, unit of measure, price levels and rate, quantity, descriptions and notes.
        /// </summary>
        private async Task SetItemAsync(SellingItemModel previousItem, SellingItemModel value)
        {
            // Clearing the item leaves the line's other fields as they were.
            if (value == null)
            {
                return;
            }

            IsEmptyItem = false;

            // Additional info is fetched once per item object and kept on it.
            if (value.AdditionalInfo == null)
            {
                value.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
                {
                    Ids = new List<long> { value.Id ?? 0 },
                    UomType = UnitOfMeasureBusinessObjectType.CustomerCredit,
                    CustomerId = ParentViewModel?.SelectedCustomer?.Id,
                    WarehouseId = ParentViewModel?.Warehouse?.Id,
                    AllocationWarehouseId = ParentViewModel?.AllocationWarehouse?.Id,
                    LoadAllPriceLevels = true
                });
            }

            // The tax code is set first because DiscountTaxable below is derived from it.
            SetTaxCode();

            // Brands are copied only when the credit uses brands; categories are always copied.
            if (ParentViewModel.UseBrands)
            {
                Model.Brands = value.AdditionalInfo?.Brands;
            }

            Model.Categories = value.AdditionalInfo?.Categories;
            DiscountTaxable = SelectedTaxCode?.Type == TaxCodeType.Taxable;

            CanUseUnitsOfMeasure = value.AdditionalInfo?.UnitOfMeasure != null;
            // The unit is set before the rate so that UpdatePriceLevelInfo prices the item in its
            // unit.
            await SetUnitOfMeasure(value.AdditionalInfo?.UnitOfMeasure);

            // A rate already typed survives reselecting the same item; a different item takes its
            // price level rate.
            if (ItemCost == null || previousItem?.Id != value.Id)
            {
                await UpdatePriceLevelInfo();
            }
            else if (value.AdditionalInfo != null)
            {
                await MapPriceLevels(value.AdditionalInfo);
            }

            // Only an empty quantity is filled in: the item's rule quantity or 1; a quantity the
            // line already has is kept.
            if (Qty == null)
            {
                Qty = value.RuleQty ?? 1;
            }

            IsHeader = value.IsHeader;
            NotNeedQty = value.Type is ItemType.Service or ItemType.AssemblyService or ItemType.Other || value.IsEmpty;
            NotNeedRate = value.IsEmpty || value.Type == ItemType.Subtotal;
            NotNeedAmount = value.IsEmpty || value.Type == ItemType.Subtotal;

            Notes = OrderNoteModelExtensions.TryInitOrderNotes(Model, BusinessObjectType.CustomerCreditItem);
            RaisePropertyChanged(nameof(Notes));
            TryCreateDescriptions();

            if (ParentViewModel.UseCases)
            {
                RaisePropertyChanged(() => CanSelectCartonCBMRule);
            }

            // Recomputes the line with its new item, then lets the parent renumber rows and
            // refresh units of measure.
            CalculateAmount();
            ParentViewModel.UpdateRowNumbers();
            ParentViewModel.UpdateUom();
        }

        public override async Task SetItem(SetItemModel item)
        {
            // Kept so SetItemAsync can tell a reselection of the same item from a real change.
            var previousItem = Model.Item;
            if (SetProperty(() => SelectedItem, () => Model.Item, Model, item.Item))
            {
                await SetItemAsync(previousItem, Model.Item);
            }
        }

        /// <summary>
        /// Fills a new line from a last-sold entry: its item, unit of measure, rate and quantity.
        /// </summary>
        public async Task MapByAddInfo(ShortAddSaleOrderItemModel model)
        {
            // SetItem is awaited so the last-sold unit and rate are applied after the item's own
            // defaults and override them.
            await SetItem(new SetItemModel { Item = model.Item });

            if (model.UnitOfMeasure != null)
            {
                // SetUnitOfMeasure converts the item's rate into this unit first; the last-sold
                // rate below then replaces it.
                await SetUnitOfMeasure(model.UnitOfMeasure);
            }

            if (model.Rate.HasValue)
            {
                ItemCost = model.Rate;
                PriceLevelType = model.PriceLevelType;
            }

            // With no last-sold quantity, the quantity SetItem filled in stays.
            Qty = model.Ordered ?? Qty;
        }

        /// <summary>
        /// Fills the line from an invoice line being returned.
        /// </summary>
        public Task<bool> MapByInvoiceReturnInfo(InvoiceReturnItemToAddDto dto, SellingItemModel sellingItem, InvoiceReturnItemLookups? lookups) =>
            SetInvoiceReturnItem(sellingItem, dto, lookups);

        /// <summary>
        /// The carton and case figures of the line, for the case calculations.
        /// </summary>
        private CartonCaseManagerModel GetCartonCaseManagerModel()
        {
            // Built fresh on each call so the case manager sees the current quantity, unit, rule
            // and item weight.
            return new CartonCaseManagerModel
            {
                QtyCasePack = Model.QtyCasePack,
                CasePack = Model.CasePack,
                CasePerPallet = Model.CasePerPallet,
                NumberOfPallets = Model.NumberOfPallets,
                Qty = Qty,
                UnitOfMeasure = SelectedUnitOfMeasure,
                CaseUnitOfMeasures = Model.CaseUnitOfMeasures?.Cast<OMS.Shared.Common.Interfaces.IUnitOfMeasure>().ToList(),
                CartonCbmRule = SelectedCartonCBMRule,
                ItemWeight = SelectedItem?.AdditionalInfo?.Weight
            };
        }

        public async Task<bool> SetInvoiceReturnItem(SellingItemModel sellingItem, InvoiceReturnItemToAddDto dto,
            InvoiceReturnItemLookups? lookups)
        {
            var previousItem = Model.Item;
            // Clearing the additional info makes SetItemAsync load it again for this credit's
            // customer and warehouses; SetItemAsync runs only when the item changes.
            sellingItem.AdditionalInfo = null;
            if (SetProperty(() => SelectedItem, () => Model.Item, Model, sellingItem))
            {
                await SetItemAsync(previousItem, Model.Item);
            }

            Model.InvoiceItemId = dto.InvoiceItemId;
            Model.SourceInvoiceId = dto.SourceInvoiceId;
            Model.SourceInvoiceNumber = dto.SourceInvoiceNumber;
            ApplyInvoiceReturnDescriptions(dto.Descriptions);
            RaisePropertyChanged(() => HasSourceInvoice);
            RaisePropertyChanged(() => SourceInvoiceNumber);

            // The invoice's unit is taken only when it differs from the current one and matches
            // the selling item's own unit. It is written directly, so no rate conversion runs.
            if (dto.UnitOfMeasureId.HasValue
                && SelectedUnitOfMeasure?.Id != dto.UnitOfMeasureId
                && sellingItem.UnitOfMeasure?.Id == dto.UnitOfMeasureId)
            {
                Model.UnitOfMeasure = sellingItem.UnitOfMeasure;
            }

            // Quantity then rate, each recalculating the line when it changes; the final
            // CalculateAmount repeats this once the discount and fee are in place.
            Qty = dto.Qty;
            ItemCost = dto.Rate;

            if (dto.TaxCodeId.HasValue)
            {
                // Preloaded lookups avoid one service call per line when many invoice lines are
                // added; a missing entry falls back to the service.
                SelectedTaxCode = lookups != null && lookups.TaxCodes.TryGetValue(dto.TaxCodeId.Value, out var taxCode)
                    ? taxCode
                    : await _taxCodeService.Get(dto.TaxCodeId.Value);
            }

            if (dto.TaxItemId.HasValue)
            {
                // The tax item is written on the model, so CalculateTax picks up its rate on the
                // next recalculation.
                var model = Model;
                model.TaxItem = lookups != null && lookups.TaxItems.TryGetValue(dto.TaxItemId.Value, out var taxItem)
                    ? taxItem
                    : await _taxItemService.Get(dto.TaxItemId.Value);
            }

            if (dto.InventoryLocationId.HasValue)
            {
                SelectedLocation = await _inventoryLocationsManager.LoadById(dto.InventoryLocationId.Value,
                    SelectedItem?.Id, SelectedUnitOfMeasure?.Id);
            }

            // The discount values are copied but IsDiscountApplied is not set here, so
            // CalculateAmount recomputes the discount only if it was already applied.
            DiscountRate = dto.DiscountRate;
            DiscountAmount = dto.DiscountAmount;
            DiscountAppliedToGroup = dto.DiscountAppliedToGroup;
            DiscountTaxable = dto.DiscountTaxable;
            RestockingFeeType = dto.RestockingFeeType;
            RestockingFeeValue = dto.RestockingFeeValue;
            RestockingFeeRate = dto.RestockingFeeRate;
            // The invoice quantities are written on the model directly, so their notices and the
            // derived PossibleToReturnQty are raised by hand.
            Model.InvoiceItemQty = dto.InvoiceItemQty;
            Model.InvoiceShippedQty = dto.InvoiceShippedQty;
            Model.ReturnedQty = dto.ReturnedQty;
            RaisePropertyChanged(() => InvoiceItemQty);
            RaisePropertyChanged(() => InvoiceShippedQty);
            RaisePropertyChanged(() => ReturnedQty);
            RaisePropertyChanged(() => PossibleToReturnQty);
            CalculateAmount();
            UpdateTotalAmount();
            return true;
        }

        /// <summary>
        /// Records the invoice line this credit line is now linked to.
        /// </summary>
        public void ApplyLinkedInvoiceItemId(long? invoiceItemId)
        {
            Model.InvoiceItemId = invoiceItemId;
            RaisePropertyChanged(() => HasSourceInvoice);
        }

        /// <summary>
        /// Records the invoice the linked invoice line belongs to.
        /// </summary>
        public void ApplyLinkedCreditInvoiceItemRefs(long? sourceInvoiceId, string sourceInvoiceNumber)
        {
            Model.SourceInvoiceId = sourceInvoiceId;
            Model.SourceInvoiceNumber = sourceInvoiceNumber;
            RaisePropertyChanged(() => HasSourceInvoice);
            RaisePropertyChanged(() => SourceInvoiceNumber);
        }

        /// <summary>
        /// Sets the cost warning of the line: a credit rate below the selling item's cost is
        /// reported with that cost; otherwise the warning is cleared.
        /// </summary>
        public Task ShowSelectedSellingItemCostWarning(SellingItemModel item)
        {
            // For example, a credit rate of 8 against an item cost of 10 shows the warning with
            // 10. No item, a null rate, or a rate at or above cost clears it.
            CostWarningMessage = item != null && ItemCost.HasValue && ItemCost.Value < item.ItemCost
                ? string.Format(Resources.Dictionary.m_saleOrderItemRatelessThanAvg, RoundHelper.FormatRateString(item.ItemCost))
                : null;
            RaisePropertyChanged(() => CostWarningMessage);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Takes over the credit of an invoice line moved onto this line: the item (when it
        /// differs), the new quantity and, when given, the rate; amount and totals are rebuilt.
        /// </summary>
        public async Task ApplyRehomedInvoiceLineCredit(SellingItemModel item, decimal qty, decimal? rate)
        {
            // A null item keeps the current item and only moves the quantity and rate.
            if (item != null)
            {
                var previousItem = Model.Item;
                if (SetProperty(() => SelectedItem, () => Model.Item, Model, item))
                {
                    await SetItemAsync(previousItem, Model.Item);
                }
            }

            // The Qty and ItemCost setters recalculate only on a change, so the line is recomputed
            // explicitly afterwards.
            Qty = qty;
            if (rate.HasValue)
            {
                ItemCost = rate;
            }

            CalculateAmount();
            UpdateTotalAmount();
        }

        protected void ApplyInvoiceReturnDescriptions(IList<OrderDescriptionDto>? descriptions)
        {
            // An invoice line without descriptions keeps the line's current ones.
            if (descriptions is null || descriptions.Count == 0)
            {
                return;
            }

            // The invoice descriptions are mapped into this line's model, then
            // TryCreateDescriptions runs against the selected item.
            Descriptions = descriptions.Select(x => _customerCreditItemMapper.Map(x)).ToList();
            TryCreateDescriptions();
        }

        /// <summary>
        /// With an item, the model's description initializer gets the item's descriptions and
        /// default type; without one the descriptions are cleared. The change is raised in both
        /// cases.
        /// </summary>
        public void TryCreateDescriptions()
        {
            if (SelectedItem != null)
            {
                Model.TryInitOrderDescriptions(
                    BusinessObjectType.CustomerCreditItem,
                    SelectedItem.Description,
                    SelectedItem.SecondaryDescription,
                    SelectedItem.DefaultDescriptionType);
            }
            else
            {
                Descriptions = null;
            }

            this.RaisePropertyChanged(nameof(Descriptions));
        }

        /// <summary>
        /// Each price level gets a newly resolved view model. Initialize is not awaited, and the
        /// model is attached afterwards.
        /// </summary>
        private PriceLevelRateViewModel MapPriceLevelViewModel(SellingItemPriceLevelModel model)
        {
            var priceLevel = DependencyLocatorBase.DependencyContainer.Resolve<PriceLevelRateViewModel>();
            priceLevel.Initialize().Forget();
            priceLevel.Model = model;
            return priceLevel;
        }

        private async Task<SaleOrderItemUomModel?> UpdateItemCost(UnitOfMeasureDto? oldMeasure,
            UnitOfMeasureDto? newMeasure)
        {
            // Only a real unit is remembered, so a step through no unit does not erase the last
            // one.
            if (oldMeasure != null)
            {
                _lastSelectedUnitOfMeasure = oldMeasure;
            }

            if (newMeasure != null)
            {
                // When the line had no unit, the rate converts from the last unit it had; that can
                // also be null.
                oldMeasure ??= _lastSelectedUnitOfMeasure;
                // The manager converts the rate, weight and invoice quantities into the new unit,
                // together with the item, average and list costs and the price level rates.
                var result = await _unitOfMeasureManager.RecalculateItemRate(ItemCost,
                    oldMeasure,
                    newMeasure,
                    SelectedItem?.ItemCost,
                    SelectedItem?.AdditionalInfo?.AvgCost,
                    SelectedItem?.AdditionalInfo?.ListCost,
                    PriceLevelRates.Select(x => x.Model).ToList(),
                    weight: SelectedItem?.AdditionalInfo?.Weight,
                    shipped: InvoiceShippedQty,
                    originalQty: InvoiceItemQty,
                    invoiceQty: Qty);

                if (SelectedItem?.AdditionalInfo != null)
                {
                    SelectedItem.AdditionalInfo.Weight = result.Weight;
                }

                // Assigning the converted rate recomputes the amount when it changed. The
                // converted invoice quantities change the return limit, so Qty is revalidated.
                ItemCost = result.Rate;
                InvoiceShippedQty = result.Shipped;
                InvoiceItemQty = result.OriginalQty;
                Validate(() => Qty);
                UpdatePricesByUom(result);
                return result;
            }

            // Leaving the unit empty only recomputes the line.
            CalculateAmount();
            return null;
        }

        private void UpdatePricesByUom(SaleOrderItemUomModel uomModel)
        {
            // The resource string takes the three costs separated by line breaks.
            RateInfoMessage =
                string.Format(Resources.Dictionary.m_saleOrderItemRateInfoMessage,
                    RoundHelper.FormatRateString(uomModel.ItemCost),
                    Environment.NewLine,
                    RoundHelper.FormatRateString(uomModel.AvgCost),
                    Environment.NewLine,
                    RoundHelper.FormatRateString(uomModel.ListCost));

            if (PriceLevelRates == null || PriceLevelRates.Count == 0)
            {
                return;
            }

            // Each shown level whose type has a converted counterpart takes the converted rate and
            // unit id; the others keep their values.
            foreach (var priceLevel in PriceLevelRates)
            {
                var original = uomModel.PriceLevelRates?.FirstOrDefault(x => x.PriceLevelType == priceLevel.PriceLevelType);
                if (original != null)
                {
                    priceLevel.Rate = original.SalesPrice;
                    priceLevel.Model.UnitOfMeasureId = original.UnitOfMeasureId;
                }
            }
        }

        #region ItemList

        private async Task<bool> SearchTaxCodesByName(SearchFilterModel filter)
        {
            // Tax codes come in one page, so later pages report no results and paging stops.
            if (filter.Skip != 0)
            {
                return false;
            }

            var taxes = await _taxCodeService.Search(filter.Search);
            TaxCodes = new ObservableRangeCollection<TaxCodeDto>(taxes);
            return true;
        }

        #endregion

        #region Discount

        public virtual void RecalculateDiscount(bool useSavedAmount = true)
        {
            // Keeps the discount rate and recomputes the amount from the current Amount; this does
            // nothing unless a discount was applied.
            if (IsDiscountApplied)
            {
                var calculatedDiscountInfo = DiscountManager.ApplyDiscount(
                    new ApplyDiscountModel { OriginalAmount = Amount ?? decimal.Zero, Rate = DiscountRate }, false);

                DiscountAmount = calculatedDiscountInfo.DiscountAmount;
                RaisePropertiesChanged();
            }
        }

        public virtual void RecalculateRestockingFee(bool useSavedAmount = true)
        {
            // The base is the total with the current fee added back, that is the total before the
            // fee. For example, a total of 85 after a fee of 5 gives a base of 90.
            if (IsRestockingFeeApplied)
            {
                var calculatedDiscountInfo = DiscountManager.ApplyDiscount(
                    new ApplyDiscountModel { OriginalAmount = (TotalAmount ?? 0) + (RestockingFeeValue ?? 0),
                        Rate = RestockingFeeRate }, false);

                RestockingFeeValue = calculatedDiscountInfo.DiscountAmount;
                RaisePropertiesChanged();
            }
        }

        public virtual void OpenDiscount()
        {
            // The dialog is opened read-only and its result is not read.
            ViewParams["DiscountPriceInitParam"] = new DiscountPriceInitParam
            {
                IsView = true,
                CanDelete = false,
                Amount = Amount,
                DiscountRate = DiscountRate,
                DiscountAmount = DiscountAmount,
                DiscountTaxable = DiscountTaxable,
                BusinessObjectType = BusinessObjectType.CustomerCredit
            };

            _navigationExplorer.ShowDiscountPriceDialog(BusinessObjectType.CustomerCredit);
        }

        public virtual void OpenRestockingFee()
        {
            // The dialog gets the pre-fee total as its amount, like RestockingFeeInfo.
            ViewParams["DiscountPriceInitParam"] = new DiscountPriceInitParam
            {
                IsView = false,
                CanDelete = true,
                Amount = TotalAmount + (RestockingFeeValue ?? 0),
                DiscountRate = RestockingFeeRate,
                DiscountTaxable = RestockingFeeTaxable,
                DiscountAmount = RestockingFeeValue,
                BusinessObjectType = BusinessObjectType.CustomerCreditRestockingFee
            };

            var dialogResult = _navigationExplorer.ShowDiscountPriceDialog(BusinessObjectType.CustomerCreditRestockingFee);

            // A cancelled dialog, or one without a DiscountPriceResult, leaves the fee unchanged.
            if (!dialogResult.Result.HasValue || (!dialogResult.Result.Value || !dialogResult.HasOutputResult<DiscountPriceResult>()))
            {
                return;
            }

            DiscountPriceResult? result = dialogResult.GetOutputResult<DiscountPriceResult>();

            // Removing the fee also refreshes every group line's header and footer amounts and
            // then the credit total, since group totals include this line.
            if (result.Delete)
            {
                RemoveRestockingFee();
                foreach (CustomerCreditGroupItemViewModel item in ParentViewModel.OrderItems.Where(x => x is CustomerCreditGroupItemViewModel)
                             .OfType<CustomerCreditGroupItemViewModel>().ToList())
                {
                    item.UpdateFooterAndHeaderAmount(false);
                }

                ParentViewModel.UpdateTotal();
            }
            else
            {
                // The copy of the returned fee amount caps the fee ApplyRestockingFee computes.
                // For example, a returned 6 against a computed 8 stores 6; a null amount sets no
                // cap.
                decimal? restockingFeeValue = result.DiscountAmount;
                ApplyRestockingFee(result.DiscountRate ?? 0, ref restockingFeeValue, result.DiscountTaxable, result.DiscountAmount);
            }
        }

        #endregion

        #region ItemWindow

        private async Task<bool> SearchUnitsOfMeasures(SearchFilterModel filter)
        {
            // Searches only the item's unit of measure set and leaves out custom units; the first
            // page replaces the list and later pages are appended.
            var isCollectionReset = filter.Skip == 0;

            var unitOfMeasures = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(
                new UnitOfMeasureFilter
                {
                    UnitOfMeasureSetId = SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId,
                    Name = filter.Search,
                    Skip = filter.Skip,
                    Take = filter.Take
                });

            if (isCollectionReset)
            {
                UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(unitOfMeasures);
            }
            else
            {
                UnitOfMeasures.AddRange(unitOfMeasures);
            }

            return unitOfMeasures.Any();
        }

        private async Task<bool> LoadLocationsByName(SearchFilterModel filter)
        {
            var isCollectionReset = filter.Skip == 0;
            // Locations come from the allocation warehouse, or the credit's warehouse if there is
            // none, and are filtered by item and unit.
            var locations = await _inventoryLocationsManager.SearchForReceive(filter, SelectedItem?.Id,
                SelectedUnitOfMeasure?.Id, ParentViewModel.AllocationWarehouse?.Id ?? ParentViewModel.Warehouse?.Id);

            if (isCollectionReset)
            {
                Locations = new ObservableRangeCollection<InventoryLocationDto>(locations);
            }
            else
            {
                Locations.AddRange(locations);
            }

            return locations.Any();
        }

        /// <summary>
        /// Computes the discount on Amount from the rate, or from the explicit amount when one is
        /// given. If original has a value, the discount is capped so original does not go below
        /// zero. For example, original 20 and discount 25 give discount 20 and original 0. Totals
        /// and notices follow.
        /// </summary>
        public void ApplyDiscount(decimal rate, ref decimal? original, bool taxable, decimal? discountAmount = null)
        {
            decimal? discount = DiscountManager.ApplyDiscount(new ApplyDiscountModel
            {
                Rate = rate,
                OriginalAmount = Amount ?? decimal.Zero,
                Amount = discountAmount
            }).DiscountAmount;

            if (original.HasValue)
            {
                original -= discount;
                if (original < 0)
                {
                    decimal convertedPositive = convertedPositive = Math.Abs((decimal)original);
                    original += convertedPositive;
                    discount = discount - convertedPositive;
                }
            }

            DiscountRate = rate;
            DiscountAmount = discount;
            DiscountTaxable = taxable;

            IsDiscountApplied = true;

            UpdateTotalAmount();
            ParentViewModel.UpdateTotal();
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Resets the fee to none with the percent type, then recomputes the line so the total and
        /// tax lose the fee.
        /// </summary>
        public void RemoveRestockingFee()
        {
            RestockingFeeRate = null;
            RestockingFeeValue = null;
            RestockingFeeTaxable = false;

            IsRestockingFeeApplied = false;

            RestockingFeeType = RestockingFeeType.Percent;

            CalculateAmount();
        }

        /// <summary>
        /// Works like ApplyDiscount, but the base is the current TotalAmount rather than Amount,
        /// and the result sets the restocking fee fields and flag.
        /// </summary>
        public void ApplyRestockingFee(decimal rate, ref decimal? original, bool taxable, decimal? discountAmount = null)
        {
            decimal? discount = DiscountManager.ApplyDiscount(new ApplyDiscountModel
            {
                Rate = rate,
                OriginalAmount = TotalAmount ?? 0,
                Amount = discountAmount
            }).DiscountAmount;

            if (original != null)
            {
                original -= discount;
                if (original < 0)
                {
                    var convertedPositive = Math.Abs((decimal)original);
                    original += convertedPositive;
                    discount = discount - convertedPositive;
                }
            }

            RestockingFeeRate = rate;
            RestockingFeeValue = discount;
            RestockingFeeTaxable = taxable;

            IsRestockingFeeApplied = true;
            UpdateTotalAmount();
            ParentViewModel.UpdateTotal();
            RaisePropertiesChanged();
        }

        private async Task<bool> SearchAreasByName(SearchFilterModel filter)
        {
            // Areas are not paged; each search replaces the list with the dictionary entries
            // mapped to id, name and description.
            var areas = (await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
            {
                Name = filter.Search,
                DictionaryType = DynamicDictionaryType.Area
            })).ToArray();

            var dynamicDictionaryAreas = areas?
                .Select(x =>
                    new NameDescriptionDto
                    {
                        Id = x.Id,
                        Name = x.Value,
                        Description = x.Description
                    }).ToList();

            DynamicDictionaryAreas = new ObservableRangeCollection<NameDescriptionDto>(dynamicDictionaryAreas);
            return areas.Any();
        }

        #endregion
        /// <summary>
        /// The parent collects validation group states from all lines, so each change is passed on
        /// to it.
        /// </summary>
        private void GroupValidationStateChanged(object? sender, GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            ParentViewModel?.GroupValidationStateChanged(sender, e);
        }

        #region SaleOrderItemDescription

        public DelegateCommand CheckCustomerDescriptionCommand =>
            GetCommand(() => CheckCustomerDescriptionCommand, CheckCustomerDescription);

        /// <summary>
        /// Compares the default description's text with the item's description, case-sensitively.
        /// For example, a null item description counts as changed only when the text is not blank,
        /// and "Blue" against "blue" counts as changed.
        /// </summary>
        public bool IsDescriptionChanged
        {
            get
            {
                var currentText = Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text;
                return SelectedItem is not null
                       && (SelectedItem.Description is null && !string.IsNullOrWhiteSpace(currentText)
                           || SelectedItem.Description is not null &&
                           !SelectedItem.Description.Equals(currentText, StringComparison.InvariantCulture));
            }
        }

        public bool IsCustomerDescriptionSet
        {
            get => Model.IsCustomerDescriptionSet;
            set => Model.IsCustomerDescriptionSet = value;
        }

        /// <summary>
        /// With linking on and not automated, the user is asked only when the description was
        /// changed. With automated linking the flag is set even when nothing changed.
        /// </summary>
        public void CheckCustomerDescription()
        {
            if (ParentViewModel.LinkItemDescriptionToCustomer
                && IsDescriptionChanged
                && !ParentViewModel.AutomateLinkingItemDescriptionToCustomer)
            {
                IsCustomerDescriptionSet = _messageDialog.Show(Resources.Dictionary.m_wantToSetCustomerDescription, MessageType.Question, MessageBoxButton.YesNo)
                                           == MessageBoxResult.Yes;
            }

            if (ParentViewModel.AutomateLinkingItemDescriptionToCustomer)
            {
                IsCustomerDescriptionSet = true;
            }
        }

        #endregion

        /// <summary>
        /// The same item types as CanUseRestockingFee; when true the compiler treats SelectedItem
        /// as not null.
        /// </summary>
        [MemberNotNullWhen(true, nameof(SelectedItem))]
        public bool CanBeReturnedToVendor => SelectedItem is not null &&
                                             (SelectedItem.Type.IsInventoryOrAssembly() ||
                                              SelectedItem.Type == ItemType.Service ||
                                              SelectedItem.Type == ItemType.NonInventoryItem);

        #region CartonsCase

        public SimpleAsyncDelegateCommand OpenCartonCBMSelectorCommand => GetAsyncCommand(() => OpenCartonCBMSelectorCommand, OpenCartonCBMSelector);

        /// <summary>
        /// Carton rules can be chosen only for a saved item that has selling carton rules, on a
        /// credit that uses cases.
        /// </summary>
        public bool CanSelectCartonCBMRule =>
            SelectedItem?.Id != null &&
            (SelectedItem?.AdditionalInfo?.HasSellingCartonCBMRules ?? false) &&
            (ParentViewModel?.UseCases ?? false);

        public bool IsCasedUom => SelectedUnitOfMeasure?.IsCased ?? false;

        public bool IsUomBasedCase => SelectedUnitOfMeasure?.IsCased ?? false;

        /// <summary>
        /// Flags a fractional case count, for example 2.5 cases; WarningsPallet does the same for
        /// pallets.
        /// </summary>
        public bool WarningsCasePack => CasePack.HasValue && Math.Round(CasePack.Value) != CasePack.Value;

        public bool WarningsPallet => NumberOfPallets.HasValue && Math.Round(NumberOfPallets.Value) != NumberOfPallets.Value;

        public CartonCBMRuleDto? SelectedCartonCBMRule => Model.CartonCBMRule;

        public virtual decimal? QtyCasePack
        {
            get => Model.QtyCasePack;
            set
            {
                // A new units-per-case value makes the case manager recompute cases, quantity and
                // pallets, honoring the parent's setting about whether the quantity follows.
                if (SetProperty(() => QtyCasePack, () => Model.QtyCasePack, Model, value))
                {
                    var calculated = _cartonCaseManager.CalculateByQtyCasePack(GetCartonCaseManagerModel(),
                        ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
                    Model.CasePack = calculated.CasePack;
                    // This goes through the Qty setter, so the amount and, on cased credits, the
                    // case figures are recomputed from the new quantity.
                    Qty = calculated.OrderItemQty;
                    Model.CasePerPallet = calculated.CasePerPallet;
                    Model.NumberOfPallets = calculated.NumberOfPallets;

                    // A rule whose units per case no longer match is dropped, and a rule with the
                    // new count is picked from the item's rules if one exists. For example, going
                    // from a 12-per-case rule to 10 selects a 10-per-case rule if the item has
                    // one.
                    if (SelectedCartonCBMRule != null &&
                        QtyCasePack != SelectedCartonCBMRule.UnitsPerCase)
                    {
                        Model.CartonCBMRule = null;
                    }

                    if (Model.CartonCBMRule == null && QtyCasePack.HasValue)
                    {
                        Model.CartonCBMRule =
                            SelectedItem?.AdditionalInfo?.SellingCartonCBMRules?.Where(x =>
                                x.UnitsPerCase == QtyCasePack).FirstOrDefault();
                    }

                    RaisePropertyChanged(() => WarningsCasePack);
                    RaisePropertyChanged(() => WarningsPallet);
                    RevalidateCases();
                    CalculateAmount();
                    ParentViewModel.IsChanged = true;
                    RaisePropertyChanged(() => ShowNegativeInventoryWarning);
                }
            }
        }

        public virtual decimal? CasePack { get => Model.CasePack; set => SetProperty(() => CasePack, () => Model.CasePack, Model, value); }

        public decimal? CasePerPallet => Model.CasePerPallet;

        public decimal? NumberOfPallets => Model.NumberOfPallets;

        public decimal? Weight { get => Model.Weight; set => SetProperty(() => Weight, () => Model.Weight, Model, value); }

        /// <summary>
        /// Lots are shown only for a non-empty item with a non-negative quantity. On a completed
        /// credit, this line must also have packing items.
        /// </summary>
        public bool CanShowLots
        {
            get
            {
                if (IsEmptyItem)
                {
                    return false;
                }

                if (SelectedItem == null)
                {
                    return false;
                }

                if (ParentViewModel == null)
                {
                    return false;
                }

                if (Qty is null || Qty < 0)
                {
                    return false;
                }

                if (ParentViewModel.Status == CustomerCreditStatus.Completed &&
                    ParentViewModel.PackingItems.Count(x => x.OrderItemUniqueIdentifier == Model.InternalUniqueId) == 0)
                {
                    return false;
                }

                return true;
            }
        }

        public string? LotNumber
        {
            get
            {
                List<CustomerCreditPackingItemDto>? processedPackingItems;

                // An unsaved line has no id, so its packing items are matched by the line's
                // internal unique id.
                if (Id == null)
                {
                    processedPackingItems = ParentViewModel?.PackingItems?.Where(x => x.OrderItemUniqueIdentifier == Model.InternalUniqueId).ToList();
                }
                else
                {
                    processedPackingItems = ParentViewModel?.PackingItems?.Where(x => x.OrderItemId == Id).ToList();
                }

                if (processedPackingItems == null || processedPackingItems.Count == 0)
                {
                    return null;
                }

                // One lot or pallet shows its packing name. Several show "N Lots" when some have
                // freight packing and none has a pallet, otherwise "N Pallets"; for example, two
                // freight entries show "2 Lots".
                var lotItems = processedPackingItems.Where(x => x.FreightPacking != null || x.Pallet != null).ToList();
                if (lotItems.Count > 0)
                {
                    var lots = lotItems.Any(x => x.FreightPacking != null) && lotItems.All(x => x.Pallet == null);
                    if (lotItems.Count == 1)
                    {
                        return lotItems.First().PackingName;
                    }

                    return $"{lotItems.Count} {(lots ? "Lots" : "Pallets")}";
                }

                // Without lots or pallets the line falls back to locations: one shows its name,
                // several show a count.
                var locationItems = processedPackingItems.Where(x => x.InventoryLocation != null).ToList();
                if (locationItems.Count > 1)
                {
                    return $"{locationItems.Count} Locations";
                }

                if (locationItems.Count == 1)
                {
                    return locationItems.First().InventoryLocation.Name;
                }

                return null;
            }
        }

        public decimal LotsQty
        {
            get => ParentViewModel?.TotalPalletQty(this) ?? 0;
        }

        public bool LotNumberedItem => SelectedItem?.AdditionalInfo?.LotNumberedItem ?? false;

        /// <summary>
        /// Flags a lot quantity that differs from the line quantity, only for lot-numbered items in
        /// edit mode.
        /// </summary>
        public bool ShowLotsQtyError =>
            CanShowLots &&
            LotsQty != Qty &&
            ParentViewModel?.IsView == false &&
            LotNumberedItem;

        /// <summary>
        /// Revalidates and re-raises all four case figures together because they are computed as a
        /// set, then refreshes the parent's command states.
        /// </summary>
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
        /// Switches the unit to the rule's case unit, converting the rate, and lets the case
        /// manager derive quantity, units per case and pallets from the rule. It returns the
        /// conversion result, or null when the rule or unit did not change.
        /// </summary>
        private async Task<SaleOrderItemUomModel?> SetCartonCBMRule(CartonCBMRuleDto? value)
        {
            if (!SetProperty(() => SelectedCartonCBMRule, () => Model.CartonCBMRule, Model, value))
            {
                return null;
            }

            RaisePropertyChanged(() => IsUomBasedCase);

            SaleOrderItemUomModel? result = null;
            if (value?.CaseUnitOfMeasure != null)
            {
                result = await SetUnitOfMeasure(value.CaseUnitOfMeasure);
            }

            var calculated = _cartonCaseManager.CalculateByCartonCbmRule(GetCartonCaseManagerModel(),
                ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
            Model.Qty = calculated.OrderItemQty;
            Validate(() => Qty);
            CalculateAmount();

            // Clearing the model value first makes the QtyCasePack setter see a change and run its
            // own recalculation.
            Model.QtyCasePack = null;
            QtyCasePack = calculated.QtyCasePack;
            Model.CasePerPallet = calculated.CasePerPallet;
            Model.NumberOfPallets = calculated.NumberOfPallets;

            RevalidateCases();
            CalculateAmount();
            ParentViewModel.IsChanged = true;
            RaisePropertyChanged(() => ShowNegativeInventoryWarning);
            return result;
        }

        private async Task OpenCartonCBMSelector()
        {
            if (SelectedItem?.Id is null)
            {
                return;
            }

            ViewParams["InputParameter"] = new CartonCBMRuleSelectorModel()
            {
                ItemId = SelectedItem.Id.Value,
                RuleType = CartonCBMRuleType.SellingCarton,
                Extended = true,
                CartonCBMRule = SelectedCartonCBMRule,
                CurrentQty = Qty,
                UnitOfMeasure = SelectedUnitOfMeasure,
            };

            // A closed or cancelled selector gives no result and leaves the line unchanged.
            var rule = _navigationExplorer.ShowCartonCBMRuleSelectorEditDialog().GetOutputResult<CartonCBMRuleSelectorResultModel>();
            if (rule is not null)
            {
                // Uom action: if no unit conversion happened, the earlier case pack is put back;
                // otherwise the quantity becomes the converted ordered quantity. Clearing the
                // model value first makes the setter fire.
                if (rule.ActionType == CartonCBMRuleActionType.Uom)
                {
                    var forSave = CasePack;
                    var dto = await SetCartonCBMRule(rule.Rule);
                    if (dto == null)
                    {
                        Model.CasePack = null;
                        CasePack = forSave;
                    }
                    else
                    {
                        Model.Qty = null;
                        Qty = dto.Ordered;
                    }
                }
                else if (rule.ActionType == CartonCBMRuleActionType.Pack)
                {
                    // Pack action: the quantity the user had is restored after the rule's own
                    // calculation, and the model value is cleared first so the Qty setter
                    // recalculates.
                    var forSave = Qty;
                    await SetCartonCBMRule(rule.Rule);
                    // Clear after uom changed calculated value
                    Model.Qty = null;
                    Qty = forSave;
                }
            }
        }

        /// <summary>
        /// Writes the results straight to the model, not through the QtyCasePack setter, so
        /// deriving cases from quantity does not in turn change the quantity.
        /// </summary>
        public void CalculateCasesByQty()
        {
            var calculated = _cartonCaseManager.CalculateCasesByQty(GetCartonCaseManagerModel(),
                ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
            Model.CasePack = calculated.CasePack;
            Model.QtyCasePack = calculated.QtyCasePack;
            Model.CasePerPallet = calculated.CasePerPallet;
            Model.NumberOfPallets = calculated.NumberOfPallets;

            RevalidateCases();
        }

        /// <summary>
        /// A cased unit on a saved item takes its case units from the item's cached list or loads
        /// and caches them, then recomputes cases; any other unit clears the case units.
        /// </summary>
        private async void CheckCasedUnitOfMeasure()
        {
            if (SelectedUnitOfMeasure?.IsCased == true && SelectedItem?.Id != null)
            {
                if (SelectedItem.AdditionalInfo.CaseUnitOfMeasures != null)
                {
                    if (SelectedItem?.AdditionalInfo.CaseUnitOfMeasures.Count > 0)
                    {
                        Model.CaseUnitOfMeasures = SelectedItem.AdditionalInfo.CaseUnitOfMeasures;

                        // Recalculate Cased qty when we change case
                        CalculateCasesByQty();
                        return;
                    }
                }

                Model.CaseUnitOfMeasures = await _unitOfMeasureManager.LoadCasedUnitOfMeasuresByItem(SelectedItem.Id.Value);
                SelectedItem.AdditionalInfo.CaseUnitOfMeasures = Model.CaseUnitOfMeasures;
            }
            else
            {
                Model.CaseUnitOfMeasures = null;
                return;
            }

            // Recalculate Cased qty when we change case
            CalculateCasesByQty();
        }

        private void CalculateWeight()
        {
            // The weight comes from the item's weight and the current quantity and unit in the
            // snapshot.
            Weight = _cartonCaseManager.CalculateWeight(GetCartonCaseManagerModel());
        }

        public void Roundup()
        {
            // The case manager rounds the case figures up, and the line then takes its quantity
            // from the rounded result.
            var result = _cartonCaseManager.Roundup(GetCartonCaseManagerModel());

            ApplyCartonCaseManagerResult(result);
        }

        private void ApplyCartonCaseManagerResult(CartonCaseManagerResult result)
        {
            // The QtyCasePack setter runs its own recalculation first; the result's quantity and
            // pallets are then applied on top of it.
            QtyCasePack = result.QtyCasePack;
            Qty = result.OrderItemQty;
            Model.CasePerPallet = result.CasePerPallet;
            Model.NumberOfPallets = result.NumberOfPallets;

            RaisePropertyChanged(() => WarningsCasePack);
            RaisePropertyChanged(() => WarningsPallet);

            CalculateAmount();
            RevalidateCases();
            ParentViewModel.IsChanged = true;
        }

        /// <summary>
        /// Clears the rule and every case figure directly on the model, then raises each notice,
        /// without recalculating quantity or amount.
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
        }

        #endregion
    }
}
