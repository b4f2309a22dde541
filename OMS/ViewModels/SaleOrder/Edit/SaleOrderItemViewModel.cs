/*
 * Presents one line of a sale order for editing. It wraps a SaleOrderItemModel, exposes the line's
 * quantity, rate, tax code, status and availability to bindings, and hosts the commands the line's
 * editors invoke. Most properties read and write the model through SetProperty, so a change lands
 * in the model and raises a notification. Other properties keep view-only state in private fields.
 * Order-level facts come from the parent SaleOrderViewModel: contract locking, tax support,
 * estimate and advance-billing mode, and the customer. Several members treat a missing parent as a
 * default. Validation attributes on Ordered, Rate and SelectedTaxCode are switched on and off by
 * companion boolean properties, and rate edits go through ChangeRate, which the Rate setter starts
 * without awaiting.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

using DevExpress.Xpf.Docking;

using MireDex.Client.Commands;
using MireDex.Client.Utils;

using Microsoft.VisualStudio.Threading;

using OMS.Attributes;
using OMS.Core;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Taxes;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Managers;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.SaleOrder.Interfaces;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls;
using OMS.View.Core.Enums;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Managers.Calculator;
using OMS.View.Core.Controls.AutoComplete;
using OMS.Remote.Services.Customer;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.Item;
using OMS.ViewModels.Core.Locators;
using OMS.Domain.Models.ProductionRequest;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderItemViewModel : BaseOrderItemWithCustomDataViewModel<SaleOrderItemModel, SaleOrderViewModel>, IDiscountableItemModel, ITaxableItemViewModel, ICalculateSubtotalWithDimensionHeader
    {
        /// <summary>
        /// Services and managers received by the constructor. Being readonly, they can only be
        /// assigned there; afterwards the line's handlers only read them.
        /// </summary>
        private readonly NavigationExplorer _navigationExplorer;
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly ItemService _itemService;
        private readonly MessageDialog _messageDialog;
        private readonly TaxCodeService _taxCodeService;
        private readonly UnitOfMeasureManager _unitOfMeasureManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly SecurityManager _securityManager;
        private readonly IArchiveItemManager _archiveItemManager;
        private readonly ItemExpenseTemplateService _itemExpenseTemplateService;
        private readonly ICalculatorManager _calculatorManager;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly ISaleOrderAllocationTypeManager _saleOrderAllocationTypeManager;
        private readonly ICartonCaseManager _cartonCaseManager;

        private UnitOfMeasureDto? _lastSelectedMeasure;
        private PriceLevelRateViewModel? _selectedPriceLevelRate;
        private bool _isInventoryOrCustomAssemblyItem;
        /// <summary>
        /// Backing field for OriginalRate, which ChangeOriginalRate sets to the line's current
        /// Rate.
        /// </summary>
        private decimal? _originalRate;
        private bool _canEditSettings;
        private bool _isCostWarning;
        private string? _costWarningMessage;

        private string? _rateInfoMessage;
        private bool _hasUomExtendedSettings;

        private string? _newItemName;
        private bool _hasOrderDiscount;
        private bool _hasChannels;
        private bool _showDamagedIcon;

        private bool _hasPiecePerUnitRule;
        private bool _needRate;
        private bool _needAmount;
        private bool _needQty;

        private decimal? _taxAmount;
        private string _taxMessage;
        private bool _lostFocusHandling;

        private bool _isUomBasedCase;
        private bool _isCasedUom;

        private ObservableRangeCollection<TaxCodeDto>? _taxCodes;
        private ObservableCollection<NameDescriptionDto>? _dynamicDictionaryAreas;

        private ObservableRangeCollection<SellingItemModel>? _items;
        private ObservableRangeCollection<UnitOfMeasureDto>? _unitOfMeasures;

        private ObservableRangeCollection<PriceLevelRateViewModel>? _priceLevelRates;
        private IList<NameDto>? _lots;

        /// <summary>
        /// Named as IsDisableValidationProperty of the minimum-rate rule on Rate, so while this
        /// stays at its default of true the rate is never checked against MinItemRate.
        /// </summary>
        public bool CanSetRateLowerThanPriceLevels { get; set; } = true;

        /// <summary>
        /// The value the MoreThanOrEquals rule on Rate compares against. The default
        /// decimal.MaxValue lies above every rate, so it needs a real minimum before
        /// CanSetRateLowerThanPriceLevels is set to false.
        /// </summary>
        public decimal MinItemRate { get; set; } = decimal.MaxValue;

        private SellingItemModel? _previousItemModel { get; set; }

        private long? _previousItemId { get; set; }

        private string? _previousItemName { get; set; }

        private string? _previousPrimaryDescription { get; set; }

        private decimal? _previousItemRate { get; set; }

        /// <summary>
        /// Hands validation, view parameters, navigation, messaging and custom dictionaries to the
        /// base class and keeps the other dependencies in fields for the line's handlers.
        /// </summary>
        public SaleOrderItemViewModel(IValidationManager validationManager,
                                      SaleOrderItemService saleOrderItemService,
                                      NavigationManager navigationManager,
                                      ViewParams viewParams,
                                      NavigationExplorer navigationExplorer,
                                      MessageDialog messageDialog,
                                      Messenger messenger,
                                      TaxCodeService taxCodeService,
                                      UnitOfMeasureManager unitOfMeasureManager,
                                      IDiscountManager discountManager,
                                      CompanySettingsProvider companySettingsProvider,
                                      ItemService itemService,
                                      ICartonCaseManager cartonCaseManager,
                                      SecurityManager securityManager,
                                      IArchiveItemManager archiveItemManager,
                                      CustomDictionaryService customDictionaryService,
                                      ItemExpenseTemplateService itemExpenseTemplateService,
                                      ICalculatorManager calculatorManager,
                                      DynamicDictionaryService dynamicDictionaryService,
                                      ISaleOrderAllocationTypeManager saleOrderAllocationTypeManager) : base(validationManager, viewParams,
                                                                                                             navigationManager, messenger,
                                                                                                             customDictionaryService)
        {
            _saleOrderItemService = saleOrderItemService;
            _messageDialog = messageDialog;
            _taxCodeService = taxCodeService;
            _unitOfMeasureManager = unitOfMeasureManager;
            // Exposed as a get-only protected property rather than a field, so derived line view
            // models read the same discount manager.
            DiscountManager = discountManager;
            _navigationExplorer = navigationExplorer;
            _companySettingsProvider = companySettingsProvider;
            _cartonCaseManager = cartonCaseManager;

            // The price level list starts empty rather than null, so a new line has no levels
            // until rates are put into it.
            PriceLevelRates = new ObservableRangeCollection<PriceLevelRateViewModel>();

            _navigationExplorer = navigationExplorer;
            _itemService = itemService;
            _securityManager = securityManager;
            _archiveItemManager = archiveItemManager;
            _itemExpenseTemplateService = itemExpenseTemplateService;
            _calculatorManager = calculatorManager;
            _dynamicDictionaryService = dynamicDictionaryService;
            _saleOrderAllocationTypeManager = saleOrderAllocationTypeManager;
        }

        /// <summary>
        /// Each command property asks the base for the command keyed by its own property expression
        /// and bound to the handler passed as the second argument, so bindings get the command from
        /// GetAsyncCommand or GetCommand rather than a field.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchTaxCodesByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTaxCodesByNameCommand, SearchTaxCodesByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchAreasByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAreasByNameCommand, SearchAreasByName);
        public AsyncDelegateCommand<string> AddNewItemOrderCommand => GetAsyncCommand<AsyncDelegateCommand<string>, string>(() => AddNewItemOrderCommand, AddNewItem);
        public AsyncDelegateCommand<string> OpenAddItemDialogCommand => GetAsyncCommand<AsyncDelegateCommand<string>, string>(() => OpenAddItemDialogCommand, OpenArchiveItemsDialog);
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchList);
        public AsyncDelegateCommand<ResolveExactMatchModel> ResolveItemExactMatchCommand => GetAsyncCommand<AsyncDelegateCommand<ResolveExactMatchModel>, ResolveExactMatchModel>(() => ResolveItemExactMatchCommand, ResolveExactMatch);
        public DelegateCommand EditSettingsCommand => GetCommand<DelegateCommand>(() => EditSettingsCommand, EditSettings);
        public DelegateCommand CancelToBeQuoteCommand => GetCommand<DelegateCommand>(() => CancelToBeQuoteCommand, CancelToBeQuote);
        public AsyncDelegateCommand<bool?> ChangeOriginalRateCommand => GetAsyncCommand<AsyncDelegateCommand<bool?>, bool?>(() => ChangeOriginalRateCommand, ChangeOriginalRate);
        public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfMeasureCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel>(() => SearchUnitsOfMeasureCommand, SearchUnitsOfMeasure);
        /// <summary>
        /// CanOpenDiscount is passed as the can-execute check, so the discount command can be
        /// disabled for the line.
        /// </summary>
        public DelegateCommand OpenDiscountCommand => GetCommand<DelegateCommand>(() => OpenDiscountCommand, OpenDiscount, CanOpenDiscount);

        public SimpleAsyncDelegateCommand ShowUomSelectorEditDialogCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ShowUomSelectorEditDialogCommand, ShowUomSelectorEditDialog);
        public AsyncDelegateCommand<object> LoadItemsCommand => GetAsyncCommand<AsyncDelegateCommand<object>, object>(() => LoadItemsCommand, selectedItem => Search(selectedItem, 0));

        public DelegateCommand DeleteSubtotalCommand => GetCommand<DelegateCommand>(() => DeleteSubtotalCommand, DeleteSubtotal);
        public AsyncDelegateCommand<AutoComplete> AddNewDictionaryValueCommand => GetAsyncCommand<AsyncDelegateCommand<AutoComplete>, AutoComplete>(() => AddNewDictionaryValueCommand, AddNewDictionaryValue);

        /// <summary>
        /// Both split-ship commands are plain synchronous DelegateCommands. Validation through this
        /// one also refreshes the parent's commands.
        /// </summary>
        public DelegateCommand ValidateSplitShipQTYCommand => GetCommand<DelegateCommand>(() => ValidateSplitShipQTYCommand, ValidateSplitShipQTY);

        public DelegateCommand FillSplitShipQTYCommand => GetCommand<DelegateCommand>(() => FillSplitShipQTYCommand, FillSplitShipQTY);
        protected IDiscountManager DiscountManager { get; }
        /// <summary>
        /// HasPo, HasPickOrders and Index only read the model and raise no change notification of
        /// their own.
        /// </summary>
        public bool HasPo => Model.HasPo;
        public bool HasPickOrders => Model.HasPickOrders;
        public int Index => Model.Index;
        /// <summary>
        /// The null-conditional chain gives null when there is no model or no item instead of
        /// throwing.
        /// </summary>
        public string ItemNameString => Model?.Item?.Name;
        public string ManufacturerPartNumber => Model.Item?.ManufacturerPartNumber;
        /// <summary>
        /// IsCostWarning, ShowDamagedIcon and CostWarningMessage hold view state in private fields;
        /// SetProperty keeps it and notifies bindings.
        /// </summary>
        public bool IsCostWarning { get => _isCostWarning; set => SetProperty(() => IsCostWarning, ref _isCostWarning, value); }
        public bool ShowDamagedIcon { get => _showDamagedIcon; set => SetProperty(() => ShowDamagedIcon, ref _showDamagedIcon, value); }
        public string? CostWarningMessage { get => _costWarningMessage; set => SetProperty(() => CostWarningMessage, ref _costWarningMessage, value); }
        /// <summary>
        /// False when no item is selected or the item carries no additional info.
        /// </summary>
        public bool IsFreightItem => SelectedItemShortModel?.AdditionalInfo?.IsFreightItem ?? false;

        /// <summary>
        /// Virtual with a fixed false, so only derived line types can mark a line as an assembly
        /// child.
        /// </summary>
        public virtual bool IsAssemblyItemChild => false;

        public string UnitOfMeasureAbbreviation => SelectedUnitOfMeasure?.Abbreviation;
        /// <summary>
        /// This SetProperty overload writes the value into Model.RealAvailableQty and notifies on
        /// the RealAvailableQty property name.
        /// </summary>
        public decimal RealAvailableQty { get => Model.RealAvailableQty; set => SetProperty(() => RealAvailableQty, () => Model.RealAvailableQty, Model, value); }
        public bool NeedRate { get => _needRate; set => SetProperty(() => NeedRate, ref _needRate, value); }
        public bool NeedAmount { get => _needAmount; set => SetProperty(() => NeedAmount, ref _needAmount, value); }
        public bool NeedQty { get => _needQty; set => SetProperty(() => NeedQty, ref _needQty, value); }
        public IList<NameDto>? Lots { get => _lots; set => SetProperty(() => Lots, ref _lots, value); }
        /// <summary>
        /// Zero when no lot list has been assigned, so bindings get a count even before lots exist.
        /// </summary>
        public long LotsCount => Lots?.Count ?? 0;

        #region Validation Support

        //Тут начинается костыль для обхода traversal при валидации. При любых изменениях в коде в этой области - настоятельная рекомендация обсудить.

        public bool CanSeeQtyToolTip => !CanEditQty && !IsEmptyItem;
        /// <summary>
        /// True only for a line whose stock already covers the order and that is held without
        /// reservation. The line must be non-empty and unprocessed, with an inventory or assembly
        /// item that allows automatic reservation. Example: InStock 10, Ordered 8, OnHoldAllocation
        /// with a subtype other than None, status not ReadyToShip gives true. Ordered 12, or a null
        /// Ordered through the lifted comparison, gives false.
        /// </summary>
        public bool CanChangeToReadyToShipByAvailable
        {
            get
            {
                if (!IsEmptyItem && !IsProcessed && SelectedItemShortModel?.AdditionalInfo != null && SelectedItemShortModel.Type.IsInventoryOrAssembly() && !SelectedItemShortModel.AdditionalInfo.DontReserveItemAutomatically)
                {
                    var stockQty = SelectedItemShortModel.InStock;

                    if (stockQty >= Ordered && AllocationType == AllocationType.OnHoldAllocation && NotReserveAllocationSubType != NotReserveAllocationSubType.None)
                    {
                        return Status != SaleOrderItemStatus.ReadyToShip;
                    }
                }

                return false;
            }
        }
        /// <summary>
        /// Three conditions must all hold: the contract is not locked for this user, CanChangeQty
        /// allows it, and either the line has no pick orders or the order permits editing lines
        /// linked to pick orders. Example: a line with pick orders on an order where
        /// CantEditSoWithLinkedPickOrder is true cannot be edited even when CanChangeQty is true.
        /// </summary>
        public bool CanEditQty
        {
            get
            {
                return !ParentViewModel.IsContractLockedWithoutEditRight && CanChangeQty && (!HasPickOrders || !ParentViewModel.CantEditSoWithLinkedPickOrder);
            }
        }
        public string QtyToolTipText => Resources.Dictionary.m_cantChangeQtyForPrintedAndPickedOrders;
        /// <summary>
        /// Turns off the invoiced-quantity rule on Ordered for advance-billing orders and
        /// estimates. A missing parent counts as neither.
        /// </summary>
        public bool DisabledValidationByInvoicedQty => IsAdvanceBilling || (ParentViewModel?.IsEstimate ?? false);

        /// <summary>
        /// The rules run by Order and all need CanChangeQty except the required check. Ordered may
        /// not drop below the invoiced quantity (off for advance billing and estimates), the
        /// shipped quantity, or the printed quantity (off when the order allows editing after
        /// shipping documents were printed). Example: with 5 shipped, entering 3 fails rule 2 with
        /// the message "Must be greater or equals than shipped quantity 5."
        /// </summary>
        [RequiredRule("“Qty” field is required", Order = 0, RuleGroup = "Items Tab")]
        [GreaterOrEqualsThanValueNumericRule(
            Order = 1,
            OppositeProperty = nameof(InvoicedValidationQty),
            ErrorMessage = "Must be greater or equals than invoiced quantity {0:#,0.#####}.",
            IsEnableValidationProperty = nameof(CanChangeQty),
            IsDisableValidationProperty = nameof(DisabledValidationByInvoicedQty),
            ComparisonType = ComparisonType.GreaterOrEqual,
            RuleGroup = "Items Tab")]
        [GreaterOrEqualsThanValueNumericRule(
            Order = 2,
            OppositeProperty = nameof(ShippedQty),
            ErrorMessage = "Must be greater or equals than shipped quantity {0:#,0.#####}.",
            IsEnableValidationProperty = nameof(CanChangeQty),
            ComparisonType = ComparisonType.GreaterOrEqual,
            RuleGroup = "Items Tab")]
        [GreaterOrEqualsThanValueNumericRule(
            Order = 3,
            OppositeProperty = nameof(PrintedQty),
            ErrorMessage = "Must be greater or equals than printed quantity {0:#,0.#####}.",
            IsEnableValidationProperty = nameof(CanChangeQty),
            IsDisableValidationProperty = nameof(AllowEditSoIfDocumentsPrintOnTheShippingSchedule),
            ComparisonType = ComparisonType.GreaterOrEqual,
            RuleGroup = "Items Tab")]
        public virtual decimal? Ordered
        {
            get => Model.Qty;
            set
            {
                // SetProperty returns false when the same value is set again, so pieces, amount
                // and the order's changed flag are only touched on a real change.
                if (SetProperty(() => Ordered, () => Model.Qty, Model, value))
                {
                    CalculatePiecesQty();
                    CalculateAmount();
                    ParentViewModel.IsChanged = true;
                }
            }
        }

        public decimal? OriginalDraftQty
        {
            get => Model.OriginalDraftQty;
        }

        /// <summary>
        /// A negative quantity marks a return line. A null quantity gives false through the lifted
        /// comparison.
        /// </summary>
        public bool IsItemReturn => Model.Qty < 0;
        public long? ItemId => Model.Item?.Id;
        /// <summary>
        /// Without a parent the line is not treated as advance billing.
        /// </summary>
        public bool IsAdvanceBilling => ParentViewModel?.AdvanceBillingInvoice ?? false;

        /// <summary>
        /// Defaults to true without a parent, which switches the printed-quantity rule on Ordered
        /// off.
        /// </summary>
        public bool AllowEditSoIfDocumentsPrintOnTheShippingSchedule => ParentViewModel?.AllowEditSoIfDocumentsPrintOnTheShippingSchedule ?? true;

        /// <summary>
        /// Whether the required-tax rule applies is decided by IsDisableValidationSelectedTaxCode.
        /// </summary>
        [RequiredRule("“Tax” field is required", IsDisableValidationProperty = nameof(IsDisableValidationSelectedTaxCode), RuleGroup = "Items Tab")]
        public virtual TaxCodeDto? SelectedTaxCode { get => Model.TaxCode; set => SetProperty(() => SelectedTaxCode, () => Model.TaxCode, Model, value); }

        /// <summary>
        /// The tax code is not required without an item, for empty, other-charge and sales-tax
        /// lines, or when the order does not support tax.
        /// </summary>
        public bool IsDisableValidationSelectedTaxCode
        {
            get
            {
                if (SelectedItemShortModel == null || IsEmptyItem)
                {
                    return true;
                }

                if (SelectedItemShortModel.Type == ItemType.OtherChargeItem || SelectedItemShortModel.Type == ItemType.SalesTaxItem)
                {
                    return true;
                }

                // A SupportTax of null counts the same as false here, so the rule stays off unless
                // the parent says tax is supported.
                return ParentViewModel?.SupportTax != true;
            }
        }
        public decimal? TaxAmount => _taxAmount;

        public bool HasPiecePerUnitRule { get => _hasPiecePerUnitRule; set => SetProperty(() => HasPiecePerUnitRule, ref _hasPiecePerUnitRule, value); }
        public decimal? PiecesPerUnit { get => Model.PiecesPerUnit; set => SetProperty(() => PiecesPerUnit, () => Model.PiecesPerUnit, Model, value); }
        /// <summary>
        /// RatePerPiece and EstimatedCost write straight to the model, so bindings get no change
        /// notification when they are set.
        /// </summary>
        public decimal? RatePerPiece { get => Model.RatePerPiece; set => Model.RatePerPiece = value; }
        public PointOfSaleProcessingActionType PointOfSaleProcessingActionType => Model.PointOfSaleProcessingActionType;
        public decimal? PiecesQty => Model.PiecesQty;
        public bool UseEstimatedCostOnPo => Model.UseEstimatedCostOnPo;
        public decimal? EstimatedCost { get => Model.EstimatedCost; set => Model.EstimatedCost = value; }

        /// <summary>
        /// The negative-rate rule applies only to inventory items and services. Every other type,
        /// and a line with no item, may carry a negative rate.
        /// </summary>
        public bool NotNegativeRateValidationEnabled => SelectedItemShortModel?.Type is ItemType.InventoryItem or ItemType.Service;

        /// <summary>
        /// The required check is skipped for header items. The minimum check compares against
        /// MinItemRate only when CanSetRateLowerThanPriceLevels is false. Example: MinItemRate 12.5
        /// and Rate 10 gives "Can not be less than 12.5". The negative check applies to inventory
        /// items and services.
        /// </summary>
        [RequiredRule("“Rate” field is required", Order = 0, IsDisableValidationProperty = nameof(DisableRateRequiredValidation), RuleGroup = "Items Tab")]
        [MoreThanOrEqualsNumericRule(Order = 1, OppositeProperty = nameof(MinItemRate), IsDisableValidationProperty = nameof(CanSetRateLowerThanPriceLevels), ErrorMessage = "Can not be less than {0:#,0.#####}", RuleGroup = "Items Tab")]
        [NotNegativeRule(Order = 2, IsEnableValidationProperty = nameof(NotNegativeRateValidationEnabled), ErrorMessage = "Negative Rate is not allowed", RuleGroup = "Items Tab")]
        public virtual decimal? Rate
        {
            get => Model.Rate;
            set
            {
                // ChangeRate is asynchronous and not awaited, so the setter returns before the model
                // is updated. Reading Rate right after setting it can still give the old value.
                // Exceptions from ChangeRate are not raised to the caller of the setter.
                ChangeRate(value, false, false, false).Forget();
            }
        }

        /// <summary>
        /// Header lines carry no rate of their own, so they need none; without an item this is
        /// false and the rate is required.
        /// </summary>
        public bool DisableRateRequiredValidation
        {
            get => SelectedItemShortModel?.IsHeader ?? false;
        }

        /// <summary>
        /// A plain auto-property, so changing it raises no notification to bindings.
        /// </summary>
        public bool CanViewItemCost { get; set; }
        public decimal? OriginalRate { get => _originalRate; set => SetProperty(() => OriginalRate, ref _originalRate, value); }

        /// <summary>
        /// False when there is no item or no additional info, so by default prices follow automatic
        /// updates.
        /// </summary>
        public bool DontUpdatePriceAutomatically => SelectedItemShortModel?.AdditionalInfo?.DontUpdatePriceAutomatically ?? false;

        public OrderItemGroupMode OrderItemGroupMode { get => Model.OrderItemGroupMode; set => SetProperty(() => OrderItemGroupMode, () => Model.OrderItemGroupMode, Model, value); }

        public long? RelatedAssemblyOrderChildItemId => Model.RelatedAssemblyOrderChildItemId;

        public AssemblyOrderItemStatus? RelatedAssemblyOrderChildItemStatus => Model.RelatedAssemblyOrderChildItemStatus;

        //Конец костыля

        #endregion Validation Support

        public decimal AvailableQty { get => Model.AvailableQty; set => SetProperty(() => AvailableQty, () => Model.AvailableQty, Model, value); }
        public decimal NonAvailableQty { get => Model.NonAvailableQty; set => SetProperty(() => NonAvailableQty, () => Model.NonAvailableQty, Model, value); }
        public long? GroupId { get => Model.GroupId; set => SetProperty(() => GroupId, () => Model.GroupId, Model, value); }

        /// <summary>
        /// CanVoidItem, CanRejectItem and CanDeleteItem are virtual so derived line types can
        /// replace the model's flags.
        /// </summary>
        public virtual bool CanVoidItem { get => Model.CanVoidItem; set => SetProperty(() => CanVoidItem, () => Model.CanVoidItem, Model, value); }
        public virtual bool CanRejectItem { get => Model.CanRejectItem; set => SetProperty(() => CanRejectItem, () => Model.CanRejectItem, Model, value); }
        public virtual bool CanDeleteItem { get => Model.CanDeleteItem; set => SetProperty(() => CanDeleteItem, () => Model.CanDeleteItem, Model, value); }

        public SaleOrderItemStatus Status { get => Model.Status; set => SetProperty(() => Status, () => Model.Status, Model, value); }
        /// <summary>
        /// Unlike Status, SubStatus writes the model without raising a change notification.
        /// </summary>
        public SaleOrderItemSubStatus SubStatus { get => Model.SubStatus; set => Model.SubStatus = value; }
        public DateTime? EstTimeOfArrival => Model.EstTimeOfArrival;
        public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;
        /// <summary>
        /// The item type is checked before drop ship, so description and service lines count as
        /// fully available even when drop-shipped. Any other drop-ship line never does. Otherwise
        /// the line is available only when NonAvailableQty is exactly zero; for example, 2
        /// non-available units give false.
        /// </summary>
        public bool AllQtyIsAvailable
        {
            get
            {
                if (SelectedItemShortModel != null && (SelectedItemShortModel.Type == ItemType.Description || SelectedItemShortModel.Type.IsServiceType()))
                    return true;
                if (IsDropShip)
                    return false;
                return this.NonAvailableQty == decimal.Zero;
            }
        }

        public bool IsInventoryOrCustomAssemblyItem { get => _isInventoryOrCustomAssemblyItem; set => SetProperty(() => IsInventoryOrCustomAssemblyItem, ref _isInventoryOrCustomAssemblyItem, value); }

        /// <summary>
        /// The stored flag is combined with the parent's contract lock on every read, so a true
        /// flag still reads false while the contract is locked without edit rights.
        /// </summary>
        public bool CanEditSettings { get => _canEditSettings && !ParentViewModel.IsContractLockedWithoutEditRight; set => SetProperty(() => CanEditSettings, ref _canEditSettings, value); }

        public decimal Tax { get => Model.Tax; set => SetProperty(() => Tax, () => Model.Tax, Model, value); }

        public string TaxMessage { get => _taxMessage; set => SetProperty(() => TaxMessage, ref _taxMessage, value); }

        public bool IsDropShip { get => Model.IsDropShip; set => SetProperty(() => IsDropShip, () => Model.IsDropShip, Model, value); }
        public bool IsPickUpItem { get => Model.IsPickUpItem; set => SetProperty(() => IsPickUpItem, () => Model.IsPickUpItem, Model, value); }

        /// <summary>
        /// Takes the line's current rate as its original rate. Unless keepPriceLevel is true, the
        /// price level follows the rate: the level that has this rate, or None when no level has it.
        /// </summary>
        private Task ChangeOriginalRate(bool? keepPriceLevel)
        {
            // Both null and false let the price level follow the rate. Example: with level A at 10
            // and B at 12, a rate of 12 selects B and a rate of 11 selects None. When two levels
            // share a rate, the first in the list wins.
            if (keepPriceLevel != true)
            {
                var priceLevel = PriceLevelRates?.FirstOrDefault(x => x.Rate == Rate);
                PriceLevelType = priceLevel?.PriceLevelType ?? PriceLevelType.None;
            }

            // The price level is settled before OriginalRate changes, so anything reacting to
            // OriginalRate sees the matching level.
            OriginalRate = Rate;
            // The work is synchronous; the completed task only fits the async command signature.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Validates the split ship quantity again and refreshes the order's commands, which
        /// depend on it.
        /// </summary>
        public void ValidateSplitShipQTY()
        {
            // Only the split ship quantity is validated again here, not the whole line.
            Validate(() => SplitShipQTY);
            // Without a parent the command refresh is skipped and only validation runs.
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A processed, not voided line reserved from a production line request can give that
        /// reservation back.
        /// </summary>
        public bool CanUnReserveProduction => !IsEmptyItem && IsProcessed && Status != SaleOrderItemStatus.Void
            && AllocationType is AllocationType.ReserveFromExistingProductionLineRequest
                or AllocationType.UseInStockAndReserveFromExistingProductionLineRequest;

        /// <summary>
        /// Sets the line's rate to the price the order's customer last paid for the item in the
        /// line's unit; a line with no such price keeps its rate.
        /// </summary>
        public async Task SetItemLastPrice()
        {
            var customerId = ParentViewModel?.CustomerId;
            // A line without an item or an order without a customer returns before any service
            // call and keeps its rate.
            if (ItemId == null || customerId == null)
            {
                return;
            }

            // CustomerService is resolved from the container on each call rather than injected.
            // One item-and-unit pair is sent, and the unit id is null when no unit is selected.
            var prices = await DependencyLocatorBase.DependencyContainer.Resolve<CustomerService>().LoadLastItemPrices(new CustomerLastPricesParam
            {
                SaleOrderId = ParentViewModel.Id,
                CustomerId = customerId.Value,
                ItemInfos = new List<ItemUomParamDto>
                {
                    new ItemUomParamDto { ItemId = ItemId.Value, UnitOfMeasureId = SelectedUnitOfMeasure?.Id }
                }
            });

            // Only the first returned price is used. A null list, an empty list or a null cost all
            // leave the rate unchanged.
            var lastPrice = prices?.FirstOrDefault()?.ItemCost;
            if (lastPrice.HasValue)
            {
                // Unlike the Rate setter, this awaits ChangeRate, so the rate is updated and any
                // exception reaches the caller before SetItemLastPrice completes.
                await ChangeRate(lastPrice);
            }
        }

        /// <summary>
        /// The marker items the line was cut into.
        /// </summary>
        public IList<ItemMarkerWizardResultItemModel> Markers
        {
            // Reads and writes the model's marker list, notifying bindings on a change.
            get => Model.Markers;
            set => SetProperty(() => Markers, () => Model.Markers, Model, value);
        }

        /// <summary>
        /// Whether the line's item is cut with netting; marker labels are printed for these lines
        /// first.
        /// </summary>
        public bool IsNettingEnabled => Model.IsNettingEnabled;
    }
}
