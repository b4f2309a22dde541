/*
 * Backs an editable detail panel for one quote request identified by a long id. InitData loads the
 * request from QuoteRequestService, may first move it to complete status, and then assigns Model.
 * The editable properties read and write straight through to fields of Model, so Model must be
 * loaded before they hold values. The vendor and SCAC lookups page through their services,
 * replacing the list on the first page and appending on later pages. Save, delete and bill
 * creation go through QuoteRequestService, and RefreshDataInternal clears all state and reloads
 * using the current id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Shared.Common.Enums.QuoteRequest;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.QuoteRequest;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.QuoteRequest;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.QuoteRequest.DetailedPanels;
using OMS.ViewModels.QuoteRequest.DetailedPanels.Models;

namespace OMS.ViewModels.QuoteRequest.DetailedPanels;
using Dictionary = OMS.Resources.Dictionary;

/// <summary>
/// The generic argument is the quote request id, which arrives as the parameter of InitData.
/// </summary>
public class EditQuoteRequestDetailedPanelViewModel : DetailedPanelViewModel<long>
{
    #region Fields

    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly QuoteRequestService _quoteRequestService;
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    private readonly VendorService _vendorService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly MessageDialog _messageDialog;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ISendNotificationManager _sendNotificationManager;

    private ObservableRangeCollection<DynamicDictionaryItemDto> _scacCodes;
    private ObservableRangeCollection<VendorListDto> _vendors;
    private QuoteRequestDto _model;

    #endregion

    #region Constructors

    public EditQuoteRequestDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Utils.Helpers.Messenger.Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper,
        QuoteRequestService quoteRequestService, DynamicDictionaryService dynamicDictionaryService, VendorService vendorService, CompanySettingsProvider companySettingsProvider,
        MessageDialog messageDialog, NavigationExplorer navigationExplorer, ISendNotificationManager sendNotificationManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
        _quoteRequestService = quoteRequestService;
        _dynamicDictionaryService = dynamicDictionaryService;
        _vendorService = vendorService;
        _companySettingsProvider = companySettingsProvider;
        _messageDialog = messageDialog;
        _navigationExplorer = navigationExplorer;
        _sendNotificationManager = sendNotificationManager;
    }

    #endregion

    #region Commands

    /// <summary>
    /// Paged lookup for the vendor picker; the wrapped method reports whether the requested page
    /// returned any vendors.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchSCACNumbersByNameCommand => GetAsyncCommand(() => SearchSCACNumbersByNameCommand, SearchSCACNumbersByName);

    /// <summary>
    /// Takes the clicked NameDto and opens that transaction by its business object type and id; a
    /// parameter with no id does nothing.
    /// </summary>
    public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, NameDto>(() => OpenOrderCommand, OpenOrder);

    public DelegateCommand DeleteCommand => GetCommand(() => DeleteCommand, Delete, CanDelete);

    /// <summary>
    /// Enabled only for a saved request that has no Bill yet, matching the guard inside CreateBill.
    /// </summary>
    public SimpleAsyncDelegateCommand CreateBillCommand => GetAsyncCommand(() => CreateBillCommand, CreateBill, CanCreateBill);

    #endregion

    #region Properties

    public string TitleNumber => Model?.Number;

    /// <summary>
    /// Every wrapper property reads from Model, so RaisePropertiesChanged after the assignment
    /// makes bindings pick up the new values; assigning null makes those getters return null.
    /// </summary>
    public QuoteRequestDto Model
    {
        get { return _model; }
        set
        {
            _model = value;
            RaisePropertyChanged(() => Model);
            RaisePropertiesChanged();
        }
    }

    public ObservableRangeCollection<DynamicDictionaryItemDto> SCACCodes
    {
        get { return _scacCodes; }
        set
        {
            _scacCodes = value;
            RaisePropertyChanged(() => SCACCodes);
        }
    }

    #region Set

    /// <summary>
    /// The RequiredRule below finds this flag by name, so SelectedSCACCode is validated as required
    /// only while it is true; the flag raises no change notification and is reset to false by
    /// ClearDataInternal.
    /// </summary>
    public bool QuoteRequestSCACCodeIsRequired { get; set; }

    /// <summary>
    /// The getter returns null while Model is null; the setter writes into Model.SCACCode through
    /// SetProperty.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestSCACCodeIsRequired))]
    public DynamicDictionaryItemDto SelectedSCACCode { get => Model?.SCACCode; set => SetProperty(() => SelectedSCACCode, () => Model.SCACCode, Model, value); }

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get { return _vendors; }
        set
        {
            _vendors = value;
            RaisePropertyChanged(() => Vendors);
        }
    }

    public bool QuoteRequestCarrierIsRequired { get; set; }

    /// <summary>
    /// Same pass-through pattern as SelectedSCACCode, with the required check switched by
    /// QuoteRequestCarrierIsRequired.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestCarrierIsRequired))]
    public VendorListDto SelectedVendor { get => Model?.Vendor; set => SetProperty(() => SelectedVendor, () => Model.Vendor, Model, value); }

    public bool QuoteRequestTrackingNumberIsRequired { get; set; }

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestTrackingNumberIsRequired))]
    public string TrackingNumber { get => Model?.TrackingNumber; set => SetProperty(() => TrackingNumber, () => Model.TrackingNumber, Model, value); }

    public bool QuoteRequestPalletsIsRequired { get; set; }

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestPalletsIsRequired))]
    public decimal? LtlNumOfPallets { get => Model?.LtlNumOfPallets; set => SetProperty(() => LtlNumOfPallets, () => Model.LtlNumOfPallets, Model, value); }

    public bool QuoteRequestWeightIsRequired { get; set; }

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestWeightIsRequired))]
    public decimal? Weight { get => Model?.Weight; set => SetProperty(() => Weight, () => Model.Weight, Model, value); }

    public bool QuoteRequestPickupNumberIsRequired { get; set; }

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestPickupNumberIsRequired))]
    public string PickupNumber { get => Model?.PickupNumber; set => SetProperty(() => PickupNumber, () => Model.PickupNumber, Model, value); }

    public bool QuoteRequestShipDateIsRequired { get; set; }

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestShipDateIsRequired))]
    public DateTime? ShipDate { get => Model?.ShipDate; set => SetProperty(() => ShipDate, () => Model.ShipDate, Model, value); }

    #endregion

    public string Number => Model?.Number;

    public NameDto SourceOrder => Model?.SourceOrder;

    public DateTime? CreateDate => Model?.CreateDate;

    public NameDto ShipOrder => Model?.ShipOrder;

    public NameDto Bill => Model?.Bill;

    /// <summary>
    /// Filled in InitData from the company's package weight unit; it raises no change notification,
    /// so bindings see it only when they re-read.
    /// </summary>
    public string WeightUnitOfMeasureAbbreviation { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Adds a success notification after the base class has copied the title text.
    /// </summary>
    public override void CopyTitle(string text)
    {
        base.CopyTitle(text);
        _sendNotificationManager.Success(Dictionary.m_OrderNumberWasCopied);
    }

    /// <summary>
    /// Declared async void, so callers cannot await it; Model is assigned only after both service
    /// calls finish.
    /// </summary>
    protected override async void InitData(long param)
    {
        var data = await _quoteRequestService.Get(param);

        // Example: a request with Mode ViewOnly and a status other than Closed is sent to
        // SetCompleteStatus with its Id and Total, and the returned request replaces data; a
        // Closed request skips this call.
        if (data.Mode == QuoteRequestMode.ViewOnly && data.Status != QuoteRequestStatus.Closed)
        {
            data = await _quoteRequestService.SetCompleteStatus(data.Id!.Value, data.Total);
        }

        var companySettings = await _companySettingsProvider.GetCompanySettingsAsync();

        Model = data;
        // If the settings or their weight unit are null, the abbreviation stays null.
        WeightUnitOfMeasureAbbreviation = companySettings?.PackageWeightUnitOfMeasure?.Abbreviation;
    }

    /// <summary>
    /// Returns the panel to its empty state; RefreshDataInternal depends on this before it reloads.
    /// </summary>
    protected override void ClearDataInternal()
    {
        Model = null;
        Vendors = null;
        SCACCodes = null;
        QuoteRequestSCACCodeIsRequired = false;
        QuoteRequestCarrierIsRequired = false;
        QuoteRequestTrackingNumberIsRequired = false;
        QuoteRequestPalletsIsRequired = false;
        QuoteRequestWeightIsRequired = false;
        QuoteRequestPickupNumberIsRequired = false;
        QuoteRequestShipDateIsRequired = false;
        WeightUnitOfMeasureAbbreviation = null;
    }

    private void OpenOrder(NameDto model)
    {
        if (model?.Id == null)
            return;

        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }

    /// <summary>
    /// What was typed is stored through the service before the base closes the panel and raises
    /// Saved.
    /// </summary>
    protected override async Task Save()
    {
        await _quoteRequestService.Save(Model);
        await base.Save();
    }

    private bool CanDelete()
    {
        return Model?.Id != null;
    }

    /// <summary>
    /// Asks for confirmation first and proceeds only on Yes.
    /// </summary>
    private async void Delete()
    {
        if (Model?.Id == null)
            return;

        if (_messageDialog.Show(Dictionary.m_areYouSureDeleteQuoteRequest, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            return;

        // The service answers with a message string: non-blank text means the delete failed and is
        // shown as an error, leaving the panel open.
        var deleteMessage = await _quoteRequestService.Delete(Model.Id.Value);

        if (!string.IsNullOrWhiteSpace(deleteMessage))
        {
            _messageDialog.Show(deleteMessage, MessageType.Error, MessageBoxButton.OK);

            return;
        }

        // On success this calls the base Save directly, skipping this class's override, so nothing
        // is written back through the service.
        base.Save();
    }

    /// <summary>
    /// Pages SCAC codes from the dynamic dictionary by name; the result is true when the page
    /// contained any items.
    /// </summary>
    private async Task<bool> SearchSCACNumbersByName(SearchFilterModel filter)
    {
        var scacCodes = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
        {
            DictionaryType = DynamicDictionaryType.ScacNumber,
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take,
        });

        // Example: Skip 0 with Take 20 builds a new list of up to 20 codes; Skip 20 appends the
        // next page, which requires an earlier Skip 0 call to have created SCACCodes.
        if (filter.Skip == 0)
            SCACCodes = new ObservableRangeCollection<DynamicDictionaryItemDto>(scacCodes);
        else
            SCACCodes.AddRange(scacCodes);

        return scacCodes.Any();
    }

    /// <summary>
    /// Same paging rule as the SCAC search, applied to vendors matched by name.
    /// </summary>
    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        // ActiveState.All passes no active-state restriction on the vendor search.
        var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.All));

        if (filter.Skip == 0)
            Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
        else
            Vendors.AddRange(vendors);

        return vendors.Any();
    }

    private bool CanCreateBill()
    {
        return Model?.Id != null && Model.Bill == null;
    }

    /// <summary>
    /// Creates a bill for this single request, shows the bill dialog and then reloads the panel.
    /// </summary>
    private async Task CreateBill()
    {
        if (Model?.Id == null || Model.Bill != null)
            return;

        // The wait state is set before the service call and cleared once the call returns, whether
        // or not a bill came back.
        Wait(true);

        var billModel = await _quoteRequestService.CreateBill([Model.Id.Value]);

        if (billModel != null)
        {
            // The dialog's inputs travel through the shared ViewParams: Id is cleared and the new
            // bill model is stored before ShowBillDialog runs.
            ViewParams["Id"] = null;
            ViewParams["BillModelParam"] = billModel;
            _navigationExplorer.ShowBillDialog();
            // Reloading brings back the request with its Bill set, which disables
            // CreateBillCommand.
            await RefreshData();
        }

        Wait(false);
    }

    /// <summary>
    /// The id is captured before ClearDataInternal nulls Model; because InitData is async void, the
    /// returned completed task does not wait for the reload to finish.
    /// </summary>
    protected override Task RefreshDataInternal(bool externalRefresh = false)
    {
        if (Model?.Id != null)
        {
            var id = Model.Id.Value;
            ClearDataInternal();
            InitData(id);
        }

        return Task.CompletedTask;
    }

    #endregion
}
