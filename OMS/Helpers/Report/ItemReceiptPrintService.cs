/*
 * Builds, prints, saves and e-mails item receipt reports, and supplies the label requests,
 * print-run steps and Excel exports for receipts. Printing goes through the report service's data
 * source rows, which get their logo and item image streams before being bound to the first custom
 * report of the item receipt type or to a default ItemReceiptReport. Saving writes the main PDF
 * and, unless quick-saving, a simple PDF and a scan log PDF, whose paths the e-mail step then maps
 * to its report slots. The print-run methods share flags on the static printer provider, so
 * Initialize and the setters come before Print.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Core.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain.Models.ItemReceipt;
using OMS.Managers.Reports;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.ItemReceipt.Filters;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Settings;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Reports;
using OMS.Reports;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.ItemReceiptReport;
using OMS.Reports.ItemReceipt;
using OMS.Reports.ReportDesigner;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.Helpers.Report;
public class ItemReceiptPrintService : BaseOrderReportService<ItemReceiptModel, ItemReceiptItemModel, BaseOrderReportParam<ItemReceiptModel, ItemReceiptItemModel>>
{
    private readonly CompanySettingsProvider _companySettingsProvider;

    private readonly UniqueFileNameChecker _uniqueFileNameChecker;

    private readonly ItemReceiptReportService _itemReceiptReportService;

    private readonly ScanLogService _scanLogService;

    private readonly ReportStreamManager _reportStreamManager;

    private readonly PrinterSettingManager _printerSettingManager;

    private readonly CustomReportService _customReportService;

    /// <summary>
    /// Resolves a custom report id to a layout; when it returns null, every printing path falls
    /// back to a new ItemReceiptReport.
    /// </summary>
    private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
    private readonly ItemReceiptItemMapper _itemReceiptItemMapper;
    private readonly ItemReceiptMapper _itemReceiptMapper;

    public ItemReceiptPrintService(DialogHelper dialogHelper,
        LoggerFactory loggerFactory,
        MireDex.Client.Utils.ViewParams viewParams,
        ISendEmailManager sendManager,
        CompanySettingsProvider companySettingsProvider,
        UniqueFileNameChecker uniqueFileNameChecker,
        ItemReceiptReportService itemReceiptReportService,
        ReportStreamManager reportStreamManager,
        PrinterSettingManager printerSettingManager,
        ScanLogService scanLogService,
        CustomReportService customReportService,
        IReportSettingsCacheManager reportSettingsCacheManager,
        ItemReceiptItemMapper itemReceiptItemMapper,
        ItemReceiptMapper itemReceiptMapper)
        : base(dialogHelper, loggerFactory, viewParams, sendManager)
    {
        _companySettingsProvider = companySettingsProvider;
        _uniqueFileNameChecker = uniqueFileNameChecker;
        _itemReceiptReportService = itemReceiptReportService;
        _reportStreamManager = reportStreamManager;
        _printerSettingManager = printerSettingManager;
        _scanLogService = scanLogService;
        _customReportService = customReportService;
        _reportSettingsCacheManager = reportSettingsCacheManager;
        _itemReceiptItemMapper = itemReceiptItemMapper;
        _itemReceiptMapper = itemReceiptMapper;
    }

    public async Task<bool> PrintReport(BaseChildControl window, ItemReceiptModel model,
        IList<ItemReceiptItemModel> items, bool quickPrint = false, bool checkCopiesCount = false)
    {
        // The printer is the item receipt PDF printer of the current printer settings, and it is
        // passed to each print call below.
        var printerSettingModel = _printerSettingManager.Settings;
        var selectedPrinter = printerSettingModel.ItemReceiptPdfPrinter;

        // The model and its lines are mapped to DTOs first, so this overload and PrintReportByDto
        // build the same kind of data source row.
        var res = await _itemReceiptReportService.CreateDataSource(_itemReceiptMapper.MapToDto(model),
            items.Select(_itemReceiptItemMapper.Map).ToList());

        await _reportStreamManager.FillStream((ICompanyLogo)res);

        // Item image streams are loaded only when the form builder shows the image column, so
        // receipts without that column skip the work.
        if (res.FormBuilderFields.ShowItemImageColumn)
        {
            await _reportStreamManager.FillStream(res.Items.Select(x => (IItemImage)x).ToList());
        }

        var filter = new CustomReportFilter { Type = ReportTypes.ItemReceiptReport };
        var customReports = await _customReportService.Load(filter);
        // Only the first custom report of the item receipt type is used; with none, customReport
        // is null and a null id is passed on.
        var customReport = customReports.FirstOrDefault();

        // When the cache gives no report, the built-in ItemReceiptReport is used; the single row
        // is bound as a one-element array.
        var report = await _reportSettingsCacheManager.GetById(customReport?.Id) ?? new ItemReceiptReport();
        report.DataSource = new[] { res };

        var settings = await _companySettingsProvider.Get();

        // Case and vendor name options are set only on the built-in report type; a custom layout
        // prints as designed.
        if (report is ItemReceiptReport itemReceiptReport)
        {
            itemReceiptReport.UseCases = settings.EnableCasesForItemReceipt;
            itemReceiptReport.HideVendorName = settings.HideVendorNameFromItemReceiptPdf;
        }

        var count = 1;

        // Two copies need both the caller's copies check and the company setting; for example,
        // checkCopiesCount false prints once whatever the setting says.
        if (checkCopiesCount && settings.PrintTwoItemReceipts)
        {
            count = 2;
        }

        for (int i = 0; i < count; i++)
        {
            PrintHelperEx.QuickPrintReport(report, window, quickPrint, selectedPrinter);
        }

        // Returns true whenever no exception is thrown; the print helper's outcome is not
        // reported.
        return true;
    }

    /// <summary>
    /// Follows the same steps as the model overload but takes DTOs directly, and reads the company
    /// settings before building the row.
    /// </summary>
    public async Task<bool> PrintReportByDto(BaseChildControl window, ItemReceiptDto model,
        IList<ItemReceiptItemDto> items, bool quickPrint = false, bool checkCopiesCount = false)
    {
        var settings = await _companySettingsProvider.Get();
        var printerSettingModel = _printerSettingManager.Settings;
        var selectedPrinter = printerSettingModel.ItemReceiptPdfPrinter;

        var res = await _itemReceiptReportService.CreateDataSource(model,
            items);

        await _reportStreamManager.FillStream((ICompanyLogo)res);

        if (res.FormBuilderFields.ShowItemImageColumn)
        {
            await _reportStreamManager.FillStream(res.Items.Select(x => (IItemImage)x).ToList());
        }

        var customReports = await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.ItemReceiptReport });
        var customReport = customReports.FirstOrDefault();

        var report = await _reportSettingsCacheManager.GetById(customReport?.Id) ?? new ItemReceiptReport();
        report.DataSource = new[] { res };

        if (report is ItemReceiptReport itemReceiptReport)
        {
            itemReceiptReport.UseCases = settings.EnableCasesForItemReceipt;
            itemReceiptReport.HideVendorName = settings.HideVendorNameFromItemReceiptPdf;
        }

        var count = 1;

        if (checkCopiesCount && settings.PrintTwoItemReceipts)
        {
            count = 2;
        }

        for (int i = 0; i < count; i++)
        {
            PrintHelperEx.QuickPrintReport(report, window, quickPrint, selectedPrinter);
        }

        return true;
    }

    public async Task<bool> PrintReport(BaseChildControl window, IList<long> receiptIds)
    {
        var settings = await _companySettingsProvider.Get();
        var printerSettingModel = _printerSettingManager.Settings;
        var selectedPrinter = printerSettingModel.ItemReceiptPdfPrinter;

        var dataSources = await _itemReceiptReportService.CreateDataSources(receiptIds);

        // Unlike the single-receipt overloads, doubling here depends only on the company setting:
        // ids [5, 7] give rows 5, 5, 7, 7, and each row becomes its own document in the merged
        // report.
        if (settings.PrintTwoItemReceipts)
        {
            dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, 2))
                .ToList();
        }

        // Logos are filled after doubling, so a repeated row is passed twice.
        await _reportStreamManager.FillStream(dataSources.Select(x => (ICompanyLogo)x).ToList());

        // The first row alone decides whether images are loaded for all rows; an empty list gives
        // false.
        if (dataSources.FirstOrDefault()?.FormBuilderFields.ShowItemImageColumn ?? false)
        {
            await _reportStreamManager.FillStream(dataSources.SelectMany(x => x.Items)
                .Select(x => (IItemImage)x)
                .ToList());
        }

        // BuildReport merges one document per row and hands the result to the post action built
        // for this window and printer.
        return await BuildReport(PrintPostAction(window, selectedPrinter), dataSources.ToArray());
    }


    public override async Task<bool> EmailReport(BaseOrderReportParam<ItemReceiptModel, ItemReceiptItemModel> param)
    {
        // True is passed as ignoreShowDialog; in CreatePdfReport that flag skips the save dialog
        // and takes the unique-name path instead.
        await SaveReportInternal((m, filePath) =>
        {
            // The paths arrive in the order CreatePdfReport collects them (main PDF, simple PDF,
            // then scan log PDF), with empty paths already removed.
            var report = new List<string>(filePath);

            // With two or more paths the slots are rebuilt, with index 0 as the main document and
            // index 1 as the simple one; with fewer paths, ReportPaths is left as it was. Because
            // empty paths are removed first, a failed simple PDF moves the scan log path to index
            // 1.
            if (report.Count >= 2)
            {
                param.Model.ReportPaths.Clear();
                param.Model.ReportPaths.Add(EmailShortcutType.ItemReceiptDoc, report[0]);
                param.Model.ReportPaths.Add(EmailShortcutType.ItemReceiptSimpleDoc, report[1]);
            }
            // A third path, the scan log PDF when the receipt has an id, is filed under the labels
            // document key.
            if (report.Count > 2)
            {
                param.Model.ReportPaths.Add(EmailShortcutType.ItemReceiptItemReceiptLabelsDoc, report[2]);
            }

            // Additional files are added after the slots are set, so they go out with the e-mail
            // but take no report slot.
            if (param.AdditionalFiles?.Length > 0) report.AddRange(param.AdditionalFiles!);
            return EmailReportAction(param.Model, report.ToArray(), param.Ext, param.LinkedSources);
        }, param, true);

        // Returns true regardless of what EmailReportAction returned.
        return true;
    }

    protected override async Task<string> CreatePdfReport(string fileName, Func<ItemReceiptModel, string[], bool> afterSaveAction,
        BaseOrderReportParam<ItemReceiptModel, ItemReceiptItemModel> param, bool ignoreShowDialog = false)
    {
        string path = null;

        // With the dialog, the user's choice becomes the path and cancelling leaves it null.
        // Without the dialog, a non-empty file name goes through the unique-name checker; if the
        // checker fails, the error is logged and path stays null.
        if (param.NeedShowDialog && !ignoreShowDialog)
        {
            var sfd = new Microsoft.Win32.SaveFileDialog { FileName = fileName, Filter = "PDF|*.pdf" };
            if (sfd.ShowDialog() == true)
            {
                path = sfd.FileName;
            }
        }
        else if (!string.IsNullOrEmpty(fileName))
        {
            try
            {
                path = _uniqueFileNameChecker.CheckFile(fileName);
            }
            catch (System.Exception ex)
            {
                LoggerFactory.Logger.Error(ex);
            }
        }

        // With no path nothing is written and null is returned, so afterSaveAction is not called.
        if (!string.IsNullOrWhiteSpace(path))
        {
            var stream = await _itemReceiptReportService.CreateReport(param.Model, param.Items);
            // Rewinds the stream so the copy starts at its first byte.
            _ = stream.Seek(0, SeekOrigin.Begin);
            await using (var fs = File.Create(path))
            {
                StreamHelper.CopyStream(stream, fs);
            }

            // Quick save opens the written main PDF and skips the simple PDF, the scan log PDF and
            // afterSaveAction.
            if (param.QuickSave)
            {
                FileHelperEx.OpenFile(path);
            }
            else
            {
                var paths = new List<string> { path };
                var simplePdfPath = await
                    CreateSimpleItemReceiptReportAsync(param.Model, param.Items, fileName);

                paths.Add(simplePdfPath);

                // The scan log needs the receipt id as its order id, so an unsaved receipt gets
                // only the main and simple PDFs.
                if (param.Model.Id != null)
                {
                    // NOTE: Create Scan Item Receipt Log report
                    var scanLogPath = await
                        CreateScanLogReportAsync(param.Model, param.Items);

                    paths.Add(scanLogPath);
                }

                // Empty strings from failed extra reports are removed before the call, and
                // afterSaveAction's result is discarded.
                _ = afterSaveAction(param.Model, paths.Where(x => !string.IsNullOrEmpty(x)).ToArray());
            }
        }

        return path;
    }

    /// <summary>
    /// This mutates the model: one trailing "-D" is dropped and any earlier "-D" is kept. For
    /// example, "12-D" becomes "ItemReceipt_12.pdf".
    /// </summary>
    protected override OMS.Domain.Models.Email.SendEmailModel Map(ItemReceiptModel model, string[] filePath, OMS.Domain.Models.Email.SendEmailExtModel ext = null, IList<KeyValuePair<long, OMS.Shared.Common.Enums.Storage.StorageSourceType>> linkedSources = null)
    {
        // A blank vendor e-mail gives a null recipient list rather than an array holding an empty
        // entry.
        var email = model.Vendor?.Email;
        return new OMS.Domain.Models.Email.SendEmailModel
        {
            OrderId = model.Id,
            VendorId = model.VendorId,
            TemplateOrder = model,
            PageType = OMS.Domain.Enums.PageType.ItemReceipt,
            EmailTemplateActionType = OMS.Shared.Common.Enums.EmailTemplate.EmailTemplateActionType.Send,
            FilePaths = filePath,
            Email = string.IsNullOrWhiteSpace(email) ? null : new[] { email },
            LinkedAttachmentSources = linkedSources?.Select(x => new OMS.Models.Shared.Files.LinkedAttachmentSourceModel { LinkedSourceId = x.Key, SourceType = x.Value }).ToArray()
        };
    }

    protected override string GetFileName(ItemReceiptModel model)
    {
        // With a company name set, the name becomes ItemReceipt_<number>_from_<formatted
        // company>.pdf; for example, number 12-D gives ItemReceipt_12_from_ followed by the
        // formatted name. A null Number throws on EndsWith.
        model.Number = model.Number.EndsWith("-D") ? model.Number.Substring(0, model.Number.Length - 2) : model.Number;

        return string.IsNullOrEmpty(model.CompanyNameFromSettings)
            ? "ItemReceipt_" + model.Number + ".pdf"
            : $"ItemReceipt_{model.Number}_from_{model.CompanyNameFromSettings.GetEmailFormattedCompanyName()}.pdf";
    }

    protected override async Task<string> SaveReportInternal(Func<ItemReceiptModel, string[], bool> afterSaveAction,
        BaseOrderReportParam<ItemReceiptModel, ItemReceiptItemModel> param, bool ignoreShowDialog = false)
    {
        // GetFileName reads CompanyNameFromSettings, so it is set on the model before the base
        // save runs.
        var settings = await _companySettingsProvider.Get();
        param.Model.CompanyNameFromSettings = settings.CompanyName;

        return await base.SaveReportInternal(afterSaveAction, param, ignoreShowDialog);
    }

    private async Task<bool> BuildReport(Action<XtraReport> postProcessAction, params ItemReceiptDataSourceRow[] dataSources)
    {
        try
        {
            var settings = await _companySettingsProvider.Get();
            var reportMerge = new XtraReport();

            // Page numbering is not continued across the merged receipts, and the empty target
            // document exists before pages are added to it.
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            await reportMerge.CreateDocumentAsync();

            var reports = new List<XtraReport>();

            var filter = new CustomReportFilter { Type = ReportTypes.ItemReceiptReport };
            var customReports = await _customReportService.Load(filter);
            var customReport = customReports.FirstOrDefault();

            // The custom layout is looked up once; each row then gets its own clone, so binding
            // one row does not change another row's report.
            var cachedReport = await _reportSettingsCacheManager.GetById(customReport?.Id);

            foreach (var source in dataSources)
            {
                var report = cachedReport != null
                    ? ReportCopyHelper.Clone(cachedReport)
                    : new ItemReceiptReport();

                report.DataSource = new[] { source };

                if (report is ItemReceiptReport itemReceiptReport)
                {
                    itemReceiptReport.UseCases = settings.EnableCasesForItemReceipt;
                    itemReceiptReport.HideVendorName = settings.HideVendorNameFromItemReceiptPdf;
                }

                // Each report's document is created before merging so that its Pages exist to
                // copy.
                await report.CreateDocumentAsync();
                reports.Add(report);
            }

            // Pages are appended in row order, so doubled rows appear back to back.
            reportMerge.ModifyDocument(x =>
            {
                x.AddPages(reports.SelectMany(r => r.Pages));
            });

            // postProcessAction runs only if every step above succeeded; any exception is logged
            // and true is still returned.
            postProcessAction(reportMerge);
        }
        catch (Exception ex)
        {
            LoggerFactory.Logger.Error(ex);
        }

        return true;
    }

    private async Task<string> CreateSimpleItemReceiptReportAsync(ItemReceiptModel model, IList<ItemReceiptItemModel> items, string fileName)
    {
        // Only the file step sits inside the try, so a failure while building the stream reaches
        // the caller.
        var stream = await _itemReceiptReportService.CreateSimpleReport(model, items);
        _ = stream.Seek(0, SeekOrigin.Begin);

        // Prefixes the main file name before the unique-name check; for example,
        // ItemReceipt_12.pdf becomes Simple_ItemReceipt_12.pdf.
        var simpleFileName = $"Simple_{fileName}";

        try
        {
            var dest = _uniqueFileNameChecker.CheckFile(simpleFileName);

            using (var fs = File.Create(dest))
            {
                StreamHelper.CopyStream(stream, fs);
            }

            return dest;
        }
        catch (System.Exception e)
        {
            LoggerFactory.Logger.Error(e);
            // An empty path tells CreatePdfReport to drop this file from the list.
            return string.Empty;
        }
    }

    private async Task<string> CreateScanLogReportAsync(ItemReceiptModel model,
            IList<ItemReceiptItemModel> items)
    {
        // Only lines with ids are sent, so unsaved lines are left out of the log.
        var itemIds = items.Where(x => x.Id != null)
            .Select(x => x.Id!.Value).ToArray();

        var request = new ScanExceptionsFilterModel
        {
            EntityType = BusinessObjectType.ItemReceiptItem,
            EntityIds = itemIds,
            OrderId = model.Id.GetValueOrDefault(),
            OrderType = BusinessObjectType.ItemReceipt
        };

        // NOTE: Get Scan Item Receipt Log report stream
        var scanLogStream = await
            _scanLogService.CreateScanLogReport(request);

        _ = scanLogStream.Seek(0, SeekOrigin.Begin);

        // hh is the 12-hour clock, so times of 14:05:09 and 02:05:09 both end in 02_05_09.pdf
        // before the unique-name check.
        var fileName = $"Scan_Item_Receipt_View_Logs_{DateTime.Now:yyyy-MM-dd-hh_mm_ss}.pdf";

        try
        {
            var dest = _uniqueFileNameChecker.CheckFile(fileName);

            using (var fs = File.Create(dest))
            {
                StreamHelper.CopyStream(scanLogStream, fs);
            }

            return dest;
        }
        catch (System.Exception e)
        {
            LoggerFactory.Logger.Error(e);

            return string.Empty;
        }
    }

    // The receipt's label reports as print queue jobs.

    /// <summary>
    /// The key of the receipt's item barcode labels.
    /// </summary>
    public string BarcodeLabels => "ItemReceiptBarcodeLabels";

    /// <summary>
    /// The key of the receipt's production (door sticker) labels.
    /// </summary>
    public string ReceiveVendorPO => "ItemReceiptProductionLabels";

    /// <summary>
    /// The item label request of the receipt's lines: each line's item with the given number of
    /// copies, or one copy per received unit when the number is 0.
    /// </summary>
    public OMS.Models.Shared.Reports.Item.ItemPrintLabelReportModel GetItemBarcodeReport(OMS.ViewModels.ItemReceipt.Edit.ItemReceiptReportParamModel model, int copies)
    {
        // Only non-header lines with an item id become labels. Copies above 0 apply to every line;
        // otherwise each line gets its quantity rounded up, so Qty 2.3 gives 3 copies and a null
        // Qty gives 0.
        return new OMS.Models.Shared.Reports.Item.ItemPrintLabelReportModel
        {
            Items = (model.Items ?? new List<ItemReceiptItemModel>())
                .Where(x => x.Item?.Id != null && !x.IsHeader)
                .Select(x => new OMS.Models.Shared.Reports.Item.ItemLabelModel
                {
                    ItemId = x.Item.Id,
                    ItemName = x.Item.Name,
                    Description = x.Item.Description,
                    Barcode = x.Item.GetBarcodeForPrint(),
                    ManufacturerPartNumber = x.Item.ManufacturerPartNumber,
                    CopiesCount = copies > 0 ? copies : (int)Math.Ceiling(x.Qty.GetValueOrDefault())
                })
                .ToList()
        };
    }

    /// <summary>
    /// The lines the production labels are printed for.
    /// </summary>
    public IList<ItemReceiptItemModel> GetProductionLabelReport(OMS.ViewModels.ItemReceipt.Edit.ItemReceiptReportParamModel model)
    {
        // Uses the same line filter as the barcode labels; a null Items gives an empty list.
        return (model.Items ?? new List<ItemReceiptItemModel>()).Where(x => x.Item?.Id != null && !x.IsHeader).ToList();
    }

    /// <summary>
    /// Prepares a report for printing; null when it has nothing to print.
    /// </summary>
    public Task<OMS.ViewModels.ItemReceipt.Edit.ItemReceiptReportFileModel> GetReportFileModels(object report, OMS.ViewModels.ItemReceipt.Edit.ReportOutputType outputType)
    {
        // A label request counts as empty when its Items is null or has no entries, and a line
        // list when it has no entries. A null report matches neither typed case and is empty by
        // the default arm, while any other non-null object counts as something to print.
        var isEmpty = report switch
        {
            OMS.Models.Shared.Reports.Item.ItemPrintLabelReportModel labels => labels.Items == null || labels.Items.Count == 0,
            IList<ItemReceiptItemModel> lines => lines.Count == 0,
            _ => report == null
        };

        // Completes at once, since no asynchronous work happens here.
        return Task.FromResult(isEmpty ? null : new OMS.ViewModels.ItemReceipt.Edit.ItemReceiptReportFileModel { Content = report, OutputType = outputType });
    }

    /// <summary>
    /// A print queue job for the prepared report of the receipt.
    /// </summary>
    public Task<OMS.ViewModels.ItemReceipt.Edit.ItemReceiptPrintQueueItemModel> GetNewPrintQueueItemModel(OMS.ViewModels.ItemReceipt.Edit.ItemReceiptReportParamModel model,
        OMS.ViewModels.ItemReceipt.Edit.ItemReceiptReportViewModel report, OMS.ViewModels.ItemReceipt.Edit.ItemReceiptReportFileModel file)
    {
        // DocumentNumber is null when the parameter model holds no receipt.
        return Task.FromResult(new OMS.ViewModels.ItemReceipt.Edit.ItemReceiptPrintQueueItemModel
        {
            Report = report,
            File = file,
            DocumentNumber = model.Model?.Number
        });
    }

    /// <summary>
    /// E-mails the report of the given receipt (EmailReport with the receipt as the model).
    /// </summary>
    public Task<bool> SendByEmail(ItemReceiptModel model, BaseOrderReportParam<ItemReceiptModel, ItemReceiptItemModel> param)
    {
        // The param's model is replaced, but Items is filled from the receipt only when it is not
        // already set, so lines the caller supplied are kept.
        param.Model = model;
        param.Items ??= model?.Items;

        return EmailReport(param);
    }

    #region Print run

    /// <summary>
    /// Whether the receipts of the run are printed with their item barcode labels.
    /// </summary>
    public void SetNeedPrintBarcode(bool needPrintBarcode)
    {
        // Writes the shared static printer provider, so the flag stays set for every later Print
        // call until it is changed.
        StaticDeviceSettings.PrinterProvider.NeedPrintBarcode = needPrintBarcode;
    }

    /// <summary>
    /// Whether the receipts of the run are printed in the number of copies the company settings
    /// ask for.
    /// </summary>
    public Task SetUseNetworkCopies(bool useNetworkCopies)
    {
        // Print passes this flag as checkCopiesCount, so two copies need it together with the
        // company's two-receipts setting.
        StaticDeviceSettings.PrinterProvider.UseNetworkCopies = useNetworkCopies;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Reads the company settings the run prints with.
    /// </summary>
    public async Task Initialize()
    {
        // The settings are stored on the shared provider rather than on this service, and every
        // later Print call of the run reads them from there.
        StaticDeviceSettings.PrinterProvider.CompanySettings = await _companySettingsProvider.Get();
    }

    /// <summary>
    /// Prints one receipt of the run: the receipt document (in the company's number of copies when
    /// the run uses them) and, when the run asks for barcodes, its item labels. A receipt that
    /// cannot be loaded is skipped.
    /// </summary>
    public async Task Print(long? id, string number, OMS.Models.Shared.Enums.ItemReceipt.ItemReceiptType type)
    {
        // A null id, or a receipt the container's ItemReceiptService does not return, ends the
        // call without printing.
        if (id == null)
        {
            return;
        }

        var model = await OMS.ViewModels.DependencyContainer.Resolve<ItemReceiptService>().Get(id.Value);
        if (model == null)
        {
            return;
        }

        // A receipt with null Items prints with an empty line list.
        var items = model.Items ?? new List<ItemReceiptItemModel>();
        var provider = StaticDeviceSettings.PrinterProvider;

        // Prints with no window and no quick print, and the number of copies follows the run's
        // UseNetworkCopies flag.
        await PrintReport(null, model, items, false, provider.UseNetworkCopies);

        // Labels are printed after the receipt document, and only when the run's barcode flag is
        // set.
        if (provider.NeedPrintBarcode)
        {
            await OMS.ViewModels.DependencyContainer.Resolve<OMS.Helpers.CartonLabelPrint.ItemReceiptLabelPrintHelper>().PrintReceiptLabel(model, items);
        }
    }

    #endregion

    #region Excel

    /// <summary>
    /// Writes the receipts of the list's search (the ticked ones, when any) to the stream as an
    /// Excel list, with their lines when showItems is set.
    /// </summary>
    public async Task CreateItemReceiptExcelReport(Stream target, ItemReceiptFilter filter, IList<long> selectedIds, bool showItems)
    {
        // The search filter, the ticked ids and the line flag go to the report service together in
        // one report filter.
        var report = await BuildItemReceiptListExcelReport(new ItemReceiptReportFilter
        {
            ObjectFilter = filter,
            SelectedIds = selectedIds,
            ShowItems = showItems
        });

        // The built stream is copied into target from its current position, and target is left
        // open.
        await report.CopyToAsync(target);
    }

    /// <summary>
    /// Writes the item barcodes of the receipts of the list's search (the ticked ones, when any) to
    /// the stream as Excel.
    /// </summary>
    public async Task CreateItemReceiptBarcodesExcel(Stream target, ItemReceiptFilter filter, IList<long> selectedIds)
    {
        // The same filter shape as the list export, without the line flag.
        var report = await BuildItemReceiptBarcodesExcelReport(new ItemReceiptReportFilter
        {
            ObjectFilter = filter,
            SelectedIds = selectedIds
        });

        await report.CopyToAsync(target);
    }

    public async Task<Stream> BuildItemReceiptListExcelReport(ItemReceiptReportFilter filter)
    {
        return await _itemReceiptReportService.BuildItemReceiptListExcelReport(filter);
    }

    public async Task<Stream> BuildItemReceiptBarcodesExcelReport(ItemReceiptReportFilter filter)
    {
        return await _itemReceiptReportService.BuildItemReceiptBarcodesExcelReport(filter);
    }

    /// <summary>
    /// Builds the barcode export for a single receipt by its id, with no search filter.
    /// </summary>
    public async Task<Stream> BuildItemReceiptBarcodesExcelReportById(
        long id)
    {
        return await _itemReceiptReportService.BuildItemReceiptBarcodesExcelReportById(id);
    }

    #endregion
}
