/*
 * Turns ship orders, their items, packing rows and pallet assignments into printable label data
 * through the label and ship order report services, renders it with DevExpress reports and sends
 * it to the printer the caller names or, when none is named, to the one in the local printer
 * settings. Case labels are handed to LabelPrintProvider as data sources. Carton, pallet, pallet
 * address and SO/PO address labels are built here: the first custom report of the matching type is
 * looked up, and its cached layout is cloned per data row or a built-in layout is used. For most
 * of these labels, the per-row pages are then appended into one merged report and printed as a
 * single job. Carton labels switch to the SSCC layout when the printer settings or the customers'
 * SSCC settings ask for it, and some methods also drive user prompts such as the blind shipping
 * choice, the pallet save confirmation and the printed-count message.
 */
using System.Threading.Tasks;
using DevExpress.XtraReports.UI;
using OMS.Core.Helpers;
using OMS.Core.Providers;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Enums.LabelType;
using OMS.Models.Shared.Settings;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.Reports.DataSources.Label.ShipOrder;
using OMS.Reports.DataSources.Label.ShipOrder.Carton;
using OMS.Reports.DataSources.Label.ShipOrder.Pallet;
using OMS.Reports.DataSources.Label.SsccLabel;
using OMS.Reports.Label.ShipOrderLabel;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Orders;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared.ShipOrder;
using OMS.UserControls.Ship.Dialogs;
using OMS.Reports.DataSources.Label;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.Reports;
using OMS.Reports.DataSources.Label.SoPoAddressLabel;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Reports.ReportDesigner;
using OMS.Remote.Services.Reports;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;
using OMS.Reports.Core.Helpers;
using OMS.View.Core.Controls.Dialog;
using System.Windows.Forms;
using DevExpress.Xpf.Docking;
using OMS.Models.Shared.Customer.Integrations;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Pallet;

namespace OMS.Helpers.CartonLabelPrint
{
    /// <summary>
    /// Holds no state of its own besides the injected services; printers and label sizes are read
    /// from PrinterSettingManager.Settings while a print method runs, so a changed setting applies
    /// to the next print without rebuilding the helper.
    /// </summary>
    public class ShipOrderLabelPrintHelper
    {
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly LabelPrintProvider _labelPrintProvider;
        private readonly LabelReportService _labelReportService;
        private readonly ShipOrderReportService _shipOrderReportService;
        private readonly CustomerService _customerService;
        /// <summary>
        /// Resolves a custom report id to its report layout; each print path passes the id of the
        /// first custom report of the label type, and when no report comes back a built-in layout
        /// is used instead.
        /// </summary>
        private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
        private readonly CustomReportService _customReportService;
        private readonly ReportTypeInitializer _reportTypeInitializer;
        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// All collaborators are injected and stored; no work is done until a print method is
        /// called.
        /// </summary>
        public ShipOrderLabelPrintHelper(PrinterSettingManager printerSettingManager,
            LabelPrintProvider labelPrintProvider, LabelReportService labelReportService, 
            ShipOrderReportService shipOrderReportService, CustomerService customerService,
            IReportSettingsCacheManager reportSettingsCacheManager, CustomReportService customReportService,
            ReportTypeInitializer reportTypeInitializer, CompanySettingsProvider companySettingsProvider)
        {
            _printerSettingManager = printerSettingManager;
            _labelPrintProvider = labelPrintProvider;
            _labelReportService = labelReportService;
            _shipOrderReportService = shipOrderReportService;
            _customerService = customerService;
            _reportSettingsCacheManager = reportSettingsCacheManager;
            _customReportService = customReportService;
            _reportTypeInitializer = reportTypeInitializer;
            _companySettingsProvider = companySettingsProvider;
        }

