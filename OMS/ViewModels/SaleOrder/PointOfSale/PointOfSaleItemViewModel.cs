/*
 * Backs one line of a point-of-sale order. It wraps a SaleOrderItemModel, exposes its fields for
 * binding, and keeps quantity, rate, discount, tax and totals consistent with the parent
 * PointOfSaleViewModel. Assigning an item through SetItem loads the item's extra info and picks
 * the warehouse, action type, price level, tax code, unit of measure and discount. It then runs
 * CalculateAmount, which chains amount, tax, line total and the parent's order total.
 * UpdateAvailableQty derives the allocation (from stock, new PO, not reserved) from available
 * stock and company settings. The remaining methods drive dialogs for notes, history, labels,
 * discounts, returns, damage and inventory, and keep carton, case and pallet counts in step
 * through ICartonCaseManager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models;
using OMS.Domain.Models.CartonCBM;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PointOfSale;
using OMS.Domain.Models.SaleOrders;
using OMS.Helpers;
using OMS.Helpers.Report;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Reports.Client;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Label.ItemLabel;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount;
using OMS.Shared.Common.Discount.Data.Models;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.CartonsCase;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UnitOfMeasure.Models.Item;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.UserControls.PointOfSale;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.DamagedItem.Params;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Edit.Converters;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using Dictionary = OMS.Resources.Dictionary;
using ItemType = OMS.Shared.Common.Enums.Item.ItemType;
using Messenger = OMS.Utils.Helpers.Messenger.Messenger;
using MessageType = OMS.Shared.Common.Enums.MessageType;
using Microsoft.VisualStudio.Threading;
using OMS.Navigation;
using FluentValidation.Results;
using Microsoft.Win32;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Helpers.Interfaces;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using MireDex.Client.Attributes;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Dimension;
using NotificationObject = MireDex.Client.ViewModels.NotificationObject;


namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    public partial class PointOfSaleItemViewModel : BaseOrderItemViewModel<SaleOrderItemModel, PointOfSaleViewModel>,
        IDiscountableItemModel,ITaxableItemViewModel
    {
        private readonly UnitOfMeasureManager _unitOfMeasureManager;
        private readonly ItemService _itemService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly TaxCodeService _taxCodeService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly LabelPrintProvider _labelPrintProvider;
        private readonly ItemPrintService _itemPrintService;
        private readonly SecurityManager _securityManager;
        private readonly LabelPrintManager _labelPrintManager;
        private readonly ICartonCaseManager _cartonCaseManager;
        private readonly OMS.Remote.Services.FileStorageService _fileStorageService;
        /// <summary>
        /// Read only through RequiresNotNullRateValidation, which switches the NotZeroQtyRule on
        /// Rate on or off.
        /// </summary>
        private bool _requiresNotNullRateValidation;
        /// <summary>
        /// Starts true, so a line counts as fully available until UpdateAvailableQty compares
        /// Ordered with the stock count.
        /// </summary>
        private bool _allQtyIsAvailable = true;

        private ObservableRangeCollection<UnitOfMeasureDto> _unitsOfMeasure;
        /// <summary>
        /// The last non-null unit seen as the outgoing unit in UpdateItemCost. It is used as the
        /// source unit when a unit change arrives without an old unit.
        /// </summary>
        private UnitOfMeasureDto _lastSelectedUnitOfMeasure;
        /// <summary>
        /// Changed only by SetPriceLevelRate. The sales history flow compares it with the level
        /// picked in the dialog to decide whether anything must be applied.
        /// </summary>
        private PriceLevelRateViewModel _selectedPriceLevelRate;
        private ObservableRangeCollection<PriceLevelRateViewModel> _priceLevelRates;
        private ObservableRangeCollection<TaxCodeDto> _taxCodes;
        private bool _isDiscountApplied;
        private bool _isDiscountCampaignApplied;
        private string _rateInfoMessage;
        /// <summary>
        /// The rate the user started from. ChangeOriginalRate treats a non-null value as a reason
        /// to prompt for a custom price, and clears it when the rate equals the item's custom
        /// price.
        /// </summary>
        private decimal? _originalRate;
        private decimal? _totalAmount;
        private bool _showDamagedIcon;
        /// <summary>
        /// True while an order-level discount exists. CanOpenDiscount then blocks both item
        /// discount commands. The flag is set through SetHasOrderDiscount.
        /// </summary>
        private bool _hasOrderDiscount;
        private bool _isRowSelected;

        public PointOfSaleItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, NavigationExplorer navigationExplorer, Messenger messenger,
            IDiscountManager discountManager,
            UnitOfMeasureManager unitOfMeasureManager,
            ItemService itemService,
            TaxCodeService taxCodeService,
            MessageDialog messageDialog, SaleOrderItemService saleOrderItemService, CompanySettingsProvider companySettingsProvider, PrinterSettingManager printerSettingManager, LabelPrintProvider labelPrintProvider, ItemPrintService itemPrintService,
            SecurityManager securityManager,
            LabelPrintManager labelPrintManager, ICartonCaseManager cartonCaseManager,
            OMS.Remote.Services.FileStorageService fileStorageService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _unitOfMeasureManager = unitOfMeasureManager;
            _itemService = itemService;
            DiscountManager = discountManager;
            _navigationExplorer = navigationExplorer;
            _taxCodeService = taxCodeService;
            _messageDialog = messageDialog;
            _saleOrderItemService = saleOrderItemService;
            _companySettingsProvider = companySettingsProvider;
            _printerSettingManager = printerSettingManager;
            _labelPrintProvider = labelPrintProvider;
            _itemPrintService = itemPrintService;
            _securityManager = securityManager;
            _labelPrintManager = labelPrintManager;
            _cartonCaseManager = cartonCaseManager;
            _fileStorageService = fileStorageService;
            // PriceLevelRates starts as an empty collection, so code that iterates it, such as
            // CalculateItemPrice, ChangeOriginalRate and UpdatePricesByUOM, works before an item
            // is set.
            PriceLevelRates = new ObservableRangeCollection<PriceLevelRateViewModel>();
        }

        /// <summary>
        /// The default true disables the MoreThanOrEqualsNumericRule on Rate. MinItemRate starts at
        /// decimal.MaxValue and becomes the lowest level rate only after MapPriceLevels runs.
        /// </summary>
        public bool CanSetRateLowerThanPriceLevels { get; set; } = true;
        public decimal MinItemRate { get; set; } = decimal.MaxValue;

        public SimpleAsyncDelegateCommand EditSettingsCommand => GetAsyncCommand(() => EditSettingsCommand, EditSettings);

        /// <summary>
        /// Ordered is nullable, so += 1 on a null quantity leaves it null. A real change goes
        /// through the Ordered setter and recalculates the amount.
        /// </summary>
        public DelegateCommand IncreaseOrderedCommand => GetCommand(() => IncreaseOrderedCommand, () => Ordered += 1);

        /// <summary>
        /// Can execute only while Ordered is above 1, so a quantity of 1 or less, or a null one,
        /// cannot be decreased. A quantity of 1.5 still can, giving 0.5.
        /// </summary>
        public DelegateCommand DecreaseOrderedCommand =>
            GetCommand(() => DecreaseOrderedCommand,
                () => Ordered -= 1,
                () => Ordered > 1);

        public DelegateCommand RemoveItemCommand => GetCommand(() => RemoveItemCommand, RemoveItem);

        public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfMeasureCommand => GetAsyncCommand(() => SearchUnitsOfMeasureCommand, SearchUnitsOfMeasures);

        public DelegateCommand ItemReturnCommand => GetCommand(() => ItemReturnCommand, ItemReturn);

        public SimpleAsyncDelegateCommand OpenGradeOfDamageDialogCommand => GetAsyncCommand(() => OpenGradeOfDamageDialogCommand, OpenGradeOfDamageDialog);

        public SimpleAsyncDelegateCommand OpenItemDetailsDialogCommand => GetAsyncCommand(() => OpenItemDetailsDialogCommand, OpenItemDetailsDialog);

        /// <summary>
        /// The notes dialog command is disabled while ParentViewModel.IsOpenSaleOrder is true,
        /// matching the guard in CanOpenItemNotesDialog.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenItemNotesDialogCommand => GetAsyncCommand(() => OpenItemNotesDialogCommand, OpenItemNotesDialog, CanOpenItemNotesDialog);

        public SimpleAsyncDelegateCommand OpenSalesHistoryDialogCommand => GetAsyncCommand(() => OpenSalesHistoryDialogCommand, OpenSalesHistoryDialog);

        public SimpleAsyncDelegateCommand OpenItemPrintLabelDialogCommand => GetAsyncCommand(() => OpenItemPrintLabelDialogCommand, OpenItemPrintLabelDialog);

        public SimpleAsyncDelegateCommand ItemPrintShelfLabelCommand => GetAsyncCommand(() => ItemPrintShelfLabelCommand, ItemPrintShelfLabel);

        public SimpleAsyncDelegateCommand OpenItemInventoryDialogCommand => GetAsyncCommand(() => OpenItemInventoryDialogCommand, OpenItemInventoryDialog);

        /// <summary>
        /// Both discount commands share CanOpenDiscount. An order-level discount set through
        /// SetHasOrderDiscount(true) disables item discounts until the flag is cleared and command
        /// states are refreshed.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenItemDiscountDialogCommand => GetAsyncCommand(() => OpenItemDiscountDialogCommand, OpenItemDiscountDialog, CanOpenDiscount);
        public DelegateCommand OpenDiscountCommand => GetCommand(() => OpenDiscountCommand, OpenDiscount, CanOpenDiscount);

        public AsyncDelegateCommand<SearchFilterModel> SearchTaxCodesByNameCommand => GetAsyncCommand(() => SearchTaxCodesByNameCommand, SearchTaxCodesByName);

        public DelegateCommand SetCursorToScanItemFieldCommand => GetCommand(() => SetCursorToScanItemFieldCommand, SetCursorToScanItemField);

        /// <summary>
        /// The inventory adjustment command can be invoked on any line, but
        /// InventoryAdjustmentAsync acts only for inventory and assembly items.
        /// </summary>
        public SimpleAsyncDelegateCommand InventoryAdjustmentItemCommand => GetAsyncCommand(() => InventoryAdjustmentItemCommand, InventoryAdjustmentAsync);

        public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);

        private void SetCursorToScanItemField()
        {
            ParentViewModel.SetCursorToScanItemField();
        }

        /// <summary>
        /// Критерий выполнения пользовательского действия по созданию резерва
        /// </summary>
        public bool UserFromStockAction => AllocationType == AllocationType.FromStock && Ordered > 0;

        /// <summary>
        /// Тип действия ручного резервирования/сборки заказа для позиции
        /// </summary>
        /// <summary>
        /// The line built to be picked for this one (see SaleOrderItemModel.BuildToPickItem).
        /// </summary>
        public SaleOrderItemModel BuildToPickItem => Model.BuildToPickItem;

        /// <summary>
        /// The drop-ship line linked to this one (see SaleOrderItemModel.DropShipItem).
        /// </summary>
        public SaleOrderItemModel DropShipItem => Model.DropShipItem;

        /// <summary>
        /// The promotion applied to the line (see SaleOrderItemModel.PromoId).
        /// </summary>
        public long? PromoId => Model.PromoId;

        public string PromoName => Model.PromoName;

        public long? ProductVariantId => Model.ProductVariantId;

        public IList<long> VariantsUnits => Model.VariantsUnits;

        /// <summary>
        /// Creates and stores an empty BundleSlotModel on the model the first time it is read, so
        /// the getter never returns null.
        /// </summary>
        public BundleSlotModel BundleSlot => Model.BundleSlot ??= new BundleSlotModel();

        public DateTime? ExpirationDate => Model.ExpirationDate;

        /// <summary>
        /// Stored on the model. UpdateAvailableQty and SubStatusName branch on it, and SetItem sets
        /// it from the parent's drop-ship, pickup, delivery or default mode.
        /// </summary>
        public PointOfSaleProcessingActionType ActionType { get => Model.PointOfSaleProcessingActionType; set => SetProperty(() => ActionType, () => Model.PointOfSaleProcessingActionType, Model, value); }

        /// <summary>
        /// Склад Сбора для элемента
        /// </summary>
        public WarehouseDto SelectedWarehouse { get => Model.Warehouse; set => SetProperty(() => SelectedWarehouse, () => Model.Warehouse, Model, value); }

        /// <summary>
        /// Written by UpdateAvailableQty, and by SetItem, which sets it to false when the line
        /// starts as a new PO.
        /// </summary>
        public bool AllQtyIsAvaliable { get => _allQtyIsAvailable; set => SetProperty(() => AllQtyIsAvaliable, ref _allQtyIsAvailable, value); }

        /// <summary>
        /// The setter starts SetItem without awaiting it, so it returns while item loading, dialogs
        /// and pricing are still running. Callers that need the true or false outcome call SetItem
        /// directly.
        /// </summary>
        [RequiredRule(Order = 0)]
        public SellingItemModel ShortModel
        {
            get => Model.Item;
            set => SetItem(value);
        }

        /// <summary>
        /// Коллекция примечаний для позиции
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

        public override List<OrderDescriptionModel> Descriptions { get => Model.Descriptions; set => SetProperty(() => Descriptions, () => Model.Descriptions, Model, value); }

        public List<BrandDto> SelectedBrands => Model.Brands;

        /// <summary>
        /// These lookups return null when Descriptions is null or holds no matching entry.
        /// AddDescription and the details and notes dialogs work on the objects they return.
        /// </summary>
        public OrderDescriptionModel DefaultDescription => Descriptions?.FirstOrDefault(x => x.ShowAsDefault);

        public OrderDescriptionModel PrimaryDescription => Descriptions?.FirstOrDefault(x => x.DescriptionType == DefaultItemDescriptionType.Primary);

        public OrderDescriptionModel SecondaryDescription => Descriptions?.FirstOrDefault(x => x.DescriptionType == DefaultItemDescriptionType.Secondary);

        /// <summary>
        /// Коллекция Тегов элемента
        /// </summary>
        public ObservableCollection<TagModel> Tags { get => Model.Tags; set => SetProperty(() => Tags, () => Model.Tags, Model, value); }

        public decimal? Amount { get => Model.Amount; set => SetProperty(() => Amount, () => Model.Amount, Model, value); }

        /// <summary>
        /// Признак повреждения элемента
        /// </summary>
        public bool IsDamaged => Model.IsDamaged;

        /// <summary>
        /// Required and non-zero. Negative values are allowed and mark the line as a return through
        /// IsItemReturn.
        /// </summary>
        [RequiredRule(Order = 0)]
        [NotZeroQtyRule(Order = 1)]
        public decimal? Ordered
        {
            get => Model.Qty;
            set
            {
                // CalculateAmount runs only when the value actually changed. It keeps amount, tax,
                // line total and the order total in step.
                if (SetProperty(() => Ordered, () => Model.Qty, Model, value))
                {
                    CalculateAmount();
                }
            }
        }

        public bool RequiresNotNullRateValidation => _requiresNotNullRateValidation;
        
        /// <summary>
        /// Negative rates are rejected only for products and assembly items. Other item types, such
        /// as services, may carry a negative rate.
        /// </summary>
        public bool NotNegativeRateValidationEnabled => ShortModel?.Type == ItemType.Product
                                                        || ShortModel?.Type == ItemType.AssemblyItem;

        /// <summary>
        /// Rules in order: required; non-zero only when RequiresNotNullRateValidation is true; at
        /// least MinItemRate unless CanSetRateLowerThanPriceLevels is true; not negative for
        /// products and assembly items. Writes go through SetRate, so a changed rate recalculates
        /// the amount.
        /// </summary>
        [RequiredRule(Order = 0)]
        [NotZeroQtyRule(Order = 1, IsEnableValidationProperty = nameof(RequiresNotNullRateValidation))]
        [MoreThanOrEqualsNumericRule(Order = 2, OppositeProperty = nameof(MinItemRate), IsDisableValidationProperty = nameof(CanSetRateLowerThanPriceLevels), ErrorMessage = "Can not be less than {0:#,0.#####}")]
        [NotNegativeRule(Order = 3, IsEnableValidationProperty = nameof(NotNegativeRateValidationEnabled), ErrorMessage = "Negative Rate is not allowed")]
        public decimal? Rate
        {
            get => Model.Rate;
            set => SetRate(value);
        }

        public virtual TaxCodeDto SelectedTaxCode { get => Model.TaxCode; set => SetProperty(() => SelectedTaxCode, () => Model.TaxCode, Model, value); }

        public ObservableRangeCollection<TaxCodeDto> TaxCodes { get => _taxCodes; set => SetProperty(() => TaxCodes, ref _taxCodes, value); }

        public decimal Tax { get => Model.Tax; set => SetProperty(() => Tax, () => Model.Tax, Model, value); }

        /// <summary>
        /// A negative quantity is what makes a line a return. ItemReturn flips the sign to switch
        /// between sale and return.
        /// </summary>
        public bool IsItemReturn => Model.Qty < 0;

        /// <summary>
        /// A unit of measure is required only when CanUseUnitsOfMeasure is true. SetItem decides
        /// that from the item's default unit or an already saved line unit.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(NotNeedUnitOfMeasure))]
        public UnitOfMeasureDto SelectedUnitOfMeasure { get => Model.UnitOfMeasure; set => SetProperty(() => SelectedUnitOfMeasure, () => Model.UnitOfMeasure, Model, value); }

        public bool CanUseUnitsOfMeasure { get; set; }

        public bool NotNeedUnitOfMeasure => !CanUseUnitsOfMeasure;

        public ObservableRangeCollection<UnitOfMeasureDto> UnitsOfMeasure { get => _unitsOfMeasure; set => SetProperty(() => UnitsOfMeasure, ref _unitsOfMeasure, value); }

        /// <summary>
        /// Признак привязки к баетчу
        /// </summary>
        public bool Consignment { get => Model.Consignment; set => SetProperty(() => Consignment, () => Model.Consignment, Model, value); }

        /// <summary>
        /// Признак того, что позиция будет отгружена напрямую от поставщика
        /// </summary>
        public bool IsDropShip { get => Model.IsDropShip; set => SetProperty(() => IsDropShip, () => Model.IsDropShip, Model, value); }

        public bool RequestDelivery { get => Model.RequestDelivery; set => SetProperty(() => RequestDelivery, () => Model.RequestDelivery, Model, value); }

        /// <summary>
        /// Set by ApplyDiscount and cleared by DeleteDiscount and the delete paths.
        /// RecalculateDiscount does nothing while it is false.
        /// </summary>
        public bool IsDiscountApplied { get => _isDiscountApplied; set => SetProperty(() => IsDiscountApplied, ref _isDiscountApplied, value); }
        public bool IgnoreDiscount => ShortModel?.IgnoreDiscount ?? false;

        /// <summary>
        /// A plain backing field with no change notification, unlike the neighbouring flags.
        /// </summary>
        public bool IsDiscountCampaignApplied
        {
            get => _isDiscountCampaignApplied;
            set => _isDiscountCampaignApplied = value;
        }

        public bool DiscountAppliedToGroup { get => Model.DiscountAppliedToGroup; set => SetProperty(() => DiscountAppliedToGroup, () => Model.DiscountAppliedToGroup, Model, value); }

        public bool CanCreatePoRequest => Model.CanCreatePoRequest;

        /// <summary>
        /// Not negative unless the line is a return. UpdateTotalAmount computes the value, writes
        /// the backing field directly and raises the change itself.
        /// </summary>
        [RequiredRule]
        [NotNegativeRule(Order = 1, IsDisableValidationProperty = nameof(IsItemReturn))]
        public decimal? TotalAmount { get => _totalAmount; set => SetProperty(() => TotalAmount, ref _totalAmount, value); }

        /// <summary>
        /// Shows the unit price after the percent discount. Rate 20 with DiscountRate 15 gives 20 -
        /// 3 = 17, formatted by RoundHelper between "($" and ")". A null DiscountRate counts as 0.
        /// </summary>
        public string DiscountInfo => "($" + RoundHelper.FormatTotalString(Rate - Rate * DiscountRate.GetValueOrDefault() / 100) + ")";
        public bool ShowDamagedIcon { get => _showDamagedIcon; set => SetProperty(() => ShowDamagedIcon, ref _showDamagedIcon, value); }

        public decimal? DiscountAmount { get => Model.DiscountAmount; set => SetProperty(() => DiscountAmount, () => Model.DiscountAmount, Model, value); }

        public decimal? DiscountRate { get => Model.DiscountRate; set => SetProperty(() => DiscountRate, () => Model.DiscountRate, Model, value); }

        public SaleOrderItemStatus Status => Model.Status;

        public bool DiscountTaxable { get => Model.DiscountTaxable; set => SetProperty(() => DiscountTaxable, () => Model.DiscountTaxable, Model, value); }
        public string DiscountRateDisplayName => string.Format(RoundConstants.TotalWithPercentSymbolStringFormat, DiscountRate);

        /// <summary>
        /// Checked maps to CreateNewPO. Unchecking always sets FromStock, whatever type the line
        /// had before.
        /// </summary>
        public bool CreatePoRequest
        {
            get => AllocationType == AllocationType.CreateNewPO;
            set => AllocationType = value ? AllocationType.CreateNewPO : AllocationType.FromStock;
        }

        public AllocationType AllocationType { get => Model.AllocationType; set => SetProperty(() => AllocationType, () => Model.AllocationType, Model, value); }

        /// <summary>
        /// Builds the caption shown under the line. It returns null for lines with no action,
        /// drop-ship lines, lines with no allocation, or from-stock lines without a warehouse.
        /// Otherwise it starts with "Store: name" when a warehouse is set and appends "PO Request"
        /// or "Not Reserved" on a new line. For example, CreateNewPO with warehouse Main gives
        /// "Store: Main\r\nPO Request", NotReserve without a warehouse gives "Not Reserved", and
        /// FromStock with Main gives "Store: Main".
        /// </summary>
        public string SubStatusName
        {
            get
            {
                if (ActionType == PointOfSaleProcessingActionType.None
                    || IsDropShip)
                {
                    return null;
                }

                if (AllocationType == AllocationType.None)
                {
                    return null;
                }

                if (AllocationType == AllocationType.FromStock
                    && SelectedWarehouse == null)
                {
                    return null;
                }

                var subStatus = string.Empty;

                if (SelectedWarehouse != null)
                {
                    subStatus = $"Store: {SelectedWarehouse?.Name}";
                }

                if (AllocationType == AllocationType.CreateNewPO)
                {
                    if (!string.IsNullOrEmpty(subStatus))
                    {
                        subStatus += "\r\n";
                    }

                    subStatus += "PO Request";
                }

                if (AllocationType == AllocationType.NotReserve)
                {
                    if (!string.IsNullOrEmpty(subStatus))
                    {
                        subStatus += "\r\n";
                    }

                    subStatus += "Not Reserved";
                }

                return subStatus;
            }
        }

        public string RateInfoMessage { get => _rateInfoMessage; set => SetProperty(() => RateInfoMessage, ref _rateInfoMessage, value); }

        public PriceLevelType PriceLevelType { get => Model.PriceLevelType; set => SetProperty(() => PriceLevelType, () => Model.PriceLevelType, Model, value); }

        public ObservableRangeCollection<PriceLevelRateViewModel> PriceLevelRates { get => _priceLevelRates; set => SetProperty(() => PriceLevelRates, ref _priceLevelRates, value); }

        /// <summary>
        /// Read-only here. Only SetPriceLevelRate changes the backing field, and it raises no
        /// change notification for this property.
        /// </summary>
        public PriceLevelRateViewModel SelectedPriceLevelRate => _selectedPriceLevelRate;

        public decimal? OriginalRate { get => _originalRate; set => SetProperty(() => OriginalRate, ref _originalRate, value); }

        public bool IsItemVariationSuggested { get => Model.IsItemVariationSuggested; set => SetProperty(() => IsItemVariationSuggested, () => Model.IsItemVariationSuggested, Model, value); }

        public bool IsRowSelected { get => _isRowSelected; set => SetProperty(() => IsRowSelected, ref _isRowSelected, value); }

        public bool SaleGiftCardOrderItem { get => Model.SaleGiftCardOrderItem; set => SetProperty(() => SaleGiftCardOrderItem, () => Model.SaleGiftCardOrderItem, Model, value); }

        protected IDiscountManager DiscountManager { get; }

        public bool DontOverrideRateOnCustomerChange => Model.Item?.DontOverrideRateOnCustomerChange ?? false;

        #region Public Methods

        /// <summary>
        /// Обновить лог налоговый код и лог налоговый код товара
        /// </summary>
        /// <param name="taxCode">Налоговый код</param>
        /// <param name="taxItem">Налоговый код товара</param>
        public void UpdateTaxCode(TaxCodeDto taxCode, TaxItemDto taxItem)
        {
            // Without an explicit tax item, the tax code's own TaxItem is used. CalculateTax then
            // prefers that item's rate over the parent's order rate.
            Model.TaxCode = taxCode;
            Model.TaxItem = taxItem ?? taxCode?.TaxItem;
            CalculateTax();
            RaisePropertyChanged(() => SelectedTaxCode);
        }

        /// <summary>
        /// Wraps this line for the tax handling of ITaxableItemViewModel. A new wrapper is created
        /// on each call.
        /// </summary>
        public ITaxableOrderItem Taxable()
        {
            return new TaxableSaleOrderItem(this);
        }

        /// <summary>
        /// Copies the chosen level's type and rate onto the line; the rate goes through SetRate and
        /// recalculates. It then starts ChangeOriginalRate without awaiting it, so the price prompt
        /// may appear after this method returns. value must not be null.
        /// </summary>
        public void SetPriceLevelRate(PriceLevelRateViewModel value)
        {
            _selectedPriceLevelRate = value;
            PriceLevelType = SelectedPriceLevelRate.PriceLevelType;
            Rate = SelectedPriceLevelRate.Rate;
            ChangeOriginalRate().Forget();
        }

        /// <summary>
        /// Sets Selected and raises its change explicitly. The overridden SelectedInternal hook
        /// below also tells the parent that the selection changed.
        /// </summary>
        public void SelectInternal(bool value)
        {
            Selected = value;
            RaisePropertyChanged(() => Selected);
        }

        protected override void SelectedInternal()
        {
            base.SelectedInternal();
            ParentViewModel?.SelectionChanged();
        }

        /// <summary>
        /// Установить единицу измерения
        /// </summary>
        public async Task SetUnitOfMeasureInternal(UnitOfMeasureDto uom)
        {
            // Stores the unit on the model, then reloads the stock count for that unit. The
            // warehouse used is the line's own, else the parent's allocation warehouse, else its
            // main warehouse. ShortModel must have an Id, since Id.Value is read.
            // UpdateAvailableQty then recomputes availability and allocation, and the parent
            // re-evaluates its commands.
            Model.UnitOfMeasure = uom;
            RaisePropertyChanged(() => SelectedUnitOfMeasure);
            ShortModel.InStock = await _unitOfMeasureManager.LoadAvailableQty(
                ShortModel.Id.Value,
                uom?.Id,
                SelectedWarehouse?.Id
                ?? ParentViewModel.AllocationWarehouse?.Id
                ?? ParentViewModel.Warehouse?.Id);

            UpdateAvailableQty();
            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Обновить доступное количество
        /// </summary>
        /// <param name="raiseActionType">флаг обновления типа действия для пользователя</param>
        public void UpdateAvailableQty(bool raiseActionType = true)
        {
            // Service items and empty rows never limit availability, and they return before any
            // allocation change.
            if (ShortModel.Type.IsServiceType() || ShortModel.Type == ItemType.EmptyRow)
            {
                AllQtyIsAvaliable = true;
                return;
            }

            // Drop-ship and return lines do not draw from local stock, so they also count as
            // available without touching allocation.
            if (IsDropShip || IsItemReturn)
            {
                AllQtyIsAvaliable = true;
                return;
            }

            // This is a lifted comparison: when Ordered or InStock is null the result is false, so
            // an unknown stock count means not available. For example, Ordered 5 with InStock 3
            // gives false, and Ordered 3 with InStock 3 gives true.
            AllQtyIsAvaliable = Ordered <= ShortModel.InStock;
            // With raiseActionType false, only the availability flag is updated and the allocation
            // decision below is skipped.
            if (!raiseActionType)
            {
                return;
            }

            // When the parent skips the default action and the line has no action, the line gets
            // no allocation and no not-reserve sub-type.
            if (ParentViewModel.PointOfSaleSkipDefaultAction
                && ActionType == PointOfSaleProcessingActionType.None)
            {
                AllocationType = AllocationType.None;
                Model.NotReserveAllocationSubType = NotReserveAllocationSubType.None;
                return;
            }

            // Delivery and pickup lines whose item allows PO requests start as CreateNewPO. They
            // switch to FromStock only for inventory or assembly items with enough stock. These
            // writes go straight to Model.AllocationType, bypassing the AllocationType property
            // setter.
            if (ActionType == PointOfSaleProcessingActionType.Delivery
                || ActionType == PointOfSaleProcessingActionType.Pickup)
            {
                if (CanCreatePoRequest)
                {
                    Model.AllocationType = AllocationType.CreateNewPO;
                    if (ShortModel.Type.IsInventoryOrAssembly()
                        && AllQtyIsAvaliable)
                    {
                        Model.AllocationType = AllocationType.FromStock;
                    }

                    Model.NotReserveAllocationSubType = NotReserveAllocationSubType.None;
                    return;
                }
            }

            // Any other line with enough stock is allocated from stock.
            if (AllQtyIsAvaliable)
            {
                AllocationType = AllocationType.FromStock;
                return;
            }

            // When stock is short, only a line currently set to FromStock is re-allocated; a line
            // already on CreateNewPO, NotReserve or None keeps its type. The company setting
            // decides first. With none of the three settings matched, a new PO is chosen when the
            // item allows PO requests, otherwise not-reserved with a warning.
            if (AllocationType == AllocationType.FromStock
                && !AllQtyIsAvaliable)
            {
                var allocationType = ParentViewModel.CompanySettingsAllocationType;

                if (allocationType == CompanySettingsAllocationType.AllowPo)
                {
                    Model.AllocationType = AllocationType.CreateNewPO;
                    return;
                }

                if (allocationType == CompanySettingsAllocationType.DoNotAllowPo)
                {
                    Model.AllocationType = AllocationType.NotReserve;
                    Model.NotReserveAllocationSubType = NotReserveAllocationSubType.Allow;
                    return;
                }

                if (allocationType == CompanySettingsAllocationType.DoNotAllowPoShowWarning)
                {
                    Model.AllocationType = AllocationType.NotReserve;
                    Model.NotReserveAllocationSubType = NotReserveAllocationSubType.ShowWarning;
                    return;
                }

                if (Model.CanCreatePoRequest)
                {
                    Model.AllocationType = AllocationType.CreateNewPO;
                    return;
                }

                Model.AllocationType = AllocationType.NotReserve;
                Model.NotReserveAllocationSubType = NotReserveAllocationSubType.ShowWarning;
            }
        }

        /// <summary>
        /// Рассчитать сумму элемента
        /// </summary>
        public void CalculateAmount()
        {
            // Amount is plain quantity times rate with nulls as 0, so 3 × 12.50 gives 37.50; the
            // discount is not subtracted here. Tax and TotalAmount are refreshed next, and the
            // parent totals last. Every change to quantity, rate or discount ends up here.
            Amount = Ordered.GetValueOrDefault() * Rate.GetValueOrDefault();
            CalculateTax();
            UpdateTotalAmount();
            ParentViewModel?.CalculateTotalAmount();
        }

        /// <summary>
        /// Asks DiscountManager for the discount on the current Amount, using the percent rate and
        /// an optional fixed discountAmount. It stores the rate, amount and taxable flag and marks
        /// the discount as applied. CalculateAmount then reruns tax and total; on that path
        /// UpdateTotalAmount calls RecalculateDiscount, which asks DiscountManager again with only
        /// the rate and the current Amount. ParentViewModel.CheckOrderItemsDiscounts runs last.
        /// </summary>
        public virtual void ApplyDiscount(decimal rate, ref decimal? original, bool taxable, decimal? discountAmount = default)
        {
            var result = DiscountManager.ApplyDiscount(new ApplyDiscountModel
            {
                Rate = rate,
                OriginalAmount = Amount ?? 0,
                Amount = discountAmount
            }, false);

            DiscountRate = rate;
            DiscountAmount = result.DiscountAmount;
            DiscountTaxable = taxable;
            IsDiscountApplied = true;
            CalculateAmount();
            RaisePropertiesChanged();
            ParentViewModel.CheckOrderItemsDiscounts();
        }

        public virtual void RecalculateDiscount()
        {
            // Only an applied discount is recomputed. Its amount follows the current Amount and
            // the stored DiscountRate, so a quantity or rate change updates the discount before
            // the total is taken.
            if (IsDiscountApplied)
            {
                var result = DiscountManager.ApplyDiscount(new ApplyDiscountModel
                {
                    OriginalAmount = Amount ?? 0,
                    Rate = DiscountRate,
                }, false);

                DiscountAmount = result.DiscountAmount;

                RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// Passes the current discount to the discount dialog through ViewParams under
        /// "DiscountPriceInitParam". Deletion is offered only when a rate exists. A confirmed
        /// result that carries output either clears the discount or applies the returned rate (0
        /// when null) and amount.
        /// </summary>
        public virtual void OpenDiscount()
        {
            ViewParams["DiscountPriceInitParam"] = new DiscountPriceInitParam
            {
                IsView = false,
                CanDelete = DiscountRate != null,
                Amount = Amount,
                DiscountRate = DiscountRate,
                DiscountAmount = DiscountAmount,
                BusinessObjectType = BusinessObjectType.SaleOrderItem,
                DiscountTaxable = DiscountTaxable
            };

            var dialogResult = _navigationExplorer.ShowDiscountPriceDialog(BusinessObjectType.SaleOrderItem);

            if (dialogResult.Result is true && dialogResult.HasOutputResult<DiscountPriceResult>())
            {
                var result = dialogResult.GetOutputResult<DiscountPriceResult>();

                if (result.Delete)
                {
                    DeleteDiscount();
                    return;
                }

                var amount = result.DiscountAmount;

                ApplyDiscount(result.DiscountRate.GetValueOrDefault(), ref amount, (bool) result.DiscountTaxable, result.DiscountAmount);
            }
        }

        /// <summary>
        /// Clears the four discount fields and recalculates the line. It returns true in every
        /// case.
        /// </summary>
        public bool DeleteDiscount()
        {
            IsDiscountApplied = false;
            DiscountRate = null;
            DiscountAmount = null;
            DiscountTaxable = false;

            CalculateAmount();
            return true;
        }

        private bool CanOpenDiscount()
        {
            return !_hasOrderDiscount;
        }

        /// <summary>
        /// Рассчитать налог
        /// </summary>
        public void CalculateTax()
        {
            // A missing tax code or a non-taxable code gives zero tax.
            if (SelectedTaxCode == null
                || SelectedTaxCode.Type == TaxCodeType.NonTaxable)
            {
                Tax = 0;
                return;
            }

            // Tax is based on quantity × rate, reduced by the percent discount only when that
            // discount is taxable. For example, 3 × 10 = 30 with a taxable 10% discount gives 27,
            // and an 8% rate gives 2.16; with a non-taxable discount the base stays 30, giving
            // 2.40. The tax item's rate overrides the parent's TaxRate.
            var total = Ordered.GetValueOrDefault(0) * Rate.GetValueOrDefault(0);

            if (DiscountRate != null && DiscountTaxable)
            {
                total *= (1 - DiscountRate.Value / 100);
            }

            var taxRate = ParentViewModel.TaxRate / 100;

            if (Model.TaxItem != null)
            {
                taxRate = Model.TaxItem.TaxRate / 100;
            }

            Tax = total * taxRate;
        }

        /// <summary>
        /// Определить налоговый код для используемых значений
        /// </summary>
        public void SetTaxCode()
        {
            // TaxCodeHelper chooses between the customer's and the item's tax code. Either may be
            // null when no customer or item info is loaded.
            SelectedTaxCode = (TaxCodeDto) TaxCodeHelper.GetTaxCode(ParentViewModel?.SelectedCustomer?.AdditionalInfo?.TaxCode, ShortModel?.AdditionalInfo?.TaxCode);
        }

        /// <summary>
        /// Установить ссылку на товар
        /// </summary>
        /// <param name="value">Модель товара</param>
        /// <param name="skipRateAndQtyPopupPOS">Флаг для пропуска всплывающего окна Rate And Qty для POS  </param>
        /// <param name="qty">Количество. По умолчанию = ItemQtyMultiplicator</param>
        public async Task<bool> SetItem(SellingItemModel value, bool skipRateAndQtyPopupPOS = false, decimal? qty = default)
        {
            // Proceeds only when the order status is neither IsOpen() nor Processed; otherwise it
            // shows a warning and returns false. Inside, a locked item returns false before
            // anything changes. The setup runs only when the item differs from the current one; an
            // unchanged item skips it and still returns true.
            if (!ParentViewModel.Model.Status.IsOpen() &&
                ParentViewModel.Model.Status != SaleOrderStatus.Processed)
            {
                var companySettings = await _companySettingsProvider.Get();

                // Quantity precedence is the qty argument, then the item's RuleQty, then the
                // parent's ItemQtyMultiplicator (1 when unset), negated on return orders. For
                // example, no qty, no RuleQty and multiplicator 2 on a return order give Ordered
                // -2.
                qty = qty ?? value?.RuleQty;

                if (value != null && value.Locked)
                {
                    return false;
                }

                var multiplicator = ParentViewModel.ItemQtyMultiplicator ?? 1M;

                var itemMultiplicator = ParentViewModel.IsReturn ? -multiplicator : multiplicator;

                if (SetProperty(() => ShortModel, () => Model.Item, Model, value, false))
                {
                    // Tax is zeroed before the asynchronous loading below, so the previous item's
                    // tax does not stay on the line while the new item is set up.
                    Tax = decimal.Zero;

                    Model.Id = Id;
                    Model.Item = value;
                    Model.ItemCost = value?.AdditionalInfo?.AvgCost;

                    // Delivery orders use the default delivery warehouse of the parent's
                    // warehouse. Any other order uses the parent's allocation warehouse, which may
                    // be null.
                    if (ParentViewModel.IsDelivery)
                    {
                        SelectedWarehouse = ParentViewModel?.Warehouse?.DefaultDeliveryWarehouse;
                    }
                    else
                    {
                        SelectedWarehouse = ParentViewModel?.AllocationWarehouse;
                    }

                    // Extra item info (prices, costs, stock, units, dimensions) is loaded only
                    // when the item has an Id and none is attached yet. The request uses the
                    // line's warehouse or the parent's and flags return orders.
                    if (ShortModel?.Id != null
                        && ShortModel.AdditionalInfo is null)
                    {
                        var isRetutn = ParentViewModel?.IsReturn ?? false;
                        var warehouseId = SelectedWarehouse?.Id ?? ParentViewModel?.Warehouse?.Id;
                        ShortModel.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
                        {
                            Ids = new List<long> { ShortModel.Id ?? 0 },
                            UomType = UnitOfMeasureBusinessObjectType.SalesOrder,
                            WarehouseId = warehouseId,
                            AllocationWarehouseId = ParentViewModel?.AllocationWarehouse?.Id,
                            CheckOtherStock = ParentViewModel?.CheckOtherStores ?? false,
                            CustomerId = ParentViewModel?.CurrentCustomer?.Id,
                            NotLoadDefaultLocations = true,
                            LoadDimensionsInfo = true,
                            ForReturnOrder = isRetutn,
                            ExcludeStorageLocations = ParentViewModel?.DontAutomaticallyAllocateFromStorageLocation ?? false
                        });
                    }

                    // Header and freight lines keep whatever CanCreatePoRequest they already had.
                    if (!Model.IsHeader
                        && !Model.IsFreightItem)
                    {
                        Model.CanCreatePoRequest = ShortModel?.AdditionalInfo?.CanCreatePoRequest ?? false;
                    }

                    SelectedCartonCBMRule = ShortModel?.AdditionalInfo?.DefaultSellingCartonCBMRule;

                    // Setting Ordered here already runs CalculateAmount once with the line's
                    // previous rate. Each later rate change recalculates again.
                    Ordered = qty ?? itemMultiplicator;

                    // The parent's mode fixes the action type. Drop-ship also forces CreateNewPO,
                    // plus RequestDelivery when the warehouse demands it. Pickup and delivery map
                    // directly. Otherwise the line gets WalkIn for an anonymous customer and the
                    // parent's default action for others, or None when the default action is
                    // skipped.
                    if (ParentViewModel.IsDropShip)
                    {
                        IsDropShip = true;
                        AllocationType = AllocationType.CreateNewPO;
                        ActionType = PointOfSaleProcessingActionType.DropShip;
                        ParentViewModel.RaisePropertyChanged(() => ParentViewModel.ShowRequestDelivery);
                        if (ParentViewModel.Warehouse?.ForceRequestDelivery ?? false)
                        {
                            RequestDelivery = true;
                        }
                    }
                    else if (ParentViewModel.IsPickup)
                    {
                        ActionType = PointOfSaleProcessingActionType.Pickup;
                    }
                    else if (ParentViewModel.IsDelivery)
                    {
                        ActionType = PointOfSaleProcessingActionType.Delivery;
                    }
                    else if (!ParentViewModel.PointOfSaleSkipDefaultAction)
                    {
                        var customer = (ParentViewModel.SelectedCustomer);
                        var isAnonymous = customer != null && customer.IsAnonymous;

                        ActionType = isAnonymous ? PointOfSaleProcessingActionType.WalkIn : ParentViewModel.DefaultActionTypeOnPointOfSale;
                    }
                    else
                    {
                        ActionType = PointOfSaleProcessingActionType.None;
                    }

                    // A line that starts as a new PO is marked as not fully available.
                    if (Model.AllocationType == AllocationType.CreateNewPO)
                    {
                        AllQtyIsAvaliable = false;
                    }

                    Model.Brands = value?.AdditionalInfo?.Brands;
                    Model.Categories = value?.AdditionalInfo?.Categories;

                    // OriginalRate takes the parent's multiplicator rate, else the line's current
                    // rate. A multiplicator rate also overwrites price levels A, B and C of the
                    // loaded info, so whichever of those levels is chosen below lands on that
                    // rate; the custom level still uses SalesPriceCustom.
                    OriginalRate = ParentViewModel.ItemMultiplicatorRate ?? Model.Rate;
                    if (ParentViewModel.ItemMultiplicatorRate != null)
                    {
                        ShortModel.AdditionalInfo.SalesPriceC = ShortModel.AdditionalInfo.SalesPriceB =
                            ShortModel.AdditionalInfo.SalesPriceA = (decimal) ParentViewModel.ItemMultiplicatorRate;
                        Rate = ShortModel.AdditionalInfo.SalesPriceA;
                    }

                    SetTaxCode();

                    if (ParentViewModel.CurrentCustomer?.AdditionalInfo != null
                                    && companySettings.CustomerConsignment)
                    {
                        Consignment = ParentViewModel.CurrentCustomer.AdditionalInfo.Consignment;
                    }

                    // A new line's discount starts as taxable exactly when its tax code is
                    // Taxable.
                    DiscountTaxable = SelectedTaxCode?.Type == TaxCodeType.Taxable;

                    // Units are used when the item has a default unit, or when a saved line (with
                    // an Id) already has a unit. A saved line's unit wins over the item default.
                    CanUseUnitsOfMeasure = ShortModel?.AdditionalInfo?.UnitOfMeasure != null || Model.Id != null && Model.UnitOfMeasure != null;
                    if (CanUseUnitsOfMeasure)
                    {
                        if (Model.Id != null && Model.UnitOfMeasure != null)
                        {
                            SelectedUnitOfMeasure = Model.UnitOfMeasure;
                        }
                        else if (ShortModel?.AdditionalInfo?.UnitOfMeasure != null)
                        {
                            SelectedUnitOfMeasure = ShortModel?.AdditionalInfo?.UnitOfMeasure;
                        }
                    }

                    UpdateDamaged();

                    // Builds the level list and MinItemRate from the loaded info.
                    // Model.Item.AdditionalInfo is the same object as ShortModel.AdditionalInfo
                    // here.
                    PriceLevelRates = MapPriceLevels(Model.Item.AdditionalInfo);

                    // Price level precedence is the item's preferred level, then the customer's
                    // level, then A. The chosen level sets Rate, which recalculates through
                    // SetRate, and supplies a discount percent that is applied only when above 0.
                    // For example, a customer on level B with SalesPriceB 18 and DiscountRateB 5
                    // gives Rate 18 and a 5% discount.
                    var priceLevelType = PriceLevelType.PriceLevelA;
                    if (ShortModel?.AdditionalInfo?.PreferredPriceLevelType != null)
                    {
                        priceLevelType = (PriceLevelType) ShortModel.AdditionalInfo.PreferredPriceLevelType.Value;
                    }
                    else if (ParentViewModel?.SelectedCustomer?.AdditionalInfo?.PriceLevelType != null)
                    {
                        priceLevelType = ParentViewModel.SelectedCustomer.AdditionalInfo.PriceLevelType;
                    }

                    decimal? discount = default;
                    switch (priceLevelType)
                    {
                        case PriceLevelType.PriceLevelA:
                            Rate = ShortModel?.AdditionalInfo?.SalesPriceA;
                            discount = ShortModel?.AdditionalInfo?.DiscountRateA;
                            break;

                        case PriceLevelType.PriceLevelB:
                            Rate = ShortModel?.AdditionalInfo?.SalesPriceB;
                            discount = ShortModel?.AdditionalInfo?.DiscountRateB;
                            break;
                        case PriceLevelType.PriceLevelC:
                            Rate = ShortModel?.AdditionalInfo?.SalesPriceC;
                            discount = ShortModel?.AdditionalInfo?.DiscountRateC;
                            break;
                        case PriceLevelType.PriceLevelCustom:
                            Rate = ShortModel?.AdditionalInfo?.SalesPriceCustom;
                            discount = ShortModel?.AdditionalInfo?.DiscountRateCustom;
                            break;
                    }

                    PriceLevelType = priceLevelType;

                    if (discount != null && discount > 0)
                    {
                        var amount = DiscountAmount;
                        ApplyDiscount(discount.Value, ref amount, DiscountTaxable);
                    }

                    // Each dimension value becomes a tag showing its short value, once per value
                    // Id. Tags is replaced only when at least one value exists, so a line without
                    // dimension values keeps its current tags.
                    var dimensionValues = ShortModel?.AdditionalInfo?.Dimensions?
                        .Where(x => x.Values?.Count > 0)?
                        .SelectMany(x => x.Values)?
                        .ToList();

                    if (dimensionValues?.Count > 0)
                    {
                        var tags = new List<TagModel>();

                        foreach (var item in dimensionValues.DistinctBy(x => x.Id))
                        {
                            var tagModel = new TagModel
                            {
                                InternalId = Guid.Empty,
                                Text = item.ShortValue
                            };

                            tags.Add(tagModel);
                        }

                        if (tags.Count > 0)
                        {
                            Tags = new ObservableCollection<TagModel>(tags);
                        }
                    }

                    // Return lines (negative quantity) drop consignment and allocation.
                    if (IsItemReturn)
                    {
                        Model.Consignment = false;
                        AllocationType = AllocationType.None;
                    }

                    // Status, amount and the cost message are refreshed after pricing, so they
                    // reflect the final rate and discount.
                    UpdateStatus();

                    CalculateAmount();

                    // The message shows item cost, average cost and list cost on separate lines,
                    // each formatted by RoundHelper.
                    RateInfoMessage = string.Format(
                        Resources.Dictionary.m_saleOrderItemRateInfoMessage,
                        RoundHelper.FormatRateString(Model.ItemCost),
                        Environment.NewLine,
                        RoundHelper.FormatRateString(Model.Item?.AdditionalInfo?.AvgCost),
                        Environment.NewLine,
                        RoundHelper.FormatRateString(Model.Item?.AdditionalInfo?.ListCost));

                    TryCreateNotes();
                    TryCreateDescriptions();

                    RaisePropertyChanged(() => CanUseUnitsOfMeasure);

                    ParentViewModel.CheckUom();
                    ParentViewModel.CheckOrderItemsDiscounts();
                    // The variations dialog is offered for a new line whose item has variations.
                    // Only when that item also allows PO requests does cancelling abort with
                    // false, and the item is by then already set on the line.
                    var hasDimensions = ShortModel?.AdditionalInfo?.HasVariations ?? false;
                    var canCreatePoRequest = hasDimensions && ShortModel?.AdditionalInfo?.CanCreatePoRequest == true;
                    var suggestedVariationsResult = ShowItemVariationsDialog(canCreatePoRequest);

                    if (canCreatePoRequest && !suggestedVariationsResult)
                    {
                        return false;
                    }

                    RaisePropertiesChanged();

                    // When the company's rate-and-quantity popup is on and not skipped, the user
                    // can replace rate and quantity. The popup starts from the multiplicator
                    // quantity, not from the qty argument or RuleQty. A null result keeps the
                    // current values.
                    if (!skipRateAndQtyPopupPOS
                        && companySettings.ShowRateAndQtyPopupPOS)
                    {
                        var dialog = new DialogControl<AddItemPOSDialogResult>(typeof(RateAndQtyDialog));
                        var dialogResult = await dialog.ShowDialog<AddItemPOSDialogResult>(
                            new AddItemPOSDialogResult
                            {
                                ItemName = value.Name,
                                Rate = Rate,
                                Qty = itemMultiplicator,
                                Mode = ControlMode.Edit
                            });


                        if (dialogResult != null)
                        {
                            Rate = dialogResult.Rate;
                            Ordered = dialogResult.Qty;
                        }
                    }

                    // A negative quantity at this point, meaning a return line, gets the item's
                    // restocking fee as a discount.
                    if (Ordered < 0)
                    {
                        ApplyRestockingFee();
                    }

                    // Once the line has a warehouse, the parent's CheckOtherStores flag is
                    // switched on, and later item info loads pass it along.
                    if (SelectedWarehouse != null)
                    {
                        ParentViewModel.CheckOtherStores = true;
                    }
                }
            }
            else
            {
                _messageDialog.Show(Resources.Dictionary.CannotAddAnyItemToProcessedPos, MessageType.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Удалить элемент
        /// </summary>
        public void RemoveItem()
        {
            // Lines of an open sale order cannot be removed.
            if (ParentViewModel.IsOpenSaleOrder)
            {
                return;
            }

            // The old index is taken before removal so that a neighbour can be selected: removing
            // index 3 selects index 2, and removing index 0 selects the new first line.
            // CalculateAmount still runs afterwards, so the parent recomputes its totals once the
            // line has left OrderItems.
            var oldIndex = ParentViewModel.OrderItems.IndexOf(this);
            ParentViewModel.OrderItems.Remove(this);
            CalculateAmount();
            ParentViewModel.RefreshCanAddPayment();
            ParentViewModel.RaisePropertyChanged(() => ParentViewModel.ShowRequestDelivery);
            ParentViewModel.CheckUom();
            ParentViewModel.CheckOrderItemsDiscounts();
            ParentViewModel.CheckFreightItem();
            ParentViewModel.ResetFocus();
            if (ParentViewModel.OrderItems.Count > 0)
            {
                if (oldIndex == 0)
                {
                    ParentViewModel.SetSelectedItemByIndex(oldIndex);
                }
                else
                {
                    ParentViewModel.SetSelectedItemByIndex(oldIndex - 1);
                }
            }
        }

        /// <summary>
        /// Обновить статус позиции
        /// </summary>
        public void UpdateStatus()
        {
            // SaleOrderItemStatusConverter derives the status from the line, the parent's order
            // status and the order type, with PointOfSale used when the parent or its model is
            // missing.
            Model.Status = SaleOrderItemStatusConverter.Convert(Model, ParentViewModel?.SalesOrderStatus, ParentViewModel?.Model?.SaleOrderType ?? SaleOrderType.PointOfSale);
        }

        public virtual void UpdateTotalAmount()
        {
            // The discount is recomputed first, so the total uses the current discount amount.
            RecalculateDiscount();

            // When the discount belongs to a group, the line total ignores the line discount. For
            // example, Amount 100 with DiscountAmount 15 gives 85, or 100 when
            // DiscountAppliedToGroup is set. A null Amount gives a null total, which Validate then
            // checks against the RequiredRule.
            _totalAmount = DiscountAppliedToGroup ? Amount : Amount - DiscountAmount.GetValueOrDefault();
            CalculateTax();
            RaisePropertyChanged(() => TotalAmount);
            Validate(() => TotalAmount);
            RaiseErrorsChanged();
        }

        /// <summary>
        /// Sets the line's rate and recalculates its amount.
        /// </summary>
        public override Task SetRate(decimal rate) => SetRate((decimal?)rate);

        /// <summary>
        /// Runs synchronously and returns a completed task. The amount is recalculated only when
        /// the rate actually changes.
        /// </summary>
        public Task SetRate(decimal? rate)
        {
            if (SetProperty(() => Rate, () => Model.Rate, Model, rate))
            {
                CalculateAmount();
            }

            return Task.CompletedTask;
        }

        #region - Quick view, notes and descriptions -

        /// <summary>
        /// Opens the overview of the line's item; the overview reads the item id from ViewParams.
        /// </summary>
        private void ShowQuickView()
        {
            if (ShortModel?.Id == null)
            {
                return;
            }

            ViewParams["Id"] = ShortModel.Id;
            _navigationExplorer.ShowItemOverView();
        }

        /// <summary>
        /// The line takes the internal note of its item when it has no note yet.
        /// </summary>
        public void TryCreateNotes()
        {
            if (ShortModel is not null)
            {
                Model.TryInitOrderNotes(BusinessObjectType.SaleOrderItem, ShortModel.InternalNote);
            }

            RaisePropertyChanged(() => Notes);
        }

        /// <summary>
        /// The line takes the descriptions of its item when it has none yet; without an item it has
        /// no descriptions.
        /// </summary>
        public void TryCreateDescriptions()
        {
            if (ShortModel is not null)
            {
                Model.TryInitOrderDescriptions(BusinessObjectType.SaleOrderItem, ShortModel.Description, ShortModel.SecondaryDescription, ShortModel.DefaultDescriptionType);
            }
            else
            {
                Descriptions = null;
            }

            RaisePropertyChanged(() => Descriptions);
        }

        /// <summary>
        /// The additional information of the line's item.
        /// </summary>
        public SellingItemAdditionalInfoModel AdditionalInfo => ShortModel?.AdditionalInfo;

        /// <summary>
        /// The line's quantity in the unit it is sold in, with the item's base unit; null without
        /// an item.
        /// </summary>
        public UomQuantityModel UomQuantity => ShortModel == null ? null : new UomQuantityModel(Ordered, SelectedUnitOfMeasure, ShortModel.AdditionalInfo?.UnitOfMeasure);

        /// <summary>
        /// The kind of goods the line's item is at the point of sale.
        /// </summary>
        public PointOfSaleItemType PointOfSaleItemType => ShortModel?.AdditionalInfo?.PointOfSaleItemType ?? PointOfSaleItemType.None;

        /// <summary>
        /// The rate the line had for the previous customer, kept while the customer changes.
        /// </summary>
        public decimal? OldPriceRate { get; set; }

        /// <summary>
        /// Snapshots the line's carton, case and pallet fields, together with quantity, unit and
        /// CBM rule, for ICartonCaseManager. The callers below copy the returned values back onto
        /// the model.
        /// </summary>
        private OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel GetCartonCaseManagerModel()
        {
            return new OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel
            {
                QtyCasePack = Model.QtyCasePack,
                CasePack = Model.CasePack,
                CasePerPallet = Model.CasePerPallet,
                NumberOfPallets = Model.NumberOfPallets,
                Qty = Ordered,
                UnitOfMeasure = SelectedUnitOfMeasure,
                CartonCbmRule = SelectedCartonCBMRule
            };
        }

        #endregion

        #region - Grade Of Damage -

        public void UpdateDamaged()
        {
            // The icon is shown only when the item is marked damaged and some stock is available;
            // a null InStock counts as none. AdditionalInfo must be loaded before this runs.
            ShowDamagedIcon = (ShortModel.AdditionalInfo.Damaged && (ShortModel.InStock > 0));
        }

        #endregion

        /// <summary>
        /// Добавить описание в коллекцию
        /// </summary>
        /// <param name="description"></param>
        public void AddDescription(string description)
        {
            // Writes into the existing default description, which must be present because
            // DefaultDescription is not null-checked here.
            DefaultDescription.Text = description;
        }

        /// <summary>
        /// Sets the model flag and notifies IsDropShip, without the allocation and action changes
        /// that SetItem makes for drop-ship orders.
        /// </summary>
        public void SetDropShip(bool value)
        {
            Model.IsDropShip = value;
            RaisePropertyChanged(() => IsDropShip);
        }

        #endregion

        /// <summary>
        /// Works backwards from TotalAmount to the rate before discount: rate = total × 100 / (qty
        /// × (100 − discount%)). The discount is ignored when it is applied to a group, and qty
        /// defaults to 1. For example, total 90, qty 2 and discount 10 give 9000 / 180 = 50.
        /// Quantity 0 or a 100% discount makes the divisor 0.
        /// </summary>
        protected virtual void CalculateItemPrice()
        {
            var itemDiscountRate = DiscountAppliedToGroup ? default : DiscountRate;
            var totalAmount = TotalAmount ?? 0;
            var itemQuantity = Ordered ?? 1M;
            var newRate = totalAmount * 100 / (itemQuantity * (100 - (itemDiscountRate ?? 0)));

            // Rate and Amount are written to the model directly, bypassing SetRate.
            // CalculateAmount therefore does not run, and TotalAmount keeps the value that
            // produced the rate.
            Model.Rate = newRate.RoundRate();
            RaisePropertyChanged(() => Rate);
            Validate(() => Rate);
            Model.Amount =
                  ((Ordered ?? 0)
                * (Rate ?? 0))
                .RoundTotal();
            RaisePropertyChanged(() => Amount);
            Validate(() => Amount);

            CalculateTax();
            RecalculateDiscount();

            // The level whose rate equals the new rate is selected; any other rate is recorded as
            // custom.
            PriceLevelType = PriceLevelRates.FirstOrDefault(x => x.Rate == Rate)?.PriceLevelType ?? PriceLevelType.PriceLevelCustom;

            ParentViewModel.CalculateTotalAmount();
        }

        /// <summary>
        /// Remembers the outgoing unit, so that a later change arriving with no old unit still
        /// converts from the last known one.
        /// </summary>
        private async Task UpdateItemCost(UnitOfMeasureDto oldMeasure, UnitOfMeasureDto newMeasure)
        {
            if (oldMeasure != null)
            {
                _lastSelectedUnitOfMeasure = oldMeasure;
            }

            if (newMeasure != null)
            {
                if (oldMeasure == null)
                {
                    oldMeasure = _lastSelectedUnitOfMeasure;
                }

                // The first recalculation converts costs and every price level rate to the new
                // unit, for the info message and the level list. The second converts only the
                // current rate, which is then applied and recalculates the amount.
                var baseRecalculation = await _unitOfMeasureManager.RecalculateItemRate(Rate, oldMeasure, newMeasure, ShortModel?.ItemCost,
                    ShortModel?.AdditionalInfo?.AvgCost, ShortModel?.AdditionalInfo?.ListCost, PriceLevelRates.Select(x => x.Model).ToList());

                UpdatePricesByUOM(baseRecalculation);

                var result = await _unitOfMeasureManager.RecalculateItemRate(Rate, oldMeasure, newMeasure);

                Rate = result.Rate;

                // Stock is reloaded for the new unit from the line's warehouse, else the parent's
                // allocation or main warehouse, before availability and allocation are recomputed.
                ShortModel.InStock = await _unitOfMeasureManager.LoadAvailableQty(
                    ShortModel.Id.Value,
                    newMeasure?.Id,
                    SelectedWarehouse?.Id
                    ?? ParentViewModel.AllocationWarehouse?.Id
                    ?? ParentViewModel.Warehouse?.Id);

                UpdateAvailableQty();
                ParentViewModel.RaiseCanExecuteChanged();
            }
        }

        #region - Item Variations -

        private bool ShowItemVariationsDialog(bool isMonogramItem)
        {
            // The dialog is offered only for a new line (no Id) whose variations were not yet
            // chosen and whose item has variations. Otherwise the method returns true without a
            // dialog.
            if (Id == null && !IsItemVariationSuggested)
            {
                if (ShortModel?.AdditionalInfo?.HasVariations ?? false)
                {
                    // The variations dialog reads the item id, the current default description
                    // text and its flags from ViewParams.
                    ViewParams["ItemId"] = ShortModel?.Id;
                    ViewParams["VariationsAlreadySet"] = IsItemVariationSuggested;
                    ViewParams["SOItemDescription"] = DefaultDescription?.Text;
                    ViewParams["ShowAmount"] = true;

                    var dialogModel = _navigationExplorer.ShowSaleOrderItemVariationsDialog();

                    if (dialogModel.Result == true)
                    {
                        var model = dialogModel.GetOutputResult<SaleOrderItemVariationResultModel>();

                        // A confirmed choice writes the variation description into the default
                        // description. Monogram items are routed to a new PO, with the parent
                        // switched to delivery for the chosen item. Extra charges are added to the
                        // rate, so rate 40 with charges 5 becomes 45. A cancelled dialog returns
                        // false without changes.
                        UpdateDescription(model.ItemVariationDescription);

                        if (isMonogramItem)
                        {
                            AllocationType = AllocationType.CreateNewPO;
                            ParentViewModel.SetDelivery(model.ItemId);
                        }

                        if (model.AdditionalChargesAmount != decimal.Zero)
                        {
                            Rate = Rate.GetValueOrDefault() + model.AdditionalChargesAmount;
                        }

                        IsItemVariationSuggested = true;
                        return true;
                    }

                    return false;
                }
            }

            return true;
        }

        #endregion

        public ObservableRangeCollection<PriceLevelRateViewModel> MapPriceLevels(SellingItemAdditionalInfoModel model)
        {
            // A missing info model gives an empty list and leaves MinItemRate unchanged.
            if (model == null)
            {
                return new ObservableRangeCollection<PriceLevelRateViewModel>();
            }

            var priceLevelRates = new ObservableRangeCollection<PriceLevelRateViewModel>();

            // Levels are built in the order A, B, C, custom. The custom price is defaulted to 0
            // when the item has none.
            priceLevelRates.Add(MapPriceLevelViewModel(new SellingItemPriceLevelModel { PriceLevelType = PriceLevelType.PriceLevelA, SalesPrice = model.SalesPriceA }));
            priceLevelRates.Add(MapPriceLevelViewModel(new SellingItemPriceLevelModel { PriceLevelType = PriceLevelType.PriceLevelB, SalesPrice = model.SalesPriceB }));
            priceLevelRates.Add(MapPriceLevelViewModel(new SellingItemPriceLevelModel { PriceLevelType = PriceLevelType.PriceLevelC, SalesPrice = model.SalesPriceC }));
            priceLevelRates.Add(MapPriceLevelViewModel(new SellingItemPriceLevelModel { PriceLevelType = PriceLevelType.PriceLevelCustom, SalesPrice = model.SalesPriceCustom.GetValueOrDefault() }));

            var collection = priceLevelRates;

            // MinItemRate is the lowest non-null rate among the four levels. It is the lower bound
            // for Rate when CanSetRateLowerThanPriceLevels is false; for example, level rates 10,
            // 9, 8 and 12 give 8.
            MinItemRate = collection.Where(x => x.Rate != null).Min(x => (decimal)x.Rate);

            return collection;
        }

        #region - Services -

        /// <summary>
        /// Обновить информацию по стоимости уровня цен
        /// </summary>
        private async Task ChangeOriginalRate()
        {
            // если ставка равна кастомной ставке из API
            if (Rate == ShortModel.AdditionalInfo.SalesPriceCustom)
            {
                // и имеется ставка из блока 3.2, то выводим предварительный ввод для применения
                if (OriginalRate != default(decimal?))
                {
                    // The rate equals the item's custom price. When the user started from an
                    // earlier rate, the parent is asked to apply the custom price with the item's
                    // custom discount (0 when missing). OriginalRate is cleared either way.
                    var priceLevelEdit = new PriceLevelEditViewModel
                    {
                        PriceLevelType = PriceLevelType.PriceLevelCustom,
                        Price = (decimal)Rate,
                        Discount = ShortModel.AdditionalInfo.DiscountRateCustom ?? 0
                    };

                    await ParentViewModel.ChangePriceAndDescription(priceLevelEdit);
                }

                OriginalRate = null;
                return;
            }

            //иначе ищем цену указанного уровня
            var rate = Rate;

            // Otherwise the rate is looked up among the level rates by exact equality.
            var priceLevel = PriceLevelRates.FirstOrDefault(x => x.Rate == rate);

            // найдена цена из выбранного уровня, обновляем ее 3 блоком и 2 строкой
            if (priceLevel?.PriceLevelType != null)
            {
                // A match on A, B or C writes that level's rate and discount back into the item's
                // info, storing a missing discount as 0. A match on the custom level changes
                // nothing. In both cases no prompt follows.
                switch (priceLevel.PriceLevelType)
                {
                    case PriceLevelType.PriceLevelA:
                        ShortModel.AdditionalInfo.SalesPriceA = (decimal)priceLevel.Rate;
                        ShortModel.AdditionalInfo.DiscountRateA = priceLevel.DiscountRate ?? 0;
                        break;

                    case PriceLevelType.PriceLevelB:
                        ShortModel.AdditionalInfo.SalesPriceB = (decimal)priceLevel.Rate;
                        ShortModel.AdditionalInfo.DiscountRateB = priceLevel.DiscountRate ?? 0;
                        break;

                    case PriceLevelType.PriceLevelC:
                        ShortModel.AdditionalInfo.SalesPriceC = (decimal)priceLevel.Rate;
                        ShortModel.AdditionalInfo.DiscountRateC = priceLevel.DiscountRate ?? 0;
                        break;
                }

                return;
            }

            // если цена не найдена, требуется пользовательский ввод.
            var customRate = rate;
            // No level matches, so the parent is asked for a custom price. With a starting rate,
            // the prompt carries the message with "[1]" replaced by the rounded new rate, and it
            // proposes the starting rate. Without one, it proposes the new rate and shows no
            // message. For example, OriginalRate 25 and new rate 23.5 propose 25 with 23.5 in the
            // message.
            var notCoveredRate = string.Empty;

            // если ранее была цена введена пользователем из пункта 3.2, то тогда заполняем сообщение и кастомную ставку значением, с которого начался ввод
            if (OriginalRate != default(decimal?))
            {
                notCoveredRate = Resources.Dictionary.m_RateNotCoveredByPriceLevels.Replace(
                    "[1]",
                    $"{RoundHelper.RoundRate(rate.GetValueOrDefault())}");

                customRate = (decimal)OriginalRate;
            }

            // иначе уведомление не покажется, и будет кастомная ставка
            var priceLevelEditViewModel = new PriceLevelEditViewModel
            {
                Price = RoundHelper.RoundRate(customRate.GetValueOrDefault()),
                PriceLevelType = PriceLevelType.PriceLevelCustom,
                OriginalRate = OriginalRate,
                MessageExists = !string.IsNullOrWhiteSpace(notCoveredRate),
                Message = notCoveredRate,
                Discount = ShortModel.AdditionalInfo.DiscountRateCustom
            };

            await ParentViewModel.ChangePriceAndDescription(priceLevelEditViewModel);
        }

        private void UpdatePricesByUOM(SaleOrderItemUomModel uomModel)
        {
            // Refreshes the cost message from the converted costs. It then copies each converted
            // level rate and its unit id onto the level of the same type; levels with no
            // counterpart keep their old rate.
            RateInfoMessage = string.Format(
                        Resources.Dictionary.m_saleOrderItemRateInfoMessage,
                        RoundHelper.FormatRateString(uomModel.ItemCost),
                        Environment.NewLine,
                        RoundHelper.FormatRateString(uomModel.AvgCost),
                        Environment.NewLine,
                        RoundHelper.FormatRateString(uomModel.ListCost));

            if (PriceLevelRates == null || PriceLevelRates.Count == 0)
            {
                return;
            }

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

        private PriceLevelRateViewModel MapPriceLevelViewModel(SellingItemPriceLevelModel model)
        {
            // Each level view model comes from the dependency container. Its Initialize task runs
            // without being awaited, and the model is assigned right after it starts.
            var priceLevelModel = DependencyLocatorBase.DependencyContainer.Resolve<PriceLevelRateViewModel>();
            priceLevelModel.Initialize().Forget();
            priceLevelModel.Model = model;

            return priceLevelModel;
        }

        #region - Note methods -

        private void UpdateDescription(string description)
        {
            // Empty text or a missing default description leaves the descriptions unchanged.
            if (string.IsNullOrEmpty(description))
            {
                return;
            }

            if (DefaultDescription == null)
            {
                return;
            }

            DefaultDescription.Text = description;
            this.RaisePropertyChanged(nameof(Descriptions), false, true);
        }

        #endregion

        #region - Commands Methods -

        private async Task<bool> SearchTaxCodesByName(SearchFilterModel filter)
        {
            // Replaces the tax code list with the search result and returns whether anything
            // matched.
            var taxCodeDtos = await _taxCodeService.Search(filter.Search);

            TaxCodes = new ObservableRangeCollection<TaxCodeDto>(taxCodeDtos.ToArray());

            return taxCodeDtos.Any();
        }

        private async Task<bool> SearchUnitsOfMeasures(SearchFilterModel filter)
        {
            // Searches units within the item's unit set, excluding custom units. The first page
            // (Skip 0) replaces the list and later pages append to it, so Skip 20 with Take 20
            // adds the 21st to 40th units. Returns whether the page had any data.
            var data = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(
                 new UnitOfMeasureFilter
                 {
                     UnitOfMeasureSetId = ShortModel?.AdditionalInfo?.UnitOfMeasureSetId,
                     Name = filter.Search,
                     Skip = filter.Skip,
                     Take = filter.Take
                 });
            if (filter.Skip == 0)
            {
                UnitsOfMeasure = new ObservableRangeCollection<UnitOfMeasureDto>(data);
            }
            else
            {
                UnitsOfMeasure.AddRange(data);
            }

            return data.Any();
        }

        private bool CanOpenItemNotesDialog()
        {
            return !ParentViewModel.IsOpenSaleOrder;
        }

        #region - Item Note Command -

        private async Task OpenItemNotesDialog()
        {
            // Only the first note is edited. Without one, a blank shipping note is prepared whose
            // ToAll flag follows the company setting. When notes are not sent to all by default,
            // its customer and vendor flags are cleared too.
            var firstNote = Notes.FirstOrDefault();
            var isEmptyFirstNote = firstNote == null;

            if (firstNote == null)
            {
                var companySettings = await _companySettingsProvider.Get();
                firstNote = OrderNoteModelExtensions.GetNewForOrderItem(BusinessObjectType.SaleOrderNote,
                    NoteReferenceType.Shipping, string.Empty);
                firstNote.ToAll = !companySettings.MakeNotesNotToAllByDefaultOnPos;

                if (companySettings.MakeNotesNotToAllByDefaultOnPos)
                {
                    firstNote.ToCustomer = firstNote.ToVendor = false;
                }
            }

            // The dialog works on copies of the note and descriptions, so cancelling leaves the
            // line's own objects untouched. Tags are passed as a new list.
            ViewParams["InputModel"] = new EditPosNotesDialogModel
            {
                Note = new OrderNoteModel(firstNote)
                {
                    Descriptions = Descriptions.Select(x => new OrderDescriptionModel(x)).ToList(),
                },
                TagModel = Tags?.ToList(),
                ShowTags = true
            };

            var dialog = new DialogControl<object>(typeof(PosNotesDialog));

            var editModel = await dialog.ShowDialog<object>(null, Resources.Dictionary.t_ItemNote) as EditPosNotesDialogModel;
            if (editModel != null)
            {
                // Empty text removes an existing first note and returns at once, dropping the
                // description and tag edits from that dialog. Empty text with no note goes on to
                // apply descriptions and tags. Non-empty text adds the note or replaces the first
                // one.
                if (string.IsNullOrEmpty(editModel.Note.Text))
                {
                    if (!isEmptyFirstNote)
                    {
                        Notes.RemoveAt(Notes.IndexOf(Notes.FirstOrDefault()));
                        return;
                    }
                }
                else
                {
                    if (isEmptyFirstNote)
                    {
                        Notes.Add(editModel.Note);
                    }
                    else
                    {
                        var index = Notes.IndexOf(Notes.FirstOrDefault());
                        Notes[index] = editModel.Note;
                    }
                }

                // Each line description takes the text of the edited description of the same type.
                // The edited list must contain every type the line has, or First throws.
                foreach (var description in Descriptions)
                {
                    var editModelDescription = editModel.Descriptions.First(x => x.DescriptionType == description.DescriptionType);
                    description.Text = editModelDescription.Text;
                }

                // Tags are replaced wholesale by the dialog's list, and the description views are
                // notified afterwards.
                Tags = new ObservableCollection<TagModel>(editModel.TagModel);

                RaisePropertyChanged(() => Notes);
                RaisePropertyChanged(() => Descriptions);
                RaisePropertyChanged(() => PrimaryDescription);
                RaisePropertyChanged(() => DefaultDescription);
            }
        }

        #endregion - Item Note Command -

        #region - Sales History Dialog -

        private async Task OpenSalesHistoryDialog()
        {
            // только для режима creating или editing
            if (ParentViewModel.IsOpenSaleOrder)
            {
                return;
            }

            // получим витрину позиции
            OMS.Models.Shared.Warehouse.WarehouseDto storeFront = null;

            var needToReCreatSaleOrderItem = false;

            decimal itemMultiplicator = 1;

            // The store front is looked up for the item and customer in the parent's allocation
            // warehouse, else its main warehouse. With neither, it stays null and the whole
            // history is shown.
            if (ParentViewModel != null)
            {
                if (ParentViewModel.AllocationWarehouse != null)
                {
                    storeFront = await _saleOrderItemService.GetStoreFrontInfo(
                        ParentViewModel.AllocationWarehouse.Id,
                        ShortModel.Id.Value,
                        ParentViewModel.SelectedCustomer?.Id);
                }
                else if (ParentViewModel.Warehouse != null)
                {
                    storeFront = await _saleOrderItemService.GetStoreFrontInfo(
                        ParentViewModel.Warehouse.Id,
                        ShortModel.Id.Value,
                        ParentViewModel.SelectedCustomer?.Id);
                }
            }

            var customerId = ParentViewModel.SelectedCustomer?.Id;

            // History is searched by item, customer and customer type. ShortModel must have an Id,
            // since Id.Value is read.
            var data = await _itemService.SearchHistoryAsync(
                new ItemSaleHistoryFilter
                {
                    ItemId = ShortModel.Id.Value,
                    CustomerId = customerId,
                    CustomerTypeId = ParentViewModel.SelectedCustomer?.CustomerTypeId
                });

            if (data.Any())
            {
                // добавлено видимости от витрины товара. Если витрина не задана, то игнорируем указанное условие, выводим всю историю
                if (storeFront != null)
                {
                    var salesHistoryPattern = data.FirstOrDefault(history => history.StoreFront != null && history.StoreFront.Id == storeFront.Id);

                    ViewParams["StoreFrontSalesHistory"] = salesHistoryPattern;
                    ViewParams["SaleOrderId"] = ParentViewModel.Id;
                }

                // The dialog behaves differently when the line has a store front: Select then
                // closes the dialog with the picked sale.
                ViewParams["StoreFront"] = storeFront;
                // With a store front, the Select button closes the dialog and is not the default
                // button. Without one, it is the default and does not close the dialog by itself.
                var isWarehousePosSelected = ViewParams["StoreFront"] != null;

                var dialog = new DialogControl<SalesHistoryViewModel>(typeof(PosSalesHistoryDialog), new DialogButton[]
                {
                    new SelectDialogButton
                    {
                        StatusName = OrderItemSelectStatuses.Create,
                        IsDefault = !isWarehousePosSelected,
                        CloseAfterClick = isWarehousePosSelected
                    }
                });

                // Zero-price levels are allowed in the dialog when the user has the
                // SaleOrder_AllowZeroPriceLevel role, the customer allows zero rates, or the
                // company allows low prices.
                dialog.Model.CompanySettingsAllowZeroPriceLevel = _securityManager.CurrentUser.Roles.Contains(UserRoles.SaleOrder_AllowZeroPriceLevel)
                    || ParentViewModel.SelectedCustomer?.AdditionalInfo?.SaleOrderAllowZeroRate == true
                    || ParentViewModel.CompanySettingsAllowConfigLowPrices;
                dialog.Model.SalesHistory = data;

                var result = await dialog.ShowDialog();

                // Only a Create result whose price level differs from the line's current one is
                // applied. The item is set again without the rate popup and with quantity 1. Rate
                // and quantity then come from the picked sale (0 and 1 when none), and the line is
                // marked custom. A custom level goes through ChangeOriginalRate when SetItem
                // returned true; any other level, or a false SetItem, goes to the parent's
                // ChangePriceAndDescription.
                if (result != null
                    && result.Status == OrderItemSelectStatuses.Create
                    && SelectedPriceLevelRate != result.SelectedPriceLevelRate)
                {
                    needToReCreatSaleOrderItem = !await SetItem(ShortModel, true, qty: itemMultiplicator);

                    Rate = result.SelectedSalesHistory?.Rate ?? 0;
                    Ordered = result.SelectedSalesHistory?.Qty ?? itemMultiplicator;
                    UpdateTotalAmount();
                    PriceLevelType = PriceLevelType.PriceLevelCustom;

                    if (result.SelectedPriceLevelRate != null)
                    {
                        if (result.SelectedPriceLevelRate.PriceLevelType == PriceLevelType.PriceLevelCustom
                            && !needToReCreatSaleOrderItem)
                        {
                            await ChangeOriginalRate();
                        }
                        else
                        {
                            await ParentViewModel.ChangePriceAndDescription(result.SelectedPriceLevelRate);
                        }
                    }
                }
            }
            else
            {
                _messageDialog.Show(Resources.Dictionary.m_NotFound, MessageType.Info);
            }
        }

        #endregion - Sales History Dialog -

        #region - Item Print Label Command -

        /// <summary>
        /// Company settings supply the company name for the label. Only an integer copy count from
        /// the dialog continues; any other result stops without printing.
        /// </summary>
        private async Task OpenItemPrintLabelDialog()
        {
            // получаем настройки компании для дальнейшего использования
            var settings = await _companySettingsProvider.Get();

            var dialog = new DialogControl<object>(typeof(PosItemPrintLabelDialog));

            // вызываем диалоговое окно для печати этикетки
            var result = await dialog.ShowDialog<object>(null, Resources.Dictionary.t_PrintLabel);

            int copies;

            if (result is int res)
            {
                copies = res;
            }
            else
            {
                return;
            }

            // The label uses the item's print barcode, the line amount (0 when null), the current
            // time and the brand names joined with ", ".
            var labelDataSource = new ItemLabelDataSource
            {
                Id = ShortModel.Id,
                Barcode = ShortModel.GetBarcodeForPrint(),
                Name = ShortModel.Name,
                Description = ShortModel.Description,
                CopiesCount = copies,
                Amount = Amount.GetValueOrDefault(),
                Date = DateTime.Now,
                CompanyName = settings.CompanyName,
                ManufacturerPartNumber = ShortModel.ManufacturerPartNumber,
            };

            if (ShortModel.AdditionalInfo?.Brands != null)
            {
                labelDataSource.Brand = string.Join(", ", ShortModel.AdditionalInfo.Brands.Select(x => x.Name));
            }

            await _labelPrintManager.PrintLabelAsync(labelDataSource);
        }

        #endregion - Item Print Label Command -

        #region - Item Print Shelf Label Command -

        private async Task ItemPrintShelfLabel()
        {
            // The damaged flag is read once up front and stamped on the labels printed below.
            var isDamaged = ShowDamagedIcon;

            var labels = await _saleOrderItemService.GetShelfLabels(new ShelfLabelDataSourceRequest
            {
                ItemId = (long) ShortModel.Id,
                UnitOfMeasureId = SelectedUnitOfMeasure?.Id
            });

            // With no shelf labels from the service, a plain item label is printed after asking
            // for a copy count. Unlike the print label command, it uses the item's Barcode and no
            // company name.
            if (labels == null || labels.Count == 0)
            {
                var dialog = new DialogControl<object>(typeof(PosItemPrintLabelDialog));

                var result = await dialog.ShowDialog();

                int copies;
                if (result is int countedCopies)
                {
                    copies = countedCopies;
                }
                else
                {
                    return;
                }

                var labelDataSource = new ItemLabelDataSource
                {
                    Id = ShortModel.Id,
                    Barcode = ShortModel.Barcode,
                    Name = ShortModel.Name,
                    Description = ShortModel.Description,
                    CopiesCount = copies,
                    Amount = Amount.GetValueOrDefault(),
                    Date = DateTime.Now,
                    ManufacturerPartNumber = ShortModel.ManufacturerPartNumber,
                };

                if (isDamaged)
                {
                    labelDataSource.Damaged = true;
                }

                if (ShortModel.AdditionalInfo?.Brands != null)
                {
                    var brands = string.Join(", ", ShortModel.AdditionalInfo.Brands.Select(x => x.Name));
                    labelDataSource.Brand = brands;
                }

                await _labelPrintManager.PrintLabelAsync(labelDataSource);
            }
            else
            {
                // With shelf labels, the counter dialog returns the labels to print, and any
                // result other than a label list cancels. A print that reports InformPrint false
                // but carries label data shows the default-printer warning.
                var result = await _labelPrintManager.PrintWithCounterAsync(labels);

                if (result is not IList<ItemDiscountLabelDataSourceRow> listLabels)
                {
                    return;
                }

                foreach (var label in listLabels)
                {
                    label.Damaged = isDamaged;
                }

                labels = listLabels;

                var printResult = await _labelPrintManager.BetterPrintAsync(labels, false);

                if (!printResult.InformPrint && printResult.LabelData != null)
                {
                    _messageDialog.Show(printResult.LabelData.GetDefaultPrinterNotSet(), MessageType.Warning);
                }
            }
        }

        #endregion - Item Print Shelf Label Command -

        #region - Item Inventory Dialog -

        private async Task OpenItemInventoryDialog()
        {
            // A line whose item has no id opens nothing.
            if (ShortModel.Id == null)
            {
                return;
            }

            ViewParams["Id"] = ShortModel.Id.Value;
            var dialog = new DialogControl<object>(typeof(PosItemInventoryDialog));

            await dialog.ShowDialog<object>(null, Resources.Dictionary.t_Inventory);
        }

        #endregion - Item Inventory Dialog -

        #region - Item Discount Dialog -

        /// <summary>
        /// Установить значения из диалога в модель Дискаунта
        /// </summary>
        /// <param name="discountResult"></param>
        public void SetDiscount(DiscountPriceResult discountResult)
        {
            // Applies a discount result chosen outside this line. Delete clears rate, amount and
            // taxable flag, recalculates, and lets the parent re-check discounts. Otherwise the
            // rate (0 when null) and amount go through ApplyDiscount.
            if (discountResult.Delete)
            {
                IsDiscountApplied = false;
                DiscountRate = null;
                DiscountAmount = null;
                DiscountTaxable = false;

                CalculateAmount();
                ParentViewModel.CheckOrderItemsDiscounts();

                return;
            }

            var amount = discountResult.DiscountAmount;

            ApplyDiscount(discountResult.DiscountRate.GetValueOrDefault(), ref amount, discountResult.DiscountTaxable, discountResult.DiscountAmount);
        }

        private async Task OpenItemDiscountDialog()
        {
            // Users without the item discount role need the parent to allow admin override and an
            // admin to confirm. If either is missing, the dialog does not open.
            if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.SaleOrder_ItemDiscount))
            {
                if (!ParentViewModel.AllowAddDiscountWithAdminOverride)
                {
                    return;
                }

                ViewParams["InputParameter"] = BusinessObjectType.SaleOrderItem;
                ViewParams["Permissions"] = new[] { UserRoles.SaleOrder_ItemDiscount };

                var verificationResult = _navigationExplorer.ShowAdminVerificationDialog();
                if (verificationResult.Result != true)
                {
                    return;
                }
            }

            // Return lines open the same dialog as a restocking fee, with their own business
            // object type and title.
            ViewParams["DiscountPriceInitParam"] = new DiscountPriceInitParam
            {
                IsView = false,
                CanDelete = DiscountRate != null,
                Amount = Amount,
                DiscountRate = DiscountRate,
                DiscountAmount = DiscountAmount,
                BusinessObjectType = IsItemReturn ? BusinessObjectType.SaleOrderItemRestockingFees : BusinessObjectType.SaleOrderItem,
                DiscountTaxable = DiscountTaxable
            };

            var title = IsItemReturn ? Resources.Dictionary.t_RestockingFee : Resources.Dictionary.t_Discount;

            var dialog = new DialogControl<object>(typeof(PosItemDiscountDialog));
            var result = await dialog.ShowDialog<object>(null, title);

            // Any result other than a DiscountPriceResult leaves the discount unchanged.
            if (result is not DiscountPriceResult)
            {
                return;
            }

            var discountResult = result as DiscountPriceResult;
            if (discountResult.Delete)
            {
                IsDiscountApplied = false;
                DiscountRate = null;
                DiscountAmount = null;
                DiscountTaxable = false;

                CalculateAmount();
                ParentViewModel.CheckOrderItemsDiscounts();
                return;
            }

            var amount = discountResult.DiscountAmount;

            ApplyDiscount(discountResult.DiscountRate.GetValueOrDefault(), ref amount, discountResult.DiscountTaxable, discountResult.DiscountAmount);
            ParentViewModel?.ResetFocus();
        }

        #endregion - Item Discount Dialog -

        #region - Edit Settings Command -

        private async Task EditSettings()
        {
            await ParentViewModel.CheckAllocationInfo(false, this);
        }

        #endregion - Edit Settings Command -

        private void ItemReturn()
        {
            // Toggles the line between sale and return by negating Ordered, so 2 becomes -2 and -2
            // becomes 2. Only turning a sale into a return needs the ReturnPointOfSale role or an
            // admin's confirmation.
            var multiplier = -1;

            if (!IsItemReturn)
            {
                if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.ReturnPointOfSale))
                {
                    ViewParams["Permissions"] = new[] { UserRoles.ReturnPointOfSale };


                    var result = _navigationExplorer.ShowAdminVerificationDialog();
                    
                    this.Wait(false);
                    if (result.Result != true) return;
                }
            }

            // A sale line turning into a return drops consignment and allocation, as return lines
            // carry neither. A null Ordered stays null after the multiplication.
            if (Ordered > 0)
            {
                Model.Consignment = false;
                AllocationType = AllocationType.None;
            }

            Ordered = Ordered * multiplier;

            // The restocking fee is applied after each toggle that gets this far, in either
            // direction.
            ApplyRestockingFee();
        }

        private void ApplyRestockingFee()
        {
            // A percent fee is applied as that percent. A fixed fee is negated and turned into a
            // percent of the line amount: fee 5 on Amount -50 gives fee -5 and percent -500 / -50
            // = 10. With a null or zero amount, the percent stays 0 and only the fixed fee is
            // passed on. Nothing happens when the item has no restocking fee.
            var multiplier = -1;

            // Apply restocking fee
            if (ShortModel.AdditionalInfo.RestockingFee != null)
            {
                var isPercent = ShortModel.AdditionalInfo.RestockingFeeType == RestockingFeeType.Percent;
                var amount = DiscountAmount;
                var percent = isPercent ? ShortModel.AdditionalInfo.RestockingFee ?? decimal.Zero : decimal.Zero;
                var fee = isPercent ? null : (ShortModel.AdditionalInfo.RestockingFee) * multiplier;

                if (!isPercent && fee != null && Amount != null && Amount != default(decimal))
                {
                    percent = (fee.Value * 100) / Amount.Value;
                }

                ApplyDiscount(percent, ref amount, DiscountTaxable, fee);
            }
        }

        #region - Grade Of Damage Dialog -

        private async Task OpenGradeOfDamageDialog()
        {
            var dialog = new DialogControl<IList<DamagedItemModel>>(typeof(PosGradeOfDamageDialog));

            // The dialog gets the absolute quantity, so return lines are graded with a positive
            // count. A non-null result replaces the line's damaged items.
            var result = await dialog.ShowDialog(new DamagedItemInitParam
            {
                IsView = false,
                Qty = Math.Abs(Model.Qty ?? 0),
                Items = Model.DamagedItems,
                ShowRma = false,
                RowItemsCount = 5
            }, title: Resources.Dictionary.t_GradeOfDamage);

            if (result != null)
            {
                Model.DamagedItems = result;
            }
        }

        #endregion - Grade Of Damage Dialog -

        #region - Item Details Dialog -

        private async Task OpenItemDetailsDialog()
        {
            // The dialog edits a new model holding the primary and secondary description texts. On
            // confirm, the texts are written back only into descriptions the line already has.
            ViewParams["InputModel"] = new SellingItemModel
            {
                Id = ShortModel.Id,
                Description = PrimaryDescription?.Text,
                SecondaryDescription = SecondaryDescription?.Text,
                ImageId = ShortModel.ImageId
            };

            var dialog = new DialogControl<object>(typeof(PosItemDetailsDialog));
            var result = await dialog.ShowDialog<object>(null, Resources.Dictionary.t_ItemDetails) as SellingItemModel;
            if (result != null)
            {
                // описание первой и второй строки может могло изменится в диалоговом окне
                if (PrimaryDescription != null)
                {
                    PrimaryDescription.Text = result.Description;
                }

                if (SecondaryDescription != null)
                {
                    SecondaryDescription.Text = result.SecondaryDescription;
                }

                RaisePropertyChanged(() => PrimaryDescription);
                RaisePropertyChanged(() => SecondaryDescription);
                RaisePropertyChanged(() => DefaultDescription);

                RaisePropertyChanged(() => ShortModel);
            }
        }

        #region - Inventory Adjustment Command-

        private async Task InventoryAdjustmentAsync()
        {
            var item = ShortModel;
            var itemId = item.Id;
            var itemRole = item.Type;

            // Only inventory and assembly items can be adjusted.
            if (!itemRole.IsInventoryOrAssembly())
            {
                return;
            }

            var itemIds = new List<long?> { itemId };

            ViewParams["Id"] = null;
            ViewParams["ItemIds"] = itemIds;

            // The adjustment uses the line's warehouse, else the parent's allocation or main
            // warehouse. After a confirmed adjustment, stock is reloaded from that same warehouse
            // for the line's unit.
            var warehouse = SelectedWarehouse ?? ParentViewModel.AllocationWarehouse ?? ParentViewModel.Warehouse;
            ViewParams["Warehouse"] = warehouse;

            var dialogResult = _navigationExplorer.ShowInventoryAdjustmentDialog();

            if (dialogResult.Result == true)
            {
                var shortModel = ShortModel;
                var availableStock = await _unitOfMeasureManager.LoadAvailableQty(
                    itemId.Value,
                    SelectedUnitOfMeasure?.Id,
                    warehouse?.Id);

                shortModel.InStock = availableStock;
                UpdateAvailableQty();
            }
        }

        #endregion -

        #endregion - Item Details Dialog -

        /// <summary>
        /// Re-applies the price level pricing that SetItem uses. The item info is reloaded when
        /// missing or when updateAdditionalInfo is true, this time with both warehouse ids taken
        /// from the parent's main warehouse. Returns false only when the line has no item.
        /// </summary>
        public async Task<bool> UpdatePriceLevelInfo(bool updateAdditionalInfo = false)
        {
            if (ShortModel == null)
            {
                return false;
            }

            if (ShortModel?.Id != null && (ShortModel.AdditionalInfo is null || updateAdditionalInfo))
            {
                ShortModel.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
                {
                    Ids = new List<long> { ShortModel.Id ?? 0 },
                    UomType = UnitOfMeasureBusinessObjectType.SalesOrder,
                    WarehouseId = ParentViewModel?.Warehouse?.Id,
                    AllocationWarehouseId = ParentViewModel?.Warehouse?.Id,
                    CheckOtherStock = ParentViewModel?.CheckOtherStores ?? false,
                    CustomerId = ParentViewModel?.CurrentCustomer?.Id,
                    NotLoadDefaultLocations = true,
                    ExcludeStorageLocations = ParentViewModel?.DontAutomaticallyAllocateFromStorageLocation ?? false
                });
            }

            if (ShortModel.AdditionalInfo != null)
            {
                PriceLevelRates = MapPriceLevels(ShortModel.AdditionalInfo);
            }

            // Uses the same precedence as SetItem. Unlike SetItem, a level with no positive
            // discount removes any discount already on the line.
            var priceLevelType = PriceLevelType.PriceLevelA;
            if (ShortModel?.AdditionalInfo?.PreferredPriceLevelType != null)
            {
                priceLevelType = (PriceLevelType) ShortModel.AdditionalInfo.PreferredPriceLevelType.Value;
            }
            else if (ParentViewModel?.SelectedCustomer?.AdditionalInfo?.PriceLevelType != null)
            {
                priceLevelType = ParentViewModel.SelectedCustomer.AdditionalInfo.PriceLevelType;
            }

            decimal? discount = default;
            switch (priceLevelType)
            {
                case PriceLevelType.PriceLevelA:
                    Rate = ShortModel?.AdditionalInfo?.SalesPriceA;
                    discount = ShortModel?.AdditionalInfo?.DiscountRateA;
                    break;

                case PriceLevelType.PriceLevelB:
                    Rate = ShortModel?.AdditionalInfo?.SalesPriceB;
                    discount = ShortModel?.AdditionalInfo?.DiscountRateB;
                    break;

                case PriceLevelType.PriceLevelC:
                    Rate = ShortModel?.AdditionalInfo?.SalesPriceC;
                    discount = ShortModel?.AdditionalInfo?.DiscountRateC;
                    break;

                case PriceLevelType.PriceLevelCustom:
                    Rate = ShortModel?.AdditionalInfo?.SalesPriceCustom;
                    discount = ShortModel?.AdditionalInfo?.DiscountRateCustom;
                    break;
            }

            PriceLevelType = priceLevelType;

            if (discount != null && discount > 0)
            {
                var amount = DiscountAmount;
                ApplyDiscount(discount.Value, ref amount, DiscountTaxable);
            }
            else
            {
                DeleteDiscount();
            }

            return true;
        }

        #endregion

        #endregion - Services -

        /// <summary>
        /// Stores whether an order-level discount exists and refreshes command states, so the item
        /// discount commands follow it.
        /// </summary>
        public void SetHasOrderDiscount(bool value)
        {
            _hasOrderDiscount = value;
            RaiseCanExecuteChanged();
        }

        #region Carton, Case, Pallet Counts

        public DelegateCommand OpenCartonCBMSelectorCommand => GetCommand(() => OpenCartonCBMSelectorCommand, OpenCartonCBMSelector);

        /// <summary>
        /// Критерий доступности выбора правила CBM
        /// </summary>
        public bool CanSelectCartonCBMRule
        {
            get
            {
                // CBM rule selection needs an item with an Id, selling CBM rules on that item, and
                // cases enabled on the parent order.
                if (ShortModel?.Id != null)
                {
                    return (ShortModel?.AdditionalInfo?.HasSellingCartonCBMRules ?? false) && (ParentViewModel?.UseCases ?? false);
                }

                return false;
            }
        }

        /// <summary>
        /// Выбранное правило Carton CBM
        /// </summary>
        public CartonCBMRuleDto SelectedCartonCBMRule { get => Model.CartonCBMRule; set => SetProperty(() => SelectedCartonCBMRule, () => Model.CartonCBMRule, Model, value); }

        /// <summary>
        /// Цена за кейс позиции в заказе продажи
        /// </summary>
        public decimal? CaseRate { get => Model.CaseRate; set => SetProperty(() => CaseRate, () => Model.CaseRate, Model, value); }

        /// <summary>
        /// Критерий Uom - Цена продажи для оценки целочислености CasePack и Pallet
        /// </summary>
        public bool IsCasedUom => SelectedUnitOfMeasure?.IsCased ?? false;

        /// <summary>
        /// Признак ошибки дробных значений
        /// </summary>
        public bool WarningsCasePack
        {
            get
            {
                // True when the case count is fractional: 2.5 cases gives true, 3 gives false, and
                // no value gives false.
                if (CasePack.HasValue)
                {
                    return Math.Round(CasePack.Value) != CasePack.Value;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Признак ошибки дробных значений
        /// </summary>
        public bool WarningsPallet
        {
            get
            {
                if (NumberOfPallets.HasValue)
                {
                    return Math.Round(NumberOfPallets.Value) != NumberOfPallets.Value;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Qty In Each Carton - Карта: количество позиций в одной картонной блистерной упаковке
        /// (Выбор карты для позиции в в заказе продажи)
        /// </summary>
        public virtual decimal? QtyCasePack
        {
            get => Model.QtyCasePack;
            set
            {
                // A changed units-per-case value makes the manager recompute cases, order quantity
                // and pallets, passing along the parent's
                // DoNotRecalculateQtyAfterUnitPerCaseUpdated flag. The quantity is written through
                // Ordered, so it recalculates the amount as well.
                if (SetProperty(() => QtyCasePack, () => Model.QtyCasePack, Model, value))
                {
                    var updatedValues = _cartonCaseManager.CalculateByQtyCasePack(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
                    Model.CasePack = updatedValues.CasePack;
                    Ordered = updatedValues.OrderItemQty;
                    Model.CasePerPallet = updatedValues.CasePerPallet;
                    Model.NumberOfPallets = updatedValues.NumberOfPallets;

                    // A selected CBM rule whose units per case no longer match is dropped. The
                    // first selling rule with matching units per case is then picked, when one
                    // exists.
                    if(SelectedCartonCBMRule != null && (QtyCasePack == null || SelectedCartonCBMRule.UnitsPerCase != QtyCasePack))
                    {
                        Model.CartonCBMRule = null;
                    }

                    if(Model.CartonCBMRule == null && QtyCasePack != null)
                    {
                        Model.CartonCBMRule = ShortModel?.AdditionalInfo?.SellingCartonCBMRules?
                                                            .Where(x => x.UnitsPerCase == QtyCasePack)
                                                            .FirstOrDefault();
                    }

                    // Case rate is the unit rate times units per case, so Rate 3 with 12 per case
                    // gives 36. It is left as it was when either value is null.
                    if (value != null && Rate != null)
                    {
                        CaseRate = Rate * value;
                    }

                    RaisePropertyChanged(() => WarningsCasePack);
                    RaisePropertyChanged(() => WarningsPallet);

                    // Totals and case validation are refreshed last, and the parent is marked as
                    // changed.
                    CalculateAmount();
                    RevalidateCases();
                    ParentViewModel.IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Количество блистеров в одном кейсе Case
        /// </summary>
        public virtual decimal? CasePack => Model.CasePack;

        /// <summary>
        /// Number of Pallets: количество паллет
        /// </summary>
        public decimal? NumberOfPallets => Model.NumberOfPallets;

        /// <summary>
        /// Количество кейсов на одну паллету
        /// </summary>
        public decimal? CasePerPallet => Model.CasePerPallet;

        public void Roundup()
        {
            // Rounds the counts through the manager and applies the result through the shared
            // method below.
            var updatedValues = _cartonCaseManager.Roundup(GetCartonCaseManagerModel());
            ApplyCartonCaseManagerResult(updatedValues);
        }

        private void OpenCartonCBMSelector()
        {
            if(ShortModel?.Id == null)
            {
                return;
            }

            ViewParams["InputParameter"] = new CartonCBMRuleSelectorModel
            {
                ItemId = ShortModel.Id.Value,
                RuleType = CartonCBMRuleType.SellingUnits
            };

            // The selector reads the item id and rule type from ViewParams. A null result keeps
            // the current rule.
            var selectedRule = _navigationExplorer.ShowCartonCBMRuleSelectorEditDialog()
                                                .GetOutputResult<CartonCBMRuleDto>();

            if (selectedRule != null)
            {
                SelectedCartonCBMRule = selectedRule;
            }
        }

        private void RevalidateCases()
        {
            // Revalidates the four case fields before raising their changes and refreshing the
            // parent's command states.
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

        public void CalculateCasesByQty()
        {
            // Recomputes case and pallet counts from the current quantity. Ordered is not written
            // back, so the amount is not recalculated here.
            var updatedValues = _cartonCaseManager.CalculateCasesByQty(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);

            Model.CasePack = updatedValues.CasePack;
            Model.QtyCasePack = updatedValues.QtyCasePack;
            Model.CasePerPallet = updatedValues.CasePerPallet;
            Model.NumberOfPallets = updatedValues.NumberOfPallets;

            RevalidateCases();
        }

        private void ApplyCartonCaseManagerResult(CartonCaseManagerResult result)
        {
            // QtyCasePack goes through its setter, so a changed value first runs the full
            // units-per-case recalculation. Ordered and the pallet fields are then overwritten
            // from this result, and the warnings are refreshed.
            QtyCasePack = result.QtyCasePack;
            Ordered = result.OrderItemQty;
            Model.CasePerPallet = result.CasePerPallet;
            Model.NumberOfPallets = result.NumberOfPallets;
            RaisePropertyChanged(() => WarningsCasePack);
            RaisePropertyChanged(() => WarningsPallet);

            CalculateAmount();
            RevalidateCases();
            ParentViewModel.IsChanged = true;
        }

        #endregion
    }
}
