/*
 * Builds DevExpress label reports from label rows and sends them to a printer, or to a preview
 * when no printer name is given. Nearly every method follows the same steps. It reads the printer
 * and label size from the printer settings. It loads custom reports matching a report type and
 * size subtype and takes the first match's id. It asks the report cache for that id and falls back
 * to a built-in layout from the report type initializer. Then it sets the rows as DataSource and
 * calls PrintHelperEx. Copies come from repeating rows, repeating the whole row set, or passing a
 * copy count to the print helper. Some label types render one report per row and merge the pages
 * into a single document.
 */
using System.Drawing.Printing;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Core.Base;
using OMS.Core.Helpers;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.Item;
using OMS.Models.Shared.Reports.Pallet;
using OMS.Models.Shared.Reports.ShipOrder;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Reports;
using OMS.Reports.Base;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Label;
using OMS.Reports.DataSources.Label.ItemReceipt;
using OMS.Reports.DataSources.Label.ItemReceipt.Case;
using OMS.Reports.DataSources.Label.TinyLabel;
using OMS.Reports.Label.ItemDiscountLabel;
using OMS.Reports.Label.ItemReceiptLabel;
using OMS.Reports.ReportDesigner;
using OMS.Utils.Settings;
using OMS.Reports.DataSources.Label.ItemLabel;
using OMS.Reports.DataSources.Label.LocationLabel;
using OMS.Reports.DataSources.Label.Case;
using OMS.Reports.DataSources.Label.ShipOrder.Carton;
using OMS.Reports.DataSources.Label.ShipOrder;
using OMS.Reports.Label.PalletAddressLabel;
using OMS.Reports.Label.ShipOrderLabel;
using OMS.UnitOfMeasure.Models.Enums;

using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Core.Providers;

/// <summary>
/// Keeps no state between calls: every field is a service set once by the constructor, and printer
/// settings are read again at the start of each print.
/// </summary>
public class LabelPrintProvider
{
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly PrinterSettingManager _printerSettingManager;
    /// <summary>
    /// Turns generic and reserve label requests into ShipOrderCartonDataSource rows.
    /// </summary>
    private readonly LabelReportService _labelReportService;
    private readonly FormBuilderSettingsProvider _formBuilderSettingsProvider;
    private readonly OMS.Remote.Services.Item.ItemService _itemService;
    /// <summary>
    /// Callers pass it the first matching custom report id, which is null when the filter matched
    /// nothing, and replace a null result with the built-in layout via ??.
    /// </summary>
    private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
    private readonly OMS.Remote.Services.Reports.CustomReportService _customReportService;
    /// <summary>
    /// Supplies the built-in report layouts for each label type, chosen by the integer value of a
    /// size enum.
    /// </summary>
    private readonly ReportTypeInitializer _reportTypeInitializer;
    private readonly PalletService _palletService;
    /// <summary>
    /// Loads pallet address rows by ship order and records which pallets have been printed.
    /// </summary>
    private readonly ShipOrderReportService _shipOrderReportService;

    /// <summary>
    /// Stores the services without null checks, so a missing dependency shows up only when a print
    /// method uses it.
    /// </summary>
    public LabelPrintProvider(
        CompanySettingsProvider companySettingsProvider,
        PrinterSettingManager printerSettingManager,
        LabelReportService labelReportService,
        FormBuilderSettingsProvider formBuilderSettingsProvider,
        OMS.Remote.Services.Item.ItemService itemService,
        IReportSettingsCacheManager reportSettingsCacheManager,
        OMS.Remote.Services.Reports.CustomReportService customReportService,
        ReportTypeInitializer reportTypeInitializer,
        PalletService palletService,
        OMS.Remote.Services.Orders.ShipOrder.ShipOrderReportService shipOrderReportService)
    {
        _companySettingsProvider = companySettingsProvider;
        _printerSettingManager = printerSettingManager;
        _labelReportService = labelReportService;
        _formBuilderSettingsProvider = formBuilderSettingsProvider;
        _itemService = itemService;
        _reportSettingsCacheManager = reportSettingsCacheManager;
        _customReportService = customReportService;
        _reportTypeInitializer = reportTypeInitializer;
        _palletService = palletService;
        _shipOrderReportService = shipOrderReportService;
    }

    /// <summary>
    /// The service builds the rows from the model, and the shared generic path applies the copy
    /// quantity, the label size filter and the generic label printer.
    /// </summary>
    public async Task PrintGenericLabels(BuildGenericLabelsReportModel model)
    {
        var dataSources = await _labelReportService.BuildGenericLabelsDataSources(model);
        await PrintGenericLabelsInternal(dataSources);
    }

    /// <summary>
    /// A null labelsCount is left in the model unchanged, so the label service decides the count.
    /// </summary>
    public async Task PrintGenericLabelsByShipOrderIds(List<long> shipOrderIds, int? labelsCount = null)
    {
        var model = new BuildGenericLabelsByShipOrderIdsReportModel
        {
            Ids = shipOrderIds,
            LabelsCount = labelsCount
        };
        await PrintGenericLabelsByShipOrderIds(model);
    }

    /// <summary>
    /// Same as PrintGenericLabels, except the service builds the rows from ship order ids.
    /// </summary>
    public async Task PrintGenericLabelsByShipOrderIds(BuildGenericLabelsByShipOrderIdsReportModel model)
    {
        var dataSources = await _labelReportService.BuildGenericLabelsDataSourcesByShipOrderIds(model);
        await PrintGenericLabelsInternal(dataSources);
    }

