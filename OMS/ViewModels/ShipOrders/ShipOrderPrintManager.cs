/*
 * Sends ship order paperwork to printers: packing slips, pick lists, invoices, case, pallet, LTL
 * and Pelvevex labels, bills of lading, external PDFs and shipping schedule reports. Most methods
 * follow one shape: load data through the injected services, build one DevExpress XtraReport per
 * order or per data source, render each with CreateDocumentAsync, copy all pages into a merge
 * report that was rendered empty, and hand that to PrintHelperEx. The printer name for each job is
 * read from PrinterSettingManager.Settings when the method runs. PrintByDialogResult, PrintAll and
 * PrintShipOrderDocuments combine several document kinds, each in a fixed order, while the other
 * methods can also be called alone. The class keeps nothing between calls other than its readonly
 * services.
 */
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Core.Helpers;
using OMS.Core.Providers;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.ShipOrders;
using OMS.Helpers.CartonLabelPrint;
using OMS.Helpers.Report;
using OMS.Managers.Reports;
using OMS.Models.Schedule.Common;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Storage;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Reports;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Ecommerce.FedExInternational;
using OMS.Reports.DataSources.Label.PelvevexLabel;
using OMS.Reports.DataSources.ShippingSchedule.AwaitingPOs;
using OMS.Reports.DataSources.ShippingSchedule.GroupedByZone;
using OMS.Reports.DataSources.ShipOrderReport;
using OMS.Reports.DataSources.ShipOrderReport.LtlIntegration;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.Schedule.Shipping.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OMS.Models.Shared.Packing;
using PrintHelper = DevExpress.Xpf.Printing.PrintHelper;

namespace OMS.ViewModels.ShipOrders;

/// <summary>
/// Coordinates report building and printing for ship orders. Every dependency arrives through the
/// constructor and is stored in a readonly field.
/// </summary>
public class ShipOrderPrintManager
{
    private readonly ShipOrderPrintService _shipOrderPrintService;
    private readonly ShipOrderReportService _shipOrderReportService;
    private readonly InvoicePrintService _invoicePrintService;
    private readonly FileStorageService _fileStorageService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ShipOrderService _shipOrderService;
    private readonly BillOfLadingPrintService _billOfLadingPrintService;
    private readonly LabelPrintProvider _labelPrintProvider;
    /// <summary>
    /// Its Settings supply the printer names, collate flags and label size used below, and each
    /// method reads them when it starts rather than caching them here.
    /// </summary>
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly ShipOrderLabelPrintHelper _shipOrderLabelPrintHelper;
    private readonly InvoiceService _invoiceService;
    private readonly ShippingScheduleService _shippingScheduleService;
    private readonly EcommerceShippingScheduleService _ecommerceShippingScheduleService;
    private readonly PickOrderPrintService _pickOrderPrintService;
    private readonly ReportStreamManager _reportStreamManager;
    /// <summary>
    /// Used only by PrintCaseLabels, to ask whether case labels that sit inside boxes should be
    /// printed.
    /// </summary>
    private readonly MessageDialog _messageDialog;
    private readonly ShipOrderMapper _shipOrderMapper;

    public ShipOrderPrintManager(
        ShipOrderPrintService shipOrderPrintService,
        ShipOrderReportService shipOrderReportService,
        InvoicePrintService invoicePrintService,
        InvoiceService invoiceService,
        ShipOrderLabelPrintHelper shipOrderLabelPrintHelper,
        ShippingScheduleService shippingScheduleService,
        MessageDialog messageDialog,
        FileStorageService fileStorageService,
        CompanySettingsProvider companySettingsProvider,
        ShipOrderService shipOrderService,
        PrinterSettingManager printerSettingManager,
        EcommerceShippingScheduleService ecommerceShippingScheduleService,
        PickOrderPrintService pickOrderPrintService,
        ReportStreamManager reportStreamManager,
        BillOfLadingPrintService billOfLadingPrintService,
        LabelPrintProvider labelPrintProvider,
        ShipOrderMapper shipOrderMapper)
    {
        _shipOrderPrintService = shipOrderPrintService;
        _shipOrderReportService = shipOrderReportService;
        _invoicePrintService = invoicePrintService;
        _invoiceService = invoiceService;
        _shipOrderLabelPrintHelper = shipOrderLabelPrintHelper;
        _shippingScheduleService = shippingScheduleService;
        _messageDialog = messageDialog;
        _fileStorageService = fileStorageService;
        _companySettingsProvider = companySettingsProvider;
        _shipOrderService = shipOrderService;
        _printerSettingManager = printerSettingManager;
        _ecommerceShippingScheduleService = ecommerceShippingScheduleService;
        _pickOrderPrintService = pickOrderPrintService;
        _reportStreamManager = reportStreamManager;
        _billOfLadingPrintService = billOfLadingPrintService;
        _labelPrintProvider = labelPrintProvider;
        _shipOrderMapper = shipOrderMapper;
    }

