/*
 * A pallet-receiving dialog that lists open pallets, lets the user pick one, and sends its Id to
 * the item receipt service. InitViewParamsInternal reads the optional "Ids" (order ids) and
 * "Warehouse" view parameters before any search runs, and those values narrow later searches.
 * Searches are paged: the first page replaces the list and later pages are appended to it. The
 * dialog holds at most one selected pallet, because adding a pallet clears the earlier pick. A
 * pallet with status Closed is rejected with a warning.
 */
using OMS.Core.Providers;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Reports;
using OMS.Reports.ReportDesigner;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.ShipOrders.Edit.Dialogs;
using System.Windows;
using MireDex.Client.Utils;
using OMS.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.ItemReceipt.UserDialog;

public class ReceiveByPalletDialogViewModel : BaseShipReceiveByPalletDialogViewModel
{
    private readonly ItemReceiptService _itemReceiptService;
    private readonly NavigationExplorer _navigationExplorer;
    /// <summary>
    /// These are order ids that narrow the pallet search. An empty list means no order filter is
    /// applied.
    /// </summary>
    private IList<long> _shipOrderIds;

    public ReceiveByPalletDialogViewModel(IValidationManager validationManager,
                                             ViewParams viewParams,
                                             NavigationManager navigationManager,
                                             Messenger messenger,
                                             PalletService palletService,
                                             ITransactionNavigationHelper transactionNavigationHelper,
                                             ItemReceiptService itemReceiptService,
                                             NavigationExplorer navigationExplorer,
                                             MessageDialog messageDialog,
                                             PrinterSettingManager printerSettingManager,
                                             IReportSettingsCacheManager reportSettingsCacheManager,
                                             CompanySettingsProvider companySettingsProvider,
                                             CustomReportService customReportService,
                                             ReportTypeInitializer reportTypeInitializer)
        : base(validationManager, viewParams, navigationManager, messenger, palletService, transactionNavigationHelper, messageDialog, printerSettingManager, reportSettingsCacheManager, companySettingsProvider, customReportService, reportTypeInitializer)
    {
        _itemReceiptService = itemReceiptService;
        _navigationExplorer = navigationExplorer;
    }

    protected override void InitViewParamsInternal()
    {
        // The list is reset before the parameter is read, so the Count check in SearchPalletsAsync
        // works when "Ids" is absent.
        _shipOrderIds = [];

        if (ViewParams.HasValue<IList<long>>("Ids"))
        {
            _shipOrderIds = ViewParams.Get<IList<long>>("Ids");
        }

        if (ViewParams.HasValue<long?>("Warehouse"))
        {
            // WarehouseId stays null when the parameter is missing. GetFilter then passes null,
            // and a scan searches every warehouse.
            WarehouseId = ViewParams.Get<long?>("Warehouse");
        }
    }

    protected override async Task<bool> SearchPalletsAsync(SearchFilterModel filter)
    {
        // Skip and Take are cast to int for the filter.
        var searchFilter = GetFilter(filter.Search, (int)filter.Skip, (int)filter.Take);

        // Only open pallets are listed.
        searchFilter.Status = PalletStatus.Open;

        if (_shipOrderIds.Count > 0)
        {
            // Given order ids, results are limited to pallets linked to those orders as Order
            // business objects.
            searchFilter.EntityIds = _shipOrderIds.ToList();
            searchFilter.EntityType = BusinessObjectType.Order;
        }

        var pallets = await PalletService.Search(searchFilter);

        // Skip 0 starts a new search and replaces the list. For example, Skip 0 Take 20 replaces
        // it, then Skip 20 Take 20 appends the next page.
        if (filter.Skip == 0)
        {
            Pallets = new ObservableRangeCollection<PalletListDto>(pallets);
        }
        else
        {
            Pallets.AddRange(pallets);
        }

        // Returns false when a page comes back empty, signalling that there are no more results.
        return pallets.Any();
    }

    /// <summary>
    /// Receives the picked pallets through the server, then closes.
    /// </summary>
    protected override async Task<bool> Save(BaseChildControl window)
    {
        // Pallets without an Id are left out of the request.
        var palletIds = SelectedPallets.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        await _itemReceiptService.ReceiveByPallets(palletIds);

        // The window closes only after ReceiveByPallets finishes without an exception. Result true
        // tells the caller that pallets were received.
        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = true });

        return true;
    }

    /// <summary>
    /// Opened from the menu, the dialog has no warehouse, so a scanned pallet is looked up in all of
    /// them.
    /// </summary>
    protected override async Task SearchPalletByBarcodeInternalAsync(string barcode)
    {
        if (WarehouseId is null)
        {
            // This path searches by name or barcode with no warehouse filter, and only the first
            // match is used.
            var pallets = await PalletService.Search(new PalletFilter { NameOrBarcode = barcode });
            AddPallet(pallets.FirstOrDefault(), true);
            return;
        }

        await base.SearchPalletByBarcodeInternalAsync(barcode);
    }

    protected override bool CanAddPallet(PalletListDto pallet)
    {
        // A Closed pallet is treated as already received: the user is warned by name, Clear is
        // called, and the pallet is not added.
        if (pallet.Status == PalletStatus.Closed)
        {
            var message = string.Format(OMS.Resources.Dictionary.PalletAlreadyReceived, pallet.Name);
            MessageDialog.Show(message, MessageType.Warning, MessageBoxButton.OK, null);
            Clear();
            return false;
        }
        return true;
    }

    protected override void AddPallet(PalletListDto pallet, bool scanned = false)
    {
        // Clearing first keeps the selection to a single pallet, so a new pick replaces the old
        // one.
        if (SelectedPallets.Count > 0)
        {
            SelectedPallets.Clear();
        }

        base.AddPallet(pallet, false);
    }

    protected override PalletFilter GetFilter(string name, int skip, int take)
    {
        // The list search matches on Name within the current warehouse. Barcode matching is done
        // elsewhere.
        return new PalletFilter() { Name = name, WarehouseId = WarehouseId, Skip = skip, Take = take };
    }
}