    /// <summary>
    /// Reuses the generic label rows but prints them with the reserve label printer and reserve
    /// label layout. A null ReserveLabelSize becomes subtype 0, both in the custom report filter
    /// and in the built-in fallback.
    /// </summary>
    public async Task PrintReserveLabels(BuildGenericLabelsReportModel model)
    {
        var printerSettings = _printerSettingManager.Settings;
        var selectedPrinter = printerSettings.ReserveLabelPrinter;

        var dataSources = await _labelReportService.BuildGenericLabelsDataSources(model);

        // When several custom reports match the type and subtype, the one listed first by Load is
        // used.
        var customRepId = (await _customReportService.Load(new CustomReportFilter
                          {
                              Type = ReportTypes.ReserveLabel,
                              ReportSubType = (int?)printerSettings.ReserveLabelSize ?? 0
                          })).FirstOrDefault()?.Id;

        var report = await _reportSettingsCacheManager.GetById(customRepId) ?? _reportTypeInitializer.GetReserveLabel((int?)printerSettings.ReserveLabelSize ?? 0);
        report.DataSource = dataSources.ToList();

        await PrintHelperEx.PrintReportAsync(report, null, selectedPrinter);
    }

    /// <summary>
    /// The tiny label has a single size, so subtype 0 is used for both the custom report lookup and
    /// the built-in layout.
    /// </summary>
    public async Task PrintTinyLabel(List<TinyLabelDataSource> dataSources)
    {
        var printerSettings = _printerSettingManager.Settings;
        var selectedPrinter = printerSettings.ItemTinyLabelPrinter;

        var customRepId = (await _customReportService.Load(new CustomReportFilter
        {
            Type = ReportTypes.ItemTinyLabel,
            ReportSubType = 0
        })).FirstOrDefault()?.Id;

        var report = await _reportSettingsCacheManager.GetById(customRepId)
                     ?? _reportTypeInitializer.GetItemTinyLabel(0);
        report.DataSource = dataSources.ToArray();
        await PrintHelperEx.PrintReportAsync(report, null, selectedPrinter);
    }

    /// <summary>
    /// Prints the rows once each and lets the print helper produce the copies. The rows' own
    /// CopiesCount is not read here. The vertical alignment flag goes to the print helper rather
    /// than to the report.
    /// </summary>
    public async Task PrintItemLabel(ItemLabelSize? itemLabelSize, List<ItemLabelDataSource> printerModelsWithCount, string selectedPrinter, int copies = 1)
    {
        var isVerticalAlignment = _printerSettingManager.Settings.PrintItemBarcodeLabelVerticalAlignment;

        // An explicit size wins; for example, passing null with a company default of M prints size
        // M and triggers the extra item info below.
        var effectiveSize = itemLabelSize ?? (await _companySettingsProvider.Get()).DefaultBarcodeLabelSize;

        if (RequiresItemLabelAdditionalInfo(effectiveSize))
        {
            // Changes the caller's row objects in place.
            await SetAdditionalInfoOnItemLabel(printerModelsWithCount);
        }

        var report = await GetItemBarcodeReport(effectiveSize);

        report.DataSource = printerModelsWithCount;

        await PrintHelperEx.PrintReportCopiesAsync(report, null, copies, selectedPrinter, isVerticalAlignment);
    }

    /// <summary>
    /// Expresses copies per row: each row appears in the data source as many times as its
    /// CopiesCount, so the report itself holds every copy and one print job is sent.
    /// </summary>
    public async Task PrintItemLabelWithDatSourceCopies(ItemLabelSize? itemLabelSize, List<ItemLabelDataSource> printerModelsWithCount, string selectedPrinter)
    {
        var effectiveSize = itemLabelSize ?? (await _companySettingsProvider.Get()).DefaultBarcodeLabelSize;

        if (RequiresItemLabelAdditionalInfo(effectiveSize))
        {
            await SetAdditionalInfoOnItemLabel(printerModelsWithCount);
        }

        var resultPrinterModelsWithCount = new List<ItemLabelDataSource>();

        foreach (var printerModelWithCopies in printerModelsWithCount)
        {
            // A CopiesCount of zero or less becomes 1, and the clamped value is written back into
            // the caller's row.
            printerModelWithCopies.CopiesCount = printerModelWithCopies.CopiesCount < 1 ? 1 : printerModelWithCopies.CopiesCount;

            // For rows A with 3 and B with 0, the data source becomes A, A, A, B; the repeats are
            // the same object, not copies.
            for (var i = 0; i < printerModelWithCopies.CopiesCount; i++)
            {
                resultPrinterModelsWithCount.Add(printerModelWithCopies);
            }
        }

        var report = await GetItemBarcodeReport(effectiveSize);
        report.DataSource = resultPrinterModelsWithCount;

        // Only layouts implementing IVerticalAlignmentReport take the alignment setting; other
        // custom layouts ignore it.
        if (report is IVerticalAlignmentReport advReport)
        {
            advReport.IsVerticalAlignment = _printerSettingManager.Settings.PrintItemBarcodeLabelVerticalAlignment;
        }

        await PrintHelperEx.PrintReportAsync(report, null, selectedPrinter);
    }