    /// <summary>
    /// Prints every document kind the send-to-pick dialog selected, in a fixed order: pick list,
    /// packing slip, bill of lading, external packing slip, invoice, cases, grouped cases, pallets,
    /// integration labels, SO/PO address labels, generic pallet labels and address pallet labels. A
    /// null result or null PrintTypes prints nothing.
    /// </summary>
    public async Task PrintByDialogResult(
        SendToPickDialogResultModel result,
        IList<long> orderIds,
        bool showPrintPreview = true, 
        bool orderByRouteStop = false)
    {
        if (result?.PrintTypes == null)
        {
            return;
        }

        try
        {
            // The ship orders are loaded once and reused by the bill of lading, external packing
            // slip, case label and generic label branches. The other branches pass orderIds on and
            // let their callee load what it needs.
            var shipOrders = await _shipOrderService.List(orderIds, false);
            var printerSettings = _printerSettingManager.Settings;
            var pickOrderPrinter = printerSettings.PickOrderPdfPrinter;
            var packingSlipPrinter = printerSettings.PackingSlipPdfPrinter;
            var invoicePrinter = printerSettings.InvoicePdfPrinter;
            var caseLabelPrinter = printerSettings.CaseLabelPrinter;
            var groupedCaseLabelPrinter = printerSettings.GroupedCaseLabelPrinter;
            var palletPrinter = printerSettings.PalletLabelPrinter;
            var integrationLabelsPrinter = printerSettings.LtlLabelPrinter;
            // selectedPrinter carries over between branches. A branch whose own printer setting is
            // empty reuses the printer of the last branch that set one, or the empty string if
            // none has. For example, with pick list printer P and no packing slip printer, the
            // packing slips also go to P.
            string selectedPrinter = string.Empty;
            if (result.PrintTypes.Contains(OrderPrintDialogTypes.PickList))
            {
                selectedPrinter = !string.IsNullOrEmpty(pickOrderPrinter) ? pickOrderPrinter : selectedPrinter;

                // These ids come from the dialog's pick orders, not from orderIds. Entries without
                // an id are dropped and duplicates are removed, and a null PickOrders list passes
                // null on.
                var pickOrderIds = result.PickOrders?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).Distinct().ToList();
                await _pickOrderPrintService.PrintMultiReport(null, pickOrderIds, selectedPrinter, false, printerSettings.PickOrderPdfPrinterCollate, orderByRouteStop);
            }

            if (result.PrintTypes.Contains(OrderPrintDialogTypes.PackingSlip))
            {
                selectedPrinter = !string.IsNullOrEmpty(packingSlipPrinter) ? packingSlipPrinter : selectedPrinter;
                // Packing slips are built from the ids with printByOrderQty off, checkCopiesCount
                // on and printByDeposit off. Collation follows the packing slip printer setting.
                await PrintReport(null, orderIds, selectedPrinter, false, true, false, printerSettings.PackingSlipPdfPrinterCollate);
            }

            if (result.PrintTypes.Contains(OrderPrintDialogTypes.BillOfLading))
            {
                // Bills of lading ignore selectedPrinter; PrintExternalBillOfLadings reads the
                // BillOfLadingPrinter setting itself.
                await PrintExternalBillOfLadings(null, shipOrders);
            }

            if (result.PrintTypes.Contains(OrderPrintDialogTypes.ExternalPackingSlip))
            {
                // Orders without an id are skipped, and orders with no stored external packing
                // slip add nothing.
                await PrintExternalReportByShipOrderIds(null, shipOrders.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList());
            }

            if (result.PrintTypes.Contains(OrderPrintDialogTypes.Invoice))
            {
                selectedPrinter = !string.IsNullOrEmpty(invoicePrinter) ? invoicePrinter : selectedPrinter;
                // This branch and the case label branch are the only ones that pass
                // showPrintPreview on. Invoices are looked up from the ship order ids.
                await PrintInvoices(null, orderIds, showPrintPreview, selectedPrinter, true);
            }

            if (result.PrintTypes.Contains(OrderPrintDialogTypes.Cases))
            {
                selectedPrinter = !string.IsNullOrEmpty(caseLabelPrinter) ? caseLabelPrinter : selectedPrinter;
                await PrintCaseLabels(null, shipOrders, showPrintPreview, selectedPrinter);
            }

            if (result.PrintTypes.Contains(OrderPrintDialogTypes.GroupedCases))
            {
                var pickOrderIds = result.PickOrders?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).Distinct().ToList();
                // Grouped case labels take the same pick order ids as the pick list, and no
                // printer name is passed from here.
                await _pickOrderPrintService.PrintGroupedCaseLabels(pickOrderIds);
            }

            if (result.PrintTypes.Contains(OrderPrintDialogTypes.Pallets))
            {
                selectedPrinter = !string.IsNullOrEmpty(palletPrinter) ? palletPrinter : selectedPrinter;
                await PrintPallet(null, orderIds, selectedPrinter);
            }

            if (result.PrintTypes.Contains(OrderPrintDialogTypes.IntegrationLabels))
            {
                selectedPrinter = !string.IsNullOrEmpty(integrationLabelsPrinter) ? integrationLabelsPrinter : selectedPrinter;
                // Integration labels go through PrintStampsLabels with the packing slip kept on
                // the labels. That method also prints any Pelvevex and external packing slips for
                // these orders.
                await PrintStampsLabels(null, orderIds, selectedPrinter);
            }

            if (result.PrintTypes.Contains(OrderPrintDialogTypes.SoPoAddressLabel))
            {
                await _shipOrderLabelPrintHelper.PrintSoPoAddressLabels(null, orderIds, null, 1);
            }

            if (result.PrintTypes.Contains(OrderPrintDialogTypes.GenericPalletLabel))
            {
                // The pallet count may be fractional, so it is rounded up: 2.3 passes 3 on. A
                // missing count passes null.
                int? pallets = result.PalletsCount.HasValue
                    ? (int?)Math.Ceiling(result.PalletsCount.Value)
                    : null;
                await _labelPrintProvider.PrintGenericLabelsByShipOrderIds(shipOrders.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(), pallets);
            }

