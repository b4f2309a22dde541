/*
 * Keeps a list of selected pallets that a dialog fills from paged search results, barcode scans
 * and picks from the result list, and lets the user print an address label for one of them.
 * Pallets enter the selection only through AddPallet, which drops null, CanAddPallet rejects and
 * Id duplicates, wraps each pallet in a PalletSelectionViewModel and then calls Clear to empty the
 * search input and move focus back to the search field. Derived dialogs set WarehouseId, which
 * scoped searches and barcode lookups depend on, and they implement Save. They can also override
 * CanAddPallet, ActionAfterAdd, GetFilter and the barcode search. CanSave needs a non-empty
 * selection, so adding and removing call RaiseCanExecuteChanged. Printing builds one label row per
 * handling unit, closes the dialog and opens the report designer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Reports;
using OMS.Reports.ReportDesigner;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Reports;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Core.Providers;
using OMS.Models.Shared.Warehouse;
using DevExpress.XtraReports.UI;

namespace OMS.ViewModels.ShipOrders.Edit.Dialogs;
using Dictionary = OMS.Resources.Dictionary;

/// <summary>
/// Shared base for dialogs that build a list of pallets by scan or search, keep one row per pallet
/// id and print address labels.
/// </summary>
public abstract class BaseShipReceiveByPalletDialogViewModel : EditViewModel
{
    /// <summary>
    /// Protected so derived dialogs can use the same service for their own searches and for saving
    /// the selection.
    /// </summary>
    protected readonly PalletService PalletService;
    protected readonly MessageDialog MessageDialog;
    protected readonly ITransactionNavigationHelper TransactionNavigationHelper;

    private readonly PrinterSettingManager _printerSettingManager;
    private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
    private readonly CustomReportService _customReportService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ReportTypeInitializer _reportTypeInitializer;

    /// <summary>
    /// Current search results; this stays null until a search with Skip 0 replaces it, and later
    /// pages are appended to it.
    /// </summary>
    private ObservableRangeCollection<PalletListDto> _pallets;
    private ObservableRangeCollection<PalletSelectionViewModel> _selectedPallets;
    private PalletListDto _selectedPallet;
    private string _searchQuery;

    /// <summary>
    /// Replaced by Clear with a model whose Focus is true, which returns focus to the search field
    /// after each add.
    /// </summary>
    private SetFocusModel _searchFieldFocusModel;
    private SetFocusModel _autoCompleteFieldFocusModel;
    /// <summary>
    /// Has no setter; only Clear writes it, and it writes null.
    /// </summary>
    private string _autoCompleteSearchString;

    protected BaseShipReceiveByPalletDialogViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        PalletService palletService,
        ITransactionNavigationHelper transactionNavigationHelper,
        MessageDialog messageDialog,
        PrinterSettingManager printerSettingManager,
        IReportSettingsCacheManager reportSettingsCacheManager, 
        CompanySettingsProvider companySettingsProvider, 
        CustomReportService customReportService, 
        ReportTypeInitializer reportTypeInitializer
    ) : base(validationManager, viewParams, navigationManager, messenger)
    {
        PalletService = palletService;
        TransactionNavigationHelper = transactionNavigationHelper;
        MessageDialog = messageDialog;
        _printerSettingManager = printerSettingManager;
        _reportSettingsCacheManager = reportSettingsCacheManager;
        _companySettingsProvider = companySettingsProvider;
        _customReportService = customReportService;
        _reportTypeInitializer = reportTypeInitializer;
        // Created here so CanSave and AddPallet have a list before any pallet is added or Reset
        // runs.
        _selectedPallets = new ObservableRangeCollection<PalletSelectionViewModel>();
    }

    /// <summary>
    /// Set by the derived dialog. The barcode search reads .Value and throws if it is null, while
    /// GetFilter passes it on unchanged, null included.
    /// </summary>
    protected long? WarehouseId { get; set; }
    public DelegateCommand OpenDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenDocumentCommand, OpenDocument);
    /// <summary>
    /// The view passes the paging window; the command returns whether that page had rows.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchPalletsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPalletsCommand, SearchPalletsAsync);
    public AsyncDelegateCommand<string> SearchPalletByBarcodeCommand => GetAsyncCommand<AsyncDelegateCommand<string>, string>(() => SearchPalletByBarcodeCommand, SearchPalletByBarcodeAsync);
    /// <summary>
    /// Removes one row and refreshes CanSave through RaiseCanExecuteChanged.
    /// </summary>
    public DelegateCommand RemovePalletCommand => GetCommand<DelegateCommand, PalletSelectionViewModel>(() => RemovePalletCommand, RemovePallet);
    public AsyncDelegateCommand<PalletSelectionViewModel> PrintPalletLabelCommand => GetAsyncCommand<AsyncDelegateCommand<PalletSelectionViewModel>, PalletSelectionViewModel>(() => PrintPalletLabelCommand, PrintPalletLabelAsync);

    public ObservableRangeCollection<PalletListDto> Pallets
    {
        get => _pallets;
        set
        {
            _pallets = value;
            RaisePropertyChanged(() => Pallets);
        }
    }

    public ObservableRangeCollection<PalletSelectionViewModel> SelectedPallets
    {
        get => _selectedPallets;
        set
        {
            _selectedPallets = value;
            RaisePropertyChanged(() => SelectedPallets);
        }
    }

    public PalletListDto SelectedPallet
    {
        get => _selectedPallet;
        set
        {
            _selectedPallet = value;
            RaisePropertyChanged(() => SelectedPallet);
            // Picking an entry adds it at once. AddPallet then calls Clear, which sets the backing
            // field back to null and raises the change, so the picker empties again; setting null
            // adds nothing.
            AddPallet(value);
        }
    }

    public SetFocusModel SearchFieldFocusModel
    {
        get => _searchFieldFocusModel;
        set
        {
            _searchFieldFocusModel = value;
            RaisePropertyChanged(() => SearchFieldFocusModel);
        }
    }

    public SetFocusModel AutoCompleteFieldFocusModel
    {
        get => _autoCompleteFieldFocusModel;
        set
        {
            _autoCompleteFieldFocusModel = value;
            RaisePropertyChanged(() => AutoCompleteFieldFocusModel);
        }
    }

    public string SearchQuery
    {
        get => _searchQuery;
        set
        {
            _searchQuery = value;
            RaisePropertyChanged(() => SearchQuery);
        }
    }
    public string AutoCompleteSearchString => _autoCompleteSearchString;

    /// <summary>
    /// Save stays disabled while the list is empty; add and remove refresh it through
    /// RaiseCanExecuteChanged.
    /// </summary>
    protected override bool CanSave(BaseChildControl window)
    {
        return base.CanSave(window) && SelectedPallets.Any();
    }

    protected virtual async Task SearchPalletByBarcodeInternalAsync(string barcode)
    {
        // Only the first match is used. When nothing matches, AddPallet gets null and returns
        // before Clear, so the scanned text stays in the input.
        var pallets = await PalletService.SearchByWarehouseId(WarehouseId!.Value, barcode);
        var pallet = pallets.FirstOrDefault();
        AddPallet(pallet, true);
    }

    /// <summary>
    /// Null, rejected and duplicate pallets are ignored, but the search input is still cleared so
    /// the next scan starts empty.
    /// </summary>
    protected virtual void AddPallet(PalletListDto pallet, bool scanned = false)
    {
        // Returns before Clear, so search text and focus are left as they are.
        if (pallet == null)
        {
            return;
        }

        // The base hook accepts every pallet; a derived check can turn pallets away here.
        if (!CanAddPallet(pallet))
        {
            Clear();
            return;
        }

        // Duplicates are matched by Id, so two unsaved pallets whose Id is null count as the same
        // pallet.
        var addedPallet = SelectedPallets.FirstOrDefault(x => x.Id == pallet.Id);

        if (addedPallet != null)
        {
            Clear();
            return;
        }

        var palletSelection = CreateObject(pallet);
        // Records whether the row came from a barcode scan rather than from a search pick.
        palletSelection.Scanned = scanned;
        SelectedPallets.Add(palletSelection);

        // Fire-and-forget: the row is added and the input cleared without waiting for the
        // follow-up action.
        ActionAfterAdd(pallet).Forget();

        Clear();

        // Refreshes CanSave, which depends on SelectedPallets having at least one row.
        this.RaiseCanExecuteChanged();
    }

    protected virtual Task ActionAfterAdd(PalletListDto pallet)
    {
        // Does nothing by default; derived dialogs can override it, but AddPallet does not wait
        // for the task it returns.
        return Task.CompletedTask;
    }

    protected PalletSelectionViewModel CreateObject(PalletListDto pallet)
    {
        return new PalletSelectionViewModel
        {
            Model = pallet
        };
    }

    /// <summary>
    /// Sets backing fields first, then goes through setters, so focus moves back to the search
    /// field and the autocomplete focus is dropped.
    /// </summary>
    protected virtual void Clear()
    {
        // Backing fields are written directly so that SearchQuery, SelectedPallet and
        // AutoCompleteSearchString raise no events until the explicit notifications at the end;
        // writing _selectedPallet through its setter would also call AddPallet again.
        _searchQuery = null;
        _selectedPallet = null;
        _autoCompleteSearchString = null;
        _searchFieldFocusModel = null;
        _autoCompleteFieldFocusModel = new SetFocusModel();

        SearchFieldFocusModel = new SetFocusModel { Focus = true };
        AutoCompleteFieldFocusModel = null;

        // Raised by hand because the three backing fields were changed above without their
        // setters.
        RaisePropertyChanged(() => SearchQuery);
        RaisePropertyChanged(() => SelectedPallet);
        RaisePropertyChanged(() => AutoCompleteSearchString);
    }

    /// <summary>
    /// Skip 0 starts a new result list; a later page is appended. The return value reports whether
    /// that page had rows, so an empty page ends paging.
    /// </summary>
    protected virtual async Task<bool> SearchPalletsAsync(SearchFilterModel filter)
    {
        // Skip and Take are cast to int to build the pallet filter.
        var model = GetFilter(filter.Search, (int)filter.Skip, (int)filter.Take);

        var palletResult = await PalletService.Search(model);

        if (filter.Skip == 0)
        {
            // A new collection replaces the old list and raises a Pallets change, so results from
            // an earlier query are dropped.
            Pallets = new ObservableRangeCollection<PalletListDto>(palletResult);
        }
        else
        {
            // A later page is appended, so the list keeps every page loaded for the current query.
            Pallets.AddRange(palletResult);
        }

        // For example, a request with Take 20 that returns 0 rows gives false.
        return palletResult.Any();
    }

    /// <summary>
    /// Searches are limited to the dialog's warehouse and to pallets that are not confirmed.
    /// </summary>
    protected virtual PalletFilter GetFilter(string name, int skip, int take)
    {
        return new PalletFilter
        {
            Name = name,
            WarehouseId = WarehouseId,
            Status = PalletStatus.NotConfirmed,

            Skip = skip,
            Take = take
        };
    }

    protected virtual bool CanAddPallet(PalletListDto pallet)
    {
        return true;
    }

    /// <summary>
    /// Empties the selection by swapping in a new list, which raises a SelectedPallets change, and
    /// then resets the search input and focus.
    /// </summary>
    protected void Reset()
    {
        SelectedPallets = new ObservableRangeCollection<PalletSelectionViewModel>();
        Clear();
    }
    
    private async Task SearchPalletByBarcodeAsync(string barcode)
    {
        await SearchPalletByBarcodeInternalAsync(barcode);
    }

    private void OpenDocument(INameModel model)
    {
        // Does nothing for a null model or a model without an Id.
        if (model is not { Id: not null })
        {
            return;
        }

        // Opens the transaction from the model's business object type and Id.
        TransactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id.Value);
    }

    /// <summary>
    /// Tells the user of an error: the text of the result code, filled with the values the error is
    /// about.
    /// </summary>
    protected void ExceptionHandler(OMS.Exceptions.OmsExceptionType type, ResultCode code, object[] args)
    {
        // Uses the exception type's name when the result code has no description, and an empty
        // array when args is null. string.Format still throws FormatException if the text has a
        // placeholder with no matching argument.
        var text = string.Format(OMS.Shared.Common.Extensions.EnumExtensions.GetEnumDescription(code) ?? type.ToString(), args ?? Array.Empty<object>());
        MessageDialog.Show(text, MessageType.Warning);
    }

    private void RemovePallet(PalletSelectionViewModel pallet)
    {
        if (pallet == null)
        {
            return;
        }

        // Removes the given row object by reference; the pallet DTO itself is unchanged.
        SelectedPallets.Remove(pallet);
        this.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Builds one label row per distinct handling unit, numbered from 1; with 3 units the rows read
    /// 1 of 3, 2 of 3, 3 of 3. With zero units there are no rows.
    /// </summary>
    private async Task<bool> PrintPalletLabelAsync(PalletSelectionViewModel pallet)
    {
        var resourceKeyHandler = ResourceKeyLanguageHandlerProvider.GetInstance();
        var companySettings = await _companySettingsProvider.GetCompanySettingsAsync();
        // The pallet's warehouse decides which custom pallet templates are offered and which
        // report is created first.
        var warehouseId = pallet!.WarehouseId;

        // Reads the settings of the label printer device.
        var printerSettingsModel = _printerSettingManager.GetPrinterSettings(PrintDeviceType.Label);
        // Falls back to the 100x149 label size when the label printer setting does not map to a
        // known size.
        var defaultSize = printerSettingsModel.LabelSize.ToOptionalEnum<PalletAddressLabelSize>() ?? PalletAddressLabelSize.MM_100x149;

        // Reads Id with the null-forgiving operator, so a row without an Id throws here before any
        // labels are built.
        var countPalletPackages = await PalletService.GetDistinctHandlingUnitsCount(pallet.Id!.Value);

        var dataSources = new List<OMS.Reports.DataSources.Label.PalletAddressLabelDataSourceRow>();

        // Loops once per handling unit. A count of 0 leaves the list empty, and the designer still
        // opens.
        for (var i = 0; i < countPalletPackages; i++)
        {
            var dataSource = new OMS.Reports.DataSources.Label.PalletAddressLabelDataSourceRow
            {
                PalletName = pallet.Name,
                CompanyName = companySettings.CompanyName,
                CompanyPhone = companySettings.Phone,
                CompanyWebSite = companySettings.Website,
                WarehouseName = pallet.WarehouseName,
                WarehousePhone = companySettings.Phone,
                WarehouseCountryName = string.Empty,
                PalletPackagesCount = i + 1,
                TotalPalletPackagesCount = countPalletPackages,
                InformationText = resourceKeyHandler[Dictionary.l_ApplyingPallets],
                CustomerName = null,
            };

            dataSources.Add(dataSource);
        }

        // Requests addresses for this one pallet and uses only the first row returned.
        var addresses = await PalletService.GetPalletAddressesAsync(new[] { pallet.Id!.Value });
        var data = addresses.FirstOrDefault();

        CustomReportDesignerInput designerInput = null;

        // Without an address row, designerInput stays null and the designer is still opened with
        // it.
        if (data is not null)
        {
            // Every label row gets the same customer address, because the address belongs to the
            // pallet and not to a single handling unit.
            foreach (var dataSource in dataSources)
            {
                dataSource.CustomerName = data.Name;
                dataSource.CustomerCountryName = data.CountryName;
                dataSource.CustomerCity = data.City;
                dataSource.CustomerStreet = data.StreetName;
                dataSource.CustomerPhone = data.Phone;
                dataSource.CustomerWarehouse = data.Address;
                dataSource.CustomerPostCode = data.PostCode;
                dataSource.CustomerBuildCorpus = data.BuildCorpus;
                dataSource.CustomerSubDivisionName = data.SubDivisionName;
                dataSource.CustomerSubBuildingPart = data.SubBuildingPart;
                dataSource.CustomerUnit = data.Unit;
            }

            // Loads the custom templates of the Pallet document type for the pallet's warehouse.
            var customReports = await _customReportService.GetForDocuments(
                new[] { CustomReportDocumentSettingsType.Pallet }, warehouseId);
        
            var type = defaultSize;
            // The initializer gets both label report types together with the chosen size and the
            // warehouse.
            var report = _reportTypeInitializer.Initialize<CustomReport57x99, CustomReport100x149>(type, warehouseId);

            // Uses the first custom pallet template for the warehouse, if there is one; otherwise
            // TemplateId is null.
            var savedReportSetting = customReports.FirstOrDefault();

            // Select(x => x).ToList() hands the designer a new list that holds the same row
            // objects.
            designerInput = new CustomReportDesignerInput
            {
                DataSources = dataSources.Select(x => x).ToList(),
                TemplateId = savedReportSetting?.Id,
                CacheManager = _reportSettingsCacheManager,
                ReportDefaultSize = type,
                InitialReport = report
            };
        }

        // Closes this dialog before opening the designer.
        NavigationManager.CloseOwnerByViewModel(this);
        // Opens the designer after the dialog is closed, with designerInput null when no address
        // row was found.
        NavigationManager.OpenReportDesigner(new DesignerParams(designerInput));

        // Returns true whenever no call above throws.
        return true;
    }
}