    /// <summary>
    /// Prints the label of a received item: one label, plus the extra labels asked for.
    /// </summary>
    public async Task PrintLabelForReceivedItem(long? itemId, decimal extraLabels)
    {
        // A null id prints nothing and does not fail.
        if (itemId == null)
        {
            return;
        }

        var item = await _itemService.LoadSingleSellingItemById(new OMS.Models.Shared.Item.SellingItem.LoadSellingItemsByIdsModel
        {
            Ids = new[] { itemId.Value }
        });

        // An id with no matching selling item also returns quietly.
        if (item == null)
        {
            return;
        }

        // LabelsCount is 1 plus the extra labels rounded up and never negative. For example, 2.3
        // gives 1 + 3 = 4 labels, and -1.5 gives Ceiling -1, then Max 0, so 1 label. A value past
        // the int range makes the decimal-to-int cast throw OverflowException.
        await PrintItemLabelByReportModel(new ItemPrintLabelReportModel
        {
            Items = new List<ItemLabelModel>
            {
                new ItemLabelModel
                {
                    ItemId = item.Id,
                    ItemName = item.Name,
                    Description = item.Description,
                    Barcode = item.GetBarcodeForPrint(),
                    ManufacturerPartNumber = item.ManufacturerPartNumber
                }
            },
            LabelsCount = 1 + (int)Math.Max(0, Math.Ceiling(extraLabels))
        });
    }

    /// <summary>
    /// Unlike PrintItemLabel, the size comes from the printer settings' ItemBarCodeLabelSize, with
    /// the company default used only when that is null. The printer is always the item barcode
    /// label printer.
    /// </summary>
    public async Task PrintItemLabelByReportModel(ItemPrintLabelReportModel model)
    {
        var settings = await _companySettingsProvider.Get();

        var printerSettings = _printerSettingManager.Settings;
        var selectedPrinter = printerSettings.ItemBarCodeLabelPrinter;
        var effectiveSize = printerSettings.ItemBarCodeLabelSize ?? settings.DefaultBarcodeLabelSize;

        var items = model.Items;
        var dataSources = new List<ItemLabelDataSource>();

        foreach (var item in items)
        {
            // A positive model.LabelsCount applies to every item. Otherwise the item's own
            // CopiesCount is used, or 1 when it is null. For example, LabelsCount 0 with item
            // CopiesCount 5 gives 5; LabelsCount 2 gives 2 for every item.
            var labelsCount = model.LabelsCount > 0 ? model.LabelsCount : item.CopiesCount ?? 1;

            // HidePrice follows the model only when CheckHidePrice is set; otherwise the price is
            // hidden unless the company prints prices by default. Brand and CompanyName set here
            // can be replaced by the enrichment below.
            var labelDataSource = new ItemLabelDataSource
            {
                Id = item.ItemId,
                Barcode = item.Barcode,
                Amount = item.Amount,
                Name = item.ItemName,
                Description = item.Description,
                CopiesCount = labelsCount > 0 ? labelsCount : 1,
                HidePrice = model.CheckHidePrice ? model.HidePrice : !settings.PrintItemBarcodeLabelWithPriceByDefault,
                Brand = item.Brand,
                Date = item.Date,
                CompanyName = settings.CompanyName,
                ManufacturerPartNumber = item.ManufacturerPartNumber
            };

            dataSources.Add(labelDataSource);
        }

        // Runs after the rows are built, so for the M and 50x20 mm sizes the looked-up values
        // overwrite the model's Brand and CompanyName. A null Brands list clears Brand to null.
        if (RequiresItemLabelAdditionalInfo(effectiveSize))
        {
            await SetAdditionalInfoOnItemLabel(dataSources);
        }

        var resultPrinterModelsWithCount = new List<ItemLabelDataSource>();

        // Repeats each row CopiesCount times, the same way as PrintItemLabelWithDatSourceCopies;
        // for example, items with counts 2 and 1 give three report rows.
        foreach (var printerModelWithCopies in dataSources)
        {
            printerModelWithCopies.CopiesCount = printerModelWithCopies.CopiesCount < 1 ? 1 : printerModelWithCopies.CopiesCount;

            for (var i = 0; i < printerModelWithCopies.CopiesCount; i++)
            {
                resultPrinterModelsWithCount.Add(printerModelWithCopies);
            }
        }

        var report = await GetItemBarcodeReport(effectiveSize);
        report.DataSource = resultPrinterModelsWithCount;

        if (report is IVerticalAlignmentReport advReport)
        {
            advReport.IsVerticalAlignment = _printerSettingManager.Settings.PrintItemBarcodeLabelVerticalAlignment;
        }

        await PrintHelperEx.PrintReportAsync(report, null, selectedPrinter);
    }

    /// <summary>
    /// A null size uses subtype 0. Copies are passed to the print helper, without a vertical
    /// alignment argument.
    /// </summary>
    public async Task PrintCaseBarcode(ItemLabelSize? caseBarcodeSize, List<CaseBarcodeDataSource> printerModelsWithCount, string selectedPrinter, int copies = 1)
    {
        var customRepId = (await _customReportService.Load(new CustomReportFilter
        {
            Type = ReportTypes.CaseBarcodeLabel,
            ReportSubType = (int?)caseBarcodeSize ?? 0
        })).FirstOrDefault()?.Id;
        var report = await _reportSettingsCacheManager.GetById(customRepId)
                     ?? _reportTypeInitializer.GetCaseBarcodeLabel((int?)caseBarcodeSize ?? 0);
        report.DataSource = printerModelsWithCount;
        await PrintHelperEx.PrintReportCopiesAsync(report, null, copies, selectedPrinter);
    }