            if (result.PrintTypes.Contains(OrderPrintDialogTypes.AddressPalletLabel))
            {
                await _shipOrderLabelPrintHelper.PrintPalletAddressLabels(null, orderIds, null);
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Runs CheckPackingItems over the whole list first, then builds one packing slip report per
    /// already-loaded order and prints them. If collate is off or no printer name is given, all
    /// reports become one document whose page numbering is not continuous across the merged
    /// reports. If both are present, each report is sent as its own job.
    /// </summary>
    public async Task PrintReport(BaseChildControl window, IList<ShipOrderModel> shipOrders, string printerName = null, bool printByOrderQty = false, bool checkCopiesCount = false, bool collate = false)
    {
        _shipOrderPrintService.CheckPackingItems(shipOrders);
            
        var reports = new List<XtraReport>();
        foreach (var shipOrder in shipOrders)
        {
            // copiesCount is fixed at 1 here. checkCopiesCount is forwarded, and BuildReport
            // handles it.
            var report = await _shipOrderPrintService.BuildReport(shipOrder, shipOrder.ShipOrderItems, false, printByOrderQty, checkCopiesCount, copiesCount: 1);
            reports.Add(report);
        }

        if (!collate || string.IsNullOrEmpty(printerName))
        {
            var reportMerge = new XtraReport();
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            
            // The empty merge report is rendered first so that it has a document for
            // ModifyDocument to add the other reports' pages to.
            await reportMerge.CreateDocumentAsync();
            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));

            await PrintHelperEx.PrintReportAsync(reportMerge, window, printerName);
        }
        else
        {
            foreach (var report in reports)
            {
                await PrintHelperEx.PrintReportAsync(report, window, printerName);
            }
        }
    }

    /// <summary>
    /// Follows the same printing rules as the overload above. Here, however, the service loads the
    /// orders and builds all the reports from the ids, and printByDeposit can be forwarded.
    /// </summary>
    public async Task PrintReport(BaseChildControl window, IList<long> shipOrderIds, string printerName = null, bool printByOrderQty = false, bool checkCopiesCount = false, bool printByDeposit = false, bool collate = false)
    {
        var reports = await _shipOrderPrintService.BuildReport(shipOrderIds, false, printByOrderQty, checkCopiesCount, printByDeposit);

        if (!collate || string.IsNullOrEmpty(printerName))
        {
            var reportMerge = new XtraReport();
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            
            await reportMerge.CreateDocumentAsync();
            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));

            await PrintHelperEx.PrintReportAsync(reportMerge, window, printerName);
        }
        else
        {
            foreach (var report in reports)
            {
                await PrintHelperEx.PrintReportAsync(report, window, printerName);
            }
        }
    }

    /// <summary>
    /// The invoices that belong to the ship orders are loaded first and then printed by their own
    /// ids. The two false arguments go through to InvoicePrintService unchanged.
    /// </summary>
    public async Task PrintInvoices(BaseChildControl window, IList<long> orderIds, bool showPrintPreview = false, string printerName = null, bool checkCopiesCount = false)
    {
        var invoices = await _invoiceService.LoadInvoiceModelsByShipOrderIds(orderIds);
        await _invoicePrintService.PrintReport(window, invoices.Select(x => x.Id!.Value).ToList(), false, false, showPrintPreview, printerName, checkCopiesCount);
    }

    public async Task PrintPallet(BaseChildControl window, IList<long> orderIds, string printerName)
    {
        // The helper receives a fixed count argument of 1 together with the window and printer
        // name.
        await _shipOrderLabelPrintHelper.PrintPalletLabels(window, orderIds, printerName, 1);
    }

    public async Task PrintPickList(BaseChildControl window, IList<long> orderIds, bool showPreview, string printerName)
    {
        // Schedule items are grouped by the first id in each item's ShipOrderIds. An item linked
        // to several ship orders therefore appears only under the first of them, and items with no
        // ids share the default key.
        var scheduleItems = await _shippingScheduleService.LoadScheduleItems(orderIds, true);

        var groupedItems = scheduleItems.GroupBy(x => x.ShipOrderIds.FirstOrDefault())
            .Select(x => new KeyValuePair<long?, IList<ScheduleShippingItemDto>>(x.Key, x.ToList()))
            .ToList();

        await _shipOrderPrintService.PrintPickReport(window, groupedItems, showPreview, printerName);
    }

    public async Task PrintCaseLabels(BaseChildControl window, IList<ShipOrderModel> shipOrders, bool showPreview, string printerName, bool groupByItems = false)
    {
        // Labels in boxes are printed by default. The question is asked only when some order has a
        // General packing item whose grandparent packing item is a ParcelArea, and any answer
        // other than Yes turns it off.
        bool printCaseLabelsInBoxes = true;
        if (shipOrders.Any(shipOrder => shipOrder.PackingItems.Any(x =>
                x.FreightPacking.Type == FreightPackingType.General && x.ParentPackingItem?.ParentPackingItem is { FreightPacking.Type: FreightPackingType.ParcelArea })))
        {
            printCaseLabelsInBoxes = 
                _messageDialog.Show("Do you want to print case labels that in the Boxes?") == System.Windows.MessageBoxResult.Yes;
        }

        var orders = new List<KeyValuePair<ShipOrderModel, IList<ShipOrderItemModel>>>();
        foreach (var order in shipOrders)
        {
            // Only items with both QtyCasePack and CasePack set can produce case labels, and
            // orders with none are left out entirely. If no order qualifies, the method returns
            // before printing, even after the question above was asked.
            var caseOrderItems = order.ShipOrderItems.Where(x => x.QtyCasePack.HasValue && x.CasePack.HasValue).ToList();

            if (caseOrderItems.Any())
            {
                orders.Add(new KeyValuePair<ShipOrderModel, IList<ShipOrderItemModel>>(order, caseOrderItems));
            }
        }

        if (!orders.Any()) return;

        await _shipOrderLabelPrintHelper.PrintCaseLabels(window, orders, printCaseLabelsInBoxes, groupByItems, printerName);
    }

    /// <summary>
    /// Prints the integration labels for the ship orders together with their paperwork, in three
    /// separate jobs: Pelvevex labels, label reports, and full-size external or Pelvevex packing
    /// slips. A preview of any FedEx international documents follows. printerName overrides the LTL
    /// label printer, and trackingNumber is passed through to the data source builders.
    /// </summary>
    public async Task PrintStampsLabels(
        BaseChildControl window,
        IList<long> shipOrderIds,
        string printerName,
        bool doNotPrintPackingSlip = false,
        string trackingNumber = null)
    {
        var printerSettings = _printerSettingManager.Settings;
        string ltlLabelPrinter = printerName;
        string packingSlipWithLabelPdfPrinter = printerSettings.PackingSlipWithLabelPdfPrinter;
        string fullSizePrinter = printerSettings.PackingSlipPdfPrinter;
        
        // An empty or null printerName falls back to the LtlLabelPrinter setting.
        if (string.IsNullOrEmpty(ltlLabelPrinter))
        {
            ltlLabelPrinter = printerSettings.LtlLabelPrinter;
        }
        var dataSources = await _shipOrderReportService.BuildLtlReportDataSources(
            shipOrderIds,
            trackingNumber);

        // Full ship orders are loaded only for data sources flagged GeneratePelvevexLabel. Only
        // those orders need their items and packing items for the Pelvevex packing slip built
        // below.
        var shipOrders = await _shipOrderService.List(dataSources
            .Where(x => x.GeneratePelvevexLabel && x.Id != null)
            .Select(x => x.Id!.Value)
            .Distinct()
            .ToList());
        
        // If the service returns no data sources, nothing prints at all, including the
        // international preview at the end.
        if (!dataSources.Any())
        {
            return;
        }
        
        // Company logos are filled in for every data source that implements ICompanyLogo before
        // any report is rendered.
        await _reportStreamManager.FillStream(dataSources.OfType<ICompanyLogo>().ToList());
        
        var loadDataSourcesTask = new List<Task>();
        foreach (var dataSource in dataSources)
        {
            // Every data source gets the configured label size, or the enum's default value when
            // none is set.
            dataSource.LabelSize = printerSettings.LtlLabelSize.GetValueOrDefault();
            
            // Each data source's files are loaded on a thread pool task. Every task writes only to
            // its own data source, and WhenAll below waits for all of them before any report reads
            // the images or PDFs.
            var dataSourceTask = Task.Run(async () =>
            {
                if (dataSource.StampsLabelImageId != null)
                {
                    dataSource.StampsLabelImage = await _fileStorageService.Load(dataSource.StampsLabelImageId);
                }   
                // The external PDF is loaded only when it will be printed, using the same
                // condition the loop further down checks.
                if (dataSource.ExternalPdfId != null && !dataSource.DoNotPrintExternalPackingSlip)
                {
                    dataSource.ExternalPdf = await _fileStorageService.Load(dataSource.ExternalPdfId);
                }
            });
            
            loadDataSourcesTask.Add(dataSourceTask);
        }
        
        await Task.WhenAll(loadDataSourcesTask);
        
        var reportMerge = new XtraReport();
        await reportMerge.CreateDocumentAsync();
            
        var reports = new List<XtraReport>();
        
        // Three separate merge documents are kept because each group goes to a different printer.
        var pelvevexReportMerge = new XtraReport();
        await pelvevexReportMerge.CreateDocumentAsync();
            
        var pelvevexReports = new List<XtraReport>();
        
        var externalReportMerge = new XtraReport();
        await externalReportMerge.CreateDocumentAsync();
            
        var externalPdfReports = new List<XtraReport>();
        
        // DistinctBy keeps the first data source for each Id, so an order with several data
        // sources adds its external or Pelvevex packing slip only once. The label loop below still
        // renders every data source.
        foreach (var dataSource in dataSources.DistinctBy(x=>x.Id))
        {
            if (dataSource.ExternalPdfId != null && !dataSource.DoNotPrintExternalPackingSlip)
            {
                // This clears SONumber on the same object that the label loop below renders. That
                // order's label report then gets the same treatment that doNotPrintPackingSlip
                // gives to all of them.
                dataSource.SONumber = null;
                var pdf = new PdfReport()
                {
                    PdfStream = dataSource.ExternalPdf
                };
                await pdf.CreateDocumentAsync();
                externalPdfReports.Add(pdf);
            }
            else
            {
                // An order without an external PDF gets a generated Pelvevex packing slip and
                // labels only when GeneratePelvevexLabel is set and packing slips are not
                // suppressed. Other orders add nothing to these two groups.
                if (!dataSource.DoNotPrintExternalPackingSlip && dataSource.GeneratePelvevexLabel)
                {
                    // currentShipOrder is null when the list call above returned no order for this
                    // id, and the null-conditional arguments then pass nulls to the service.
                    var currentShipOrder = shipOrders.FirstOrDefault(x => x.Id == dataSource.Id);
                    var dspRow = await _shipOrderReportService.CreateOrderDataSource(
                        currentShipOrder, currentShipOrder?.ShipOrderItems, currentShipOrder?.PackingItems, false, true);
                    var pelvevexReport = new OMS.Reports.ShipOrder.PelvevexPackingSlip.PelvevexPackingSlipReport();
                    pelvevexReport.DataSource = new [] { dspRow };
                    await pelvevexReport.CreateDocumentAsync();
                    // The generated packing slip joins the external PDFs, so it prints full size
                    // on the packing slip printer, while its labels go with the Pelvevex group.
                    externalPdfReports.Add(pelvevexReport);
                            
                    var labelDataSources = await _shipOrderReportService.CreatePelvevexLabelDataSource(currentShipOrder, trackingNumber);
                    foreach (var labelDataSource in labelDataSources)
                    {
                        var pelvevexLabelReport = new OMS.Reports.Label.PelvevexLabel.PelvevexLabelReport();
                        pelvevexLabelReport.DataSource = new [] { labelDataSource };
                        await pelvevexLabelReport.CreateDocumentAsync();
                        pelvevexReports.Add(pelvevexLabelReport);
                    }
                }
            }
        }

        // Every data source, duplicates included, gets its own StampsShipOrderReport, and
        // doNotPrintPackingSlip clears SONumber on all of them.
        foreach (var dataSource in dataSources)
        {
            if (doNotPrintPackingSlip)
            {
                dataSource.SONumber = null;
            }
            
            var report = new OMS.Reports.ShipOrder.LtlIntegration.StampsShipOrderReport();
            report.DataSource = new [] { dataSource };
            await report.CreateDocumentAsync();
            reports.Add(report);
        }

        if (pelvevexReports.Any())
        {
            var pelvevexPages = pelvevexReports.SelectMany(r => r.Pages).ToList();
            pelvevexReportMerge.ModifyDocument(x => x.AddPages(pelvevexPages));
            // Each group is printed only when it has reports, and each goes to its own printer:
            // Pelvevex labels to the packing-slip-with-label printer, label reports to the LTL
            // label printer, and full-size PDFs to the packing slip printer.
            PrintHelperEx.PrintReport(pelvevexReportMerge, window, packingSlipWithLabelPdfPrinter);
        }

        if (reports.Any())
        {
            var pages = reports.SelectMany(r => r.Pages).ToList();
            reportMerge.ModifyDocument(x => x.AddPages(pages));
            PrintHelperEx.PrintReport(reportMerge, window, ltlLabelPrinter);
        }

        if (externalPdfReports.Any())
        {
            var externalPages = externalPdfReports.SelectMany(r => r.Pages).ToList();
            externalReportMerge.ModifyDocument(x => x.AddPages(externalPages));
            PrintHelperEx.PrintReport(externalReportMerge, window, fullSizePrinter);
        }

        // International shipment data is looked up from the requested ids. When any exists, it is
        // shown as a FedEx international print preview instead of being sent to a printer.
        var international = await _ecommerceShippingScheduleService.LoadInternationalShipmentDataSource(shipOrderIds);

        if (international != null && international.Count > 0)
        {
            var intRep = new OMS.Reports.Ecommerce.FedExInternationalReport.FedExInternationalReport
            {
                DataSource = international.ToArray()
            };

            PrintHelper.ShowPrintPreview(window, intRep);
        }
    }

    /// <summary>
    /// Prints one Pelvevex packing slip for a single order: 4x6 when isSmall is set, and full size
    /// otherwise. No printer name is passed.
    /// </summary>
    public async Task PrintPelvevexPackingSlipReport(BaseChildControl window, ShipOrderModel model, IList<ShipOrderItemModel> items, bool isSmall)
    {
        var reportMerge = new XtraReport();
        await reportMerge.CreateDocumentAsync();
            
        var reports = new List<XtraReport>();
        
        var dspRow = await _shipOrderReportService.CreateOrderDataSource(
            model, items, model.PackingItems, false, true);
        if (isSmall)
        {
            var pelvevexReport = new OMS.Reports.ShipOrder.PelvevexPackingSlip.PelvevexPackingSlip4_x6();
            pelvevexReport.DataSource = new [] { dspRow };
            await pelvevexReport.CreateDocumentAsync();
            reports.Add(pelvevexReport);    
        }
        else
        {
            var pelvevexReport = new OMS.Reports.ShipOrder.PelvevexPackingSlip.PelvevexPackingSlipReport();
            pelvevexReport.DataSource = new [] { dspRow };
            await pelvevexReport.CreateDocumentAsync();
            reports.Add(pelvevexReport);
        }

        reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));
        PrintHelperEx.PrintReport(reportMerge, window);
    }
    
    /// <summary>
    /// Prints one Pelvevex label report for each data source of the order as a single job. A null
    /// or empty data source list prints nothing.
    /// </summary>
    public async Task PrintPelvevexLabel(BaseChildControl window, ShipOrderModel model)
    {
        var dataSources = await _shipOrderReportService.CreatePelvevexLabelDataSource(model);
        if (dataSources == null || dataSources.Count == 0)
        {
            return;
        }
        
        var reportMerge = new XtraReport();
        await reportMerge.CreateDocumentAsync();
            
        var reports = new List<XtraReport>();
        
        foreach (var dataSource in dataSources)
        {
            var pelvevexReport = new OMS.Reports.Label.PelvevexLabel.PelvevexLabelReport();
            pelvevexReport.DataSource = new [] { dataSource };
            await pelvevexReport.CreateDocumentAsync();
            reports.Add(pelvevexReport);
        }

        reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));
        PrintHelperEx.PrintReport(reportMerge, window);
    }

    /// <summary>
    /// The schedule report methods here build nothing themselves. Each one awaits a
    /// ShipOrderReportService call and returns the resulting stream.
    /// </summary>
    public async Task<Stream> CreateShippingScheduleListPdfReport(ShippingScheduleGroupedByZoneReportFilter filter)
    {
        return await _shipOrderReportService.CreateShippingScheduleListPdfReport(filter);
    }

    public async Task<Stream> CreateShippingScheduleAwaitingPOsPdfReport(ShippingScheduleAwaitingPOsReportFilter filter)
    {
        return await _shipOrderReportService.CreateShippingScheduleAwaitingPOsPdfReport(filter);
    }

    public async Task<Stream> CreateShippingScheduleListGroupedByZone(ShippingScheduleGroupedByZoneReportFilter filter)
    {
        return await _shipOrderReportService.CreateShippingScheduleListPdfReport(filter);
    }

    public async Task<Stream> CreateShippingScheduleListExcelReport(ReportFilter<ShippingScheduleFilter> filter)
    {
        return await _shipOrderReportService.CreateShippingScheduleListExcelReport(filter);
    }
    
    public async Task<Stream> CreateShippingSchedule3PlExcelReport(ReportFilter<ShippingScheduleFilter> filter)
    {
        return await _shipOrderReportService.CreateShippingSchedule3PlExcelReport(filter);
    }

    /// <summary>
    /// Looks up the stored external packing slip ids for the orders and prints them as one job. If
    /// none are found, it returns without printing.
    /// </summary>
    public async Task PrintExternalReportByShipOrderIds(BaseChildControl window, IList<long> shipOrderIds)
    {
        var externalPdfIds = await _shipOrderReportService.LoadExternalPackingSlipIds(shipOrderIds);
        if (externalPdfIds.Count == 0)
        {
            return;
        }
        await PrintExternalReport(window, externalPdfIds);
    }
    
    /// <summary>
    /// Each PDF is loaded from file storage in order and wrapped in a PdfReport, so its pages can
    /// join one merged document sent to the packing slip printer.
    /// </summary>
    public async Task PrintExternalReport(BaseChildControl window, IList<long> externalPdfIds)
    {
        var printerSettings = _printerSettingManager.Settings;
        string selectedPrinter = printerSettings.PackingSlipPdfPrinter;
        var reportMerge = new XtraReport();
        await reportMerge.CreateDocumentAsync();
            
        var reports = new List<XtraReport>();
        
        foreach (var externalPdfId in externalPdfIds)
        {
            var stream = await _fileStorageService.Load(externalPdfId);
            var pdf = new PdfReport()
            {
                PdfStream = stream
            };
            await pdf.CreateDocumentAsync();
            reports.Add(pdf);
        }
        
        var externalPages = reports.SelectMany(r => r.Pages).ToList();
        reportMerge.ModifyDocument(x => x.AddPages(externalPages));
        await PrintHelperEx.PrintReportAsync(reportMerge, window, selectedPrinter);
    }

    /// <summary>
    /// Builds the grouped-by-zone list and prints it with no window on the printer set for it.
    /// Missing settings leave the printer name null.
    /// </summary>
    public async Task PrintListGroupedByZoneReport(ShippingScheduleGroupedByZoneReportFilter filter)
    {
        var printerSettings = _printerSettingManager.Settings ;
        string selectedPrinter = printerSettings?.ShippingScheduleGroupedByZonePdfPrinter;
        var reportMerge = await BuildListGroupedByZoneReport(filter);
        await PrintHelperEx.PrintReportAsync(reportMerge, null, selectedPrinter);
    }

    /// <summary>
    /// Builds the schedule list grouped by zone as one document of all the zones' pages (landscape
    /// when the printer settings ask for it), without printing it.
    /// </summary>
    public async Task<XtraReport> BuildListGroupedByZoneReport(ShippingScheduleGroupedByZoneReportFilter filter)
    {
        var printerSettings = _printerSettingManager.Settings ;
        // Missing settings or an unset flag mean portrait.
        var isLandscape = printerSettings?.ShippingScheduleGroupedByZoneLandscape ?? false;
        var dataSources = await _shipOrderReportService.CreateShippingScheduleListGroupedByZoneDataSource(filter);
        var reportMerge = new XtraReport();
        await reportMerge.CreateDocumentAsync();

        var reports = new List<XtraReport>();
        // Each data source becomes its own report, so its pages stay separate, and the reports
        // follow the order in which the service returned them.
        foreach (var dataSource in dataSources)
        {
            XtraReport report;
            if (isLandscape)
            {
                report = new OMS.Reports.ShippingSchedule.ShippingScheduleGroupedByZoneLandscapeReport()
                {
                    DataSource = new[] { dataSource }
                };
            }
            else
            {
                report = new OMS.Reports.ShippingSchedule.ShippingScheduleGroupedByZoneReport()
                {
                    DataSource = new[] { dataSource }
                };
            }

            await report.CreateDocumentAsync();
            reports.Add(report);
        }

        reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));
        return reportMerge;
    }

    /// <summary>
    /// Prints on the printer set for the grouped-by-zone schedule, with no window.
    /// </summary>
    public async Task PrintAwaitingPOsReport(ShippingScheduleAwaitingPOsReportFilter filter, CancellationToken cancellationToken = default)
    {
        var printerSettings = _printerSettingManager.Settings;
        string selectedPrinter = printerSettings?.ShippingScheduleGroupedByZonePdfPrinter;
        var reportMerge = await BuildAwaitingPOsReport(filter, cancellationToken);
        await PrintHelperEx.PrintReportAsync(reportMerge, null, selectedPrinter);
    }

    /// <summary>
    /// Builds the awaiting-POs report as one document of all its pages, without printing it.
    /// </summary>
    public async Task<XtraReport> BuildAwaitingPOsReport(ShippingScheduleAwaitingPOsReportFilter filter, CancellationToken cancellationToken = default)
    {
        // The token is passed only to the data source load, and rendering the reports afterwards
        // does not observe it.
        var dataSources = await _shipOrderReportService.BuildShippingScheduleAwaitingPOsDataSources(filter, cancellationToken);
        var reportMerge = new XtraReport();
        await reportMerge.CreateDocumentAsync();

        var reports = new List<XtraReport>();
        foreach (var dataSource in dataSources)
        {
            var report = new OMS.Reports.ShippingSchedule.ShippingScheduleAwaitingPOsReport()
            {
                DataSource = new[] { dataSource }
            };

            await report.CreateDocumentAsync();
            reports.Add(report);
        }

        reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));
        return reportMerge;
    }

    /// <summary>
    /// Prints each order's full document set. For each order: its stored label file PDF when one
    /// exists and external packing slips are allowed; otherwise a Pelvevex packing slip with labels
    /// when that is enabled; otherwise the standard ship order report. Its bills of lading and PDF
    /// important documents follow. PrintTwoShipOrders doubles the label file PDF and the Pelvevex
    /// packing slip.
    /// </summary>
    public async Task PrintShipOrderDocuments(BaseChildControl window, IList<long> shipOrderIds)
    {
        var companySettings = await _companySettingsProvider.Get();
            
        var printerSettings = _printerSettingManager.Settings;
        var packingSlipPrinter = printerSettings.PackingSlipPdfPrinter ?? string.Empty;
        var packingSlipWithLabelPdfPrinter = printerSettings.PackingSlipWithLabelPdfPrinter ?? string.Empty;
        var bolPrinter = printerSettings.BillOfLadingPrinter ?? string.Empty;
        // Null printer settings are turned into empty strings first, so two unset printers count
        // as the same and take the combined path. For example, packing slip printer A and BOL
        // printer A combine, while A and B split.
        var isPackingSlipAndBolTheSame = packingSlipPrinter == bolPrinter;
        
        var shipOrders = await _shipOrderService.List(shipOrderIds);
        
        // Four merge documents are created: combined packing slip plus BOL, Pelvevex with labels,
        // split packing slip and split BOL. Besides the with-label document, only the combined
        // document or the split pair gets pages, depending on isPackingSlipAndBolTheSame.
        var shipOrderReportMerge = new XtraReport();
        shipOrderReportMerge.PrintingSystem.ContinuousPageNumbering = false;
        await shipOrderReportMerge.CreateDocumentAsync();
        var shipOrderWithLabelReportMerge = new XtraReport();
        shipOrderWithLabelReportMerge.PrintingSystem.ContinuousPageNumbering = false;
        await shipOrderWithLabelReportMerge.CreateDocumentAsync();
        var billOfLadingReportMerge = new XtraReport();
        billOfLadingReportMerge.PrintingSystem.ContinuousPageNumbering = false;
        await billOfLadingReportMerge.CreateDocumentAsync();
        var packingSlipReportMerge = new XtraReport();
        packingSlipReportMerge.PrintingSystem.ContinuousPageNumbering = false;
        await packingSlipReportMerge.CreateDocumentAsync();

        foreach (var shipOrder in shipOrders)
        {
            var shipOrderReports = new List<XtraReport>();
            var shipOrderWithLabelReports = new List<XtraReport>();
            var importantDocumentReports = new List<XtraReport>();

            var doNotPrintExternalPackingSlip = shipOrder.LabelPrintSettings?.DoNotPrintExternalPackingSlip ?? false;
            var generatePelvevexLabel = shipOrder.LabelPrintSettings?.GeneratePelvevexLabel ?? false;

            // The stored label file is used as the packing slip whenever it exists and external
            // packing slips are allowed, even if GeneratePelvevexLabel is also set.
            if (!doNotPrintExternalPackingSlip && shipOrder.LabelFileId != null)
            {
                var stream = await _fileStorageService.Load(shipOrder.LabelFileId!.Value);
                var pdf = new PdfReport()
                {
                    PdfStream = stream
                };
                await pdf.CreateDocumentAsync();
                shipOrderReports.Add(pdf);

                if (companySettings.PrintTwoShipOrders)
                {
                    // The first PdfReport keeps the original stream, so the second copy reads from
                    // its own MemoryStream. The source is rewound before copying and the copy is
                    // rewound before use, so both start at the first byte.
                    var memoryStream = new MemoryStream();
                    stream.Seek(0, SeekOrigin.Begin);
                    await stream.CopyToAsync(memoryStream);
                    memoryStream.Seek(0, SeekOrigin.Begin);

                    var pdf2 = new PdfReport
                    {
                        PdfStream = memoryStream
                    };
                    await pdf2.CreateDocumentAsync();
                    shipOrderReports.Add(pdf2);
                }
            }
            else
            {
                // With the Pelvevex option, the packing slip and its labels go into the with-label
                // document, not the ordinary packing slip document.
                if (!doNotPrintExternalPackingSlip && generatePelvevexLabel)
                {
                    var dspRow = await _shipOrderReportService.CreateOrderDataSource(
                        shipOrder, shipOrder.ShipOrderItems, shipOrder.PackingItems, false, true);
                    var pelvevexReport = new OMS.Reports.ShipOrder.PelvevexPackingSlip.PelvevexPackingSlipReport();
                    pelvevexReport.DataSource = new[] { dspRow };
                    await pelvevexReport.CreateDocumentAsync();
                    shipOrderWithLabelReports.Add(pelvevexReport);

                    if (companySettings.PrintTwoShipOrders)
                    {
                        var pelvevexReport2 = new OMS.Reports.ShipOrder.PelvevexPackingSlip.PelvevexPackingSlipReport();
                        pelvevexReport2.DataSource = new[] { dspRow };
                        await pelvevexReport2.CreateDocumentAsync();
                        shipOrderWithLabelReports.Add(pelvevexReport2);
                    }

                    var labelDataSources = await _shipOrderReportService.CreatePelvevexLabelDataSource(shipOrder);
                    foreach (var labelDataSource in labelDataSources)
                    {
                        var pelvevexLabelReport = new OMS.Reports.Label.PelvevexLabel.PelvevexLabelReport();
                        pelvevexLabelReport.DataSource = new [] { labelDataSource };
                        await pelvevexLabelReport.CreateDocumentAsync();
                        shipOrderWithLabelReports.Add(pelvevexLabelReport);
                    }
                }
                else
                {
                    // The standard report is built with checkCopiesCount on and a copy count of 1.
                    // PrintTwoShipOrders adds no second copy on this path.
                    var shipOrderReport = await _shipOrderPrintService.BuildReport(shipOrder, shipOrder.ShipOrderItems, false, false, true, 1);
                    shipOrderReports.Add(shipOrderReport);   
                }
            }
            
            // The order and its items are mapped to the shapes that BuildReportsList takes. Null
            // ShipOrderItems passes null items on.
            var shipOrderHeader = _shipOrderMapper.Map(shipOrder);
            var shipOrderItems = shipOrder.ShipOrderItems?.Select(_shipOrderMapper.Map).ToList();
            
            var billOfLadingReports = await _billOfLadingPrintService.BuildReportsList(shipOrderHeader, shipOrderItems);
            
            // Important documents are files attached to this ship order. Only files whose original
            // name ends in .pdf, in any letter case, are printed, and the others are skipped.
            var importantDocuments = await _fileStorageService.List(shipOrder.Id, StorageSourceType.ShipOrder, null, [AttachmentDocumentType.ImportantDocument]);
            foreach (var importantDoc in importantDocuments)
            {
                var extension = Path.GetExtension(importantDoc.OriginalFileName);
                if (extension.ToLower() != ".pdf")
                {
                    continue;
                }
                var stream = await _fileStorageService.Load(importantDoc.Id);
                var pdf = new PdfReport()
                {
                    PdfStream = stream
                };
                await pdf.CreateDocumentAsync();
                importantDocumentReports.Add(pdf);
            }

            //ordered combine
            shipOrderWithLabelReportMerge.ModifyDocument(x => x.AddPages(shipOrderWithLabelReports.SelectMany(r => r.Pages)));
            
            // On the combined path, each order's pages stay together in this sequence: packing
            // slip, bills of lading, then important documents, before the next order starts. On
            // the split path, the important documents follow the packing slip, and the bills of
            // lading gather in their own document.
            if(isPackingSlipAndBolTheSame)
            {
                shipOrderReportMerge.ModifyDocument(x => x.AddPages(shipOrderReports.SelectMany(r => r.Pages)));
                
                shipOrderReportMerge.ModifyDocument(x => x.AddPages(billOfLadingReports.SelectMany(r => r.Pages)));
                
                shipOrderReportMerge.ModifyDocument(x => x.AddPages(importantDocumentReports.SelectMany(r => r.Pages)));
            }
            else
            {
                packingSlipReportMerge.ModifyDocument(x => x.AddPages(shipOrderReports.SelectMany(r => r.Pages)));
                
                packingSlipReportMerge.ModifyDocument(x => x.AddPages(importantDocumentReports.SelectMany(r => r.Pages)));
                
                billOfLadingReportMerge.ModifyDocument(x => x.AddPages(billOfLadingReports.SelectMany(r => r.Pages)));
            }
        }
        
        //print
        if (shipOrderWithLabelReportMerge.Pages.Count > 0)
        {
            // The with-label document prints only when some order added pages to it, whereas the
            // documents below are sent without such a check.
            PrintHelperEx.PrintReport(shipOrderWithLabelReportMerge, window, packingSlipWithLabelPdfPrinter);
        }

        if(isPackingSlipAndBolTheSame)
        {
            PrintHelperEx.PrintReport(shipOrderReportMerge, window, packingSlipPrinter);
        } 
        else
        {
            PrintHelperEx.PrintReport(packingSlipReportMerge, window, packingSlipPrinter);
            PrintHelperEx.PrintReport(billOfLadingReportMerge, window, bolPrinter);
        }
    }
    
    /// <summary>
    /// Builds the bills of lading for each loaded order in turn and prints them all as one job on
    /// the BillOfLadingPrinter setting. Page numbering is not continuous across the merged reports.
    /// </summary>
    public async Task PrintExternalBillOfLadings(BaseChildControl window, IList<ShipOrderModel> shipOrders)
    {
        var printerSettings = _printerSettingManager.Settings;
        var selectedPrinter = printerSettings.BillOfLadingPrinter;
        var reportMerge = new XtraReport();
        reportMerge.PrintingSystem.ContinuousPageNumbering = false;
        await reportMerge.CreateDocumentAsync();
        foreach (var shipOrder in shipOrders)
        {
            var shipOrderHeader = _shipOrderMapper.Map(shipOrder);
            var shipOrderItems = shipOrder.ShipOrderItems?.Select(_shipOrderMapper.Map).ToList();
            var billOfLadingReports = await _billOfLadingPrintService.BuildReportsList(shipOrderHeader, shipOrderItems);
            reportMerge.ModifyDocument(x => x.AddPages(billOfLadingReports.SelectMany(r => r.Pages)));
        }
        PrintHelperEx.PrintReport(reportMerge, window, selectedPrinter);
    }

    /// <summary>
    /// Prints the labels of the ship orders on the LTL label printer, with the order's packing
    /// slip on the label unless the settings give the packing slip zero copies.
    /// </summary>
    public async Task PrintLabELative(IEnumerable<long> shipOrderIds, ShipOrderBulkPrintSettings printSettings)
    {
        // A null printSettings gives null == 0, which is false, so the packing slip stays on. Only
        // an explicit zero copy count removes it.
        await PrintStampsLabels(null, shipOrderIds.ToList(), null, doNotPrintPackingSlip: printSettings?.PackingSlip.Copies == 0);
    }

    /// <summary>
    /// Prints the documents of the ship orders among the types given: the labels and the packing
    /// slips (as many as the settings' copies; zero copies leaves them out, also from the labels).
    /// With bulk all orders go out in one job per document; otherwise each order's documents are
    /// printed in turn.
    /// </summary>
    public async Task PrintAll(IList<long> shipOrderIds, IList<OrderPrintDialogTypes> printTypes, bool bulk, ShipOrderBulkPrintSettings printSettings = null)
    {
        // A fresh settings object replaces a null argument before PackingSlip is read below.
        printSettings ??= new ShipOrderBulkPrintSettings();
        // Bulk gives a single batch of all the ids; otherwise there is one batch per id. So ids 5
        // and 7 become [5] and [7], and each order's labels and packing slips print before the
        // next order's.
        var batches = bulk
            ? new List<IList<long>> { shipOrderIds }
            : shipOrderIds.Select(x => (IList<long>)new List<long> { x }).ToList();
        var printerSettings = _printerSettingManager.Settings;

        foreach (var batch in batches)
        {
            if (printTypes.Contains(OrderPrintDialogTypes.Labels))
            {
                await PrintStampsLabels(null, batch, null, doNotPrintPackingSlip: printSettings.PackingSlip.Copies == 0);
            }

            if (printTypes.Contains(OrderPrintDialogTypes.PackingSlip))
            {
                // Each copy is a separate print job for the whole batch. For example, two copies
                // with bulk print the full set of packing slips twice, and zero copies skips the
                // loop entirely.
                for (var copy = 0; copy < printSettings.PackingSlip.Copies; copy++)
                {
                    await PrintReport(null, batch, printerSettings.PackingSlipPdfPrinter, collate: printerSettings.PackingSlipPdfPrinterCollate);
                }
            }
        }
    }
}
