/*
 * One row of a reassignment item, where the user picks a pallet and enters a quantity for it. The
 * pallet search is paged and scoped to the parent's warehouse and transfer order. Selecting a
 * pallet starts loading that pallet's in-stock items into Items. A quantity change asks the parent
 * to re-check its assigned totals. The user can also create a pallet through a dialog and select
 * it, or print the selected pallet's barcode label. The search and generate paths read WarehouseId
 * and TransferOrderId from ParentViewModel, so the parent must be set before they run.
 */
using Microsoft.VisualStudio.Threading;
using System.Collections.ObjectModel;
using MireDex.Client;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Flurl.Util;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Reports.DataSources.Label;
using OMS.Reports.ReportDesigner;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Reports;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Extensions;

namespace OMS.ViewModels.TransferOrder.Edit.Dialogs;

public partial class TransferOrderPalletReassignmentRowViewModel : ValidationViewModel
{
    public AsyncDelegateCommand<SearchFilterModel> SearchPalletsCommand => GetAsyncCommand(() => SearchPalletsCommand, SearchPallets);

    public SimpleAsyncDelegateCommand GeneratePalletCommand => GetAsyncCommand(() => GeneratePalletCommand, GeneratePallet);

    /// <summary>
    /// Printing is enabled only while the selected pallet has an Id.
    /// </summary>
    public SimpleAsyncDelegateCommand PrintPalletCommand => GetAsyncCommand(() => PrintPalletCommand, PrintPallet, () => SelectedPallet?.Id != null);

