/*
 * Gives the ship order schedule list its print and export actions and its routing tag rows. Each
 * action is bound through a command property. Print actions resolve the selected ship order ids,
 * pass them to the print services or managers, and send the result to a printer taken from the
 * printer settings. Export actions pass the rows the list shows to export helpers or to progress
 * windows owned by the main window. Several actions build separate reports and copy their pages
 * into one XtraReport, so each prints as a single job.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MireDex.Client.Commands;
using DevExpress.XtraReports.UI;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common.Extensions;
using OMS.Core.Providers;
using OMS.Helpers.CartonLabelPrint;
using OMS.Helpers.Report;
using OMS.Models.Schedule.Common;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Windows;
using Flurl.Http;
using OMS.Core;
using OMS.Core.Base;
using OMS.Core.Helpers;
using OMS.Domain.Models;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.ShipOrders;
using OMS.Managers;
using OMS.Managers.Dictionaries;
using OMS.Managers.Email;
using OMS.Measurements;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Inventory;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.UserControls.Ship.Dialogs;
using OMS.Models.Shared.Item.Filters;

namespace OMS.ViewModels.ShipOrders.ScheduleList
{
    public partial class ShipOrderScheduleListViewModel :
        SelectableListViewModel<ShipOrderScheduleListItemModel, ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>, IListViewModelWithStatuses
    {
        /// <summary>
        /// The print commands of this kind receive the calling window and share CanPrintReport as
        /// their can-execute check. The lambda starts the async method and calls Forget, so the
        /// handler returns at once and the print runs without being awaited.
        /// </summary>
        public DelegateCommand PrintInvoicesCommand => GetCommand(() => PrintInvoicesCommand, (window) => PrintInvoicesAsync(window).Forget(), CanPrintReport);
        public DelegateCommand PrintInvoicesWithPackingSlipsCommand => GetCommand(() => PrintInvoicesWithPackingSlipsCommand, (window) => PrintInvoicesWithPackingSlipsAsync(window).Forget(), CanPrintReport);
        public DelegateCommand PrintInvoicesWithPackingSlipsByQtyCommand => GetCommand(() => PrintInvoicesWithPackingSlipsByQtyCommand, (window) => PrintInvoicesWithPackingSlipsByQtyAsync(window).Forget(), CanPrintReport);
        public DelegateCommand PrintShipOrderVendorPickUpItemsReportCommand => GetCommand(() => PrintShipOrderVendorPickUpItemsReportCommand, (window) => PrintShipOrderVendorPickUpItemsReportAsync(window).Forget(), CanPrintReport);
        /// <summary>
        /// The export and grouped print commands take no window and await their method directly.
        /// Their own can-execute checks, where present, depend on the rows shown rather than on the
        /// selection.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportPdfGroupedByZoneCommand => GetAsyncCommand(() => ExportPdfGroupedByZoneCommand, ExportPdfGroupedByZone);
        public SimpleAsyncDelegateCommand ExportPdfAwaitingPOsCommand => GetAsyncCommand(() => ExportPdfAwaitingPOsCommand, ExportPdfAwaitingPOs);
        public SimpleAsyncDelegateCommand ExportToExcelCommand => GetAsyncCommand(() => ExportToExcelCommand, ExportToExcel);
        public SimpleAsyncDelegateCommand ExportToExcelWithItemsCommand => GetAsyncCommand(() => ExportToExcelWithItemsCommand, ExportToExcelWithItems);
        public SimpleAsyncDelegateCommand ExportExcelAttentionItemsCommand => GetAsyncCommand(() => ExportExcelAttentionItemsCommand, ExportExcelAttentionItems);
        public SimpleAsyncDelegateCommand ExportToExcelGroupedByZoneCommand => GetAsyncCommand(() => ExportToExcelGroupedByZoneCommand, ExportToExcelGroupedByZone);
        public SimpleAsyncDelegateCommand ExportTo3PlCommand => GetAsyncCommand(() => ExportTo3PlCommand, ExportTo3Pl);
        public DelegateCommand PrintBillOfLadingReportCommand => GetCommand(() => PrintBillOfLadingReportCommand, (window) => PrintBillOfLadingReportAsync(window).Forget(), CanPrintReport);
        public DelegateCommand PrintExternalReportCommand => GetCommand(() => PrintExternalReportCommand, (window) => PrintExternalReportAsync(window).Forget(), CanPrintReport);
        public SimpleAsyncDelegateCommand PrintPalletLabelCommand => GetAsyncCommand(() => PrintPalletLabelCommand, PrintPalletLabelAsync, CanPrintPalletLabel);
        public SimpleAsyncDelegateCommand PrintListGroupedByZoneCommand => GetAsyncCommand(() => PrintListGroupedByZoneCommand, PrintListGroupedByZone, CanPrintListGroupedByZone);
        public SimpleAsyncDelegateCommand PrintAwaitingPOsCommand => GetAsyncCommand(() => PrintAwaitingPOsCommand, PrintAwaitingPOs, CanPrintAwaitingPOs);

        /// <summary>
        /// Print commands are enabled only while HasApplicableShipOrders reports that at least one
        /// ship order applies.
        /// </summary>
        private bool CanPrintReport(BaseChildControl window) => HasApplicableShipOrders();

        private bool CanPrintPackingSlip(BaseChildControl window) => IsSharedDocumentActionSelection();

        /// <summary>
        /// Prints one pallet label set for the resolved selection on the given window, with no
        /// third argument.
        /// </summary>
        private async void PrintPallet(BaseChildControl window)
        {
            var shipOrders = await ResolveSelectedOrderIdsAsync();
            await _shipOrderLabelPrintHelper.PrintPalletLabels(window, shipOrders, null, 1);
        }

        private void PrintReport(BaseChildControl window) => PrintReportInternalAsync(window).Forget();

        private void PrintReportByOrderQty(BaseChildControl window) => PrintReportInternalAsync(window, true).Forget();

        /// <summary>
        /// Returns early when the selection resolves to no ids. PrintShipOrderPackingSlipsAsync
        /// then resolves the selection again itself, so this check only decides whether that call
        /// is made.
        /// </summary>
        private async Task PrintReportInternalAsync(BaseChildControl window, bool printByOrderQty = false)
        {
            var selectedOrderIds = await ResolveSelectedOrderIdsAsync();

            if (selectedOrderIds.Count == 0)
            {
                return;
            }

            await PrintShipOrderPackingSlipsAsync(window, printByOrderQty);
        }

        /// <summary>
        /// Enabled only when at least one applicable ship order model has one or more pallets. For
        /// example, models with 0 and 0 pallets leave the command disabled, while 0 and 2 enable
        /// it.
        /// </summary>
        private bool CanPrintPalletLabel() => GetApplicableShipOrderModels().Any(x => x.TotalPallets > 0);

        private bool CanPrintDocuments(BaseChildControl window) => IsSharedDocumentActionSelection();

        /// <summary>
        /// Same flow as the plain invoices-with-packing-slips print, but the packing slips are
        /// built by ordered quantity.
        /// </summary>
        private async Task PrintInvoicesWithPackingSlipsByQtyAsync(BaseChildControl window)
        {
            await PrintInvoicesWithPackingSlipsAsync(window, true);
        }


        private async Task PrintInvoicesWithPackingSlipsAsync(BaseChildControl window)
        {
            await PrintInvoicesWithPackingSlipsAsync(window, false);
        }

        private async Task PrintInvoicesWithPackingSlipsAsync(BaseChildControl window, bool printByOrderQty)
        {
            // The ids go straight to the internal print with the packing slip printer; the
            // internal method loads both invoices and ship orders by these ids.
            var selectedOrderIds = await ResolveSelectedOrderIdsAsync();


            var selectedPrinter = _printerSettingManager.Settings.PackingSlipPdfPrinter;
            await PrintInvoicesWithPackingSlipsInternalAsync(window, selectedPrinter, selectedOrderIds, printByOrderQty);
        }

        private async Task PrintShipOrderVendorPickUpItemsReportAsync(BaseChildControl window)
        {
            var selectedOrderIds = await ResolveSelectedOrderIdsAsync();

            // Loads the full ship orders because the report needs each order's vendor and its
            // vendor pickup items, not just the list row.
            var shipOrders = await _shipOrderService.List(selectedOrderIds);

            // Packing items are checked before any report is built, so the check sees every loaded
            // order, including those without vendor pickup items.
            _shipOrderPrintService.CheckPackingItems(shipOrders);

            var selectedPrinter = _printerSettingManager.Settings.PackingSlipPdfPrinter;

            var reports = new List<XtraReport>();

            foreach (var shipOrder in shipOrders)
            {
                // Orders with no vendor pickup items add no report, so they add no pages.
                if (shipOrder.VendorPickUpItems.IsNotEmpty())
                {
                    var report = await _shipOrderPrintService.BuildVendorPickUpItemsReport(shipOrder, shipOrder.Vendor, shipOrder.VendorPickUpItems);
                    reports.Add(report);
                }
            }

            // When no order has vendor pickup items, nothing is sent to the printer.
            if (reports.Count > 0)
            {
                var mergeReport = new XtraReport();

                mergeReport.ModifyDocument(x =>
                {
                    // Pages are copied in the order of the loaded ship orders, one report's pages
                    // after another, so the printer receives one document.
                    x.AddPages(reports.SelectMany(x => x.Pages));
                });

                PrintHelperEx.PrintReport(mergeReport, window, selectedPrinter);
            }
        }

        /// <summary>
        /// Print order: for each invoice, the packing slips of its ship orders come first and the
        /// invoice follows. After all invoices, packing slips are added for ship orders that have
        /// no invoice. All pages are then merged and printed once on the given printer.
        /// </summary>
        private async Task PrintInvoicesWithPackingSlipsInternalAsync(BaseChildControl window, string selectedPrinter, List<long> selectedOrderIds, bool printByOrderQty = false)
        {
            var invoices = await _invoiceService.LoadInvoiceModelsByShipOrderIds(selectedOrderIds);
            var shipOrders = await _shipOrderService.List(selectedOrderIds);

            _shipOrderPrintService.CheckPackingItems(shipOrders);

            var settings = await _companySettingsProvider.Get();

            var reportMerge = new XtraReport();
            // Switches off continuous numbering for the merged document, so the copied pages are
            // not numbered as one running sequence across all reports.
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            // Creates the empty merged document first; the collected pages are added to it later
            // in ModifyDocument.
            await reportMerge.CreateDocumentAsync(CancellationToken.None);
            var reports = new List<XtraReport>();

            foreach (var invoice in invoices)
            {
                // A ship order is matched to every invoice whose id is in its InvoiceIds. An order
                // listed under two invoices therefore gets its packing slip once before each of
                // them.
                var shipOrdersToInvoice = shipOrders.Where(x => x.InvoiceIds.Contains(invoice.Id.Value)).ToList();

                foreach (var shipOrder in shipOrdersToInvoice)
                {
                    // Builds one packing slip report for the order. The company setting for
                    // printing two invoices and packing slips is passed through, and the last
                    // argument is 1.
                    var reportPack = await _shipOrderPrintService.BuildReport(shipOrder,
                        shipOrder.ShipOrderItems,
                        false,
                        printByOrderQty,
                        settings.PrintTwoInvoicesAndPackingSlips,
                        1
                    );

                    reports.Add(reportPack);
                }

                var reportInvoice = await _invoicePrintService.BuildReport(invoice, invoice.OrderItems, invoice.Expenses, false, false,
                    settings.PrintTwoInvoicesAndPackingSlips);

                reports.Add(reportInvoice);
            }

            // Keeps only orders whose InvoiceIds is non-null and empty. A null InvoiceIds gives
            // null, not false, so such an order is dropped here. Orders with at least one invoice
            // were already handled above.
            shipOrders = shipOrders.Where(x => x.InvoiceIds?.Any() == false).ToList();

            foreach (var shipOrder in shipOrders)
            {
                var reportPack = await _shipOrderPrintService.BuildReport(shipOrder,
                    shipOrder.ShipOrderItems,
                    false,
                    printByOrderQty,
                    settings.PrintTwoInvoicesAndPackingSlips,
                    1
                );

                reports.Add(reportPack);
            }

            reportMerge.ModifyDocument(x =>
            {
                x.AddPages(reports.SelectMany(r => r.Pages));
            });


            PrintHelperEx.PrintReport(reportMerge, window, selectedPrinter);
        }

        private async Task ExportPdfGroupedByZone()
        {
            // Orders without a zone share the key -1. For example, a row with zone 7 gets key 7
            // and a row with no zone gets -1.
            long CurrentZoneId(ShipOrderScheduleListItemViewModel item) => item.ShipOrderZoneId == null ? -1 : item.ShipOrderZoneId.Value;

            // The progress window receives a copy of the rows, the zone key function and the row
            // models. The export itself runs inside that window, and ShowDialog blocks until it
            // closes.
            using var progressWindow = new ExportShipOrderPdfByZoneProgressWindow(Items.ToList(), CurrentZoneId, Models);
            progressWindow.Owner = ParentWindow;
            progressWindow.ShowDialog();
        }

        private async Task ExportPdfAwaitingPOs()
        {
            // Hands a snapshot of the rows to the progress window, which performs the awaiting-POs
            // export while shown modally over the main window.
            using var progressWindow = new ExportShipOrderPdfAwaitingPOsProgressWindow(Items.ToList());
            progressWindow.Owner = ParentWindow;
            progressWindow.ShowDialog();
        }

        /// <summary>
        /// Enabled when the list holds any rows. A null Items makes the comparison false, so the
        /// command is disabled.
        /// </summary>
        private bool CanPrintListGroupedByZone()
        {
            return Items?.Count > 0;
        }

        private async Task PrintListGroupedByZone()
        {
            // Uses the same -1 key as the PDF export, so rows without a zone form one group of
            // their own.
            long CurrentZoneId(ShipOrderScheduleListItemViewModel item) => item.ShipOrderZoneId == null ? -1 : item.ShipOrderZoneId.Value;

            var reports = new List<XtraReport>();

            // Builds one report per zone group in the order the zones first appear in the list.
            // Each report's pages follow the previous group's pages in the merged document.
            foreach (var groupOrders in Query(CurrentZoneId))
            {
                var report = await CreateOrderListReport(groupOrders.Key, groupOrders.ToList());

                reports.Add(report);
            }

            var mergeReport = new XtraReport();

            mergeReport.ModifyDocument(x =>
            {
                x.AddPages(reports.SelectMany(x => x.Pages));
            });

            // The grouped-by-zone list prints on its own printer setting, separate from the
            // packing slip printer.
            var printer = _printerSettingManager.Settings.ShippingScheduleGroupedByZonePdfPrinter;

            PrintHelperEx.PrintReport(mergeReport, ParentWindow, printer);
        }

        /// <summary>
        /// Only ship order rows that have an id are kept; other rows and rows without an id are
        /// skipped.
        /// </summary>
        private List<long> ShipOrderIdsFromGrid() =>
            Items.Where(x => x.IsShipOrderRow && x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();

        private bool CanPrintAwaitingPOs()
        {
            return Items?.Count > 0;
        }

        private async Task PrintAwaitingPOs()
        {
            var printer = _printerSettingManager.Settings.ShippingScheduleAwaitingPOsPdfPrinter;

            // The report covers every row the list shows, not only the selected ones.
            var report = await CreateAwaitingPOsReport(Items.ToList());

            PrintHelperEx.PrintReport(report, ParentWindow, printer);
        }

        /// <summary>
        /// The four Excel exports differ only in the flags passed. The plain export uses all
        /// defaults, with items sets showItems, attention items sets onlyNotReserved, and grouped
        /// by zone sets groupByZone.
        /// </summary>
        private async Task ExportToExcel() => await ExportExcelInternal();

        private async Task ExportToExcelWithItems() => await ExportExcelInternal(false, true);

        private async Task ExportExcelAttentionItems() => await ExportExcelInternal(true);

        private async Task ExportToExcelGroupedByZone() => await ExportExcelInternal(false, false, true);

        private async Task ExportTo3Pl()
        {
            // The 3PL export takes all shown rows plus a default filter and 3PL settings, both
            // loaded for the current company.
            var allItems = Items.ToList();
            var filter = ExportShipOrderHelper.Default3PlFilter(CompanyId);
            var settings = await ExportShipOrderHelper.Load3PlSettings(CompanyId);
            await ExportShipOrderHelper.ExportToExcel3Pl(allItems, filter, settings, ParentWindow, CompanyId);
        }

        private async Task ExportExcelInternal(bool onlyNotReserved = false, bool showItems = false, bool groupByZone = false)
        {
            var allItemsToExport = Items.ToList();

            // The export filter has no date range and is limited to three statuses: partially
            // confirmed, not confirmed yet and pending.
            var filter = new ShippingScheduleFilter
            {
                StartDate = null,
                EndDate = null,
                ShipOrderStatuses = new List<ShipOrderStatus>
                {
                    ShipOrderStatus.PartialConfirm,
                    ShipOrderStatus.NotConfirmedYes,
                    ShipOrderStatus.Pending
                }
            };

            // The company settings are read through the injected provider; they are the settings
            // the export runs with.
            var settingsDto =
                await _companySettingsProvider.Get();

            // AdjustSpacesFor2Pallets is set only when the company setting asks for non-pallet
            // orders to be reported as two pallets; otherwise the filter keeps its default.
            if (settingsDto.ShipOrderNonPalletsInReportAs2Pallets)
            {
                filter.AdjustSpacesFor2Pallets = true;
            }

            var loadSettings = settingsDto;

            // The helper receives every shown row together with the filter, the company settings,
            // the main window as owner and the three flags.
            await ExportShipOrderHelper.ExportToExcel(allItemsToExport, filter, loadSettings, ParentWindow, CompanyId, onlyNotReserved, showItems, groupByZone);
        }

        /// <summary>
        /// Prints the invoices of the selected ship orders.
        /// </summary>
        private async Task PrintInvoicesAsync(BaseChildControl window)
        {
            var selectedOrderIds = await ResolveSelectedOrderIdsAsync();
            if (selectedOrderIds.Count == 0)
            {
                return;
            }

            // Only a non-empty id list reaches the print manager.
            await _shipOrderPrintManager.PrintInvoices(window, selectedOrderIds);
        }

        /// <summary>
        /// Prints the bills of lading of the selected ship orders.
        /// </summary>
        private async Task PrintBillOfLadingReportAsync(BaseChildControl window)
        {
            var selectedOrderIds = await ResolveSelectedOrderIdsAsync();
            if (selectedOrderIds.Count == 0)
            {
                return;
            }

            await _billOfLadingPrintService.PrintReport(window, selectedOrderIds);
        }

        /// <summary>
        /// Prints the external packing slips (the PDFs attached to the orders) of the selected ship
        /// orders.
        /// </summary>
        private async Task PrintExternalReportAsync(BaseChildControl window)
        {
            var selectedOrderIds = await ResolveSelectedOrderIdsAsync();
            if (selectedOrderIds.Count == 0)
            {
                return;
            }

            await _shipOrderPrintManager.PrintExternalReportByShipOrderIds(window, selectedOrderIds);
        }

        /// <summary>
        /// Prints one pallet label set for the selected ship orders on the pallet label printer.
        /// </summary>
        private async Task PrintPalletLabelAsync()
        {
            var selectedOrderIds = await ResolveSelectedOrderIdsAsync();
            if (selectedOrderIds.Count == 0)
            {
                return;
            }

            // No window is passed, and the same single label set is printed as in PrintPallet.
            await _shipOrderLabelPrintHelper.PrintPalletLabels(null, selectedOrderIds, null, 1);
        }

        /// <summary>
        /// Prints the packing slips of the selected ship orders, by ordered quantity when asked.
        /// </summary>
        private async Task PrintShipOrderPackingSlipsAsync(BaseChildControl window, bool printByOrderQty)
        {
            var selectedOrderIds = await ResolveSelectedOrderIdsAsync();
            if (selectedOrderIds.Count == 0)
            {
                return;
            }

            // The third argument is passed as null and the quantity flag is passed through
            // unchanged.
            await _shipOrderPrintManager.PrintReport(window, selectedOrderIds, null, printByOrderQty);
        }

        /// <summary>
        /// The models of the rows the list shows.
        /// </summary>
        private List<ShipOrderScheduleListItemModel> Models => Items.Select(x => x.Model).ToList();

        /// <summary>
        /// The window the list's own windows (exports, previews) belong to: the main window.
        /// </summary>
        private Window ParentWindow => Application.Current?.MainWindow;

        /// <summary>
        /// The company the list's exports are for: the company whose settings the list runs with.
        /// </summary>
        private long? CompanyId => _companySettingsProvider.GetCached()?.Id;

        /// <summary>
        /// The rows the list shows, grouped by the key given, in the order the keys first appear.
        /// </summary>
        private IEnumerable<IGrouping<TKey, ShipOrderScheduleListItemViewModel>> Query<TKey>(Func<ShipOrderScheduleListItemViewModel, TKey> keySelector)
        {
            return Items.GroupBy(keySelector);
        }

        /// <summary>
        /// Builds the schedule list report of one zone's rows (grouped by zone), without printing
        /// it; the zone key is -1 for the rows without a zone.
        /// </summary>
        private async Task<XtraReport> CreateOrderListReport(long zoneId, List<ShipOrderScheduleListItemViewModel> groupOrders)
        {
            // Only ship order rows with a loaded ship order id are included. The same ids go to
            // both the filter and SelectedIds.
            var ids = groupOrders.Where(x => x.IsShipOrderRow && x.Model?.ShipOrder?.Id != null)
                .Select(x => x.Model.ShipOrder.Id.Value)
                .ToList();

            return await _shipOrderPrintManager.BuildListGroupedByZoneReport(new ShippingScheduleGroupedByZoneReportFilter
            {
                ObjectFilter = new ShippingScheduleFilter
                {
                    GroupByZone = true,
                    Ids = ids,
                    ZoneIds = zoneId == -1 ? null : new List<long> { zoneId }
                },
                SelectedIds = ids,
                IsLandscape = _printerSettingManager.Settings?.ShippingScheduleGroupedByZoneLandscape ?? false
            });
        }

        /// <summary>
        /// Builds the awaiting-POs report of the rows given, without printing it.
        /// </summary>
        private async Task<XtraReport> CreateAwaitingPOsReport(List<ShipOrderScheduleListItemViewModel> orders)
        {
            // Uses the same row selection as the zone report. The filter carries only ids and no
            // zone or grouping.
            var ids = orders.Where(x => x.IsShipOrderRow && x.Model?.ShipOrder?.Id != null)
                .Select(x => x.Model.ShipOrder.Id.Value)
                .ToList();

            return await _shipOrderPrintManager.BuildAwaitingPOsReport(new ShippingScheduleAwaitingPOsReportFilter
            {
                ObjectFilter = new ShippingScheduleFilter { Ids = ids },
                SelectedIds = ids,
                IsLandscape = _printerSettingManager.Settings?.ShippingScheduleAwaitingPOsLandscape ?? true
            });
        }

        /// <summary>
        /// The row of one route pickup stage among the routing tags; its counter is filled from
        /// the server's counters by stage value.
        /// </summary>
        private SelectableViewModel<DocumentTagCounterDto> RoutingStageRow(RoutePickupStage stage)
        {
            // The Id is the stage's numeric value, so each stage row gets a distinct id within the
            // routing tags. The row is marked as not needing a refresh.
            return new SelectableViewModel<DocumentTagCounterDto>
            {
                Value = new DocumentTagCounterDto
                {
                    Id = (long)stage,
                    Name = stage.GetEnumDescription(),
                    Kind = TagKind.RoutePickup,
                    RoutePickupStageValue = (int)stage,
                },
                IsNotNeedRefresh = true,
            };
        }

        /// <summary>
        /// Read-only here; the backing field is set elsewhere in the class.
        /// </summary>
        public bool IncludePickups
        {
            get => _includePickups;
        }

        public bool IncludeDropOffs
        {
            get => _includeDropOffs;
        }

        public bool CanIncludePickups
        {
            get => _canIncludePickups;
            set => SetProperty(() => CanIncludePickups, ref _canIncludePickups, value);
        }

        /// <summary>
        /// Setting this notifies through SetProperty, but CanIncludeRoutingDocuments, which depends
        /// on it, is computed on read.
        /// </summary>
        public bool CanIncludeDropOffs
        {
            get => _canIncludeDropOffs;
            set => SetProperty(() => CanIncludeDropOffs, ref _canIncludeDropOffs, value);
        }

        public ObservableCollection<SelectableViewModel<DocumentTagCounterDto>> RoutingTags
        {
            get => _routingTags;
            private set => _routingTags = value;
        }

        /// <summary>
        /// True when either pickups or drop-offs can be included.
        /// </summary>
        public bool CanIncludeRoutingDocuments => CanIncludePickups || CanIncludeDropOffs;

        private void InitRoutingTags()
        {
            // The rows appear in a fixed order: picked up, needs pickup, then the row
            // NoRoutingTagRow builds.
            var routePickupStages = new List<SelectableViewModel<DocumentTagCounterDto>>()
            {
                RoutingStageRow(RoutePickupStage.PickedUp),
                RoutingStageRow(RoutePickupStage.NeedsPickup),
                NoRoutingTagRow()
            };

            // Replacing the collection goes through the private setter, which assigns the field
            // directly.
            RoutingTags = new ObservableCollection<SelectableViewModel<DocumentTagCounterDto>>(routePickupStages);
        }
    }
}
