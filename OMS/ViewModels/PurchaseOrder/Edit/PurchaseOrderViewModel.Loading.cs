using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Models.Address;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.PurchaseOrder.Edit.PaymentTerms;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;

namespace OMS.ViewModels.PurchaseOrder.Edit;

/// <summary>
/// What the editor reads while it loads a saved order (InitBySinglePurchaseOrderCommand): the site
/// and hold settings, the addresses and contacts, the payment term popup and the detail panels.
/// </summary>
public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel
{
    private HoldOnStatus _currentHoldType;
    private bool _priorityHoldTypeIsVendor;
    private PriorityHoldTypeKind _holdPriority;
    private bool _isScalesEnable;
    private bool _isBillingAddressDisable;
    private ItemReceiptModel _receiveOrder;
    private bool _isPurchaseOrderPaymentTermAmountIncorrect;
    private OrderPaymentTermSettingPopupViewModel _orderPaymentTermSettingPopup;
    private decimal? _extraCharge;
    private PurchaseOrderClosingStateDto _purchaseOrderClosingState;
    private IList<EmailSkipLogDto> _emailsLog;
    private string _usOrCaCountry;

    /// <summary>
    /// The screen hosting the editor and the site settings it follows.
    /// </summary>
    public PurchaseOrderEditorHost ParentViewModel { get; } = new();

    /// <summary>
    /// The hold state orders of the current site start with.
    /// </summary>
    public HoldOnStatus CurrentHoldType { get => _currentHoldType; set => SetProperty(ref _currentHoldType, value); }

    /// <summary>
    /// The vendor's hold rules come first (the company setting is Vendor or None).
    /// </summary>
    public bool PriorityHoldTypeIsVendor { get => _priorityHoldTypeIsVendor; set => SetProperty(ref _priorityHoldTypeIsVendor, value); }

    public PriorityHoldTypeKind HoldPriority { get => _holdPriority; set => SetProperty(ref _holdPriority, value); }

    /// <summary>
    /// The purchase order form's form builder settings.
    /// </summary>
    public object BuildSettings { get; set; }

    /// <summary>
    /// The order's item lines (OrderItems); setting it replaces the lines in place, so the grid's
    /// view keeps working.
    /// </summary>
    public ObservableCollection<PurchaseOrderItemViewModel> PurchaseOrderItems
    {
        get => OrderItems;
        set => OrderItems.ReplaceRange(value ?? new ObservableCollection<PurchaseOrderItemViewModel>());
    }

    /// <summary>
    /// The order's expense lines (Expenses); setting it replaces the lines in place.
    /// </summary>
    public ObservableCollection<PurchaseOrderExpenseViewModel> PurchaseOrderExpenses
    {
        get => Expenses;
        set
        {
            Expenses.Clear();

            foreach (var expense in value ?? new ObservableCollection<PurchaseOrderExpenseViewModel>())
            {
                Expenses.Add(expense);
            }
        }
    }

    /// <summary>
    /// The form and tab the order's permissions are checked against.
    /// </summary>
    public AuthorizedForm AuthorizedForm { get; set; }

    /// <summary>
    /// Scales are connected, so weights can be read from them.
    /// </summary>
    public bool IsScalesEnable { get => _isScalesEnable; set => SetProperty(ref _isScalesEnable, value); }

    public bool IsBillingAddressDisable { get => _isBillingAddressDisable; set => SetProperty(ref _isBillingAddressDisable, value); }

    /// <summary>
    /// The vendor the order is really placed with (the selected vendor).
    /// </summary>
    public VendorListDto RealVendorSelectItem => SelectedVendor;

    /// <summary>
    /// Loads the selected vendor's contact cards for purchase orders.
    /// </summary>
    public VendorContactCardSelector VendorContactCardSelectModel => new(this);

    /// <summary>
    /// The receipt the order was received with.
    /// </summary>
    public ItemReceiptModel ReceiveOrder { get => _receiveOrder; set => SetProperty(ref _receiveOrder, value); }

    /// <summary>
    /// Loads item receipts by id.
    /// </summary>
    public ReceiptSelector ReceiveOrderSelectModel { get; } = new();

    /// <summary>
    /// The country group of the last address looked at: "US", "CA", or null for other countries.
    /// </summary>
    public string UsOrCaCountry { get => _usOrCaCountry; set => SetProperty(ref _usOrCaCountry, value); }

    /// <summary>
    /// The order's ship-to address.
    /// </summary>
    public OrderAddressDto CurrentShippingAddress { get => OrderShippingAddress; set => OrderShippingAddress = value; }

    /// <summary>
    /// The ship-to address printed on the order.
    /// </summary>
    public OrderAddressDto CurrentPrintShippingAddress
    {
        get => Model.PrintShippingAddress;
        set
        {
            Model.PrintShippingAddress = value;
            RaisePropertyChanged(() => CurrentPrintShippingAddress);
        }
    }

    /// <summary>
    /// The order's bill-to address.
    /// </summary>
    public OrderAddressDto CurrentBillingAddress { get => OrderBillingAddress; set => OrderBillingAddress = value; }

    /// <summary>
    /// The charge on the order exceeds what its payment term allows.
    /// </summary>
    public bool IsPurchaseOrderPaymentTermAmountIncorrect
    {
        get => _isPurchaseOrderPaymentTermAmountIncorrect;
        set => SetProperty(ref _isPurchaseOrderPaymentTermAmountIncorrect, value);
    }

    public OrderPaymentTermSettingPopupViewModel OrderPaymentTermSettingPopup
    {
        get => _orderPaymentTermSettingPopup;
        set => SetProperty(ref _orderPaymentTermSettingPopup, value);
    }

    /// <summary>
    /// The schedule of the order's payment term: its code, percent and the day it falls due.
    /// </summary>
    public IList<PaymentTermOrderScheduleModel> PaymentTermOrders =>
        PaymentTerm == null
            ? new List<PaymentTermOrderScheduleModel>()
            : new List<PaymentTermOrderScheduleModel>
            {
                new()
                {
                    DayFromCreate = PaymentTerm.Days ?? 0,
                    PaymentTermInfo = new PaymentTermCodeInfo { Code = PaymentTerm.Name, Amount = PaymentTerm.Discount ?? 0 }
                }
            };

    /// <summary>
    /// The sum of the order's charges.
    /// </summary>
    public decimal? ExtraCharge { get => _extraCharge; set => SetProperty(ref _extraCharge, value); }

    public PurchaseOrderClosingStateDto PurchaseOrderClosingState
    {
        get => _purchaseOrderClosingState;
        set => SetProperty(ref _purchaseOrderClosingState, value);
    }

    /// <summary>
    /// Editing of the order can go on: its status allows updates.
    /// </summary>
    public bool CanResume => CanUpdate;

    /// <summary>
    /// The addresses the order's e-mails were not sent to.
    /// </summary>
    public IList<EmailSkipLogDto> EmailsLog { get => _emailsLog; set => SetProperty(ref _emailsLog, value); }

    public PurchaseOrderService PurchaseOrderService => _purchaseOrderService;

    /// <summary>
    /// The detail panels of the editor, each initialized after the order loads.
    /// </summary>
    public IEnumerable<BaseViewModel> ViewModelsCollection => new BaseViewModel[]
    {
        PriceHistoryDetailedPanelViewModel,
        VendorLinkedItemsPanelViewModel,
        PurchaseOrderItemWarehousesListViewModel,
        ItemStockDetailedViewModel,
        ItemWarehouseInfoDetailedViewModel,
        ItemChannelInfoDetailedPanel,
        LandedCostInfoDetailedPanelViewModel
    }.Where(x => x != null);

    /// <summary>
    /// Points the transaction panel and the attachments at the loaded order, as the new-order
    /// command does for a new one.
    /// </summary>
    public Task InitPurchaseOrderViewModels()
    {
        TransactionPanel.ParentViewModel = this;
        TransactionPanel.VendorId = Model.Vendor?.Id;
        TransactionPanel.ParentId = Model.Id;
        TransactionPanel.CanUseUserTasks = true;

        AttachFilesList.SourceId = Model.Id;
        AttachFilesList.StorageSourceType = StorageSourceType.PurchaseOrder;

        return Task.CompletedTask;
    }

    /// <summary>
    /// Reloads the vendor's contact cards and shows the order's addresses again.
    /// </summary>
    public async Task RefreshAddressesAndContacts()
    {
        await SearchVendorContactCards(SelectedContactCard == null || SelectedContactCard.Count == 0);

        RaisePropertyChanged(() => OrderBillingAddress);
        RaisePropertyChanged(() => OrderShippingAddress);
    }

    /// <summary>
    /// Notes whether the address is in the United States or Canada.
    /// </summary>
    public void DetermineUSorCABasedOnAddressModel(OrderAddressDto address) => UsOrCaCountry = GetUsOrCa(address?.Country);

    /// <summary>
    /// Notes whether the contact's address is in the United States or Canada.
    /// </summary>
    public void DetermineUSorCABasedOnAddressModel(VendorContactCardShortModel contactCard) => UsOrCaCountry = GetUsOrCa(contactCard?.Country);

    /// <summary>
    /// The loaded order becomes the model and every binding reads it again.
    /// </summary>
    public Task InitModelAsync(PurchaseOrderModel model)
    {
        Model = model;
        RaisePropertiesChanged();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Recalculates the order's totals.
    /// </summary>
    public Task CalculateSubTotal()
    {
        UpdateTotal();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Sets which status changes (approve, close, void, ...) the loaded order allows.
    /// </summary>
    public Task InitPurchaseOrderStatusChangeModels()
    {
        UpdateActionsStatuses();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Loads the vendor's contact cards; the cards marked by default are selected when none is.
    /// </summary>
    public Task InitVendorContactCardInfo() => SearchVendorContactCards(SelectedContactCard == null || SelectedContactCard.Count == 0);

    /// <summary>
    /// Fills the order's shipping zone from the vendor's location when the user has picked none.
    /// </summary>
    public Task InitVendorLocationInfo() => TrySetZoneFromBillingAddress();

    /// <summary>
    /// Loads the files attached to the order.
    /// </summary>
    public Task GetAttachments()
    {
        AttachFilesList.SourceId = Model.Id;
        AttachFilesList.StorageSourceType = StorageSourceType.PurchaseOrder;

        return AttachFilesList.Initialize();
    }

    /// <summary>
    /// Loads the order's history (transactions, acknowledgement) into the transaction panel.
    /// </summary>
    public Task InitOrderHistory(bool force) => TransactionPanel?.RefreshDataAsync(force) ?? Task.CompletedTask;

    /// <summary>
    /// The order is loaded and shows what is stored: nothing counts as changed.
    /// </summary>
    public void MarkOrderUpdated()
    {
        IsChanged = false;
    }

    /// <summary>
    /// The items requested for purchase (the requested item ids, the linked vendor item among
    /// them), loaded for the order's warehouse and vendor.
    /// </summary>
    public async Task<IList<OMS.Models.Shared.Item.SellingItem.SellingItemModel>> GetSelectedItemListForPurchase()
    {
        if (RequestedItemIds == null || RequestedItemIds.Count == 0)
        {
            return new List<OMS.Models.Shared.Item.SellingItem.SellingItemModel>();
        }

        var items = await _itemService.LoadSellingItemsByIds(new OMS.Models.Shared.Item.SellingItem.LoadSellingItemsByIdsModel
        {
            Ids = RequestedItemIds.ToList(),
            WarehouseId = SelectedWarehouse?.Id,
            VendorId = SelectedVendor?.Id,
            UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.PurchaseOrder
        });

        return items?.ToList() ?? new List<OMS.Models.Shared.Item.SellingItem.SellingItemModel>();
    }

    /// <summary>
    /// Builds an order line (not yet added to the grid) for the requested item: its quantity,
    /// unit of measure and amount as requested, the options and the request's message in the line's
    /// description, and the request's position as the line's parent row.
    /// </summary>
    public async Task<PurchaseOrderItemViewModel> AddPurchaseDetailRow(OMS.Models.Shared.Item.SellingItem.SellingItemModel item,
        string configOptions, string pricingOptions, decimal? amount, decimal? qty, OMS.UnitOfMeasure.Models.UnitOfMeasureDto unitOfMeasure,
        int? itemRequestNumber, string itemName, string message)
    {
        var row = AddNewEmptyOrderItem(false);

        if (item != null)
        {
            row = await row.SetItemAsync(item, qty: qty);
        }

        if (unitOfMeasure?.Id != null && unitOfMeasure.Id != row.SelectedUnitOfMeasure?.Id)
        {
            row.SelectedUnitOfMeasure = unitOfMeasure;
        }

        if (amount.HasValue)
        {
            row.Amount = amount;
        }

        row.ParentRowNumber = itemRequestNumber;
        row.SelectedCategories ??= new List<OMS.Models.Shared.Base.NameDescriptionDto>();

        var description = string.Join(Environment.NewLine, new[] { itemName, configOptions, pricingOptions, message }
            .Where(x => !string.IsNullOrWhiteSpace(x)).Distinct());

        if (!string.IsNullOrEmpty(description))
        {
            TrySetDescription(row, description);
        }

        return row;
    }

    /// <summary>
    /// Builds an order line for the item with the given id, as the other overload does; the item
    /// is loaded for the order's warehouse and vendor first.
    /// </summary>
    public async Task<PurchaseOrderItemViewModel> AddPurchaseDetailRow(long? itemId,
        string configOptions, string pricingOptions, decimal? amount, decimal? qty, OMS.UnitOfMeasure.Models.UnitOfMeasureDto unitOfMeasure,
        int? itemRequestNumber, string itemName, string message)
    {
        OMS.Models.Shared.Item.SellingItem.SellingItemModel item = null;

        if (itemId.HasValue)
        {
            item = (await _itemService.LoadSellingItemsByIds(new OMS.Models.Shared.Item.SellingItem.LoadSellingItemsByIdsModel
            {
                Ids = new List<long> { itemId.Value },
                WarehouseId = SelectedWarehouse?.Id,
                VendorId = SelectedVendor?.Id,
                UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.PurchaseOrder
            }))?.FirstOrDefault();
        }

        return await AddPurchaseDetailRow(item, configOptions, pricingOptions, amount, qty, unitOfMeasure, itemRequestNumber, itemName, message);
    }

    private static string GetUsOrCa(string country)
    {
        if (string.IsNullOrWhiteSpace(country))
        {
            return null;
        }

        var value = country.Trim().ToUpperInvariant();

        return value switch
        {
            "US" or "USA" or "UNITED STATES" or "UNITED STATES OF AMERICA" => "US",
            "CA" or "CAN" or "CANADA" => "CA",
            _ => null
        };
    }

    /// <summary>
    /// The screen hosting the purchase order editor and the site settings it follows.
    /// </summary>
    public class PurchaseOrderEditorHost : NotificationObject
    {
        private bool _isMultiBinLocations;

        /// <summary>
        /// The site keeps its stock in several bin locations.
        /// </summary>
        public bool IsMultiBinLocations
        {
            get => _isMultiBinLocations;
            set
            {
                _isMultiBinLocations = value;
                RaisePropertyChanged(nameof(IsMultiBinLocations));
            }
        }
    }

    /// <summary>
    /// Loads the contact cards of the order's vendor that are used for purchase orders.
    /// </summary>
    public class VendorContactCardSelector
    {
        private readonly PurchaseOrderViewModel _viewModel;

        public VendorContactCardSelector(PurchaseOrderViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public async Task<IList<VendorContactCardShortModel>> GetSelectItems()
        {
            if (_viewModel.SelectedVendor?.Id == null)
            {
                return new List<VendorContactCardShortModel>();
            }

            var cards = await _viewModel._vendorService.SearchShortContactCards(new OMS.Domain.Models.Filter.VendorContactCardFilterModel
            {
                VendorIds = new List<long> { _viewModel.SelectedVendor.Id.Value },
                Name = string.Empty,
                PurchaseOrder = true
            });

            return cards?.ToList() ?? new List<VendorContactCardShortModel>();
        }
    }

    /// <summary>
    /// Loads an item receipt by id.
    /// </summary>
    public class ReceiptSelector
    {
        public async Task<ItemReceiptModel> GetByIdAsync(long? id)
        {
            if (id == null)
            {
                return null;
            }

            return await DependencyLocatorBase.DependencyContainer.Resolve<OMS.Remote.Services.Orders.ItemReceipt.ItemReceiptService>().Get(id.Value);
        }
    }
}

/// <summary>
/// The form and tab an order screen's permissions are checked against.
/// </summary>
public class AuthorizedForm
{
    public Modules Form { get; set; }

    public Tabs Name { get; set; }
}

/// <summary>
/// The program modules permissions are given for.
/// </summary>
public enum Modules
{
    Purchasing
}

/// <summary>
/// The tabs of a module permissions are given for.
/// </summary>
public enum Tabs
{
    AdvanceShipping
}

/// <summary>
/// One due date of an order's payment term: the day after the order date it falls due, and the
/// term's code and percent.
/// </summary>
public class PaymentTermOrderScheduleModel
{
    public int DayFromCreate { get; set; }

    public PaymentTermCodeInfo PaymentTermInfo { get; set; }
}

public class PaymentTermCodeInfo
{
    public string Code { get; set; }

    public decimal Amount { get; set; }
}
