/*
 * Lets the user collect pallets from one warehouse and assign them to the ship orders that opened
 * the dialog. InitViewParamsInternal reads the warehouse id, the ship order ids and the ship order
 * rows from ViewParams. Pallets reach the selection in two ways: a barcode search within that
 * warehouse, or a newly generated pallet that is looked up again by its barcode. Save sends the
 * ids of the selected pallets with the stored ship order ids to PalletService, then closes the
 * window with a positive result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Reports;
using OMS.Reports.ReportDesigner;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Reports;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Core.Providers;
using OMS.View.Core.Models;
using OMS.Models.Shared.Warehouse;
using DevExpress.Xpf.Docking;

namespace OMS.ViewModels.ShipOrders.Edit.Dialogs;

/// <summary>
/// Inherits pallet selection, barcode entry and saving from the base dialog, and supplies the
/// warehouse scope and the assignment target.
/// </summary>
public class AssignPalletDialogViewModel : BaseShipReceiveByPalletDialogViewModel
{
    private readonly NavigationExplorer _navigationExplorer;
    private readonly WarehouseService _warehouseService;

    /// <summary>
    /// Filled once from the "Ids" parameter; Save uses it as the target of the assignment.
    /// </summary>
    private IList<long> _shipOrderIds;
    private ObservableRangeCollection<ShipOrderShortModel> _shipOrders;

    public AssignPalletDialogViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        PalletService palletService,
        ITransactionNavigationHelper transactionNavigationHelper,
        MessageDialog messageDialog,
        PrinterSettingManager printerSettingManager,
        NavigationExplorer navigationExplorer,
        WarehouseService warehouseService,
        CompanySettingsProvider companySettingsProvider,
        IReportSettingsCacheManager reportSettingsCacheManager, 
        CustomReportService customReportService,
        ReportTypeInitializer reportTypeInitializer
    ) : base(validationManager, viewParams, navigationManager, messenger, palletService, transactionNavigationHelper, messageDialog, printerSettingManager, reportSettingsCacheManager, companySettingsProvider, customReportService, reportTypeInitializer)
    {
        _navigationExplorer = navigationExplorer;
        _warehouseService = warehouseService;
    }

    public SimpleAsyncDelegateCommand CreateNewPalletCommand =>
        GetAsyncCommand(() => CreateNewPalletCommand, CreateNewPallet);

    public ObservableRangeCollection<ShipOrderShortModel> ShipOrders => _shipOrders;

    protected override void InitViewParamsInternal()
    {
        WarehouseId = ViewParams.Get<long?>("Warehouse");
        _shipOrderIds = ViewParams.Get<IList<long>>("Ids");
        var shipOrders = ViewParams.Get<IList<ShipOrderShortModel>>("ShipOrders");
        _shipOrders = new ObservableRangeCollection<ShipOrderShortModel>(shipOrders);
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // Selected pallets with no Id are left out, so only pallets that already exist are
        // assigned.
        var palletIds = SelectedPallets.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        await PalletService.AssignPalletsAsync(palletIds, _shipOrderIds);

        // The window closes only after the assignment call has finished, so a failing call leaves
        // the dialog open.
        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = true });

        return true;
    }

    /// <summary>
    /// Accepts every pallet and applies no per-pallet restriction in this dialog.
    /// </summary>
    protected override bool CanAddPallet(PalletListDto pallet)
    {
        return true;
    }

    protected override async Task SearchPalletByBarcodeInternalAsync(string barcode)
    {
        // WarehouseId must be set, because .Value throws InvalidOperationException when
        // "Warehouse" was not supplied. Only the first match for the barcode is used.
        var pallets = await PalletService.SearchByWarehouseId(WarehouseId.Value, barcode);
        var pallet = pallets.FirstOrDefault();

        AddPallet(pallet, true);
    }

    private async Task<bool> CreateNewPallet()
    {
        var warehouse = await _warehouseService.Get(WarehouseId.Value);
        // These ViewParams entries configure the generate-pallet dialog. "Warehouse" now holds the
        // fetched warehouse model instead of the id read at init.
        ViewParams["Warehouse"] = warehouse;
        ViewParams["Id"] = null;
        ViewParams["InputParameter"] = true;
        ViewParams["IsOutboundHandlingUnitContext"] = true;

        DialogResult dialogResult;
        try
        {
            dialogResult = _navigationExplorer.ShowGeneratePalletDialog();
        }
        finally
        {
            ViewParams["IsOutboundHandlingUnitContext"] = false;
        }

        // Only a PalletDto output counts as a created pallet; any other result, such as a cancel,
        // adds nothing.
        if (dialogResult.OutputResult is PalletDto pallet)
        {
            // The created PalletDto is looked up again by barcode in scan mode, which gives the
            // list model that AddPallet takes.
            var filter = GetFilter(pallet.Barcode, 0, 1);
            filter.ScanMode = true;

            var model = (await PalletService.Search(filter)).FirstOrDefault();

            AddPallet(model);
        }

        return true;
    }
}