        /// <summary>
        /// The list-based overloads share one rule: an explicit printerName wins, otherwise
        /// groupByItems picks the grouped or plain case printer, and the label size always comes
        /// from settings by the same flag. For example, groupByItems true with printerName null
        /// prints on GroupedCaseLabelPrinter at GroupedCaseLabelSize.
        /// </summary>
        public async Task PrintCaseLabels(BaseChildControl window, IList<KeyValuePair<ShipOrderModel, IList<ShipOrderItemModel>>> shipOrderItems,
            bool printCasesInBoxes, bool groupByItems, string printerName, bool isReserveLabel = false, int labelsCount = 1)
        {
            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerName;
            if (string.IsNullOrEmpty(selectedPrinter))
            {
                selectedPrinter = groupByItems ? printerSettings.GroupedCaseLabelPrinter : printerSettings.CaseLabelPrinter;
            }
            var labelSize = groupByItems ? printerSettings.GroupedCaseLabelSize : printerSettings.CaseLabelSize;
            var dataSources = await _labelReportService.BuildShipOrderCaseDataSources(shipOrderItems, printCasesInBoxes, groupByItems, isReserveLabel, labelsCount, labelSize);
            await _labelPrintProvider.PrintCaseLabel(labelSize, dataSources.ToList(), selectedPrinter, groupByItems, isReserveLabel);
        }

        /// <summary>
        /// Same printer and size rules as the ship order overload, but the case rows are built from
        /// pallet assignment items rather than from ship order items.
        /// </summary>
        public async Task PrintCaseLabelsByPallets(BaseChildControl window, IList<BulkAssignPalletItemModel> items,
            bool printCasesInBoxes, bool groupByItems, string printerName, bool isReserveLabel = false, int labelsCount = 1)
        {
            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerName;
            if (string.IsNullOrEmpty(selectedPrinter))
            {
                selectedPrinter = groupByItems ? printerSettings.GroupedCaseLabelPrinter : printerSettings.CaseLabelPrinter;
            }
            var labelSize = groupByItems ? printerSettings.GroupedCaseLabelSize : printerSettings.CaseLabelSize;
            var dataSources = await _labelReportService.BuildShipOrderCaseByPalletDataSources(items, printCasesInBoxes, groupByItems, isReserveLabel, labelsCount);
            await _labelPrintProvider.PrintCaseLabel(labelSize, dataSources.ToList(), selectedPrinter, groupByItems, isReserveLabel);
        }

        /// <summary>
        /// Case rows are built by ship order id on the service side; PrintGroupedLabel calls this
        /// overload with a null window and a null printer name.
        /// </summary>
        public async Task PrintCaseLabels(BaseChildControl window, IList<long> shipOrderIds,
            bool printCasesInBoxes, bool groupByItems, string printerName, bool isReserveLabel = false, int labelsCount = 1)
        {
            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerName;
            if (string.IsNullOrEmpty(selectedPrinter))
            {
                selectedPrinter = groupByItems ? printerSettings.GroupedCaseLabelPrinter : printerSettings.CaseLabelPrinter;
            }
            var labelSize = groupByItems ? printerSettings.GroupedCaseLabelSize : printerSettings.CaseLabelSize;
            var dataSources = await _labelReportService.BuildShipOrderCaseDataSourcesByIds(shipOrderIds, printCasesInBoxes, groupByItems, isReserveLabel, labelsCount);
            await _labelPrintProvider.PrintCaseLabel(labelSize, dataSources.ToList(), selectedPrinter, groupByItems, isReserveLabel);
        }

        /// <summary>
        /// Prints the grouped case labels of the ship orders on the grouped case label printer and,
        /// when isPrintPallets is set, their pallet labels as well.
        /// </summary>
        public async Task PrintGroupedLabel(IList<AAANAMEModel> shipOrders, bool isPrintPallets)
        {
            // Orders without an id are dropped; when none has one, nothing prints, not even the
            // pallet labels.
            var ids = shipOrders.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            if (ids.Count == 0)
            {
                return;
            }

            // Passes printCasesInBoxes false, groupByItems true and no printer name, so the
            // grouped case printer and size from settings are used with the default labelsCount of
            // 1.
            await PrintCaseLabels(null, ids, false, true, null);

            if (isPrintPallets)
            {
                // Runs only after the case labels finish, through the id-based pallet overload
                // with its default single copy and the pallet printer from settings.
                await PrintPalletLabels(null, ids, null);
            }
        }

