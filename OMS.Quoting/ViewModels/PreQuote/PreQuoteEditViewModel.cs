/*
 * Drives the pre-quote editing screen. It starts from a navigation model passed in the view
 * params, builds one QuoteItemViewModel per quoted item from the vendor items linked to it, and
 * turns the vendors chosen on those items into a quote request. InitViewParamsInternal must run
 * first: it reads "InputParameter" into _preQuoteNavigationModel, which InitializeInternal,
 * UpdateVendors and GetSaveModel then read directly. GetQuote creates and sends the request and
 * closes the window, while ComparePrices creates a comparison-only request and opens the compare
 * pricing dialog. Once CreatedQuoteRequestModel is set, item removal, vendor bulk selection and
 * price comparison are disabled.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using MireDex.Client.ViewModels;
using OMS.Core.Providers;
using OMS.Quoting.Models.PreQuote;
using OMS.Quoting.Models.QuoteRequest;
using OMS.Quoting.Navigation;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Services;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.ObjectModel;
using System.Windows;
using OMS.Quoting.Models.Enums;
using System;
using System.Threading.Tasks;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Settings;
using System.Linq;
using OMS.Domain.Models.VendorItems;
using System.Collections.Generic;
using MoreLinq;

namespace OMS.Quoting.ViewModels.PreQuote;

public partial class PreQuoteEditViewModel : EditViewModel
{
    private readonly MessageDialog _messageDialog;
    private readonly VendorItemsService _vendorItemsService;
    private readonly QuotingService _quotingService;
    private readonly QuotingNavigationExplorer _quotingNavigationExplorer;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private PreQuoteNavigationModel _preQuoteNavigationModel;
    private QuoteItemViewModel _selectedItem;
    private ObservableCollection<QuoteItemViewModel> _items;
    private OrderDateModel _requestedDeliveryDate;
    private string _shippingAddress;
    private NameDto _truckType;
    private bool _showUnquotedSoItems;
    /// <summary>
    /// Starts as an empty collection so the ShowUnquotedSoItems setter and UpdateVendors can
    /// enumerate it before any vendor row exists.
    /// </summary>
    private ObservableCollection<VendorUnquotedSettingViewModel> _vendors = [];
    private bool _canShowUnquotedSoItems;
    private TenderOrderType _quoteRequestType;

    public PreQuoteEditViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, MessageDialog messageDialog, VendorItemsService vendorItemsService,
        QuotingService quotingService, Messenger messenger, QuotingNavigationExplorer quotingNavigationExplorer,
        CompanySettingsProvider companySettingsProvider) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _messageDialog = messageDialog;
        _vendorItemsService = vendorItemsService;
        _quotingService = quotingService;
        _quotingNavigationExplorer = quotingNavigationExplorer;
        _companySettingsProvider = companySettingsProvider;
    }

    /// <summary>
    /// SelectedItem's setter and RemoveItem call RaiseCanExecuteChanged, so this predicate is
    /// re-evaluated when the selection or item list changes.
    /// </summary>
    public DelegateCommand RemoveItemCommand =>
        GetCommand(() => RemoveItemCommand, RemoveItem, () => SelectedItem != null && CreatedQuoteRequestModel == null);

    /// <summary>
    /// Unlike the other editing commands, this one stays enabled after CreatedQuoteRequestModel is
    /// set, because GetQuote then reuses the existing request instead of creating another.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> GetQuoteCommand =>
        GetAsyncCommand(() => GetQuoteCommand, GetQuote, CanGetQuote);

    public AsyncDelegateCommand<BaseChildControl> ComparePricesCommand =>
        GetAsyncCommand(() => ComparePricesCommand, ComparePrices, CanComparePrices);

    public DelegateCommand SelectAllVendorsForAllItemsCommand => GetCommand(() => SelectAllVendorsForAllItemsCommand,
        SelectAllVendorsForAllItems, () => CreatedQuoteRequestModel == null);

    public DelegateCommand SelectAllVendorsForSelectedItemCommand => GetCommand(() => SelectAllVendorsForSelectedItemCommand,
        SelectAllVendorsForSelectedItem, () => SelectedItem != null && CreatedQuoteRequestModel == null);

    /// <summary>
    /// Filled in InitializeInternal from company settings; as plain auto-properties they raise no
    /// notification themselves, so InitializeInternal raises it explicitly.
    /// </summary>
    public bool CompanySettingsCanSetShippingTime { get; set; }
    public bool CompanySettingsDateSelector { get; set; }


    public TenderOrderType QuoteRequestType
    {
        get => _quoteRequestType;
        set => SetProperty(() => QuoteRequestType, ref _quoteRequestType, value);
    }

    public OrderDateModel RequestedDeliveryDate
    {
        get => _requestedDeliveryDate;
        set => SetProperty(() => RequestedDeliveryDate, ref _requestedDeliveryDate, value);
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

    public QuoteItemViewModel SelectedItem
    {
        get => _selectedItem;
        set
        {
            // SetProperty returns true only when the value actually changed, so command states are
            // refreshed only on a real selection change.
            if (SetProperty(() => SelectedItem, ref _selectedItem, value))
                RaiseCanExecuteChanged();
        }
    }

    public ObservableCollection<QuoteItemViewModel> Items
    {
        get => _items;
        set => SetProperty(() => Items, ref _items, value);
    }


    public bool ShowUnquotedSoItems
    {
        get => _showUnquotedSoItems;
        set
        {
            // Pushes the new value to existing vendor rows only; rows created later by
            // UpdateVendors copy the current value when they are built.
            if (SetProperty(() => ShowUnquotedSoItems, ref _showUnquotedSoItems, value))
            {
                foreach (var vendor in Vendors)
                {
                    vendor.ShowUnquotedSoItems = value;
                }
            }
        }
    }

    public ObservableCollection<VendorUnquotedSettingViewModel> Vendors
    {
        get => _vendors;
        set => SetProperty(() => Vendors, ref _vendors, value);
    }

    public bool CanShowUnquotedSoItems
    {
        get => _canShowUnquotedSoItems;
        set => SetProperty(() => CanShowUnquotedSoItems, ref _canShowUnquotedSoItems, value);
    }

    /// <summary>
    /// Set only by GetQuote after the server creates the request. It raises no change notification,
    /// which is why GetQuote calls RaiseCanExecuteChanged after assigning it.
    /// </summary>
    public QuoteRequestModel CreatedQuoteRequestModel { get; set; }
    protected override void InitViewParamsInternal()
    {
        // Backing fields are assigned directly, so no property change notifications are raised
        // here. Without a navigation model the fields keep their defaults and InitializeInternal
        // does nothing.
        _preQuoteNavigationModel = ViewParams.Get<PreQuoteNavigationModel>("InputParameter");
        if (_preQuoteNavigationModel != null)
        {
            _requestedDeliveryDate = _preQuoteNavigationModel.RequestedDeliveryDate;
            _shippingAddress = _preQuoteNavigationModel.ShippingAddress;
            _truckType = _preQuoteNavigationModel.TruckType;
            _quoteRequestType = _preQuoteNavigationModel.QuoteRequestType;
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        if (_preQuoteNavigationModel != null)
        {
            Wait(true);
            var vendorIds = _preQuoteNavigationModel.VendorNavigationModels.Select(c => c.VendorId).ToArray();
            var itemIds = _preQuoteNavigationModel.QuotedItems.Select(c => c.ItemId).ToArray();
            // One call fetches the links for every vendor and item pair, and they are then grouped
            // per vendor so each item can pick its entry from each group.
            var linkedVendorItems = await _vendorItemsService.GetLinkedVendorItemsAsync(vendorIds, itemIds);
            var groupedByVendor = linkedVendorItems.GroupBy(c => c.VendorId).ToArray();
            var companySettings = await _companySettingsProvider.Get();
            CompanySettingsDateSelector = companySettings.DateSelector;
            CompanySettingsCanSetShippingTime = companySettings.EnableShippingTime;
            RaisePropertyChanged(() => CompanySettingsDateSelector);
            RaisePropertyChanged(() => CompanySettingsCanSetShippingTime);
            var items = new List<QuoteItemViewModel>();
            foreach (var quoteItemNavigationModel in _preQuoteNavigationModel.QuotedItems)
            {
                // From each vendor group, takes the one entry for this item; Single throws if a
                // vendor has none or several for it. Example: groups A{1,2} and B{1,2} give item 1
                // the array [A1, B1]. A vendor with no linked items has no group and is absent.
                var input = groupedByVendor.Select(c => c.Single(f => f.ItemId == quoteItemNavigationModel.ItemId)).ToArray();
                // ParentViewModel is set before Map and Initialize so the item can reach this view
                // model while it sets itself up.
                var model = DependencyLocatorBase.DependencyContainer.Resolve<QuoteItemViewModel>();
                model.ParentViewModel = this;
                model.Map(quoteItemNavigationModel, input);
                model.Initialize();
                items.Add(model);
            }

            Items = new ObservableCollection<QuoteItemViewModel>(items);
            // Expects at least one quoted item, since First throws on an empty list.
            SelectedItem = Items.First();
            // Vendors is still empty here, so the setter loop touches nothing; the value matters
            // because UpdateVendors copies it into the rows it creates.
            ShowUnquotedSoItems = true;
            CanShowUnquotedSoItems = _preQuoteNavigationModel.SaleOrderId.HasValue;
            UpdateVendors();
            Wait(false);
        }

        return true;
    }

    /// <summary>
    /// Keeps Vendors in step with the vendors chosen on the items: it removes rows for vendors no
    /// longer chosen, updates IsEnabled on existing rows and adds rows for new vendors. It does
    /// nothing when the pre-quote has no sale order.
    /// </summary>
    public void UpdateVendors()
    {
        if (!_preQuoteNavigationModel.SaleOrderId.HasValue)
            return;

        if (Items != null)
        {
            List<VendorItemEditViewModel> items = new List<VendorItemEditViewModel>();
            foreach (var quoteItemViewModel in Items)
            {
                // Filters only on SelectedVendor being set, not on Selected, so a vendor keeps its
                // row while any item has it set, even if unticked.
                var selectedVendor = quoteItemViewModel.Vendors.Where(c => c.SelectedVendor != null).Select(c => c);
                items.AddRange(selectedVendor);
            }
            var groupedByVendor = items.GroupBy(c => c.VendorId).ToArray();
            var vendorIds = groupedByVendor.Select(c => c.Key).ToArray();

            // ToList takes a snapshot so rows can be removed from Vendors while iterating.
            foreach (var vendor in Vendors.Where(c => !vendorIds.Contains(c.Vendor.Id.Value)).ToList())
            {
                Vendors.Remove(vendor);
            }

            foreach (var groupedVendor in groupedByVendor)
            {
                // True when at least one error-free entry for this vendor is selected. Example:
                // entries (selected, with errors) and (unselected, no errors) give false, so the
                // row is disabled.
                var v = groupedVendor
                    .Where(c => !c.HasErrors)
                    .Any(c => c.Selected);

                var vendor = Vendors.FirstOrDefault(c => c.Vendor.Id == groupedVendor.Key);
                if (vendor != null)
                {
                    bool wasEnabled = vendor.IsEnabled;
                    vendor.IsEnabled = v;
                    // A row that was disabled before this call is reset to the current global
                    // setting, whatever its new IsEnabled value is.
                    if (!wasEnabled)
                    {
                        vendor.ShowUnquotedSoItems = this.ShowUnquotedSoItems;
                    }

                    continue;
                }

                // All entries in the group share one VendorId, so the first entry's SelectedVendor
                // represents the vendor for the new row.
                var vendorTemp = groupedVendor.First().SelectedVendor;
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<VendorUnquotedSettingViewModel>();
                viewModel.Map(vendorTemp);
                viewModel.IsEnabled = v;
                viewModel.ShowUnquotedSoItems = this.ShowUnquotedSoItems;
                viewModel.Initialize();
                Vendors.Add(viewModel);
            }
        }
    }

    private void RemoveItem()
    {
        // After a confirmed delete, selection moves to the first remaining item or to null when
        // none remain. Refreshing the commands then disables removal and quoting on an empty list.
        if (_messageDialog.Show(Dictionary.m_ItemWouldBeDeleted, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {
            Items.Remove(SelectedItem);
            SelectedItem = Items.FirstOrDefault();
            RaiseCanExecuteChanged();
        }
    }

    private bool CanGetQuote(BaseChildControl arg)
    {
        // Example: with two items where one has no selected vendors, All returns false and quoting
        // stays disabled.
        if (Items != null && Items.Count > 0)
            return Items.All(c => c.HasSelectedVendors);

        return false;
    }

    private bool CanComparePrices(BaseChildControl arg) => CanGetQuote(arg) && CreatedQuoteRequestModel == null;

    private async Task<bool> GetQuote(BaseChildControl baseChildControl)
    {
        // The request is created at most once. A later call after success skips straight to
        // messaging and closing; if creation or the fetch yields null, the method returns false
        // and the window stays open.
        if (CreatedQuoteRequestModel == null)
        {
            Wait(true);
            var saveModel = GetSaveModel();
            var result = await _quotingService.CreateQuoteRequest(saveModel);
            if (result != null)
            {
                CreatedQuoteRequestModel = await _quotingService.GetQuoteRequestById(result.Value);
                RaiseCanExecuteChanged();
            }
            Wait(false);
        }
        if (CreatedQuoteRequestModel == null)
            return false;
        // Broadcasts the full created model, then closes the window with its id as the result.
        Messenger.Send(EventMessageTypes.QuoteRequestEdit, CreatedQuoteRequestModel);
        NavigationManager.CloseWindow(baseChildControl, new CloseParameter { Result = CreatedQuoteRequestModel.Id });
        return true;
    }

    /// <summary>
    /// Creates the request as comparison only (nothing is sent to vendors) and opens the compare
    /// pricing dialog on it; the dialog reads the model, with its new id, from "InputParameter".
    /// </summary>
    private async Task<bool> ComparePrices(BaseChildControl baseChildControl)
    {
        // No check of CreatedQuoteRequestModel is made, and the created id is not stored there, so
        // each call creates a separate comparison request. Wait(false) runs before the null check,
        // so the busy state clears on failure too.
        Wait(true);
        var saveModel = GetSaveModel();
        saveModel.JustComparison = true;
        saveModel.QuoteRequestId = await _quotingService.CreateQuoteRequest(saveModel);
        Wait(false);

        if (saveModel.QuoteRequestId == null)
            return false;

        // Overwrites the entry InitViewParamsInternal read earlier; this view model already holds
        // its own navigation model in a field, so that is unaffected.
        ViewParams["InputParameter"] = saveModel;
        _quotingNavigationExplorer.ShowComparePricingDialog(ComparePricing_Saved);
        return true;
    }

    /// <summary>
    /// The compare pricing window's Save order and Send order: as on the sale order, the vendors and items chosen are
    /// stored on the request only for a vendor quote (quote for PO).
    /// </summary>
    private void ComparePricing_Saved(object sender, OMS.Core.Base.Events.GenericEventArgs<OMS.Quoting.Models.CustomerPrice.CheckPriceCostModel> e)
    {
        if (e.EventData.CheckPriceCostType == CheckPriceCostType.VendorQuote)
        {
            // The save is started with Forget and not awaited, so the handler returns before it
            // completes.
            _quotingService.SaveQuoteRequestForPoAsync(e.EventData.SaveModel).Forget();
        }
    }

    /// <summary>
    /// The header fields come from the navigation model rather than from the editable properties,
    /// except QuoteRequestType, which is read from this view model.
    /// </summary>
    private CreateQuoteRequestModel GetSaveModel()
    {
        CreateQuoteRequestModel model = new CreateQuoteRequestModel
        {
            SaleOrderId = _preQuoteNavigationModel.SaleOrderId,
            GeneralMessageToVendor = _preQuoteNavigationModel.Message,
            TruckTypeId = _preQuoteNavigationModel.TruckTypeId,
            RequestedDeliveryDate = _preQuoteNavigationModel.RequestedDeliveryDate,
            QuoteRequestType = QuoteRequestType
        };
        foreach (var quoteItemViewModel in Items)
        {
            // Stricter than UpdateVendors' filter: an entry must be ticked, have a vendor and be
            // error-free. Items with no such entry are left out of the request entirely.
            var selectedVendors = quoteItemViewModel.Vendors
                .Where(c => c.Selected && c.SelectedVendor != null && !c.HasErrors).ToArray();
            if (selectedVendors.Any())
            {
                var quoteRequestItemVendorsSaveModel = new QuoteRequestItemVendorsSaveModel
                {
                    ItemId = quoteItemViewModel.ItemId,
                    ManagerNote = quoteItemViewModel.Note,
                    Description = quoteItemViewModel.Description,
                    Qty = quoteItemViewModel.Qty,
                    SaleOrderItemId = quoteItemViewModel.SaleOrderItemId,
                    UnitOfMeasureId = quoteItemViewModel.UnitOfMeasureId,
                    PurchaseOrderRequestId = quoteItemViewModel.PurchaseOrderRequestId,
                    VendorIds = selectedVendors.Select(c => c.VendorId).ToArray()
                };
                model.AddItem(quoteRequestItemVendorsSaveModel);

                foreach (var vendorEditViewModel in selectedVendors)
                {
                    // The vendor's navigation entry supplies its message and extra SendTo
                    // addresses; when the vendor is not listed there, Message stays null and no
                    // extra addresses are added.
                    var vendorModal = _preQuoteNavigationModel.VendorNavigationModels
                        .FirstOrDefault(c => c.VendorId == vendorEditViewModel.VendorId);
                    var vendorModel = new VendorModel
                    {
                        VendorId = vendorEditViewModel.VendorId,
                        Message = vendorModal?.Message
                    };
                    // Vendor rows exist only when there is a sale order, so without one
                    // ShowUnquotedSoItems keeps the VendorModel default.
                    var vendor = Vendors.FirstOrDefault(c => c.Vendor.Id == vendorEditViewModel.VendorId);
                    if (vendor != null)
                    {                        
                        vendorModel.ShowUnquotedSoItems = vendor.ShowUnquotedSoItems;
                    }
                    vendorModel.AddEmailsIfNotExist(vendorEditViewModel.SelectedVendorEmails.ToArray());
                    if (vendorModal != null)
                        vendorModel.AddEmailsIfNotExist(vendorModal.SendTo);

                    // Runs once per item and vendor pair, so a vendor chosen on several items
                    // reaches this call once for each of those items.
                    model.AddVendorIfNotExist(vendorModel);
                }
            }
        }

        return model;
    }

    private void SelectAllVendorsForAllItems()
    {
        foreach (var quoteItemViewModel in Items)
        {
            // Ticks every vendor entry, including ones with errors or no vendor set; GetSaveModel
            // filters those out when building the request.
            quoteItemViewModel.Vendors.ForEach(x => x.Selected = true);
        }
    }

    private void SelectAllVendorsForSelectedItem()
    {
        // The command's CanExecute requires SelectedItem to be non-null, so it is not checked
        // again here.
        SelectedItem.Vendors.ForEach(x => x.Selected = true);
    }
}
