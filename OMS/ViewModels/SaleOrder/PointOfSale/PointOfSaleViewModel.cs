/*
 * Holds the point-of-sale order screen's state and commands: the fulfilment flags, the lookup
 * lists behind its pickers, the selection and search fields, and the readonly managers and
 * services it calls. Most commands are built on first read through GetCommand or GetAsyncCommand,
 * which take the command property's own expression and a handler, and some also take a can-execute
 * check. Moving through the order lines and changing a line's price act on SelectedOrderItem, and
 * a price change then recalculates the line total and the order total, in that order. Printing and
 * converting to a draft pass the current Model, or its id, status and number, on to a manager or
 * to the actions panel.
 */
using MireDex.Client.Commands;
using Flurl.Http;
using NLog.LayoutRenderers;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.User;
using OMS.Helpers.Report;
using OMS.Managers.Dictionaries;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.DiscountCampaign;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Managers.Tax.Interfaces;
using OMS.Utils;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.Managers.PointOfSale;
using OMS.ViewModels.SaleOrder.PointOfSale.Managers;
using OMS.UnitOfMeasure.Models.Item;
using ZXing;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Models;
using OMS.Domain.Models.Customer;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums.Ecommerce;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Controls;
using OMS.ECommerce.Models;
using FluentValidation;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    public partial class PointOfSaleViewModel :
        BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>,
        ICustomerPaymentBasedViewModel,
        IDiscountableOrderModel,
        ISaleOrderViewModel,
        IQuickSaveOrderViewModel
    {
        #region Private Variables
        /// <summary>
        /// These fulfilment-mode flags can be written in two ways. The bound properties write them
        /// through SetProperty. The SetDropShip, SetWalkIn, SetDelivery and SetPickUp methods write
        /// the field directly and also raise ValidShipToAddress.
        /// </summary>
        private bool _isDropShip;
        private bool _isWalkIn;
        private bool _isCreatePoRequest;
        private bool _isDelivery;
        private bool _isPickup;
        /// <summary>
        /// The pickers' lookup lists start as null and are replaced whole through their property
        /// setters. SetProperty then raises a change, so a bound picker switches to the new
        /// instance.
        /// </summary>
        private ObservableRangeCollection<CustomerShortDto> _customers;
        /// <summary>
        /// Unlike the other lists, this one is created here, and Items has no setter. Bindings
        /// therefore always see this same instance, and callers change only its contents.
        /// </summary>
        private ObservableRangeCollection<SellingItemModel> _items = new();
        private ObservableRangeCollection<TaxItemDto> _taxItems;
        private ObservableRangeCollection<SalesRepresentativeDto> _salesRepresentatives;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<CustomerAddressDto> _shippingAddresses;
        private ObservableRangeCollection<NameDto> _shippingMethods;
        private ObservableRangeCollection<CustomerContactCardShortModel> _contactCardModels;
        private ObservableRangeCollection<NameDto> _truckTypes;
        private ObservableRangeCollection<WarehouseDto> _allocationWarehouses;

        /// <summary>
        /// Being readonly, these managers and services can be assigned only at construction. Every
        /// operation of the screen reaches the server, the dialogs and printing through them.
        /// </summary>
        private readonly PointOfSaleInitManager _pointOfSaleInitManager;
        private readonly PointOfSaleUtilsManager _pointOfSaleUtilsManager;
        private readonly PointOfSaleSearchItemManager _pointOfSaleSearchItemManager;
        private readonly SaleOrderHoldOnManager _saleOrderHoldOnManager;
        private readonly PointOfSaleSaveManager _pointOfSaleSaveManager;
        private readonly PointOfSalePrintManager _pointOfSalePrintManager;
        private readonly IOfflineManager _offlineManager;
        private readonly CommandExecutionManager _commandExecutionManager;
        private readonly DiscountCampaignService _discountCampaignService;
        private readonly PaymentService _paymentService;
        private readonly LabelService _labelService;
        private readonly TaxCodeSettingService _taxCodeSettingService;
        private readonly CustomerTypeService _customerTypeService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CustomerService _customerService;
        private readonly SaleOrderService _saleOrderService;
        private readonly MessageDialog _messageDialog;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly WarehouseService _warehouseService;
        private readonly ItemService _itemService;
        private readonly TaxItemsProvider _taxItemsProvider;
        private readonly SalesRepresentativeService _salesRepresentativeService;
        private readonly TruckTypeService _truckTypeService;
        private readonly ShippingMethodService _shippingMethodService;
        private readonly AddShippingInstructionsProvider _addShippingInstructionsProvider;
        private readonly AddressMapper _addressMapper;
        private readonly IDiscountManager _discountManager;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly DriverService _driverService;
        private readonly ShipOrderService _shipOrderService;
        private readonly PickOrderService _pickOrderService;
        private readonly PickOrderPrintService _pickOrderPrintService;
        private readonly SecurityManager _securityManager;
        private readonly IAppConfig _appConfig;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly AddressManager _addressManager;
        private readonly UnitOfMeasureManager _unitOfMeasureManager;
        private readonly ZoneService _zoneService;
        private readonly GeoCodeManager _geoCodeManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly ArchiveItemToNewItemMapper _archiveItemToNewItemMapper;
        private readonly ITaxSelector _taxSelector;

        /// <summary>
        /// This is the state of the current selection, the search text and the panels. The bound
        /// properties and the managers read and change it while an order is edited.
        /// </summary>
        private SellingItemModel? _selectedItem;
        private CustomerShortDto? _selectedCustomer;
        private CustomerShortDto? _savedCustomer;
        private string? _customerTypeName;
        private string? _customePhoneNumberSearch;
        private string? _itemsSearch;
        private ObservableRangeCollection<DriverListDto> _drivers;
        private bool _shippingAddressHasChanges;
        private bool _canAddPayment;
        private bool _hasUom;
        private bool _freightIsRequired;
        private decimal? _balance;
        private ObservableCollection<LabelDto> _labels;
        private bool _showCustomerAddressInfo;
        private CustomerHoldOnInfoModel _customerHoldOnInfo;
        private ObservableCollection<PresetTimeSettingDto> _presetTimes;
        private ObservableCollection<PresetDaySettingDto> _presetDays;
        private string _oneRowBillingAddress;
        private string _noteText;
        private bool _isReturn;
        private decimal? _itemQtyMultiplicator;
        private decimal? _itemMultiplicatorRate;
        private bool _hideConvertToSoButton;
        private bool _hideCreditHoldButton;
        private bool _hideSaveButton;
        private int _totalItemsCount;
        private decimal _totalItemsQty;
        private bool _isVisibleInfoPanel;
        private bool _isValidInfoPanel;
        private bool _isCustomerPoNumberUnique;
        private bool? _customerRequiresCustomerPo;
        private bool _isCustomerPoRequirementValidationSuppressed;
        private bool _isDisplayOverrideBtnBlock;
        private bool _hideCustomerNameOnShipToAddress;
        private bool _selectAll;
        private bool _isOffline;
        private string _discountLabel;
        private bool _nextItemShouldIncrease;
        private bool _isAnonymous;
        private string _oneRowShippingAddress;
        private bool _showShipToInsteadOfBillToOnPos;
        private bool _showTax;
        private decimal? _creditLimit;
        private ObservableCollection<BrandDto> _brands;
        private CancellationTokenSource _searchItemBarcodeCancellationTokenSource;

        public const string PaymentCommandConst = "OpenAcceptPayment";
        private WeakReferenceEx<PointOfSaleGeneralViewModel> _posParentViewModel;
        private bool _hasOrderItemsDiscounts;
        private decimal _itemsDiscountAmount;
        /// <summary>
        /// This is a public field, not a property, so assigning it raises no change notification. A
        /// binding that reads it does not refresh when it is replaced.
        /// </summary>
        public SalesRepresentativeDto SalesRepresentativeDefaultModel;
        private DiscountCampaignShortModel _discountCampaign;
        private SetFocusModel _itemFocusModel;
        private SetFocusModel _scanItemFocusModel;
        private SetFocusModel _isSelectCustomerFieldFocused;
        private bool _isRepFieldFocused;
        private string? _searchQuery;

        /// <summary>
        /// Every command getter calls GetCommand or GetAsyncCommand with a lambda naming that same
        /// property plus the handler to run. Keep the lambda in step with the property name when
        /// renaming.
        /// </summary>
        public DelegateCommand MoveSelectionUpCommand => GetCommand(() => MoveSelectionUpCommand, MoveSelectionUp);

        public DelegateCommand MoveSelectionDownCommand => GetCommand(() => MoveSelectionDownCommand, MoveSelectionDown);

        public DelegateCommand ConvertToDraftCommand => GetCommand(() => ConvertToDraftCommand, ConvertToDraft);

        /// <summary>
        /// The search commands are typed on SearchFilterModel?, so the view passes the picker's
        /// filter, possibly null, straight into the matching Search method.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel?> SearchCustomerShippingAddressCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(() => SearchCustomerShippingAddressCommand, SearchCustomerShippingAddress);

        public SimpleAsyncDelegateCommand OpenBillingAddressDialogCommand => GetAsyncCommand(() => OpenBillingAddressDialogCommand, OpenBillingAddressDialog);

        /// <summary>
        /// The add-new commands take the text typed into the picker as a nullable string. The
        /// handler gets that text as its starting value.
        /// </summary>
        public AsyncDelegateCommand<string?> AddNewCustomerShippingAddressCommand => GetAsyncCommand<AsyncDelegateCommand<string?>, string?>(() => AddNewCustomerShippingAddressCommand, AddNewCustomerShippingAddress);

        public AsyncDelegateCommand<SearchFilterModel?> SearchCustomersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(() => SearchCustomersByNameCommand, SearchCustomersByName);

        public SimpleAsyncDelegateCommand SearchCustomersByPhoneCommand => GetAsyncCommand(() => SearchCustomersByPhoneCommand, SearchCustomersByPhone);

        /// <summary>
        /// The explicit type arguments make this a DelegateCommand whose parameter is a string.
        /// AddNewCustomer must accept one string argument.
        /// </summary>
        public DelegateCommand AddNewCustomerCommand => GetCommand<DelegateCommand, string>(() => AddNewCustomerCommand, AddNewCustomer);

        public DelegateCommand OpenCustomerEditCommand => GetCommand(() => OpenCustomerEditCommand, OpenCustomerEdit);

        /// <summary>
        /// The third argument, CanOpenCustomerEditDialog, is the can-execute check. The edit dialog
        /// command is enabled only when that method allows it.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenCustomerEditDialogCommand => GetAsyncCommand(() => OpenCustomerEditDialogCommand, OpenCustomerEditDialog, CanOpenCustomerEditDialog);

        public AsyncDelegateCommand<SearchFilterModel?> SearchItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(() => SearchItemsByNameCommand, SearchItemsByName);

        public AsyncDelegateCommand<string?> AddNewItemOrderCommand => GetAsyncCommand<AsyncDelegateCommand<string?>, string?>(() => AddNewItemOrderCommand, AddNewItem);

        public AsyncDelegateCommand<SearchFilterModel?> SearchWarehousesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(() => SearchWarehousesCommand, SearchWarehouses);

        public AsyncDelegateCommand<SearchFilterModel?> SearchAllocationWarehousesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(() => SearchAllocationWarehousesCommand, SearchAllocationWarehouses);

        public AsyncDelegateCommand<SearchFilterModel?> SearchTaxItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(() => SearchTaxItemsByNameCommand, SearchTaxItemsByName);

        public AsyncDelegateCommand<SearchFilterModel?> SearchRepByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(() => SearchRepByNameCommand, SearchRepByName);

        public AsyncDelegateCommand<SearchFilterModel?> SearchTruckTypesByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(() => SearchTruckTypesByNameCommand, SearchTruckTypesByName);

        public AsyncDelegateCommand<SearchFilterModel?> SearchCustomerContactCardsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(() => SearchCustomerContactCardsCommand, SearchCustomerContactCards);

        public AsyncDelegateCommand<string?> AddNewCustomerContactCardForPhoneCommand => GetAsyncCommand<AsyncDelegateCommand<string?>, string?>(() => AddNewCustomerContactCardForPhoneCommand, AddNewCustomerContactCardForPhone);

        public AsyncDelegateCommand<SearchFilterModel?> SearchShippingMethodsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(() => SearchShippingMethodsByNameCommand, SearchShippingMethodsByName);

        /// <summary>
        /// The name typed by the user goes to the provider together with a callback. The new model
        /// is inserted first in ShippingMethods before it is selected, so the selected value is
        /// already in the picker's list.
        /// </summary>
        public DelegateCommand AddNewShippingMethodCommand => GetCommand(() => AddNewShippingMethodCommand, (string name) =>
        {
            _addShippingInstructionsProvider.Add(name, (model) =>
            {
                ShippingMethods.Insert(0, model);
                ShippingMethod = model;
            });
        });


        //PrintTiny
        public SimpleAsyncDelegateCommand PrintTinyLabelCommand => GetAsyncCommand(() => PrintTinyLabelCommand, PrintTinyLabel);
        /// <summary>
        /// The window from the command parameter, possibly null, is passed on with the current
        /// Model. The print manager decides where the label dialog is owned.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl?> PrintGenericLabelCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl?>, BaseChildControl?>(() => PrintGenericLabelCommand, PrintGenericLabel);

        public DelegateCommand ShowSpecialOrdersCommand => GetCommand(() => ShowSpecialOrdersCommand, ShowSpecialOrders);

        /// <summary>
        /// Assigning a new list raises Customers through SetProperty. Filling the existing list
        /// instead relies on the range collection's own notifications.
        /// </summary>
        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set => SetProperty(() => Customers, ref _customers, value); }

        public ObservableRangeCollection<SellingItemModel> Items => _items;

        public ObservableRangeCollection<SalesRepresentativeDto> SalesRepresentatives { get => _salesRepresentatives; set => SetProperty(() => SalesRepresentatives, ref _salesRepresentatives, value); }

        public ObservableRangeCollection<CustomerAddressDto> ShippingAddresses { get => _shippingAddresses; set => SetProperty(() => ShippingAddresses, ref _shippingAddresses, value); }

        public ObservableRangeCollection<TaxItemDto> TaxItems { get => _taxItems; set => SetProperty(() => TaxItems, ref _taxItems, value); }

        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }

        public ObservableRangeCollection<WarehouseDto> AllocationWarehouses { get => _allocationWarehouses; set => SetProperty(() => AllocationWarehouses, ref _allocationWarehouses, value); }

        public ObservableRangeCollection<NameDto> TruckTypes { get => _truckTypes; set => SetProperty(() => TruckTypes, ref _truckTypes, value); }

        public ObservableRangeCollection<CustomerContactCardShortModel> ContactCardModels { get => _contactCardModels; set => SetProperty(() => ContactCardModels, ref _contactCardModels, value); }

        public ObservableRangeCollection<NameDto> ShippingMethods { get => _shippingMethods; set => SetProperty(() => ShippingMethods, ref _shippingMethods, value); }

        /// <summary>
        /// This is computed on each read. It is true only when OrderItems is not null and at least
        /// one line has IsDropShip set. A null OrderItems yields false through the is true pattern,
        /// not an exception.
        /// </summary>
        public bool ShowRequestDelivery => OrderItems?.Any(x => x.IsDropShip) is true;

        public bool IsDropShip { get => _isDropShip; set => SetProperty(() => IsDropShip, ref _isDropShip, value); }

        public bool IsWalkIn { get => _isWalkIn; set => SetProperty(() => IsWalkIn, ref _isWalkIn, value); }

        /// <summary>
        /// Unlike the other flag properties, this setter does not write _isDelivery itself. It
        /// starts SetIsDelivery with true as the second argument and does not await it, so the
        /// bound set returns before that method finishes.
        /// </summary>
        public bool IsDelivery
        {
            get => _isDelivery;
            set => SetIsDelivery(value, true).Forget();
        }

        public bool IsPickup { get => _isPickup; set => SetProperty(() => IsPickup, ref _isPickup, value); }

        public bool IsCreatePoRequest { get => _isCreatePoRequest; set => SetProperty(() => IsCreatePoRequest, ref _isCreatePoRequest, value); }

        /// <summary>
        /// RecalculateTaxItemLevel runs only while CanRecalculateTaxItemLevel allows it. The check
        /// is passed as the third argument.
        /// </summary>
        public SimpleAsyncDelegateCommand RecalculateTaxItemLevelCommand => GetAsyncCommand(
               () => RecalculateTaxItemLevelCommand,
               RecalculateTaxItemLevel,
               CanRecalculateTaxItemLevel);
        private void MoveSelectionUp()
        {
            var selectedIndex = OrderItems.IndexOf(SelectedOrderItem);
            if (selectedIndex > 0)
            {
                SelectedOrderItem = OrderItems[selectedIndex - 1];
            }
        }
        /// <summary>
        /// Moves the selection one line down, stopping at the last line: with 3 lines, index 2
        /// fails 2 &lt; 2 and stays. If IndexOf gives -1 for no selection, -1 &lt; Count - 1 holds
        /// whenever there is at least one line, so the first line gets selected. An empty list
        /// gives -1 &lt; -1 and nothing happens.
        /// </summary>
        private void MoveSelectionDown()
        {
            var selectedIndex = OrderItems.IndexOf(SelectedOrderItem);
            if (selectedIndex < OrderItems.Count - 1)
            {
                SelectedOrderItem = OrderItems[selectedIndex + 1];
            }
        }
        /// <summary>
        /// Sets the drop-ship flag without going through SetProperty. It raises IsDropShip and then
        /// ValidShipToAddress, so bindings re-read the ship-to validity after the mode changes.
        /// </summary>
        public void SetDropShip(bool value)
        {
            _isDropShip = value;
            RaisePropertyChanged(() => IsDropShip);
            RaisePropertyChanged(() => ValidShipToAddress);
        }

        /// <summary>
        /// Same pattern as SetDropShip, for the walk-in flag: the field is written, then IsWalkIn
        /// and ValidShipToAddress are raised.
        /// </summary>
        public void SetWalkIn(bool value)
        {
            _isWalkIn = value;
            RaisePropertyChanged(() => IsWalkIn);
            RaisePropertyChanged(() => ValidShipToAddress);
        }

        /// <summary>
        /// Writes _isDelivery directly and raises both notifications. It does not run
        /// SetIsDelivery, which the IsDelivery property setter starts.
        /// </summary>
        public void SetDelivery(bool value)
        {
            _isDelivery = value;
            RaisePropertyChanged(() => IsDelivery);
            RaisePropertyChanged(() => ValidShipToAddress);
        }

        /// <summary>
        /// Same pattern for the pickup flag: the field is written, then IsPickup and
        /// ValidShipToAddress are raised.
        /// </summary>
        public void SetPickUp(bool value)
        {
            _isPickup = value;
            RaisePropertyChanged(() => IsPickup);
            RaisePropertyChanged(() => ValidShipToAddress);
        }

        /// <summary>
        /// Both label commands hand the current Model to the print manager. What gets printed
        /// reflects the order as it stands when the command runs.
        /// </summary>
        private Task PrintTinyLabel() => _pointOfSalePrintManager.PrintTinyLabel(Model);

        private Task PrintGenericLabel(BaseChildControl? window) => _pointOfSalePrintManager.PrintGenericLabel(window, Model);

        /// <summary>
        /// What the point of sale keeps across its orders, such as the preset of new orders.
        /// </summary>
        public PointOfSaleCommonInfo CommonInfo { get; } = new PointOfSaleCommonInfo();

        /// <summary>
        /// Whether the company lets a line be priced below its price levels.
        /// </summary>
        public bool CompanySettingsAllowConfigLowPrices { get; set; }

        /// <summary>
        /// Applies a price chosen for the selected line: its price level, rate and discount. When
        /// the price is not covered by the price levels, the message is shown first and only a Yes
        /// applies it. The line's descriptions are kept.
        /// </summary>
        public async Task ChangePriceAndDescription(PriceLevelEditViewModel priceLevelEdit)
        {
            // The selected line is read once into a local. After the await on SetRate, the
            // remaining steps still change that same line even if SelectedOrderItem has moved on.
            var item = SelectedOrderItem;
            if (item == null || priceLevelEdit == null)
            {
                return;
            }

            // The question is asked only when MessageExists is set. Any answer other than Yes,
            // such as No or closing the dialog, returns with the line unchanged.
            if (priceLevelEdit.MessageExists
                && _messageDialog.Show(priceLevelEdit.Message, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // The order matters. The level type and the awaited rate are set first, then the
            // discount. UpdateTotalAmount then computes the line from both, and
            // CalculateTotalAmount sums the order only after the line total is current.
            item.PriceLevelType = priceLevelEdit.PriceLevelType;
            await item.SetRate(priceLevelEdit.Price);
            item.DiscountRate = priceLevelEdit.Discount;
            item.UpdateTotalAmount();
            CalculateTotalAmount();
        }

        /// <summary>
        /// Gives the selected line the price of the chosen price level.
        /// </summary>
        public Task ChangePriceAndDescription(PriceLevelRateViewModel priceLevelRate)
        {
            // With no selected line, the null-conditional call is skipped, but the order total is
            // still recalculated. The work is synchronous, so a completed task is returned.
            SelectedOrderItem?.SetPriceLevelRate(priceLevelRate);
            CalculateTotalAmount();
            return Task.CompletedTask;
        }

        private void ConvertToDraft()
        {
            // Opens the actions panel for this order. It passes the order's id, the current status
            // value and the ConvertToDraft action, a title formatted from the resource string with
            // Number, and Save as the next action.
            SaleOrderActionsManagerPanelViewModel.Show(new SaleOrderActionManagerInputModel
            {
                SaleOrderId = Model.Id,
                SaleOrderStatus = SalesOrderStatus.Value,
                Action = OMS.Shared.Common.Enums.ActionsManager.ActionType.ConvertToDraft,
                ActionDisplayName = string.Format(Resources.Dictionary.t_convertOrderToDraftActionManagerTitle, Number),
                NextAction = OMS.Shared.Common.Enums.ActionsManager.ActionsManagerNextAction.Save,
            });
        }

        #endregion
    }
}
