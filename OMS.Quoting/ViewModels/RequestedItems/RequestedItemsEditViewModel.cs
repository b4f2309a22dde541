/*
 * Builds the grid of requested item rows for a quote request and sends the filled rows on to the
 * request-for-quote or compare-pricing dialog. Initialization reads either a purchase order id or
 * a list of item ids from the view params. It then loads company shipping and date settings, maps
 * the loaded items into row view models and pads the grid with blank rows. Rows that hold an item
 * feed the navigation or save models, which are handed to the dialogs through
 * ViewParams["InputParameter"]. The suggest-PO settings panel is linked back to this instance and
 * fills the grid through Apply, while SafetyStock rewrites quantities in place.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.PurchaseOrder.Suggest;
using OMS.Models.Shared.Settings;
using OMS.Quoting.Models;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.PreQuote;
using OMS.Quoting.Navigation;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.SuggestStock;
using MireDex.Client.Utils;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Locators;

namespace OMS.Quoting.ViewModels.RequestedItems;

public partial class RequestedItemsEditViewModel :
    EditViewModel,
    ISuggestPurchaseOrderSettingsConsumer
{
    private readonly TruckTypeService _truckTypeService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly QuotingNavigationExplorer _quotingNavigationExplorer;
    private readonly QuotingService _quotingService;
    private readonly ItemService _itemService;
    private readonly PurchaseOrderService _purchaseOrderService;
    /// <summary>
    /// At most one of _purchaseOrderId and _requestedItemIds is set from the view params, and the
    /// purchase order id wins when both are supplied.
    /// </summary>
    private long? _purchaseOrderId;
    private ObservableRangeCollection<NameDto> _truckTypes;
    private ObservableRangeCollection<RequestedItemEditViewModel> _items;
    private RequestedItemEditViewModel _selectedItem;
    private string _shipTo;
    private string _shippingAddress;
    private NameDto _truckType;
    /// <summary>
    /// Backing field of PresetTimes.
    /// </summary>
    private ObservableCollection<PresetTimeSettingDto> _resetTimes;
    private ObservableCollection<PresetDaySettingDto> _presetDays;
    private OrderDateModel _requestedDeliveryDate;
    private IList<long> _requestedItemIds;
    /// <summary>
    /// Stays at the enum default unless the view params carry QuoteRequestType, and is copied
    /// unchanged into the navigation model.
    /// </summary>
    private TenderOrderType _quoteRequestType;
    private OrderDateSettingsModel _dateSettings;

    public RequestedItemsEditViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, TruckTypeService truckTypeService, CompanySettingsProvider companySettingsProvider,
        QuotingNavigationExplorer quotingNavigationExplorer,
        QuotingService quotingService, ItemService itemService, SuggestPurchaseOrderSettingsEditViewModel suggestPurchaseOrderSettingsEditViewModel,
        PurchaseOrderService purchaseOrderService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _truckTypeService = truckTypeService;
        _companySettingsProvider = companySettingsProvider;
        _quotingNavigationExplorer = quotingNavigationExplorer;
        _quotingService = quotingService;
        _itemService = itemService;
        _purchaseOrderService = purchaseOrderService;
        SuggestPurchaseOrderSettingsEditViewModel = suggestPurchaseOrderSettingsEditViewModel;
        // Links the injected settings panel back to this instance, which implements
        // ISuggestPurchaseOrderSettingsConsumer.
        SuggestPurchaseOrderSettingsEditViewModel.ParentViewModel = this;
    }

    #region Commands

    /// <summary>
    /// Truck type search is paged through the filter's Skip and Take; SearchTruckTypesByName
    /// decides whether a page replaces the list or extends it.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchTruckTypesByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>
        (() => SearchTruckTypesByNameCommand, SearchTruckTypesByName);

    /// <summary>
    /// Deletion is enabled only while a row is selected.
    /// </summary>
    public DelegateCommand DeleteSelectedItemCommand =>
        GetCommand<DelegateCommand>(() => DeleteSelectedItemCommand, DeleteSelectedItem,
            CanDeleteSelectedItemCommand);

    public SimpleAsyncDelegateCommand SafetyStockCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SafetyStockCommand, SafetyStock);

    public DelegateCommand SuggestPoCommand =>
        GetCommand<DelegateCommand>(() => SuggestPoCommand, SuggestPo);

    /// <summary>
    /// Uses the same CanSave predicate as saving, so it is available only when at least one row
    /// holds an item and none of those rows has errors.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> ComparePricesCommand =>
        GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>
        (() => ComparePricesCommand, ComparePrices, CanSave);
    #endregion

    #region Properties

    public SuggestPurchaseOrderSettingsEditViewModel SuggestPurchaseOrderSettingsEditViewModel { get; }

    public ObservableCollection<PresetTimeSettingDto> PresetTimes
    {
        get => _resetTimes;
        set => SetProperty(() => PresetTimes, ref _resetTimes, value);
    }

    public ObservableCollection<PresetDaySettingDto> PresetDays
    {
        get => _presetDays;
        set => SetProperty(() => PresetDays, ref _presetDays, value);
    }

    public string ShipTo
    {
        get => _shipTo;
        set => SetProperty(() => ShipTo, ref _shipTo, value);
    }

    public string ShippingAddress
    {
        get => _shippingAddress;
        set => SetProperty(() => ShippingAddress, ref _shippingAddress, value);
    }

    public NameDto TruckType
    {
        get => _truckType;
        set => SetProperty(() => TruckType, ref _truckType, value);
    }

    public ObservableRangeCollection<NameDto> TruckTypes
    {
        get => _truckTypes;
        set => SetProperty(() => TruckTypes, ref _truckTypes, value);
    }

    public ObservableRangeCollection<RequestedItemEditViewModel> Items
    {
        get => _items;
        set => SetProperty(() => Items, ref _items, value);
    }

    public RequestedItemEditViewModel SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(() => SelectedItem, ref _selectedItem, value);
    }

    public OrderDateModel RequestedDeliveryDate
    {
        get => _requestedDeliveryDate;
        set => SetProperty(() => RequestedDeliveryDate, ref _requestedDeliveryDate, value);
    }

    public OrderDateSettingsModel DateSettings
    {
        get => _dateSettings;
        set => SetProperty(() => DateSettings, ref _dateSettings, value);
    }

    /// <summary>
    /// Plain auto-property without notification, so InitializeInternal raises PropertyChanged for
    /// it by hand after assigning it.
    /// </summary>
    public bool CompanySettingsDateSelector { get; set; }
    /// <summary>
    /// Fixed at Vendor; any assignment throws InvalidOperationException.
    /// </summary>
    public SuggestStockMode SuggestStockMode
    {
        get => SuggestStockMode.Vendor;
        set => throw new InvalidOperationException("readonly");
    }
 
    #endregion

    /// <summary>
    /// Copies the navigation inputs into fields that InitializeInternal reads: a purchase order id,
    /// or else a list of item ids, plus an optional quote request type.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<long?>("InputParameter"))
        {
            _purchaseOrderId = ViewParams.Get<long?>("InputParameter");
        }
        else if (ViewParams.HasValue<IList<long>>("Ids"))
        {
            _requestedItemIds = ViewParams.Get<IList<long>>("Ids");
        }

        if (ViewParams.HasValue<TenderOrderType>("QuoteRequestType"))
        {
            _quoteRequestType = ViewParams.Get<TenderOrderType>("QuoteRequestType");
        }
    }

    /// <summary>
    /// Initializes the suggest-PO panel and the base first, then company settings, preset days and
    /// times, then the rows, and finally the first page of truck types.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await SuggestPurchaseOrderSettingsEditViewModel.Initialize();
        var result = await base.InitializeInternal();
        // Wait() is paired with Wait(false) below, and the truck type search runs after that
        // pairing has closed.
        Wait();
        var companySettingsDto = await _companySettingsProvider.Get();
        ShipTo = companySettingsDto.CompanyName;
        ShippingAddress = AddressHelper.FormatShippingAddress(companySettingsDto);
        CompanySettingsDateSelector = companySettingsDto.DateSelector;
        RaisePropertyChanged(() => CompanySettingsDateSelector);
        // Time can be set when either shipping time or the date selector is enabled, but the time
        // selector is shown only with shipping time; for example, DateSelector on and
        // EnableShippingTime off gives CanSetTime true and ShowTimeSelector false.
        DateSettings = new OrderDateSettingsModel
        {
            CanSetTime = companySettingsDto.EnableShippingTime || companySettingsDto.DateSelector,
            AutoOpenOptions = companySettingsDto.AutoOpenOptions,
            ShowTimeSelector = companySettingsDto.EnableShippingTime
        };
        var timeModels = await _companySettingsProvider.GetPresetTimesSettings();
        var presetDaysModel = await _companySettingsProvider.GetFilteredPresetDaysSettings();
        PresetDays = new ObservableCollection<PresetDaySettingDto>(presetDaysModel);
        PresetTimes = new ObservableCollection<PresetTimeSettingDto>(timeModels);

        // A purchase order loads its requested items; otherwise a non-empty id list loads selling
        // items; with neither, the grid starts blank.
        if (_purchaseOrderId != null)
        {
            MapItems(await _quotingService.GetRequestedItemsByPurchaseOrderId(_purchaseOrderId.Value));
        }
        else if (_requestedItemIds != null && _requestedItemIds.Any())
        {
            var requestedItems = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
            {
                Ids = _requestedItemIds
            });

            MapItems(requestedItems);
        }

        // Blank rows always follow the loaded ones, so three loaded items give 38 rows.
        AddEmptyItems(35);

        Wait(false);

        // Skip is 0 here, so this first page of up to 50 replaces TruckTypes.
        await SearchTruckTypesByName(new SearchFilterModel { Take = 50 });
        return result;
    }

    /// <summary>
    /// A page with Skip 0 replaces the list and any later page is appended. TruckType is then
    /// re-bound to the instance with the same Id in the list, and it becomes null if none matches.
    /// Returns whether the page held any results.
    /// </summary>
    private async Task<bool> SearchTruckTypesByName(SearchFilterModel model)
    {
        var reasons = await _truckTypeService.Search(model.GetNameFilter());

        if (model.Skip == 0)
        {
            TruckTypes = new ObservableRangeCollection<NameDto>(reasons);
        }
        else
        {
            TruckTypes.AddRange(reasons);
        }
        
        if (TruckType != null)
        {
            // The search covers the whole list, so a match found on an earlier page is still kept
            // after a later page is appended.
            TruckType = TruckTypes.FirstOrDefault(x => x.Id == TruckType.Id);
        }

        return reasons.Any();
    }

    private bool CanDeleteSelectedItemCommand()
    {
        return SelectedItem != null;
    }

    /// <summary>
    /// One blank row is added for each removed row, so the row count stays constant, for example 38
    /// before and after.
    /// </summary>
    private void DeleteSelectedItem()
    {
        Items.Remove(SelectedItem);
        AddEmptyItems(1);
    }

    /// <summary>
    /// Map runs before Initialize, and Initialize is started without being awaited. The result
    /// replaces Items entirely, dropping any earlier rows, including blank ones.
    /// </summary>
    private void MapItems(IList<RequestedItemModel> items)
    {
        var adapters = new List<RequestedItemEditViewModel>();
        foreach (var requestedItem in items)
        {
            var item = DependencyLocatorBase.Initialize<RequestedItemEditViewModel>();
            item.ParentViewModel = this;
            item.Map(requestedItem!);
            _ = item.Initialize();
            adapters.Add(item);
        }

        Items = new ObservableRangeCollection<RequestedItemEditViewModel>(adapters);
    }

    /// <summary>
    /// Unlike the other overload, Initialize is started before SelectedItem is assigned. Items is
    /// replaced entirely here as well.
    /// </summary>
    private void MapItems(IList<SellingItemModel> items)
    {
        var adapters = new List<RequestedItemEditViewModel>();
        foreach (var requestedItem in items)
        {
            var item = DependencyLocatorBase.Initialize<RequestedItemEditViewModel>();
            item.ParentViewModel = this;
            _ = item.Initialize();

            item.SelectedItem = requestedItem;
            adapters.Add(item);
        }

        Items = new ObservableRangeCollection<RequestedItemEditViewModel>(adapters);
    }

    /// <summary>
    /// Creates Items if it is still null, otherwise appends; a count of 0 adds nothing.
    /// </summary>
    private void AddEmptyItems(int count)
    {
        var adapters = new List<RequestedItemEditViewModel>();
        for (var i = 0; i < count; i++)
        {
            var item = DependencyLocatorBase.Initialize<RequestedItemEditViewModel>();
            item.ParentViewModel = this;
            _ = item.Initialize();
            adapters.Add(item);
        }

        if (Items == null)
        {
            Items = new ObservableRangeCollection<RequestedItemEditViewModel>(adapters);
        }
        else
        {
            Items.AddRange(adapters);
        }
    }

    /// <summary>
    /// Only rows holding an item are checked, so errors on blank rows never block. For example, one
    /// valid filled row plus an invalid blank row gives true, and an all-blank grid gives false.
    /// </summary>
    protected override bool CanSave(BaseChildControl window)
    {
        if (Items != null && Items.Any(c => c.SelectedItem != null))
        {
            return Items.Where(c => c.SelectedItem != null).All(c => !c.HasErrors);
        }

        return false;
    }

    /// <summary>
    /// Stores the navigation model under InputParameter and opens the request-for-quote dialog.
    /// This window is cancelled only when the dialog result is true; false or null leaves it open.
    /// The method returns true in every case.
    /// </summary>
    protected override Task<bool> Save(BaseChildControl window)
    {
        var navigationModel = GetNavigationModel();
        
        ViewParams["InputParameter"] = navigationModel;

        var result = _quotingNavigationExplorer.ShowRequestForQuoteEditDialogWindow();
        
        if (result.Result.HasValue)
        {
            if (result.Result.Value)
            {
                Cancel(window);
            }
        }

        return Task.FromResult(true);
    }

    /// <summary>
    /// Header fields come from this view model, and the lines come from rows that hold an item and
    /// have no errors; each such row is relied on to have a Qty and an item Id.
    /// </summary>
    private RequestForQuoteNavigationModel GetNavigationModel()
    {
        var navigationModel = new RequestForQuoteNavigationModel
        {
            TruckTypeId = TruckType?.Id,
            RequestedDeliveryDate = RequestedDeliveryDate,
            ShippingAddress = ShippingAddress,
            TruckType = TruckType,
            QuoteRequestType = _quoteRequestType
        };

        // Rows with errors are skipped here, while GetSaveModel takes every row that holds an
        // item.
        foreach (var item in Items.Where(c => c.SelectedItem != null && !c.HasErrors))
        {
            var selectedItem = item.SelectedItem;
            var model = new QuoteItemNavigationModel
            {
                Description = item.Description,
                ItemName = selectedItem.DisplayName,
                ItemId = selectedItem.Id!.Value,
                Qty = item.Qty!.Value,
                UnitOfMeasureId = item.SelectedUnitOfMeasure?.Id,
            };

            navigationModel.AddItem(model);
        }

        return navigationModel;
    }

    #region SuggestStock

    /// <summary>
    /// Only shows the settings panel; the grid changes happen when the panel calls Apply.
    /// </summary>
    private void SuggestPo()
    {
        SuggestPurchaseOrderSettingsEditViewModel.IsSuggestPurchaseOrderSettingsVisible = true;
    }

    /// <summary>
    /// Called by the suggest-PO settings panel: the server computes suggestions for the settings,
    /// and each item with a positive suggested quantity is added as a row (quantities of several
    /// warehouses summed) after the rows that already hold an item, followed by blank rows.
    /// </summary>
    public async Task Apply(SuggestPurchaseOrderSettingsModel model)
    {
        Wait();
        var suggestions = await _purchaseOrderService.CalculateSuggestPurchaseOrderItemsAsync(model);
        // Suggestions of zero or less are dropped, and the rest are grouped by item. For example,
        // item 7 with 4 and 6 in two warehouses plus item 9 with 0 yields a single group for item
        // 7.
        var suggested = suggestions.Where(x => x.SuggestQty > 0).GroupBy(x => x.ItemId).ToList();

        // With no positive suggestions, Items is left untouched, but the panel is still hidden.
        if (suggested.Count > 0)
        {
            var sellingItems = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
            {
                Ids = suggested.Select(x => x.Key).ToList(),
                VendorId = model.Vendor?.Id
            });

            // Filled rows are captured before MapItems replaces Items, and blank rows are not
            // carried over.
            var filledItems = Items?.Where(c => c.SelectedItem != null).ToList() ?? new List<RequestedItemEditViewModel>();
            MapItems(sellingItems);
            foreach (var item in Items)
            {
                // After MapItems, Items holds only the loaded selling items, each of which is
                // matched to its group by item id; group 7 above sums to a Qty of 10.
                var itemSuggestions = suggested.First(x => x.Key == item.SelectedItem.Id);
                item.Qty = itemSuggestions.Sum(x => x.SuggestQty);
                // The unit of measure comes from the group's first suggestion and is applied only
                // when it has an id; otherwise the row keeps its own.
                if (itemSuggestions.First().UnitOfMeasure?.Id != null)
                {
                    item.SelectedUnitOfMeasure = itemSuggestions.First().UnitOfMeasure;
                }
            }

            // Earlier rows go first, then the suggested rows, then 35 blank rows, so 2 filled rows
            // plus 3 suggested rows give 40 rows.
            Items.InsertRange(filledItems, 0);
            AddEmptyItems(35);
        }

        SuggestPurchaseOrderSettingsEditViewModel.IsSuggestPurchaseOrderSettingsVisible = false;
        Wait(false);
    }

    /// <summary>
    /// Sets the quantity of every row holding an item to that item's safety stock; rows whose item
    /// has no safety stock keep their quantity.
    /// </summary>
    private async Task SafetyStock()
    {
        // Nothing is loaded when no row holds an item id, and Wait is not called on that path.
        var rows = Items?.Where(c => c.SelectedItem?.Id != null).ToList();
        if (rows == null || rows.Count == 0)
        {
            return;
        }

        Wait();
        // Ids are de-duplicated, so two rows with the same item cost one lookup, yet both rows
        // receive the value.
        var safetyStocks = await _itemService.LoadItemsSafetyStockByIdsAsync(rows.Select(x => x.SelectedItem.Id!.Value).Distinct().ToList());
        foreach (var row in rows)
        {
            // A missing entry or a null safety stock leaves the row's quantity as it was.
            var safetyStock = safetyStocks.FirstOrDefault(x => x.Id == row.SelectedItem.Id)?.SafetyStock;
            if (safetyStock != null)
            {
                row.Qty = safetyStock;
            }
        }

        Wait(false);
    }

    /// <summary>
    /// Creates a comparison-only quote request from the rows with an item and opens the compare
    /// pricing dialog on it; the dialog reads the model, with its new id, from "InputParameter".
    /// </summary>
    private async Task<bool> ComparePrices(BaseChildControl window)
    {
        // The quote request is created on the server before the dialog opens; a null id returns
        // false and shows no dialog.
        Wait();
        var model = GetSaveModel();
        model.QuoteRequestId = await _quotingService.CreateQuoteRequest(model);
        Wait(false);

        if (model.QuoteRequestId == null)
        {
            return false;
        }

        // Uses the same InputParameter key as Save, replacing whatever value is already stored
        // under it.
        ViewParams["InputParameter"] = model;
        _quotingNavigationExplorer.ShowComparePricingDialog(ComparePricing_Saved);
        return true;
    }

    /// <summary>
    /// The compare pricing window's Save order and Send order: as on the sale order, the vendors and items chosen are
    /// stored on the request only for a vendor quote (quote for PO).
    /// </summary>
    private void ComparePricing_Saved(object sender, OMS.Core.Base.Events.GenericEventArgs<OMS.Quoting.Models.CustomerPrice.CheckPriceCostModel> e)
    {
        // The save is started with Forget and not awaited, so the handler returns at once; any
        // other CheckPriceCostType is ignored here.
        if (e.EventData.CheckPriceCostType == CheckPriceCostType.VendorQuote)
        {
            _quotingService.SaveQuoteRequestForPoAsync(e.EventData.SaveModel).Forget();
        }
    }

    #endregion

    /// <summary>
    /// Marks the request as JustComparison and adds one line per row holding an item, whatever its
    /// error state. A null Qty becomes 0 through GetValueOrDefault.
    /// </summary>
    private CreateQuoteRequestModel GetSaveModel()
    {
        var quoteRequest = new CreateQuoteRequestModel { JustComparison = true };
        // Reads the backing field, which is the same collection as Items.
        var itemVendors = _items.Where(c => c.SelectedItem != null).ToArray();

        foreach (var itemVendor in itemVendors)
        {
            var quoteRequestItem = new QuoteRequestItemVendorsSaveModel
            {
                ItemId = itemVendor.SelectedItem.Id!.Value,
                Qty = itemVendor.Qty!.GetValueOrDefault(),
                UnitOfMeasureId = itemVendor.SelectedUnitOfMeasure?.Id
            };

            quoteRequest.AddItem(quoteRequestItem);
        }
        
        return quoteRequest;
    }
}