    /// <summary>
    /// Each case row gets its own report instance, rendered on its own. The pages of all these
    /// reports are then appended to one merge report, so a single print job carries every case
    /// label in the order of dataSources.
    /// </summary>
    public async Task PrintCaseLabel(CaseLabelSize? caseLabelSize, List<ShipOrderCaseDataSource> dataSources, string selectedPrinter, bool groupByItems, bool isReserveLabel = false)
    {
        // Form builder settings supply only the units-per-case caption given to the case layout.
        var formBuilderSettings = await _formBuilderSettingsProvider.Get(false);
        var reportMerge = new XtraReport();
        // Page numbers restart inside each case's pages instead of running across the merged
        // document.
        reportMerge.PrintingSystem.ContinuousPageNumbering = false;
        // The merge report needs its own generated document before the other reports' pages can be
        // added to it in ModifyDocument.
        await reportMerge.CreateDocumentAsync();
        var reports = new List<XtraReport>();
        var customReports = await _customReportService.Load(new CustomReportFilter
        {
            Type = ReportTypes.ShipOrderCaseLabel,
            ReportSubType = (int?)caseLabelSize ?? 0
        });
        var customRepId = customReports.FirstOrDefault()?.Id;

        foreach (var ds in dataSources)
        {
            // The custom layout is fetched for each row, and a clone is rendered. Without a custom
            // layout, a new built-in layout is created for each row. Either way, every row's pages
            // come from a separate report object.
            var rep = await _reportSettingsCacheManager.GetById(customRepId);
            var report = rep != null ? ReportCopyHelper.Clone(rep) : _reportTypeInitializer.GetShipOrderCaseLabel((int?)caseLabelSize);

            // These options reach only layouts implementing IShipOrderCaseLabel; other custom
            // layouts print without them.
            if (report is IShipOrderCaseLabel caseReport)
            {
                caseReport.ShowItemLocation = groupByItems;
                caseReport.IsReserveLabel = isReserveLabel;
                // Null when the form builder settings have no Item or UnitsPerCase entry.
                caseReport.UnitPerCaseName = formBuilderSettings.Item?.UnitsPerCase?.DisplayName;
            }

            report.DataSource = new[] { ds };
            await report.CreateDocumentAsync();
            reports.Add(report);
        }

        // Pages keep the order of the reports list, which follows the order of dataSources.
        reportMerge.ModifyDocument(x => { x.AddPages(reports.SelectMany(r => r.Pages)); });
        await PrintHelperEx.PrintReportAsync(reportMerge, null, selectedPrinter);
        // Without a printer the preview is still showing these pages when the call returns.
        if (!string.IsNullOrEmpty(selectedPrinter))
        {
            reportMerge.Dispose();
            foreach (var r in reports)
            {
                r.Dispose();
            }
        }
    }

    /// <summary>
    /// All rows go into one report. A null size gives subtype 0 in the filter, but the built-in
    /// layout receives the nullable value unchanged.
    /// </summary>
    public async Task PrintItemReceiptCaseLabel(ItemReceiptCaseLabelSize? caseLabelSize, List<ItemReceiptCaseDataSource> dataSources, string selectedPrinter)
    {
        var customRepId = (await _customReportService.Load(new CustomReportFilter
        {
            Type = ReportTypes.ItemReceiptCaseLabel,
            ReportSubType = (int?)caseLabelSize ?? 0
        })).FirstOrDefault()?.Id;
        var report = await _reportSettingsCacheManager.GetById(customRepId)
                     ?? _reportTypeInitializer.GetItemReceiptCaseLabel((int?)caseLabelSize);
        report.DataSource = dataSources;
        await PrintHelperEx.PrintReportAsync(report, null, selectedPrinter);
    }

    /// <summary>
    /// Returns false on an empty list without touching the printer. Otherwise it prints through the
    /// same one-report-per-row merge as PrintCaseLabel and returns true. The merge here leaves page
    /// numbering at its default.
    /// </summary>
    public async Task<bool> PrintItemDiscountLabel(IList<ItemDiscountLabelDataSourceRow> dataSources)
    {
        if (!dataSources.Any())
        {
            return false;
        }

        var printerSettings = _printerSettingManager.Settings;
        var selectedPrinter = printerSettings.ItemDiscountLabelPrinter;
        var labelSize = printerSettings.ItemDiscountLabelSize;

        var reportMerge = new XtraReport();
        await reportMerge.CreateDocumentAsync();

        var reports = new List<XtraReport>();
        var customReports = await _customReportService.Load(new CustomReportFilter
        {
            Type = ReportTypes.ItemDiscountLabel,
            ReportSubType = (int?)labelSize ?? 0
        });
        var customRepId = customReports.FirstOrDefault()?.Id;
        foreach (var ds in dataSources)
        {
            var rep = await _reportSettingsCacheManager.GetById(customRepId);
            var report = rep != null ? ReportCopyHelper.Clone(rep) : _reportTypeInitializer.GetItemDiscountLabel((int?)labelSize);

            // The vertical alignment setting is applied to each row's report before it is
            // rendered, and only when the layout implements IItemDiscountLabelReport.
            if (report is IItemDiscountLabelReport discountReport)
            {
                discountReport.IsVerticalAlignment = printerSettings.PrintItemDiscountLabelVerticalAlignment;
            }

            report.DataSource = new[] { ds };
            await report.CreateDocumentAsync();
            reports.Add(report);
        }

        reportMerge.ModifyDocument(x => { x.AddPages(reports.SelectMany(r => r.Pages)); });
        await PrintHelperEx.PrintReportAsync(reportMerge, null, selectedPrinter);
        return true;
    }