    public TransferOrderPalletReassignmentRowViewModel(IValidationManager validationManager,
        NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
        PalletService palletService, WarehouseService warehouseService, NavigationExplorer navigationExplorer,
        CompanySettingsProvider companySettingsProvider, PrinterSettingManager printerSettingManager,
        CustomReportService customReportService, IReportSettingsCacheManager reportSettingsCacheManager,
        ReportTypeInitializer reportTypeInitializer)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        _palletService = palletService;
        _warehouseService = warehouseService;
        _navigationExplorer = navigationExplorer;
        _companySettingsProvider = companySettingsProvider;
        _printerSettingManager = printerSettingManager;
        _customReportService = customReportService;
        _reportSettingsCacheManager = reportSettingsCacheManager;
        _reportTypeInitializer = reportTypeInitializer;
    }

    public TransferOrderPalletReassignmentDialogItemViewModel ParentViewModel
    {
        // The parent item is held through a weak reference, so this row does not keep it alive.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<TransferOrderPalletReassignmentDialogItemViewModel>(value);
    }

    private WeakReferenceEx<TransferOrderPalletReassignmentDialogItemViewModel> _parentViewModel;

    #region Pallet

    public ObservableCollection<PalletListDto> Pallets
    {
        get => _pallets;
        set
        {
            _pallets = value;
            RaisePropertyChanged(() => Pallets);
        }
    }

    public IList<PalletAddressInfoDto> PalletAddressInfo { get; set; }

    #region SelectedPallet

    [RequiredRule(Order = 0)]
    public PalletListDto SelectedPallet
    {
        get => _selectedPallet;
        set
        {
            SetProperty(() => SelectedPallet, ref _selectedPallet, value);
            // The load is not awaited; Items is replaced whenever it completes, and a null
            // selection clears it to an empty list.
            LoadPalletQtyInfo(value?.Id).Forget();
        }
    }

    private PalletListDto _selectedPallet;

    #endregion

    #endregion

    #region Qty

    public decimal? AvailableQty => _availableQty;
    /// <summary>
    /// The rules run in the order required, not zero, then not negative.
    /// </summary>
    [RequiredRule(Order = 0)]
    [NotZeroQtyRule(Order = 1)]
    [NotNegativeRule(Order = 2)]
    public decimal? Qty { get => _qty; set { if (SetProperty(() => Qty, ref _qty, value)) ParentViewModel?.ValidateAssignedQty(); } }

    #endregion

    #region Items

    public IList<PalletItemModel> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    #endregion

    protected override bool DefaultValidationMode => true;

    private async Task<bool> SearchPallets(SearchFilterModel filter)
    {
        // Paging values pass through unchanged, and the search text is sent as the pallet name.
        var palletFilter = new PalletFilter
        {
            Name = filter.Search,
            WarehouseId = ParentViewModel.WarehouseId,
            SkipLinkedToTransferOrder = true,
            AllowedTransferOrderId = ParentViewModel.TransferOrderId,
            LoadQty = true,
            Skip = filter.Skip,
            Take = filter.Take
        };

        var pallets = await _palletService.Search(palletFilter);

        // A Skip of 0 starts a new search and replaces the collection; later pages are appended,
        // e.g. Take 20, Skip 20 adds the second page.
        if (filter.Skip == 0)
        {
            Pallets = new ObservableCollection<PalletListDto>(pallets);
        }
        else
        {
            Pallets.AddRange(pallets);
        }

        // Reports whether this page returned any pallets.
        return pallets.Any();
    }

    private async Task GeneratePallet()
    {
        var warehouse = await _warehouseService.Get(ParentViewModel.WarehouseId);

        // These values are put into the shared ViewParams before the dialog opens.
        ViewParams["Warehouse"] = warehouse;
        ViewParams["Id"] = null;
        ViewParams["InputParameter"] = true;

        // OutputResult is read right after the call; anything other than a PalletDto leaves the
        // current selection unchanged.
        var output = _navigationExplorer.ShowGeneratePalletDialog(null).OutputResult;

        if (output is PalletDto pallet)
        {
            // Searching by the new pallet's name with Take 1 replaces Pallets, so the new pallet
            // can be selected by Id; if the search misses it, SelectedPallet becomes null.
            await SearchPallets(new SearchFilterModel
            {
                Search = pallet.Name,
                Skip = 0,
                Take = 1
            });

            SelectedPallet = Pallets.FirstOrDefault(x => x.Id == pallet.Id);
        }
    }

    /// <summary>
    /// Prints the barcode label of the selected pallet on the pallet barcode label printer, with the
    /// custom report of the label size when one exists.
    /// </summary>
    private async Task PrintPallet()
    {
        var printerSettings = _printerSettingManager.Settings;
        var labelSize = printerSettings.PalletBarcodeLabelSize;

        // Takes the Id of the first custom report of the pallet label type for this size, with
        // subtype 0 when no size is set.
        var customRepId = (await _customReportService.Load(new OMS.Models.Shared.Reports.CustomReportFilter
        {
            Type = OMS.Models.Shared.Enums.ReportTypes.PalletBarcodeLabel,
            ReportSubType = (int?)labelSize ?? 0
        })).FirstOrDefault()?.Id;
        // The cached custom report is used when it exists; otherwise the built-in pallet barcode
        // label for the size is used.
        var report = await _reportSettingsCacheManager.GetById(customRepId)
                     ?? _reportTypeInitializer.GetPalletBarcodeLabel((int?)labelSize);
        // The data source holds one row, carrying the selected pallet's barcode and name.
        report.DataSource = new[]
        {
            new OMS.Reports.DataSources.BarcodeReportRow
            {
                Barcode = SelectedPallet.Barcode,
                Description = SelectedPallet.Name
            }
        };

        await OMS.Core.Helpers.PrintHelperEx.PrintReportAsync(report, null, printerSettings.PalletBarcodeLabelPrinter, 1);
    }

    private async Task LoadPalletQtyInfo(long? palletId)
    {
        if (palletId == null)
        {
            // An empty list rather than null, so bindings to Items always see a collection.
            Items = new List<PalletItemModel>();
            return;
        }

        Items = await _palletService.LoadPalletInStockInfo(palletId.Value);
    }

    #region Private Members

    private readonly PalletService _palletService;
    private readonly WarehouseService _warehouseService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly CustomReportService _customReportService;
    private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
    private readonly ReportTypeInitializer _reportTypeInitializer;
    private decimal? _qty;
    private decimal? _availableQty;
    private ObservableCollection<PalletListDto> _pallets;
    private IList<PalletItemModel> _items;

    #endregion
}
