/*
 * Prints item receipt labels. Each method turns receipt, item, packing or order information into
 * report data sources through the item receipt or label report service, then gives them to the
 * label print provider with a printer. The order of steps is the same in each method: build the
 * data sources, and return early when the builder gives nothing usable. The receipt and carton
 * label methods then pass the sources, cast to ICompanyLogo, to the report stream manager.
 * Printing comes last. The printer and label size come from the printer setting manager or from
 * the caller.
 */
using OMS.Core.Providers;
using OMS.Domain.Models.ItemReceipt;
using OMS.Managers.Reports;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.ItemReceipt.LabelInfo;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Label.ItemReceipt;
using OMS.Reports.DataSources.Label.ItemReceipt.Case;
using OMS.Reports.DataSources.Label.ShipOrder;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Reports.ItemReceipt;

namespace OMS.Helpers.CartonLabelPrint
{
    public class ItemReceiptLabelPrintHelper
    {
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly LabelPrintProvider _labelPrintProvider;
        private readonly ItemReceiptReportService _itemReceiptReportService;
        private readonly ReportStreamManager _reportStreamManager;
        private readonly LabelReportService _labelReportService;

        
        /// <summary>
        /// Stores all six collaborators as given, without checking them for null.
        /// </summary>
        public ItemReceiptLabelPrintHelper(CompanySettingsProvider companySettingsProvider, PrinterSettingManager printerSettingManager, LabelPrintProvider labelPrintProvider,
            ItemReceiptReportService itemReceiptReportService, ReportStreamManager reportStreamManager, LabelReportService labelReportService)
        {
            _companySettingsProvider = companySettingsProvider;
            _printerSettingManager = printerSettingManager;
            _labelPrintProvider = labelPrintProvider;
            _itemReceiptReportService = itemReceiptReportService;
            _reportStreamManager = reportStreamManager;
            _labelReportService = labelReportService;
        }

        public async Task PrintCaseLabels(BaseChildControl window,
            IList<ItemReceiptItemModel> items,
            IList<ItemReceiptPackingItemDto> packingItems,
            bool printCasesInBoxes)
        {
            // The case label size and printer come from the saved printer settings, not from the
            // caller as in the ship order and by-info methods.
            var printerSettings = _printerSettingManager.Settings;
            var labelSize = printerSettings.ItemReceiptCaseLabelSize;
            var selectedPrinter = printerSettings.ItemReceiptCaseLabelPrinter;

            var dataSources = await _itemReceiptReportService.CreateItemReceiptCaseLabelsDataSources(items, packingItems, printCasesInBoxes);

            // The service result is turned into a list with ToList before printing, and no null or
            // empty check is made first.
            await _labelPrintProvider.PrintItemReceiptCaseLabel(labelSize, dataSources.ToList(), selectedPrinter);
        }

        
        public async Task PrintReceiptLabel(ItemReceiptModel model, IList<ItemReceiptItemModel> items)
        {
            var dataSources = await _itemReceiptReportService.CreateItemReceiptLabelDataSources(model, items);
            // Only null stops here. An empty result still goes on to the logo step and the print
            // call.
            if (dataSources == null)
            {
                return;
            }

            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerSettings.ItemReceiptLabelPrinter;

            // The as cast gives null for any data source that does not implement ICompanyLogo, so
            // the list passed on can contain nulls. This call is awaited before printing starts.
            await _reportStreamManager.FillStream(dataSources.Select(x => x as ICompanyLogo).ToList());

            await _labelPrintProvider.PrintItemReceiptLabel(dataSources.ToList(), selectedPrinter);
        }
        
        public async Task PrintShipOrderCaseLabel(IList<ItemReceiptShipOrderCaseLabelPrintInfo> items,
            List<KeyValuePair<long?, decimal?>> itemsQty,
            string printer, CaseLabelSize? caseLabelSize)
        {
            // Puts the order items, their quantities keyed by a nullable id, and the optional
            // label size into one request for the label report service.
            var labelRequestModel = new BuildItemReceiptShipOrderCaseLabelDataSourceModel()
            {
                OrderItems = items,
                ItemsQty = itemsQty,
                LabelSize = caseLabelSize
            };
            var dataSources = await _labelReportService.BuildShipOrderCaseLabelByItemReceiptDataSources(labelRequestModel);
            // Returns without printing when the builder gives null or an empty list, so no print
            // call is made with zero labels.
            if(dataSources == null || dataSources.Count == 0)
            {
                return;
            }

            // The same nullable label size used to build the sources is passed to the printer. The
            // two false flags are passed as they are.
            await _labelPrintProvider.PrintCaseLabel(caseLabelSize, dataSources.ToList(), printer, false, false);
        }

        /// <summary>
        /// This PrintReceiptLabel overload takes related order info and an explicit printer instead
        /// of the receipt model and the saved printer settings.
        /// </summary>
        public async Task PrintReceiptLabel(IList<ItemReceiptRelatedOrdersPrintInfo> items, string printer)
        {
            var dataSources = await _itemReceiptReportService.CreateItemReceiptLabelByInfoDataSources(items);
            if(dataSources == null)
            {
                return;
            }

            await _reportStreamManager.FillStream(dataSources.Select(x => x as ICompanyLogo).ToList());

            await _labelPrintProvider.PrintItemReceiptLabel(dataSources.ToList(), printer);
        }

        public async Task PrintReceiptCartonLabel(ItemReceiptCartonLabelDto model, string printer)
        {
            var dataSources = await _itemReceiptReportService.CreateItemReceiptCartonLabelDataSources(model);
            // An empty result, checked with Any, also stops here, as does null.
            if (dataSources == null || !dataSources.Any())
            {
                return;
            }

            await _reportStreamManager.FillStream(dataSources.Select(x => x as ICompanyLogo).ToList());

            await _labelPrintProvider.PrintItemReceiptCartonLabel(dataSources.ToList(), printer);
        }
    }
}