        /// <summary>
        /// Unlike the list overloads, this one takes no printer name, so the printer is always the
        /// grouped or plain case printer from settings.
        /// </summary>
        public async Task PrintCaseLabels(BaseChildControl window, ShipOrderModel shipOrder, IList<ShipOrderItemModel> shipOrderItems,
            bool printCasesInBoxes, bool groupByItems, bool isReserveLabel = false, int labelsCount = 1)
        {
            var printerSettings = _printerSettingManager.Settings;
            var companySettings = await _companySettingsProvider.Get();
            var labelSize = groupByItems ? printerSettings.GroupedCaseLabelSize : printerSettings.CaseLabelSize;
            var selectedPrinter = groupByItems ? printerSettings.GroupedCaseLabelPrinter : printerSettings.CaseLabelPrinter;
            var showBlindShippingLabel = false;
            // The blind shipping question is asked only when the company allows it and the chosen
            // size is FourInchesMerged or Small; for any other size, showBlindShippingLabel stays
            // false and no prompt is shown.
            if (companySettings.AllowToPrintBlindShippingLabelForCases &&
                labelSize is CaseLabelSize.FourInchesMerged or CaseLabelSize.Small)
            {
                var dialog = new DialogControl<object>(typeof(AllowToPrintBlindShippingLabelForCasesDialogControl));
                var result = await dialog.ShowDialog();
                // A null result means the dialog was closed without a choice, which cancels the
                // whole print; any other result is cast to bool.
                if (result == null)
                {
                    return;
                }
                showBlindShippingLabel = (bool)result;
            }
            // Wraps the single order into the same list shape the builder takes for many orders.
            var shipOrders = new List<KeyValuePair<ShipOrderModel, IList<ShipOrderItemModel>>>
            {
                new KeyValuePair<ShipOrderModel, IList<ShipOrderItemModel>>(shipOrder, shipOrderItems)
            };
            var dataSources = await _labelReportService.BuildShipOrderCaseDataSources(shipOrders, printCasesInBoxes, groupByItems, isReserveLabel, labelsCount, labelSize, showBlindShippingLabel);
            await _labelPrintProvider.PrintCaseLabel(labelSize, dataSources.ToList(), selectedPrinter, groupByItems, isReserveLabel);
        }