    /// <summary>
    /// The filter has no subtype, so any custom item receipt label can match. The fallback is a new
    /// ItemReceiptLabel rather than one from the initializer.
    /// </summary>
    public async Task PrintItemReceiptLabel(List<ItemReceiptLabelDataSourceRow> dataSources, string selectedPrinter)
    {
        var customRepId = (await _customReportService.Load(new CustomReportFilter
        {
            Type = ReportTypes.ItemReceiptLabel
        })).FirstOrDefault()?.Id;
        var report = await _reportSettingsCacheManager.GetById(customRepId) ?? new ItemReceiptLabel();
        report.DataSource = dataSources;
        await PrintHelperEx.PrintReportAsync(report, null, selectedPrinter);
    }

    /// <summary>
    /// Looks up extra item details in one batch and writes them onto each row. The batch uses the
    /// distinct non-null ids, so rows repeated for copies ask for each item once. A row whose id
    /// finds no entry in the response gets IsStockItem false and null class, brand, category and
    /// department.
    /// </summary>
    private async Task SetAdditionalInfoOnItemLabel(List<ItemLabelDataSource> dataSources)
    {
        var company = await _companySettingsProvider.Get();
        var ids = dataSources.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).Distinct().ToList();
        var response = await _itemService.LoadSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel { Ids = ids, UomType = UnitOfMeasureBusinessObjectType.Item });
        foreach (var labelDataSource in dataSources)
        {
            var itemInfo = response.FirstOrDefault(x => x.ItemId == labelDataSource.Id);
            labelDataSource.IsStockItem = itemInfo?.StockItem ?? false;
            // An alternate company name wins when it is not empty; otherwise the company name is
            // used.
            labelDataSource.CompanyName = string.IsNullOrEmpty(company.ItemLabelAlternateCompanyName) ? company.CompanyName : company.ItemLabelAlternateCompanyName;
            // Names are joined with ", ", so two classes named A and B give "A, B". A null list
            // gives null, while an empty list gives an empty string.
            labelDataSource.ItemClass = itemInfo?.ItemClasses != null ? string.Join(", ", itemInfo?.ItemClasses?.Select(x => x.Name)) : null;
            labelDataSource.Brand = itemInfo?.Brands != null ? string.Join(", ", itemInfo?.Brands?.Select(x => x.Name)) : null;
            labelDataSource.Category = itemInfo?.Categories != null ? string.Join(", ", itemInfo?.Categories?.Select(x => x.Name)) : null;
            labelDataSource.Department = itemInfo?.Department?.Name;
        }
    }

    /// <summary>
    /// Only these two sizes need the extra item info; every other size skips the lookup.
    /// </summary>
    private bool RequiresItemLabelAdditionalInfo(ItemLabelSize size) => size == ItemLabelSize.M || size == ItemLabelSize._50By20MM;

    /// <summary>
    /// Shared by the three item barcode methods. The size enum's integer value is used both as the
    /// custom report subtype and as the built-in layout selector.
    /// </summary>
    private async Task<XtraReport> GetItemBarcodeReport(ItemLabelSize effectiveSize)
    {
        var customRepId = (await _customReportService.Load(new CustomReportFilter
        {
            Type = ReportTypes.ItemBarCodeLabel,
            ReportSubType = (int)effectiveSize
        })).FirstOrDefault()?.Id;
        return await _reportSettingsCacheManager.GetById(customRepId)
                     ?? _reportTypeInitializer.GetItemBarCodeLabel((int)effectiveSize);
    }

    /// <summary>
    /// Uses the same one-report-per-row merge as PrintCaseLabel, with no size subtype in the filter
    /// and no page numbering setting.
    /// </summary>
    public async Task PrintItemReceiptCartonLabel(List<ItemReceiptCartonLabelDataSourceRow> dataSources, string selectedPrinter)
    {
        var reportMerge = new XtraReport();
        await reportMerge.CreateDocumentAsync();

        var reports = new List<XtraReport>();
        var customReports = await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.ItemReceiptCartonLabel });
        var customRepId = customReports.FirstOrDefault()?.Id;
        foreach (var ds in dataSources)
        {
            var rep = await _reportSettingsCacheManager.GetById(customRepId);
            var report = rep != null ? ReportCopyHelper.Clone(rep) : _reportTypeInitializer.GetItemReceiptCartonLabel();
            report.DataSource = new[] { ds };
            await report.CreateDocumentAsync();
            reports.Add(report);
        }

        reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));
        await PrintHelperEx.PrintReportAsync(reportMerge, null, selectedPrinter);
    }

    /// <summary>
    /// Prints generic label rows already built (and adjusted) by the caller, the way
    /// PrintGenericLabels prints the rows it builds; without quickPrint the preview opens instead
    /// of the generic label printer.
    /// </summary>
    public Task PrintGenericLabels(IList<ShipOrderCartonDataSource> dataSources, bool quickPrint)
    {
        return PrintGenericLabelsInternal(dataSources, !quickPrint);
    }

    /// <summary>
    /// An empty list returns before any settings or reports are loaded. The whole row set is
    /// repeated once per pallet label quantity, so rows A and B with quantity 2 give A, B, A, B.
    /// </summary>
    private async Task PrintGenericLabelsInternal(IList<ShipOrderCartonDataSource> dataSources, bool preview = false)
    {
        if (dataSources.Count == 0)
        {
            return;
        }

        var settings = await _companySettingsProvider.Get();

        // A missing or zero quantity setting becomes 1. A negative value makes the loop below add
        // nothing, so an empty report is still sent to print.
        var quantity = settings.DefaultPalletLabelQtyForPallets is null or 0 ? 1 : settings.DefaultPalletLabelQtyForPallets;
        var printerSettings = _printerSettingManager.Settings;
        // No printer name opens the preview (PrintHelperEx.PrintReportAsync).
        var selectedPrinter = preview ? null : printerSettings.GenericLabelPrinter;
        var copiedDataSources = new List<ShipOrderCartonDataSource>();

        for (var i = 0; i < quantity; i++)
        {
            // For the LP3 and General sizes, only rows with ShowBoxCount are kept in each repeat;
            // if none have it, the report gets an empty array.
            if (printerSettings.GenericLabelSize == GenericLabelSize.LP3 || printerSettings.GenericLabelSize == GenericLabelSize.General)
            {
                copiedDataSources.AddRange(dataSources.Where(x => x.ShowBoxCount));
            }
            else
            {
                copiedDataSources.AddRange(dataSources);
            }
        }

        var customRepId = (await _customReportService.Load(new CustomReportFilter
                          {
                              Type = ReportTypes.GenericLabel,
                              ReportSubType = (int?)printerSettings.GenericLabelSize ?? 0
                          })).FirstOrDefault()?.Id;

        // A null size gives subtype 0 in the filter but reaches the built-in layout as null.
        var report = await _reportSettingsCacheManager.GetById(customRepId) ?? _reportTypeInitializer.GetShipOrderGenericLabel((int?)printerSettings.GenericLabelSize);
        report.DataSource = copiedDataSources.ToArray();

        await PrintHelperEx.PrintReportAsync(report, null, selectedPrinter);
    }

    /// <summary>
    /// Prints all location rows in one report. A null LocationLabelSize gives subtype 0 for both
    /// the lookup and the fallback.
    /// </summary>
    public async Task PrintLocationLabels(List<LocationLabelDataSource> dataSources)
    {
        var printerSettings = _printerSettingManager.Settings;
        var selectedPrinter = printerSettings.LocationLabelPrinter;

        var customRepId = (await _customReportService.Load(new CustomReportFilter
        {
            Type = ReportTypes.LocationLabel,
            ReportSubType = (int?)printerSettings.LocationLabelSize ?? 0
        })).FirstOrDefault()?.Id;
        var report = await _reportSettingsCacheManager.GetById(customRepId) ?? _reportTypeInitializer.GetLocationLabel((int?)printerSettings.LocationLabelSize ?? 0);

        report.DataSource = dataSources.ToArray();
        await PrintHelperEx.PrintReportAsync(report, null, selectedPrinter);
    }

    /// <summary>
    /// Fills in missing ids on the caller's model before loading rows, so the model comes back with
    /// PalletIds and ShipOrderIds set. LabelsCount becomes the copy count passed to the print
    /// helper.
    /// </summary>
    public async Task PrintPalletAddressLabel(PalletAddressLabelPrintModel printModel)
    {
        var printerSettings = _printerSettingManager.Settings;
        var palletAddressLabelSize = printerSettings.PalletAddressLabelSize;

        // If neither PalletIds nor PalletInfo.Id is set, PalletIds stays null and is passed on as
        // is.
        if (printModel.PalletIds is null && printModel.PalletInfo?.Id is not null) printModel.PalletIds = new List<long> { printModel.PalletInfo.Id.Value };

        // Ship orders come from the pallets' address info: pallets without a ship order are
        // dropped, and duplicates are removed.
        if (printModel.ShipOrderIds is null) printModel.ShipOrderIds = (await _palletService.LoadPalletsAddressInfoAsync(printModel.PalletIds))
                                                                       .Where(x => x.ShipOrderId.HasValue)
                                                                       .Select(x => x.ShipOrderId!.Value)
                                                                       .Distinct().ToList();

        // OnlyNotPrinted chooses a loader that returns only pallets not yet marked as printed.
        var dataSources = printModel.OnlyNotPrinted
            ? await _shipOrderReportService.LoadNotPrintedPalletDataSources(printModel.ShipOrderIds)
            : await _shipOrderReportService.LoadPalletAddressDataSourcesByShipOrders(printModel.ShipOrderIds);

        var customRepId = (await _customReportService.Load(new CustomReportFilter
        {
            Type = ReportTypes.PalletAddressLabel,
            ReportSubType = (int?)palletAddressLabelSize
        })).FirstOrDefault()?.Id;
        var report = await _reportSettingsCacheManager.GetById(customRepId) ?? _reportTypeInitializer.GetPalletAddressLabel((int?)palletAddressLabelSize);

        report.DataSource = dataSources.ToArray();

        if (report is PalletAddressLabelReport advReport)
        {
            advReport.IsVerticalAlignment = printerSettings.PalletAddressLabelVerticalAlignment;
        }

        await PrintHelperEx.PrintReportCopiesAsync(report, null, printModel.LabelsCount, printerSettings.PalletAddressLabelPrinter, printerSettings.PalletAddressLabelVerticalAlignment);

        // Marking runs only after the print call returns, so a failed print leaves the pallets
        // unmarked.
        if (printModel.OnlyNotPrinted)
        {
            await _shipOrderReportService.MarkPalletsAsPrinted(printModel.ShipOrderIds);
        }
    }

    /// <summary>
    /// Prints one address label row with the pallet address layout (the custom one for the size
    /// when there is one) on the pallet address label printer.
    /// </summary>
    public async Task PrintLabel(PalletAddressLabelDataSourceRow label, PalletAddressLabelSize? labelSize)
    {
        // The size comes from the caller, but the printer and alignment come from the printer
        // settings.
        var printerSettings = _printerSettingManager.Settings;
        var customRepId = (await _customReportService.Load(new CustomReportFilter
        {
            Type = ReportTypes.PalletAddressLabel,
            ReportSubType = (int?)labelSize
        })).FirstOrDefault()?.Id;
        var report = await _reportSettingsCacheManager.GetById(customRepId) ?? _reportTypeInitializer.GetPalletAddressLabel((int?)labelSize);

        report.DataSource = new[] { label };

        if (report is PalletAddressLabelReport advReport)
        {
            advReport.IsVerticalAlignment = printerSettings.PalletAddressLabelVerticalAlignment;
        }

        // Always one copy of the single row.
        await PrintHelperEx.PrintReportCopiesAsync(report, null, 1, printerSettings.PalletAddressLabelPrinter, printerSettings.PalletAddressLabelVerticalAlignment);
    }

    /// <summary>
    /// A store's split label of a master-case export prints with the same address layout.
    /// </summary>
    public Task PrintMasterCaseExportLabel(PalletAddressLabelDataSourceRow storeLabel, PalletAddressLabelSize? labelSize)
        => PrintLabel(storeLabel, labelSize);

    /// <summary>
    /// Returns false, without loading a layout, when the service finds no rows. Otherwise it prints
    /// one copy of all rows on the pallet address printer and returns true.
    /// </summary>
    public async Task<bool> PrintLocationTagPalletAddressLabel(BuildLocationTagPalletLabelsModel printModel)
    {
        var printerSettings = _printerSettingManager.Settings;
        var palletAddressLabelSize = printerSettings.PalletAddressLabelSize;

        var dataSources = await _shipOrderReportService.LoadLocationTagPalletLabelDataSources(printModel);

        if (dataSources == null || dataSources.Count == 0)
        {
            return false;
        }

        var customRepId = (await _customReportService.Load(new CustomReportFilter
        {
            Type = ReportTypes.PalletAddressLabel,
            ReportSubType = (int?)palletAddressLabelSize
        })).FirstOrDefault()?.Id;
        var report = await _reportSettingsCacheManager.GetById(customRepId) ?? _reportTypeInitializer.GetPalletAddressLabel((int?)palletAddressLabelSize);

        // The subtype is the nullable size cast to int, with no fallback to 0, as in the other
        // pallet address methods.
        report.DataSource = dataSources.ToArray();

        if (report is PalletAddressLabelReport advReport)
        {
            advReport.IsVerticalAlignment = printerSettings.PalletAddressLabelVerticalAlignment;
        }

        await PrintHelperEx.PrintReportCopiesAsync(report, null, 1, printerSettings.PalletAddressLabelPrinter, printerSettings.PalletAddressLabelVerticalAlignment);

        return true;
    }

    /// <summary>
    /// Wraps the single pallet so it takes the list path.
    /// </summary>
    public async Task<bool> PrintPalletBarcodeLabel(PalletDto pallet, int copies = 1)
    {
        return await PrintPalletBarcodeLabel(new List<PalletDto> { pallet }, copies);
    }

    /// <summary>
    /// A null id returns false. The loaded pallet is passed on without a null check.
    /// </summary>
    public async Task<bool> PrintPalletBarcodeLabelById(long? palletId, int copies = 1)
    {
        if (!palletId.HasValue)
        {
            return false;
        }

        var pallet = await _palletService.GetAsync(palletId.Value);
        return await PrintPalletBarcodeLabel(new List<PalletDto> { pallet }, copies);
    }

    /// <summary>
    /// Builds one barcode row per pallet, using the pallet name as the description. The copy count
    /// is cast to short for the print helper. The method returns true whenever printing finishes,
    /// including for an empty pallet list.
    /// </summary>
    public async Task<bool> PrintPalletBarcodeLabel(IList<PalletDto> pallets, int copies = 1)
    {
        var printerSettings = _printerSettingManager.Settings;
        var selectedPrinter = printerSettings.PalletBarcodeLabelPrinter;
        var labelSize = printerSettings.PalletBarcodeLabelSize;

        var dataSources = new List<BarcodeReportRow>();
        foreach (var pallet in pallets)
        {
            var labelDataSource = new BarcodeReportRow
            {
                Barcode = pallet.Barcode,
                Description = pallet.Name
            };

            dataSources.Add(labelDataSource);
        }

        var customRepId = (await _customReportService.Load(new CustomReportFilter
        {
            Type = ReportTypes.PalletBarcodeLabel,
            ReportSubType = (int?)labelSize ?? 0
        })).FirstOrDefault()?.Id;
        var report = await _reportSettingsCacheManager.GetById(customRepId)
                     ?? _reportTypeInitializer.GetPalletBarcodeLabel((int?)labelSize);
        report.DataSource = dataSources.ToArray();

        await PrintHelperEx.PrintReportAsync(report, null, selectedPrinter, (short)copies);
        return true;
    }

    /// <summary>
    /// Returns false for a null or empty list. Otherwise the items become item label rows with the
    /// price hidden and today's date, printed through PrintItemLabel. That method ignores each
    /// row's CopiesCount, so only the copies argument passed alongside decides how many labels are
    /// printed.
    /// </summary>
    public async Task<bool> PrintPalletItemLabelAsync(IList<PalletOverviewItemDto> items, int? copies = null)
    {
        if (items == null || !items.Any())
        {
            return false;
        }

        var settings = await _companySettingsProvider.Get();
        var printerSettings = _printerSettingManager.Settings;
        var selectedPrinter = printerSettings.ItemBarCodeLabelPrinter;

        var labelsCount = copies ?? 1;

        var dataSources = items.Select(item => new ItemLabelDataSource
        {
            Id = item.Id,
            Barcode = item.Barcode,
            Name = item.Name,
            Description = item.ItemDescription,
            CopiesCount = labelsCount,
            HidePrice = true,
            Date = DateTime.Now,
            CompanyName = settings.CompanyName,
            ManufacturerPartNumber = item.ManufacturerPartNumber
        }).ToList();

        // A null ItemBarCodeLabelSize here lets PrintItemLabel fall back to the company default
        // size.
        await PrintItemLabel(printerSettings.ItemBarCodeLabelSize, dataSources, selectedPrinter, labelsCount);
        return true;
    }

    /// <summary>
    /// Prints the pallet label of each pallet in turn (see PrintPalletLabelAsync).
    /// </summary>
    public async Task PrintLabelPallet(IEnumerable<long?> palletIds)
    {
        // Pallets are printed one after another. Each result is discarded, so a null id or a
        // pallet without address info is skipped silently.
        foreach (var palletId in palletIds)
        {
            await PrintPalletLabelAsync(palletId);
        }
    }

    /// <summary>
    /// Returns false for a null id or when no address info is found; otherwise it prints one row
    /// per address record and returns true. The built-in fallback is always a new
    /// PalletAddressLabelReport, whatever the size.
    /// </summary>
    public async Task<bool> PrintPalletLabelAsync(long? palletId, int? copies = null)
    {
        if (!palletId.HasValue)
        {
            return false;
        }

        var pallets = await _palletService.LoadPalletAddressInfoAsync(palletId.Value);
        if (pallets == null || !pallets.Any())
        {
            return false;
        }

        var settings = await _companySettingsProvider.Get();
        var printerSettings = _printerSettingManager.Settings;

        // An explicit copies value wins. Otherwise the company quantity is used, with null or 0
        // becoming 1. For example, copies null with a default of 3 prints 3, and copies 2 prints
        // 2.
        var quantity = copies ?? (settings.DefaultPalletLabelQtyForPallets is null or 0 ? 1 : settings.DefaultPalletLabelQtyForPallets!.Value);
        var selectedPrinter = printerSettings.PalletAddressLabelPrinter;
        var labelSize = printerSettings.PalletAddressLabelSize;

        var dataSources = pallets.Select(palletInfo => new PalletAddressLabelDataSourceRow
        {
            ShipFrom = palletInfo.ShipFromAddress,
            ShipToName = palletInfo.ShipToName,
            ShipTo = palletInfo.ShipToAddress,
            OrderNumber = palletInfo.OrderNumber,
            ShipOrderNumber = palletInfo.ShipOrderNumber,
            PalletNumber = palletInfo.PalletNumber,
            ItemBarcode = palletInfo.Barcode,
            ShipOrderBarcode = palletInfo.ShipOrderBarcode,
            CompanyName = settings.CompanyName,
            Date = DateTime.Now,
            CustomerDisplayName = palletInfo.CustomerDisplayName
        }).ToList();

        var customRepId = (await _customReportService.Load(new CustomReportFilter
        {
            Type = ReportTypes.PalletAddressLabel,
            ReportSubType = (int?)labelSize
        })).FirstOrDefault()?.Id;
        var rep = await _reportSettingsCacheManager.GetById(customRepId);
        var report = rep != null ? ReportCopyHelper.Clone(rep) : new PalletAddressLabelReport();
        report.DataSource = dataSources;

        if (report is PalletAddressLabelReport advReport)
        {
            advReport.IsVerticalAlignment = printerSettings.PalletAddressLabelVerticalAlignment;
        }

        // The copy count is cast to short and handed to the print helper, which repeats the whole
        // row set.
        await PrintHelperEx.PrintReportAsync(report, null, selectedPrinter, (short)quantity);
        return true;
    }
}
