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
            var settings = _printerSettingManager.Settings;
            var selectedPrinter = settings.ItemBarCodeLabelPrinter;

            // A null printType falls back to the company default, which may itself be null.
            if (!printType.HasValue)
            {
                var settingsCompany = await _companySettingsProvider.Get();
                printType = settingsCompany.DefaultItemLabelTypeOnPOS;
            }

            if (printType.HasValue)
            {
                // The pairings below are kept exactly as they stand; the HidePrice value does not
                // follow from the enum name. For example, NoPrice leaves HidePrice false.
                switch (printType)
                {
                    case LabelPrintType.Minimum:
                        dataSource.HidePrice = false;
                        dataSource.ShowDate = false;
                        break;
                    case LabelPrintType.Maximum:
                        dataSource.HidePrice = true;
                        dataSource.ShowDate = true;
                        break;
                    case LabelPrintType.NoPrice:
                        dataSource.HidePrice = false;
                        dataSource.ShowDate = true;
                        break;
                    default:
                        dataSource.HidePrice = true;
                        dataSource.ShowDate = false;
                        break;
                }
            }
            else
            {
                // No type is set and no default exists, so the price is hidden and the date is
                // left off.
                dataSource.HidePrice = true;
                dataSource.ShowDate = false;
            }

            var dataSources = new List<ItemLabelDataSource>
            {
                dataSource
            };

            // The number of copies comes from the data source and not from a parameter. Inventory
            // adjustments always pass 1.
            await _labelPrintProvider.PrintItemLabel(settings.ItemBarCodeLabelSize, dataSources, selectedPrinter, dataSource.CopiesCount);
        }

        /// <summary>
        /// Uses the item label printer, with the separate case label size and an explicit copy
        /// count.
        /// </summary>
        public async Task PrintCaseBarcodeAsync(CaseBarcodeDataSource dataSource, int copies)
        {
            var settings = _printerSettingManager.Settings;
            var selectedPrinter = settings.ItemBarCodeLabelPrinter;

            var dataSources = new List<CaseBarcodeDataSource>
            {
                dataSource
            };

            await _labelPrintProvider.PrintCaseBarcode(settings.CaseBarcodeLabelSize, dataSources, selectedPrinter, copies);
        }
    }
}