        public async Task PrintCartonLabels(BaseChildControl window, ShipOrderModel model, IList<ShipOrderItemModel> items, IList<ShipOrderPackingItemDto> packingItems)
        {
            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerSettings.CartonLabelPrinter;
            var selectedType = printerSettings.CartonLabelType;
            // Only one of the two lists is filled, depending on the label kind chosen below; the
            // other stays empty, and GetCartonLabelReports reads only the one that matches the
            // type it is given.
            IList<SsccLabelDataSourceRow> ssccDataSources = new List<SsccLabelDataSourceRow>();
            IList<ShipOrderCartonDataSource> dataSources = new List<ShipOrderCartonDataSource>();

            // The printer setting Ssccii forces SSCC labels; otherwise the order's customer may
            // still ask for them. With no customer id, the configured type is kept.
            var useSsccLabels = selectedType == CartonLabelType.Ssccii;
            if (!useSsccLabels && model.CustomerId != null)
            {
                // Only the first returned setting is read; a null result or no setting leaves
                // useSsccLabels false.
                var customerSsccSetting = (await _customerService
                    .LoadCustomersSsccSettingsByIds([model.CustomerId.Value]))?.FirstOrDefault();

                useSsccLabels = customerSsccSetting?
                    .PrintSsccLabelAsCartonLabel ?? false;
            }

            if (useSsccLabels)
            {
                // SSCC rows are built from the order, its items and its packing rows; the plain
                // carton rows below take the same inputs.
                ssccDataSources = await _shipOrderReportService.BuildSsccLabelsDataSources(model, items, packingItems);
            }
            else
            {
                dataSources = await _shipOrderReportService.BuildCartonLabelsDataSources(model, items, packingItems);
            }

            // An empty report is rendered first so that ModifyDocument has a document to append
            // the label pages to; the carton and pallet methods below repeat the same merge steps.
            var reportMerge = new XtraReport();
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            await reportMerge.CreateDocumentAsync();

            // When only the customer setting switched SSCC on, Ssccii is passed even though the
            // printer setting holds another type, so the SSCC rows and layout are used.
            var reports = await GetCartonLabelReports(useSsccLabels ? CartonLabelType.Ssccii : selectedType, ssccDataSources, dataSources);
            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages).ToList()));
            // Printed directly to the carton printer from settings, because this method takes no
            // printer argument.
            PrintHelperEx.QuickPrintReport(reportMerge, window, false, selectedPrinter);
        }

        /// <summary>
        /// Returns false when nothing was printed, so callers can tell an empty selection from a
        /// printed one.
        /// </summary>
        public async Task<bool> PrintCartonByPalletLabels(BaseChildControl window, IList<BulkAssignPalletItemModel> items, int copiesCount = 1, bool isPos = false)
        {
            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerSettings.CartonLabelPrinter;
            var selectedType = printerSettings.CartonLabelType;
            IList<SsccLabelDataSourceRow> ssccDataSources = new List<SsccLabelDataSourceRow>();
            IList<ShipOrderCartonDataSource> dataSources = new List<ShipOrderCartonDataSource>();
            // SSCC by customer needs every distinct customer to have a setting with
            // PrintSsccLabelAsCartonLabel. For example, with three customers and only two settings
            // returned, the count check fails and plain carton labels are built.
            var customers = items.Select(x => x.CustomerId).Distinct().ToArray();
            var useSsccLabels = selectedType == CartonLabelType.Ssccii;
            if (!useSsccLabels && customers.Length != 0 && !isPos)
            {
                var customerSsccSetting = await _customerService
                    .LoadCustomersSsccSettingsByIds(customers);

                useSsccLabels = customerSsccSetting != null
                    && customerSsccSetting.Count() == customers.Length
                    && customerSsccSetting.All(x => x.PrintSsccLabelAsCartonLabel);
            }
            
            // isPos turns the SSCC rows off even when the printer type is Ssccii, so the plain
            // carton data sources are built.
            useSsccLabels = useSsccLabels && !isPos;

            if (useSsccLabels)
            {
                ssccDataSources = await _shipOrderReportService.BuildSsccLabelsByPalletDataSources(items);
            }
            else
            {
                dataSources = await _shipOrderReportService.BuildCartonLabelsByPalletDataSources(items);
            }
            
            // No rows came back for these items, so no report is created.
            if (dataSources.Count == 0 && ssccDataSources.Count == 0)
            {
                return false;
            }

            var reportMerge = new XtraReport();
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            await reportMerge.CreateDocumentAsync();

            // A copiesCount of zero or less still prints one set. With 2, the whole set of labels
            // is built twice in sequence, giving A, B, A, B rather than A, A, B, B.
            var copies = copiesCount < 1 ? 1 : copiesCount;
            var reports = new List<XtraReport>();
            for (var copy = 0; copy < copies; copy++)
            {
                reports.AddRange(await GetCartonLabelReports(useSsccLabels ? CartonLabelType.Ssccii : selectedType, ssccDataSources, dataSources));
            }
            
            // Stops here when no label report was produced from the rows.
            if (reports.Count == 0)
            {
                return false;
            }
            
            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages).ToList()));
            // The print is awaited, so true is returned only after it completes.
            await PrintHelperEx.PrintReportAsync(reportMerge, window, selectedPrinter);
            return true;
        }
        
        /// <summary>
        /// Pallet rows are built from the order and its packing rows; a printer argument, when
        /// given, overrides the pallet printer setting.
        /// </summary>
        public async Task PrintPalletLabels(BaseChildControl window, ShipOrderModel model, IList<ShipOrderPackingItemDto> packingItems, string printerName = null)
        {
            var dataSources = await _shipOrderReportService.BuildPalletLabelsDataSources(model, packingItems);

            var selectedPrinter = printerName;
            if (string.IsNullOrEmpty(selectedPrinter))
            {
                var printerSettings = _printerSettingManager.Settings;
                selectedPrinter = printerSettings.PalletLabelPrinter;
            }
            
            var reportMerge = new XtraReport();
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            await reportMerge.CreateDocumentAsync();

            var reports = new List<XtraReport>();
            
            // The first custom pallet label report found supplies the layout; when no cached
            // report comes back, the built-in ShipOrderPalletLabel is used instead.
            var customReport = (await _customReportService.Load(new CustomReportFilter
            {
                Type = ReportTypes.PalletLabel
            })).FirstOrDefault();
            
            var cachedReport = await _reportSettingsCacheManager.GetById(customReport?.Id);
            
            foreach (var dataSource in dataSources)
            {
                // The cached layout is cloned for each row, so every label report holds its own
                // data source and rendered pages; binding a single-row array gives one label per
                // pallet row.
                var report = cachedReport != null ? cachedReport.Clone() : new ShipOrderPalletLabel();
                report.DataSource = new[] { dataSource };

                await report.CreateDocumentAsync();
                reports.Add(report);
            }
            
            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages).ToList()));
            await PrintHelperEx.PrintReportAsync(reportMerge, window, selectedPrinter);
        }

        /// <summary>
        /// Id-based variant that can print several copies of each pallet label.
        /// </summary>
        public async Task PrintPalletLabels(BaseChildControl window, IList<long> ids, string printerName, int copiesCount = 1)
        {
            var selectedPrinter = printerName;
            if (string.IsNullOrEmpty(selectedPrinter))
            {
                var printerSettings = _printerSettingManager.Settings;
                selectedPrinter = printerSettings.PalletLabelPrinter;
            }

            // Rows are loaded for all the given ship orders at once, before any copies are added.
            var dataSources = await _shipOrderReportService.LoadShipOrderPalletDataSources(ids);
            var resultDataSources = new List<ShipOrderPalletDataSource>();

            // Copies are placed next to their original: a copiesCount of 3 gives the row plus two
            // deep clones, while 1, 0 or a negative count gives the row alone.
            foreach (var ds in dataSources)
            {
                resultDataSources.Add(ds);
                for (var i = 1; i < copiesCount; i++)
                {
                    resultDataSources.Add(ds.DeepClone());
                }
            }

            var reportMerge = new XtraReport();
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            await reportMerge.CreateDocumentAsync();

            var reports = new List<XtraReport>();

            var customReport = (await _customReportService.Load(new CustomReportFilter
            {
                Type = ReportTypes.PalletLabel
            })).FirstOrDefault();
            
            var cachedReport = await _reportSettingsCacheManager.GetById(customReport?.Id);
            
            foreach (var dataSource in resultDataSources)
            {
                var report = cachedReport != null ? cachedReport.Clone() : new ShipOrderPalletLabel();
                report.DataSource = new[] { dataSource };

                await report.CreateDocumentAsync();
                reports.Add(report);
            }

            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages).ToList()));
            await PrintHelperEx.PrintReportAsync(reportMerge, window, selectedPrinter);
        }

        /// <summary>
        /// The address label size is read from settings only when no printer name is passed. With
        /// an explicit printer, palletAddressLabelSize stays null, so both the custom report lookup
        /// and the built-in layout get no subtype.
        /// </summary>
        public async Task PrintPalletAddressLabels(BaseChildControl window, IList<long> ids, string printerName)
        {
            var selectedPrinter = printerName;
            PalletAddressLabelSize? palletAddressLabelSize = null;
            if (string.IsNullOrEmpty(selectedPrinter))
            {
                var printerSettings = _printerSettingManager.Settings;
                selectedPrinter = printerSettings.PalletLabelPrinter;
                palletAddressLabelSize = printerSettings.PalletAddressLabelSize;
            }


            var dataSources = await _shipOrderReportService.LoadPalletAddressDataSourcesByShipOrders(ids);

            var reportMerge = new XtraReport();
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            await reportMerge.CreateDocumentAsync();

            var reports = new List<XtraReport>();
            
            // The size is used as the report subtype, so a custom layout made for one address
            // label size is not picked for another.
            var customReport = (await _customReportService.Load(new CustomReportFilter
            {
                Type = ReportTypes.PalletAddressLabel,
                ReportSubType = (int?)palletAddressLabelSize
            })).FirstOrDefault();
            
            var cachedReport = await _reportSettingsCacheManager.GetById(customReport?.Id);
            
            foreach (var dataSource in dataSources)
            {
                // The fallback layout comes from ReportTypeInitializer for the size, null
                // included.
                var report = cachedReport != null ? cachedReport.Clone() : _reportTypeInitializer.GetPalletAddressLabel((int?)palletAddressLabelSize);
                report.DataSource = new[] { dataSource };

                await report.CreateDocumentAsync();
                reports.Add(report);
            }
            
            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages).ToList()));
            await PrintHelperEx.PrintReportAsync(reportMerge, window, selectedPrinter);
        }

        /// <summary>
        /// Converts the assigned pallet rows into print models and passes them to
        /// PrintCartonByPalletLabels, with labelsCount as the copy count and isPos left false.
        /// </summary>
        public async Task<bool> PrintCartonLabelsByPalletsAsync(BaseChildControl window,
            IList<BulkAssignPalletItemDto> assignedItems, int labelsCount)
        {
            // A null or empty list prints nothing.
            if (assignedItems == null || assignedItems.Count == 0)
            {
                return false;
            }

            // Rows without a positive assigned quantity are dropped. The case count is derived
            // from AssignedQty and UnitPerCase by DivideIfNotNullOrZero, and brand names are
            // joined, so brands A and B become A, B.
            var models = assignedItems
                .Where(x => x.AssignedQty > 0)
                .Select(x => new BulkAssignPalletItemModel()
                {
                    ItemId = x.ItemId,
                    ItemName = x.ItemName,
                    ImageId = x.ImageId,
                    ItemDescription = x.ItemDescription,
                    CasesQty = x.AssignedQty.DivideIfNotNullOrZero(x.UnitPerCase),
                    UnitPerCase = x.UnitPerCase,
                    PalletId = x.PalletId,
                    CustomerId = x.CustomerId,
                    CustomerName = x.CustomerName,
                    ShipOrderItemId = x.ShipOrderItemId,
                    ShipOrderId = x.ShipOrderId,
                    ShipOrderNumber = x.ShipOrderNumber,
                    TotalQty = x.TotalQty,
                    Amount = x.Amount,
                    SkuBarcode = x.SkuBarcode,
                    UpcBarcode = x.UpcBarcode,
                    BarcodeForPrint = x.BarcodeForPrint,
                    ManufacturerPartNumber = x.ManufacturerPartNumber,
                    Tags = x.Tags,
                    Brand = string.Join(", ", x.Brands.Select(b => b.Name)),
                    CanCreateLabel = x.CanCreateLabel
                })
                .ToList();

            // No row had a positive assigned quantity.
            if (models.Count == 0)
            {
                return false;
            }

            return await PrintCartonByPalletLabels(window, models, labelsCount);
        }

        /// <summary>
        /// Master cases per pallet, from the local printer settings; empty when labels are not split.
        /// </summary>
        public int? MasterCasePrintPauseSize => _printerSettingManager.Settings.MasterCasePrintPauseSize;

        /// <summary>
        /// A null or non-positive size turns the pause off, because a lifted comparison with null
        /// is false: 12 enables it, while null or 0 does not.
        /// </summary>
        public bool MasterCasePrintPauseEnabled => MasterCasePrintPauseSize > 0;

        /// <summary>
        /// Prints the address labels of the pallets made for a ship order, one by one, reporting
        /// the share done (0-100). Not quiet: the user is told how many labels were printed.
        /// </summary>
        public async Task GenerateMasterCasePalletLabels(long shipOrderId, int palletsCount, PalletAddressLabelSize? labelSize,
            OMS.ViewModels.Core.Report.ShipOrder.ShipOrderReportParam reportParam, bool quiet, bool skipMasterCaseRows, string printSource, IProgress<int> printProgress)
        {
            // All labels are loaded first so that their count can drive the progress value.
            var labels = await _shipOrderReportService.LoadMasterCasePalletLabels(shipOrderId, null, skipMasterCaseRows, printSource);
            var done = 0;
            foreach (var label in labels)
            {
                // Labels are printed one at a time, each awaited before the next.
                await _labelPrintProvider.PrintLabel(label, labelSize);
                done++;
                // The percent uses integer division: with 3 labels it reports 33, 66 and 100.
                // Math.Max keeps the divisor at least 1.
                printProgress?.Report(done * 100 / Math.Max(labels.Count, 1));
            }

            if (!quiet)
            {
                // done counts the labels sent, not the pallets; palletsCount is shown as passed
                // in, and a missing parameter or model leaves the order number blank.
                MessageBox.Show($"{done} label(s) printed for {palletsCount} pallet(s) of {reportParam?.Model?.ShipOrderNumber}.");
            }
        }

        /// <summary>
        /// Asks the user to confirm the pallets made for the ship order and then saves each one
        /// through <paramref name="savePallet"/>, placed at <paramref name="location"/> when given.
        /// </summary>
        public async Task RunPalletFinalize(long shipOrderId, string shipOrderNumber, string message, int palletsCount, int? casesPerPallet,
            IList<PalletListDto> pallets, NameDto location, Func<PalletFinalizeGroup, Task> savePallet)
        {
            // A null casesPerPallet appears blank in the question. Any answer other than Yes
            // leaves the pallets unsaved and unchanged.
            var text = $"{message}{Environment.NewLine}{shipOrderNumber}: {palletsCount} pallet(s) of {casesPerPallet} case(s). Save the pallets?";
            if (MessageBox.Show(text, shipOrderNumber, MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }

            foreach (var pallet in pallets)
            {
                // A location without an id is ignored, and each pallet keeps its own location;
                // with an id, every pallet is changed in place before it is saved.
                if (location?.Id != null)
                {
                    pallet.InventoryLocationId = location.Id.Value;
                    pallet.InventoryLocationName = location.Name;
                }

                // Saves run one after another; an exception from a save stops the loop, and later
                // pallets are not saved.
                await savePallet(new PalletFinalizeGroup { ShipOrderId = shipOrderId, Pallet = pallet });
            }
        }

        /// <summary>
        /// Rows are loaded by ship order id and then printed through the private overload below,
        /// which picks the printer and the layout.
        /// </summary>
        public async Task PrintSoPoAddressLabels(BaseChildControl window, IList<long> ids, string printerName, int labelsCount = 1, string department = null)
        {
            var dataSources = await _shipOrderReportService.LoadSoPoAddressLabelDataSources(ids);
            // The department chosen for the labels, when one was, is printed on each of them.
            if (!string.IsNullOrEmpty(department))
            {
                foreach (var dataSource in dataSources)
                {
                    dataSource.Department = department;
                }
            }

            await PrintSoPoAddressLabels(window, dataSources, printerName, labelsCount);
        }

        /// <summary>
        /// Prints the sold-to PO label of one outbound carton label (its customer, split order
        /// number, customer PO and barcode) on the SO/PO address label, in labelsCount copies.
        /// </summary>
        public async Task<bool> PrintSoldToPoLabel(BaseChildControl window, CartonLabelOutbound label, int labelsCount)
        {
            // A null label prints nothing and returns false; otherwise one row is built from the
            // label, and true is returned after printing.
            if (label == null)
            {
                return false;
            }

            var dataSource = new SoPoAddressLabelDataSource
            {
                ShipTo = label.CustomerName,
                OrderNumber = label.SplitOrderNumber,
                PurchaseOrderNumber = label.CustomerPurchaseOrder,
                ShipOrderBarcode = label.Barcode125
            };

            // No printer name is passed, so the SO/PO address printer from settings is used.
            await PrintSoPoAddressLabels(window, new List<SoPoAddressLabelDataSource> { dataSource }, null, labelsCount);
            return true;
        }

        /// <summary>
        /// Unlike the pallet and carton paths, all rows are bound to one report as a single array,
        /// and copies are made by the print call with labelsCount rather than by duplicating rows.
        /// </summary>
        private async Task PrintSoPoAddressLabels(BaseChildControl window, IList<SoPoAddressLabelDataSource> dataSources, string printerName, int labelsCount)
        {
            var selectedPrinter = printerName;
            if (string.IsNullOrEmpty(selectedPrinter))
            {
                var printerSettings = _printerSettingManager.Settings;
                selectedPrinter = printerSettings.SoPoAddressLabelPrinter;
            }

            var customReport = (await _customReportService.Load(new CustomReportFilter
            {
                Type = ReportTypes.SoPoAddressLabel
            })).FirstOrDefault();

            // The cached custom layout is used when found; otherwise ReportTypeInitializer
            // supplies the built-in SO/PO address label.
            var report = await _reportSettingsCacheManager.GetById(customReport?.Id)
                         ?? _reportTypeInitializer.GetSoPoAddressLabel();

            report.DataSource = dataSources.ToArray();
            await PrintHelperEx.PrintReportCopiesAsync(report, window, labelsCount, selectedPrinter);
        }

        /// <summary>
        /// Builds one rendered report per row of the list that matches the type: SSCC rows for
        /// Ssccii and carton rows for any other type. The other list is ignored, so callers pass an
        /// empty one for it.
        /// </summary>
        private async Task<List<XtraReport>> GetCartonLabelReports(CartonLabelType type,
            IList<SsccLabelDataSourceRow> ssccDataSources, IList<ShipOrderCartonDataSource> dataSources)
        {
            // The carton type is used as the report subtype, so a custom layout is found only for
            // the same carton label type; the first match wins.
            var customReport = (await _customReportService.Load(new CustomReportFilter
            {
                Type = ReportTypes.CartonLabel,
                ReportSubType = (int)type
            })).FirstOrDefault();

            var cachedReport = await _reportSettingsCacheManager.GetById(customReport?.Id);
            
            var reports = new List<XtraReport>();
            if (type == CartonLabelType.Ssccii)
            {
                foreach (var ds in ssccDataSources)
                {
                    // Cloning leaves the cached layout untouched while each copy gets its own row;
                    // without a cached report, the initializer builds the layout for the type.
                    var report = cachedReport != null
                        ? cachedReport.Clone()
                        : _reportTypeInitializer.GetCartonLabel((int?)type);
                    
                    report.DataSource = new[] { ds };
                    await report.CreateDocumentAsync();
                    reports.Add(report);
                }
            }
            else
            {
                foreach (var ds in dataSources)
                {
                    var report = cachedReport != null
                        ? cachedReport.Clone()
                        : _reportTypeInitializer.GetCartonLabel((int?)type);
                    
                    report.DataSource = new[] { ds };

                    await report.CreateDocumentAsync();
                    reports.Add(report);
                }
            }

            // The reports are returned already rendered, in row order, so their pages can be
            // merged as they are.
            return reports;
        }
    }
}
