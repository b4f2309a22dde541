/*
 * Builds route paperwork for a shipping route and sends it to the configured route printer. One
 * path prints a single PDF that the server builds. The other path renders, for each route, a
 * manifest and then each order's document (a packing slip or invoice, customer credit, vendor
 * credit or purchase order) in stop order. In collated mode each rendered report prints right
 * away. Otherwise all reports are kept in a list and their pages are merged into one document that
 * prints at the end. Each Prepare helper fills the rows' image streams, repeats each row once per
 * copy, and uses a cached custom layout of the matching type, or the built-in report class with
 * company settings when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Core.Helpers;
using OMS.Core.Providers;
using OMS.Managers.Reports;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.ShippingRoute;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services;
using OMS.Remote.Services.Reports;
using OMS.Reports;
using OMS.Reports.Client.Services;
using OMS.Reports.Core.Helpers;
using OMS.Reports.CustomerCredit;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.CustomerCreditReport;
using OMS.Reports.DataSources.ShippingRoute;
using OMS.Reports.DataSources.VendorCredit;
using OMS.Reports.Invoice;
using OMS.Reports.PurchaseOrder;
using OMS.Reports.ReportDesigner;
using OMS.Reports.ShipOrder;
using OMS.Reports.ShippingRoute;
using OMS.Reports.VendorCredit;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Managers;

namespace OMS.ViewModels.Managers.Print
{
    /// <summary>
    /// Holds no state of its own between calls; printer and company settings are read again on each
    /// print call.
    /// </summary>
    public class ShippingRoutePrintManager
    {
        private readonly ReportDataSourceService _reportDataSourceService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly ReportStreamManager _reportStreamManager;
        private readonly CustomReportService _customReportService;
        /// <summary>
        /// Returns cached layouts by custom report id; when it returns null, every Prepare helper
        /// falls back to its built-in report class.
        /// </summary>
        private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
        private readonly FileStorageService _fileStorageService;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

        public ShippingRoutePrintManager(
            ReportDataSourceService reportDataSourceService,
            CompanySettingsProvider companySettingsProvider,
            PrinterSettingManager printerSettingManager,
            ReportStreamManager reportStreamManager,
            CustomReportService customReportService,
            IReportSettingsCacheManager reportSettingsCacheManager,
            FileStorageService fileStorageService,
            IFormBuilderSettingsManager formBuilderSettingsManager
            )
        {
            _reportDataSourceService = reportDataSourceService;
            _companySettingsProvider = companySettingsProvider;
            _printerSettingManager = printerSettingManager;
            _reportStreamManager = reportStreamManager;
            _customReportService = customReportService;
            _reportSettingsCacheManager = reportSettingsCacheManager;
            _fileStorageService = fileStorageService;
            _formBuilderSettingsManager = formBuilderSettingsManager;
        }

        /// <summary>
        /// Fails with InvalidOperationException before any data request when no route PDF printer
        /// name is set. The server returns the finished PDF as a stream, and PdfReport wraps it so
        /// it can go through the same print helper. CreateDocumentAsync must complete first, so
        /// that the pages exist when printing starts.
        /// </summary>
        public async Task PrintShippingRouteReportByIds(BuildShippingRouteReportInputModel model)
        {
            var printerSettings = _printerSettingManager.Settings;

            if (string.IsNullOrEmpty(printerSettings.RoutePaperworkPdfPrinter))
            {
                throw new InvalidOperationException("Route Paperwork printer is not configured on this Print Station.");
            }

            var streamReport = await _reportDataSourceService.CreateShippingRouteReportByIds(model);
            var reportWithDS = new PdfReport
            {
                PdfStream = streamReport
            };

            await reportWithDS.CreateDocumentAsync();
            await PrintHelperEx.PrintReportAsync(reportWithDS, printerName: printerSettings.RoutePaperworkPdfPrinter);
        }

        /// <summary>
        /// Loads all route and order data sources in one request, then walks each route in turn.
        /// Output order is that route's manifest, then its order documents sorted by stop. Copy
        /// counts come from repeated data rows, never from the printer, so every print call passes
        /// copies: 1.
        /// </summary>
        public async Task PrintShippingRouteReport(BuildShippingRouteReportInputModel model)
        {
            var settings = await _companySettingsProvider.Get();
            // Picks the zone-grouped manifest layout only when the company default manifest PDF is
            // the grouped-by-zone option; any other value uses ShippingRouteReport.
            var groupByZone = settings.DefaultManifestPdf == DefaultManifestPdf.ManifestPdfGroupedByZone;

            var printerSettings = _printerSettingManager.Settings;
            var routePrinter = printerSettings.RoutePaperworkPdfPrinter;
            // Collation needs the setting turned on and a printer name. For example, with collate
            // enabled and an empty printer name this is false, so all output is merged into one
            // job.
            var collate = printerSettings.RoutePaperworkPdfPrinterCollate && !string.IsNullOrEmpty(routePrinter);
            
            var mergedRoutes = await _reportDataSourceService.BuildShippingRouteReportDataSources(model);
            var routeDataSources = mergedRoutes.RouteDataSources.ToList();
            // Order rows of all four types share one list, appended as ship orders, vendor
            // credits, customer credits, then purchase orders. LINQ ordering is stable, so rows
            // with equal Stop and StopSequence keep this type order after sorting.
            var orderDataSources = new List<IRouteDataSource>();
            orderDataSources.AddRange(mergedRoutes.ShipOrderDataSources);
            orderDataSources.AddRange(mergedRoutes.VendorCreditDataSources);
            orderDataSources.AddRange(mergedRoutes.CustomerCreditDataSources);
            orderDataSources.AddRange(mergedRoutes.PurchaseOrderDataSources);
            var invoiceDataSources = mergedRoutes.InvoiceDataSources.ToList();
            var reportMerge = new XtraReport();
            // Turns off continuous numbering, so each report's pages keep their own page numbers
            // once merged.
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            // Builds the empty merge target up front so its Pages collection exists when
            // ModifyDocument appends pages at the end.
            await reportMerge.CreateDocumentAsync();
            var reports = new List<XtraReport>();

            foreach (var rds in routeDataSources)
            {
                // Ordinary prints always include the manifest; configurable prints include it only
                // when PrintShippingManifest is set.
                if (!model.IsConfigurablePrint || model.PrintShippingManifest)
                {
                    if (groupByZone)
                    {
                        var groupedReport = new ShippingRouteGroupedByZoneReport { DataSource = new[] {rds} };
                        await groupedReport.CreateDocumentAsync();
                        if (collate)
                        {
                            await PrintHelperEx.PrintReportAsync(groupedReport, printerName: routePrinter, copies: 1);
                        }
                        else
                        {
                            reports.Add(groupedReport);
                        }
                    }
                    else
                    {
                        // Only the ungrouped manifest has its streams filled; the grouped report
                        // receives the route row as it is.
                        await _reportStreamManager.FillStream(rds);
                        var report = new ShippingRouteReport
                        {
                            DataSource = new [] { rds },
                            HideItems = settings.PrintShippingManifestType == PrintShippingManifestType.None,
                            ShowSalesRep = settings.ShowSalesRepOnPackingSlipAndRoutePdf,
                        }; 
                        await report.CreateDocumentAsync();
                        if (collate)
                        {
                            await PrintHelperEx.PrintReportAsync(report, printerName: routePrinter, copies: 1);
                        }
                        else
                        {
                            reports.Add(report);
                        }
                    }
                }

                // Replaces a null selection with an empty list, which changes the caller's model.
                // In configurable mode an empty selection matches no orders, so only the manifest
                // can print for that route.
                if (model.ConfigurablePrintOrderIds is null)
                {
                    model.ConfigurablePrintOrderIds = new List<long>();
                }
                // Configurable mode matches the selection against each route order's Id but
                // returns its OrderId. For example, orders {Id 5, OrderId 100} and {Id 6, OrderId
                // 101} with selection [6] give [101]. Otherwise every route order that has an
                // OrderId is taken.
                var orderIds = model.IsConfigurablePrint
                    ? rds.Orders.Where(x =>
                            x.OrderId != null && x.Id != null && model.ConfigurablePrintOrderIds.Contains(x.Id.Value))
                        .Select(x => x.OrderId!.Value)
                        .ToList()
                    : rds.Orders.Where(x => x.OrderId != null).Select(x => x.OrderId!.Value).ToList();
                // Keeps the combined data source rows whose Id equals one of the route's order
                // ids, whatever their type.
                var listOrderDataSources = orderDataSources
                    .WhereInBy(orderIds, (order, orderId) => order.Id == orderId)
                    .ToList();
                // Reverse mode sorts by stop and then by stop sequence, both descending, so the
                // last stop prints first.
                listOrderDataSources = model.IsReverse
                    ? listOrderDataSources
                        .OrderByDescending(x => x.Stop)
                        .ThenByDescending(x => x.StopSequence).ToList()
                    : listOrderDataSources
                        .OrderBy(x => x.Stop)
                        .ThenBy(x => x.StopSequence).ToList();
                foreach (var orderDataSource in listOrderDataSources)
                {
                    // The row's ObjectType picks the report branch; a type outside these four
                    // produces no document.
                    if (orderDataSource.ObjectType == BusinessObjectType.ShipOrder)
                    {
                        // Finds the invoice by the ship order's id. It replaces the packing slip
                        // only when the company setting is on and an invoice row exists.
                        var invoiceDataSource = invoiceDataSources.FirstOrDefault(x => x.ShipOrderId == orderDataSource.Id);
                        if (settings.PrintInvoiceInsteadOfPackingSlipAtRoute && invoiceDataSource != null)
                        {
                            // Writes the route's truck onto the shared invoice row before its
                            // report is rendered.
                            invoiceDataSource.TruckName = rds.Truck;
                            var invoiceReports = await PrepareInvoiceReports(model, new List<InvoiceDataSourceRow> { invoiceDataSource }, settings);
                            foreach (var invoiceReport in invoiceReports)
                            {
                                if (collate)
                                {
                                    await PrintHelperEx.PrintReportAsync(invoiceReport, printerName: routePrinter, copies: 1);
                                }
                                else
                                {
                                    reports.Add(invoiceReport);
                                }
                            }
                        }
                        else
                        {
                            // The cast relies on ObjectType matching the row's class; a mismatch
                            // throws InvalidCastException.
                            var dataSources = new List<ShipOrderDataSourceRow>() { (ShipOrderDataSourceRow)orderDataSource };
                            var shipOrderReports = await PrepareShipOrderReports(model, dataSources, settings);
                            foreach (var shipOrderReport in shipOrderReports)
                            {
                                if (collate)
                                {
                                    await PrintHelperEx.PrintReportAsync(shipOrderReport, printerName: routePrinter, copies: 1);
                                }
                                else
                                {
                                    reports.Add(shipOrderReport);
                                }
                            }
                        }
                    }
                
                    // Each credit or purchase order branch wraps the single row in a list and uses
                    // the same print-now or keep-for-merge choice.
                    if (orderDataSource.ObjectType == BusinessObjectType.CustomerCredit)
                    {
                        var customerCreditDataSources =
                            new List<CustomerCreditDataSourceRow>()
                                { (CustomerCreditDataSourceRow)orderDataSource };
                        var customerCreditReports = await PrepareCustomerCreditReports(customerCreditDataSources);
                        foreach (var customerCreditReport in customerCreditReports)
                        {
                            if (collate)
                            {
                                await PrintHelperEx.PrintReportAsync(customerCreditReport, printerName: routePrinter, copies: 1);
                            }
                            else
                            {
                                reports.Add(customerCreditReport);
                            }
                        }
                    }

                    if (orderDataSource.ObjectType == BusinessObjectType.VendorCredit)
                    {
                        var vendorCreditDataSources =
                            new List<VendorCreditDataSourceRow>()
                                { (VendorCreditDataSourceRow)orderDataSource };
                        var vendorCreditReports = await PrepareVendorCreditReports(vendorCreditDataSources, settings);
                        foreach (var vendorCreditReport in vendorCreditReports)
                        {
                            if (collate)
                            {
                                await PrintHelperEx.PrintReportAsync(vendorCreditReport, printerName: routePrinter, copies: 1);
                            }
                            else
                            {
                                reports.Add(vendorCreditReport);
                            }
                        }
                    }

                    if (orderDataSource.ObjectType == BusinessObjectType.PurchaseOrder)
                    {
                        var purchaseOrderDataSources =
                            new List<PurchaseOrderDataSourceRow>()
                                { (PurchaseOrderDataSourceRow)orderDataSource };
                        var purchaseOrderReports = await PreparePurchaseOrderReports(purchaseOrderDataSources, settings);
                        foreach (var purchaseOrderReport in purchaseOrderReports)
                        {
                            if (collate)
                            {
                                await PrintHelperEx.PrintReportAsync(purchaseOrderReport, printerName: routePrinter, copies: 1);
                            }
                            else
                            {
                                reports.Add(purchaseOrderReport);
                            }
                        }
                    }
                }
            }

            // Without collation every kept report's pages are copied in list order into the merged
            // document, which is printed as one job.
            if (!collate)
            {
                reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));
                await PrintHelperEx.PrintReportAsync(reportMerge, printerName: routePrinter, copies: 1);
            }
            
        }
        
        /// <summary>
        /// Gives the copy count for invoices and packing slips only; the other document types
        /// always use 2. A configurable print overrides every other rule and takes
        /// model.NumberOfCopies when it is 1 or more, else 2: 3 gives 3, while 0 or null gives 2.
        /// Otherwise a reverse print uses the reverse-manifest setting and an ordinary print uses
        /// the route-paperwork setting.
        /// </summary>
        private int NumberOfCopies(BuildShippingRouteReportInputModel model, CompanySettingsDto settings)
        {
            var copies = 1;

            if (!model.IsConfigurablePrint && !model.IsReverse)
                copies = settings.PrintCopiesForRoutePaperwork;

            if (model.IsReverse)
                copies = settings.PrintCopiesForReverseManifest;

            if (model.IsConfigurablePrint)
            {
                copies = model.NumberOfCopies >= 1 ? model.NumberOfCopies ?? 2 : 2;
            }

            return copies;
        }

        private async Task<IList<XtraReport>> PrepareInvoiceReports(
            BuildShippingRouteReportInputModel model,
            IList<InvoiceDataSourceRow> dataSources,
            CompanySettingsDto settings)
        {
            // Streams are filled before the rows are repeated. Signature and proof-of-delivery
            // images load only when their file ids are present.
            foreach (var ds in dataSources)
            {
                await _reportStreamManager.FillStream(ds);
                foreach (var item in ds.Items)
                {
                    await _reportStreamManager.FillStream(item);
                }

                if (ds.SignatureImageFileId != null)
                {
                    ds.SignatureStream = await _reportStreamManager.FillMediumStream((long)ds.SignatureImageFileId);
                }
                if (ds.ProofOfDeliveryImageFileId != null)
                {
                    ds.ProofOfDeliveryStream = await _reportStreamManager.FillMediumStream((long)ds.ProofOfDeliveryImageFileId);
                }
            }
            
            var count = NumberOfCopies(model, settings);
            // Repeats each row count times. The copies point to the same filled object: one row
            // with count 3 becomes three entries of that row. A count of 0 yields no invoices, and
            // a negative count makes Enumerable.Repeat throw ArgumentOutOfRangeException.
            dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, count)).ToList();
            
            var reports = new List<XtraReport>();

            var customReportList =
                await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.InvoiceReport });
            // Uses the first custom invoice layout found; the id stays null when none exists.
            var reportId = customReportList.FirstOrDefault()?.Id;
            
            var cachedReport = await _reportSettingsCacheManager.GetById(reportId, true);

            foreach (var ds in dataSources)
            {
                // Each copy gets its own clone of the cached layout, or a new built-in report, so
                // the copies never share a report instance. Settings-driven flags apply only when
                // the instance is an InvoiceReport.
                var report = cachedReport is not null ? ReportCopyHelper.Clone(cachedReport) : new InvoiceReport();
                report.DataSource = new[] { ds };
                if (report is InvoiceReport r)
                {
                    r.HideDueDate = settings.HideInvoiceDueDateFromPdf;
                    r.HideTerm = settings.HideInvoiceTermFromPdf;
                    r.ShowQtyColumnAfterItemName = settings.ShowQtyColumnAfterItemNameOnInvoicePdf;
                    r.ShowUserColumn = settings.ShowUserOnInvoicePdf;
                    r.UseCases = settings.CustomerUseCases;
                }
                
                await report.CreateDocumentAsync();
                reports.Add(report);
            }
            
            return reports;
        }

        private async Task<IList<XtraReport>> PrepareShipOrderReports(
            BuildShippingRouteReportInputModel model,
            IList<ShipOrderDataSourceRow> dataSources,
            CompanySettingsDto settings)
        {
            // The copy count uses the same rules as invoices, through NumberOfCopies.
            var count = NumberOfCopies(model, settings);
            foreach (var ds in dataSources)
            {
                await _reportStreamManager.FillStream(ds);
                foreach (var item in ds.Items)
                {
                    await _reportStreamManager.FillStream(item);
                }
            }
            dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, count)).ToList();
            
            var reports = new List<XtraReport>();
            
            var customReportList =
                await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.ShipOrderReport });
            var reportId = customReportList.FirstOrDefault()?.Id;
            var cachedReport = await _reportSettingsCacheManager.GetById(reportId, true);

            foreach (var ds in dataSources)
            {
                // Rows with a stored external packing slip print that file as a PDF instead of a
                // rendered layout. Those pages get no settings and no watermark.
                if (ds.ExternalPackingSlipId == null)
                {
                    var report = cachedReport is not null ? ReportCopyHelper.Clone(cachedReport) : new ShipOrderReport();
                    report.DataSource = new[] { ds };
                    if (report is ShipOrderReport r)
                    {
                        r.UseCases = settings.EnableCasesForShipOrder;
                        r.UseFreight = settings.EnableShipOrderFreightPanel;
                        r.DoNotHideEmptyColumnsOnPackingSlipPdf = settings.DoNotHideEmptyColumnsOnPackingSlipPdf;
                        // Boxes and pallets are hidden exactly when the freight panel is disabled,
                        // mirroring UseFreight.
                        r.HideBoxesAndPallets = !settings.EnableShipOrderFreightPanel;
                        r.HideBillToAddress = settings.HideCustomerBillToAddressOnPackingSlipPdf;
                        r.ShowSalesRep = settings.ShowSalesRepOnPackingSlipAndRoutePdf;
                    }

                    await report.CreateDocumentAsync();
                    // The watermark is applied after the document is created, and only to rendered
                    // packing slips.
                    ReportWatermarkHelper.AssignWatermarkToReport(report);
                    reports.Add(report);
                }
                else
                {
                    var stream = await _fileStorageService.Load(ds.ExternalPackingSlipId);
                    var pdfReport = new PdfReport
                    {
                        PdfStream = stream
                    };

                    await pdfReport.CreateDocumentAsync();
                    reports.Add(pdfReport);
                }
            }

            return reports;
        }

        /// <summary>
        /// Customer credits always print two copies and take no company settings. The built-in
        /// layout hides rate, amount, discount, restocking fee and totals, so only quantities and
        /// item details remain.
        /// </summary>
        private async Task<IList<XtraReport>> PrepareCustomerCreditReports(IList<CustomerCreditDataSourceRow> dataSources)
        {
            foreach (var ds in dataSources)
            {
                await _reportStreamManager.FillStream(ds);
                foreach (var item in ds.Items)
                {
                    await _reportStreamManager.FillStream(item);
                }
            }
            // Repeats after filling, so both copies share the filled row and its item streams.
            dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, 2)).ToList();
            
            var reports = new List<XtraReport>();
            
            var customReportList =
                await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.CustomerCredit });
            var reportId = customReportList.FirstOrDefault()?.Id;
            var cachedReport = await _reportSettingsCacheManager.GetById(reportId, true);

            foreach (var ds in dataSources)
            {
                var report = cachedReport is not null ? ReportCopyHelper.Clone(cachedReport) : new CustomerCreditReport();
                report.DataSource = new[] { ds };
                if (report is CustomerCreditReport r)
                {
                    r.HideRate = true;
                    r.HideAmount = true;
                    r.HideDiscount = true;
                    r.HideRestockingFee = true;
                    r.HideTotals = true;
                }

                await report.CreateDocumentAsync();
                reports.Add(report);
            }

            return reports;
        }

        /// <summary>
        /// Vendor credits always print 2 copies. The built-in layout hides location, cost, amount,
        /// customer and totals, and shows the item name unless the display mode is NotShowSkuOrItemName.
        /// </summary>
        private async Task<IList<XtraReport>> PrepareVendorCreditReports(IList<VendorCreditDataSourceRow> dataSources, CompanySettingsDto settings)
        {
            foreach (var ds in dataSources)
            {
                // Fills each row's streams and its items' streams before the rows are repeated, so
                // both copies reuse the filled objects.
                await _reportStreamManager.FillStream(ds);
                foreach (var item in ds.Items)
                {
                    await _reportStreamManager.FillStream(item);
                }
            }
            dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, 2)).ToList();
            
            var reports = new List<XtraReport>();
            
            var customReportList =
                await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.VendorCreditReport });
            // Uses the first custom vendor credit layout when one exists; the cache result decides
            // between a clone and the built-in class.
            var reportId = customReportList.FirstOrDefault()?.Id;
            var cachedReport = await _reportSettingsCacheManager.GetById(reportId, true);

            foreach (var ds in dataSources)
            {
                var report = cachedReport is not null ? ReportCopyHelper.Clone(cachedReport) : new VendorCreditReport();
                report.DataSource = new[] { ds };
                if (report is VendorCreditReport r)
                {
                    r.HideItemName = settings.CustomerItemNameDisplayMode == ItemNameDisplayMode.NotShowSkuOrItemName;
                    r.ShowItemImage = settings.ShowItemImageOnVendorCreditPdf;
                    r.HideLocation = true;
                    r.HideCost = true;
                    r.HideAmount = true;
                    r.HideCustomer = true;
                    r.HideTotal = true;
                }
                
                await report.CreateDocumentAsync();
                reports.Add(report);
            }
            
            return reports;
        }

        /// <summary>
        /// Purchase orders always print two copies with amounts and totals turned off. Brand, user
        /// column and carton options apply only to the built-in layout.
        /// </summary>
        private async Task<IList<XtraReport>> PreparePurchaseOrderReports(
            IList<PurchaseOrderDataSourceRow> dataSources,
            CompanySettingsDto settings)
        {
            foreach (var ds in dataSources)
            {
                await _reportStreamManager.FillStream(ds);
                foreach (var item in ds.Items)
                {
                    await _reportStreamManager.FillStream(item);
                }
            }
            dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, 2)).ToList();
            
            var formBuilderViewModel = _formBuilderSettingsManager.FormBuilderSettingsViewModel;
            // Brands are shown only when the form builder setting explicitly says to display them
            // on the PDF; a missing Brands entry counts as hidden.
            var displayBrandsOnPdf = formBuilderViewModel.PurchaseOrder.Brands?.DisplayOnPdf == true;
            
            var reports = new List<XtraReport>();

            var customReportList =
                await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.PurchaseOrderReport });
            var reportId = customReportList.FirstOrDefault()?.Id;
            var cachedReport = await _reportSettingsCacheManager.GetById(reportId, true);
            
            foreach (var ds in dataSources)
            {
                // These flags are set on the data row, not on the report, so custom layouts also
                // see them. Both copies share the row, so setting them twice changes nothing.
                ds.ShowItemAmount = false;
                ds.ShowTotals = false;
                
                var report = cachedReport is not null ? ReportCopyHelper.Clone(cachedReport) : new PurchaseOrderReport();
                report.DataSource = new[] { ds };
                if (report is PurchaseOrderReport r)
                {
                    r.HideBrands = !displayBrandsOnPdf;
                    r.ShowUserColumn = settings.ShowUserOnPurchaseOrderPdf;
                    r.UseCartons = settings.VendorUseCartons;
                }

                await report.CreateDocumentAsync();
                reports.Add(report);
            }

            return reports;
        }
    }
}
