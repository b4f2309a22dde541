/*
 * Sends label print jobs through the label print provider, taking printer names and label sizes
 * from the printer settings. Item labels get their price and date visibility from a given print
 * type or, when none is given, from the company's default POS label type. Each item label is then
 * wrapped in a one-element list and printed with its own copy count. Discount labels can first get
 * a shared copy count from a dialog, and they are only sent when a discount label printer is set
 * or a preview is wanted. Case barcodes go to the item barcode printer but use the case label
 * size.
 */
using OMS.Core.Providers;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Item;
using OMS.Reports.DataSources.Label.Case;
using OMS.Reports.DataSources.Label.ItemLabel;
using OMS.Shared.Common.Enums;
using OMS.Utils.Settings;
using OMS.ViewModels.InventoryAdjustment;

namespace OMS.ViewModels.SaleOrder.Managers
{
    public partial class LabelPrintManager
    {
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly ItemPriceLevelService _itemPriceLevelService;
        private readonly ItemService _itemService;
        private readonly LabelPrintProvider _labelPrintProvider;
        private readonly CompanySettingsProvider _companySettingsProvider;

        public LabelPrintManager(
            PrinterSettingManager printerSettingManager, 
            ItemPriceLevelService itemPriceLevelService,
            ItemService itemService,
            LabelPrintProvider labelPrintProvider,
            CompanySettingsProvider companySettingsProvider)
        {
            _printerSettingManager = printerSettingManager;
            _itemPriceLevelService = itemPriceLevelService;
            _itemService = itemService;
            _labelPrintProvider = labelPrintProvider;
            _companySettingsProvider = companySettingsProvider;
        }

        public async Task PrintLabelAsync(
            ItemLabelDataSource dataSource,
            LabelPrintType? printType = null)
        {
            // Settings are read once, before any await, so the printer and label size used below
            // are the values current when the call started.
            var settings = _printerSettingManager.Settings;
            var selectedPrinter = settings.ItemBarCodeLabelPrinter;

            // With no explicit type the company default is fetched, and it may itself be null,
            // which the else branch below handles.
            if (!printType.HasValue)
            {
                var settingsCompany = await _companySettingsProvider.Get();
                printType = settingsCompany.DefaultItemLabelTypeOnPOS;
            }

            if (printType.HasValue)
            {
                // For example, WithDate sets HidePrice true and ShowDate true, so the label shows
                // the date but no price.
                switch (printType)
                {
                    case LabelPrintType.WithAmount:
                        dataSource.HidePrice = false;
                        dataSource.ShowDate = false;
                        break;
                    case LabelPrintType.WithDate:
                        dataSource.HidePrice = true;
                        dataSource.ShowDate = true;
                        break;
                    case LabelPrintType.WithAmountAndDate:
                        dataSource.HidePrice = false;
                        dataSource.ShowDate = true;
                        break;
                    // Any other enum value hides the price and the date, the same result as having
                    // no type at all.
                    default:
                        dataSource.HidePrice = true;
                        dataSource.ShowDate = false;
                        break;
                }
            }
            else
            {
                // No type from the caller or the company settings falls back to a label with no
                // price and no date.
                dataSource.HidePrice = true;
                dataSource.ShowDate = false;
            }

            // The provider takes a list, so the single label is wrapped in a one-element list.
            var dataSources = new List<ItemLabelDataSource>
            {
                dataSource
            };

            // The copy count comes from the label itself rather than from a parameter, unlike
            // PrintCaseBarcodeAsync.
            await _labelPrintProvider.PrintItemLabel(settings.ItemBarCodeLabelSize, dataSources, selectedPrinter, dataSource.CopiesCount);
        }

        /// <summary>
        /// Asks how many copies of the labels to print and gives every label that count. Returns
        /// the labels, or null when the user cancels.
        /// </summary>
        public async Task<object> PrintWithCounterAsync(IList<OMS.Reports.DataSources.ItemDiscountLabelDataSourceRow> labels)
        {
            var dialog = new OMS.View.Core.Controls.Dialog.DialogControl<object>(typeof(OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosItemPrintLabelDialog));
            var result = await dialog.ShowDialog<object>(null, OMS.Resources.Dictionary.t_PrintLabel);

            // Any dialog result that is not an int returns null and leaves the labels' counts
            // unchanged.
            if (result is not int copies)
            {
                return null;
            }

            // Labels are changed in place, and the same list instance is returned, so the caller's
            // rows already carry the new count.
            foreach (var label in labels)
            {
                label.Count = copies;
            }

            return labels;
        }

        /// <summary>
        /// Prints the labels on the item discount label printer. When no such printer is set,
        /// nothing is sent and the result says which labels wanted it; with showPreview the
        /// printer setting is not required.
        /// </summary>
        public async Task<LabelPrintResult> BetterPrintAsync(IList<OMS.Reports.DataSources.ItemDiscountLabelDataSourceRow> labels, bool showPreview)
        {
            if (!showPreview && string.IsNullOrEmpty(_printerSettingManager.Settings.ItemDiscountLabelPrinter))
            {
                // LabelData names the label kind that lacked a printer, so the caller can tell the
                // user which setting to fill in.
                return new LabelPrintResult
                {
                    InformPrint = false,
                    LabelData = new LabelPrintData { LabelName = "item discount labels" }
                };
            }

            // InformPrint carries the provider's own boolean result, and LabelData stays null on
            // this path.
            return new LabelPrintResult { InformPrint = await _labelPrintProvider.PrintItemDiscountLabel(labels) };
        }

        public async Task PrintCaseBarcodeAsync(CaseBarcodeDataSource dataSource, int copies)
        {
            var settings = _printerSettingManager.Settings;
            var selectedPrinter = settings.ItemBarCodeLabelPrinter;

            var dataSources = new List<CaseBarcodeDataSource>
            {
                dataSource
            };

            // The copy count is passed separately here because the case barcode data source
            // carries none of its own.
            await _labelPrintProvider.PrintCaseBarcode(settings.CaseBarcodeLabelSize, dataSources, selectedPrinter, copies);
        }
    }
}
