/*
 * Turns pick orders into PDF files, email attachments, printed reports and grouped case labels.
 * CreatePdfReport and CreateReportBySaleOrderId write the report service's stream to a path chosen
 * by dialog or by the unique-file checker. EmailReport saves through the base class and maps the
 * saved paths into the model before emailing. Every print entry point gets data source rows and
 * loads their logo and, when enabled, item image streams. It then hands the rows to
 * BuildReportMergeData, which makes one XtraReport per row and merges their pages unless
 * collating. Printer names, orientation and label size are read from PrinterSettingManager on each
 * call, and company settings decide which report columns show.
 */
using DevExpress.XtraReports.UI;
using MireDex.Client.Utils;
using System.IO;
using Microsoft.Win32;
using OMS.Core;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain.Helpers;
using OMS.Domain.Models.PickOrder;
using OMS.Managers;
using OMS.Managers.Reports;
using OMS.Managers.Settings;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Mappers;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Settings;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Label.ShipOrder;
using OMS.Reports.DataSources.PickOrder;
using OMS.Reports.PickOrder;
using OMS.Reports.ReportDesigner;
using OMS.Remote.Mappers.PickOrder;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Reports;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Report;
using OMS.Helpers;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Helpers.Report;

public class PickOrderPrintService : BaseOrderReportService<PickOrderModel, PickOrderItemModel, BaseOrderReportParam<PickOrderModel, PickOrderItemModel>>
{
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly UniqueFileNameChecker _uniqueFileNameChecker;
    private readonly PickOrderReportService _pickOrderReportService;
    private readonly ReportStreamManager _reportStreamManager;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly LabelPrintProvider _labelPrintProvider;
    private readonly LabelReportService _labelReportService;
    private readonly CustomReportService _customReportService;
    private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
    private readonly ReportTypeInitializer _reportTypeInitializer;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly PickOrderMapper _pickOrderMapper;

    public PickOrderPrintService(DialogHelper dialogHelper,
        LoggerFactory loggerFactory,
        ViewParams viewParams,
        ISendEmailManager sendManager,
        CompanySettingsProvider companySettingsProvider,
        UniqueFileNameChecker uniqueFileNameChecker,
        PickOrderReportService pickOrderReportService,
        ReportStreamManager reportStreamManager,
        PrinterSettingManager printerSettingManager,
        LabelPrintProvider labelPrintProvider,
        LabelReportService labelReportService,
        CustomReportService customReportService,
        IReportSettingsCacheManager reportSettingsCacheManager,
        ReportTypeInitializer reportTypeInitializer,
        IFormBuilderSettingsManager formBuilderSettingsManager,
        PickOrderMapper pickOrderMapper)
        : base(dialogHelper, loggerFactory, viewParams, sendManager)
    {
        _companySettingsProvider = companySettingsProvider;
        _uniqueFileNameChecker = uniqueFileNameChecker;
        _pickOrderReportService = pickOrderReportService;
        _reportStreamManager = reportStreamManager;
        _printerSettingManager = printerSettingManager;
        _labelPrintProvider = labelPrintProvider;
        _labelReportService = labelReportService;
        _customReportService = customReportService;
        _reportSettingsCacheManager = reportSettingsCacheManager;
        _reportTypeInitializer = reportTypeInitializer;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _pickOrderMapper = pickOrderMapper;
    }

    /// <summary>
    /// The target path comes from the save dialog only when the parameters ask for it and
    /// ignoreShowDialog is false; otherwise it comes from the unique-file checker. A cancelled
    /// dialog, an empty fileName or a checker exception leaves the path null, so nothing is written
    /// and null is returned.
    /// </summary>
    protected override async Task<string> CreatePdfReport(string fileName,
        Func<PickOrderModel, string[], bool> afterSaveAction,
        BaseOrderReportParam<PickOrderModel, PickOrderItemModel> param,
        bool ignoreShowDialog = false)
    {
        string? resultPath = null;
        if (param.NeedShowDialog && !ignoreShowDialog)
        {
            var saveFileDialog = new SaveFileDialog() { FileName = fileName };
            saveFileDialog.Filter = $"PDF|*.pdf";
            if (saveFileDialog.ShowDialog() == true)
            {
                resultPath = saveFileDialog.FileName;
            }
        }
        else if (!string.IsNullOrEmpty(fileName))
        {
            try
            {
                // The path returned by the checker, not fileName itself, is used as the target; an
                // exception here is only logged.
                resultPath = _uniqueFileNameChecker.CheckFile(fileName, null);
            }
            catch (Exception ex)
            {
                LoggerFactory.Logger.Error(ex);
            }
        }

        if (!string.IsNullOrWhiteSpace(resultPath))
        {
            var isLandscapeReport = _printerSettingManager.Settings.PickOrderPdfLandscape;
            var stream = await _pickOrderReportService.CreateReport(param.Model, param.Items, isLandscapeReport);
            // The stream is rewound so the copy into the file starts at its first byte.
            stream.Seek(0, SeekOrigin.Begin);
            await using (var fileStream = File.Create(resultPath))
            {
                StreamHelper.CopyStream(stream, fileStream);
            }

            // A quick save opens the written file instead of running afterSaveAction, so a
            // callback such as the email step runs only on a normal save.
            if (param.QuickSave)
            {
                FileHelperEx.OpenFile(resultPath);
            }
            else
            {
                afterSaveAction(param.Model, new[] { resultPath });
            }
        }

        return resultPath;
    }

    /// <summary>
    /// Saving goes through SaveReportInternal with this callback and true as its last argument; the
    /// method returns true whatever the email step reports.
    /// </summary>
    public override async Task<bool> EmailReport(BaseOrderReportParam<PickOrderModel, PickOrderItemModel> param)
    {
        await SaveReportInternal((m, filePath) =>
        {
            // The paths are copied into a new list so additional files can be appended without
            // touching the array the save step passed in.
            var files = new List<string>(filePath);
            // With two or more saved files, the first is stored as the pick order path and the
            // second as the pick list path. ReportPaths is cleared first so keys from an earlier
            // call are not added again. With a single file, ReportPaths is left as it was.
            if (files.Count >= 2)
            {
                param.Model.ReportPaths.Clear();
                param.Model.ReportPaths.Add(EmailShortcutType.PickOrderPath, files[0]);
                param.Model.ReportPaths.Add(EmailShortcutType.PickListPath, files[1]);
            }

            // A third file is stored only when at least three exist; the block above has then
            // already cleared the paths.
            if (files.Count > 2)
            {
                param.Model.ReportPaths.Add(EmailShortcutType.SendToPickPath, files[2]);
            }

            // Additional files are appended after the mapping, so they are attached to the email
            // but never stored in ReportPaths.
            if (param.AdditionalFiles?.Length > 0)
            {
                files.AddRange(param.AdditionalFiles);
            }
            return EmailReportAction(param.Model, files.ToArray(), param.Ext, param.LinkedSources);
        }, param, true);
        return true;
    }

    /// <summary>
    /// Builds the email request for a pick order send; a null linkedSources gives null linked
    /// attachments rather than an empty array.
    /// </summary>
    protected override OMS.Domain.Models.Email.SendEmailModel Map(PickOrderModel model, string[] filePath, OMS.Domain.Models.Email.SendEmailExtModel ext = null, IList<KeyValuePair<long, OMS.Shared.Common.Enums.Storage.StorageSourceType>> linkedSources = null)
    {
        return new OMS.Domain.Models.Email.SendEmailModel
        {
            OrderId = model.Id,
            TemplateOrder = model,
            PageType = OMS.Domain.Enums.PageType.PickOrder,
            EmailTemplateActionType = OMS.Shared.Common.Enums.EmailTemplate.EmailTemplateActionType.Send,
            FilePaths = filePath,
            LinkedAttachmentSources = linkedSources?.Select(x => new OMS.Models.Shared.Files.LinkedAttachmentSourceModel { LinkedSourceId = x.Key, SourceType = x.Value }).ToArray()
        };
    }

    protected override string GetFileName(PickOrderModel model)
    {
        // For example, number "1045" gives "1045.pdf", and a null or empty number gives "PC.pdf".
        return !string.IsNullOrEmpty(model.Number) ? $"{model.Number}.pdf" : "PC.pdf";
    }

    public async Task<bool> PrintReport(BaseChildControl window, PickOrderModel model, IList<PickOrderItemModel> items, bool quickPrint)
    {
        // The models are mapped to DTOs so this overload reuses the DTO print path; true is
        // returned even when that path finds no rows and prints nothing.
        var dto = _pickOrderMapper.Map(model);
        var itemDtos = _pickOrderMapper.MapItems(items);
        await PrintReportByDto(window, dto, itemDtos, quickPrint);

        return true;
    }

    /// <summary>
    /// Prints the order of the report parameters: straight to the pick order printer on a quick
    /// print or when the preview is not wanted, otherwise through the print preview.
    /// </summary>
    public Task<bool> PrintReport(BaseOrderReportParam<PickOrderModel, PickOrderItemModel> param, bool ignoreShowDialog)
    {
        // No owner window is passed, and ignoreShowDialog forces the direct print just as
        // QuickPrint does.
        return PrintReport(null, param.Model, param.Items, param.QuickPrint || ignoreShowDialog);
    }

    public async Task<bool> PrintReportByDto(BaseChildControl window, PickOrderDto model, IList<PickOrderItemDto> items, bool quickPrint)
    {
        // Returns false without printing when the order yields no data source rows.
        var dataSources = await _pickOrderReportService.CreateDataSources(model, items);
        if (!dataSources.Any())
        {
            return false;
        }

        await PrintReportInternal(window, dataSources, quickPrint);
        return true;
    }

    public async Task<bool> PrintReportByIds(BaseChildControl window, IList<long> ids, bool quickPrint, int copiesCount = 1)
    {
        // Passes false for the route-stop flag that PrintMultiReport forwards as
        // suppressRouteStopNumbers.
        var dataSources = await _pickOrderReportService.CreateDataSources(ids, false);
        if (!dataSources.Any())
        {
            return false;
        }

        await PrintReportInternal(window, dataSources, quickPrint, copiesCount);
        return true;
    }

    public async Task<bool> PrintReportBySaleOrderIds(BaseChildControl window, List<long> saleOrderIds, int copiesCount = 1)
    {
        var dataSources = await _pickOrderReportService.CreateDataSourcesBySaleOrderIds(saleOrderIds);
        if (!dataSources.Any())
        {
            return false;
        }

        // Sale-order prints are never quick prints; they always pass false to the print helper.
        await PrintReportInternal(window, dataSources, false, copiesCount);
        return true;
    }

    /// <summary>
    /// Chooses the path the same way as CreatePdfReport. With the defaults (no dialog,
    /// ignoreShowDialog true), the dialog is shown only when a caller passes needShowDialog true
    /// and ignoreShowDialog false. No after-save action runs; the resulting path or null is
    /// returned.
    /// </summary>
    public async Task<string> CreateReportBySaleOrderId(long saleOrderId, string fileName, bool needShowDialog = false, bool ignoreShowDialog = true)
    {
        string? resultPath = null;
        if (needShowDialog && !ignoreShowDialog)
        {
            var saveFileDialog = new SaveFileDialog() { FileName = fileName };
            saveFileDialog.Filter = $"PDF|*.pdf";
            if (saveFileDialog.ShowDialog() == true)
            {
                resultPath = saveFileDialog.FileName;
            }
        }
        else if (!string.IsNullOrEmpty(fileName))
        {
            try
            {
                resultPath = _uniqueFileNameChecker.CheckFile(fileName, null);
            }
            catch (Exception ex)
            {
                LoggerFactory.Logger.Error(ex);
            }
        }

        if (!string.IsNullOrWhiteSpace(resultPath))
        {
            var isLandscapeReport = _printerSettingManager.Settings.PickOrderPdfLandscape;
            var stream = await _pickOrderReportService.CreateReportBySaleOrderId(saleOrderId, isLandscapeReport);
            await using var fileStream = File.Create(resultPath);
            StreamHelper.CopyStream(stream, fileStream);
        }

        return resultPath;
    }

    /// <summary>
    /// Logo streams, and item image streams when enabled, are filled before the reports are built
    /// so the rows already carry them when rendered.
    /// </summary>
    private async Task PrintReportInternal(BaseChildControl window, IList<PickOrderDataSourceRow> dataSources, bool quickPrint, int copiesCount = 1)
    {
        var settings = await _companySettingsProvider.Get();

        var printerSettings = _printerSettingManager.Settings;
        var selectedPrinter = printerSettings.PickOrderPdfPrinter;
        var isLandscapeReport = printerSettings.PickOrderPdfLandscape;
        // Whether item images are loaded is decided by the first row alone; no rows or missing
        // form builder fields means no images.
        var showItemImage = dataSources.FirstOrDefault()?.FormBuilderFields?.ShowItemImageColumn ?? false;

        await _reportStreamManager.FillStream(dataSources.Select(x => x as ICompanyLogo).ToList());
        if(showItemImage)
            await _reportStreamManager.FillStream(dataSources.SelectMany(x=>x.Items).Select(x => x as IItemImage).ToList());

        // Each row is repeated next to itself, so rows A, B with copiesCount 2 become A, A, B, B.
        // Because a count is passed on, BuildReportMergeData does not apply its own doubling
        // setting.
        if (copiesCount > 1)
        {
            dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, copiesCount)).ToList();
        }

        // Without collate, BuildReportMergeData returns a single merged report, so this loop
        // prints once.
        var reports = await BuildReportMergeData(dataSources, settings, copiesCount, isLandscapeReport);
        foreach (var report in reports)
        {
            PrintHelperEx.QuickPrintReport(report, window, quickPrint, selectedPrinter);
        }
    }

    public async Task<bool> PrintMultiReport(BaseChildControl window, IList<long> ids, string printerName, bool merge = false, bool collate = false, bool orderByRouteStop = false, bool suppressRouteStopNumbers = false)
    {
        // A null or empty id list returns false before any data is loaded.
        if (ids == null || ids.Count == 0)
        {
            return false;
        }

        // With merge, the orders are combined into merged rows by the report service instead of
        // one row per order.
        var dataSources = !merge
            ? await _pickOrderReportService.CreateDataSources(ids, suppressRouteStopNumbers)
            : await _pickOrderReportService.CreateMergedDataSource(ids, suppressRouteStopNumbers);
        if (!dataSources.Any())
        {
            return false;
        }

        // Sorting applies only when asked for and when the form builder shows the route number on
        // the PDF. Rows with a stop number come first in ascending order, and rows without one
        // come last, since false sorts before true. For example, stops 3, none, 1 become 1, 3,
        // none.
        if (orderByRouteStop && _formBuilderSettingsManager.FormBuilderSettingsViewModel?.PickOrder?.RouteNumber?.DisplayOnPdf == true)
        {
            dataSources = dataSources.OrderBy(x => !x.StopNumber.HasValue)
                .ThenBy(x => x.StopNumber)
                .ToList();
        }

        var printerSettings = _printerSettingManager.Settings;
        // An empty printer name falls back to the pick order printer from the printer settings.
        if (string.IsNullOrEmpty(printerName))
        {
            printerName = printerSettings.PickOrderPdfPrinter;
        }

        if (string.IsNullOrEmpty(printerName))
        {
            merge = true;
        }

        var isLandscapeReport = printerSettings.PickOrderPdfLandscape;

        var settings = await _companySettingsProvider.Get();

        var showItemImage = dataSources.FirstOrDefault()?.FormBuilderFields?.ShowItemImageColumn ?? false;
        await _reportStreamManager.FillStream(dataSources.Select(x => x as ICompanyLogo).ToList());
        if (showItemImage)
            await _reportStreamManager.FillStream(dataSources.SelectMany(x => x.Items).Select(x => x as IItemImage).ToList());

        // A null copies count lets the "print two pick orders" company setting double each row.
        // Collate returns one report per row instead of a merged one.
        var reports = await BuildReportMergeData(dataSources, settings, null, isLandscapeReport, collate);
        // Without collate or without a printer, all pages go into one document printed through the
        // helper. ContinuousPageNumbering is false so each order keeps its own page numbers.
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
            // Collated reports are printed one by one on a background thread. A failing report is
            // logged and the rest still print, and the method still returns true.
            await Task.Run(() =>
            {
                foreach (var report in reports)
                {
                    try
                    {
                        report.Print(printerName);
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.Logger.Error(ex);
                    }
                }
            });
        }

        return true;
    }

    public async Task<IList<XtraReport>> BuildReportMergeData(IList<PickOrderDataSourceRow> dataSources, CompanySettingsDto settings, int? copiesCount = null, bool isLandscapeReport = false, bool collate = false)
    {
        // Doubling happens only when no copies count was given, so callers that repeat rows
        // themselves do not get them doubled again.
        if (!copiesCount.HasValue && settings.PrintTwoPickOrdersOnSendToPick)
        {
            dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, 2)).ToList();
        }

        var reports = new List<XtraReport>();
        // Subtype 1 selects the landscape layout and 0 the portrait one, both for the custom
        // report lookup and the built-in report.
        var reportSubType = isLandscapeReport ? 1 : 0;

        var customReportsFilter = new CustomReportFilter
        {
            Type = ReportTypes.PickOrderReport,
            ReportSubType = reportSubType
        };
        var customReports = await _customReportService.Load(customReportsFilter);
        // Only the first custom report found for this type and subtype is used; with none, the id
        // is null.
        var customReportId = customReports.FirstOrDefault()?.Id;
        var cachedReport = await _reportSettingsCacheManager.GetById(customReportId, true);
        foreach (var dataSource in dataSources)
        {
            // The cached layout is cloned per row so every row gets its own report instance.
            // Without a cached layout, the built-in pick order report for the subtype is used.
            var report = cachedReport != null ? ReportCopyHelper.Clone(cachedReport) : _reportTypeInitializer.GetPickOrderReport(reportSubType);

            // Each report is bound to exactly one row, so one document is produced per row.
            report.DataSource = new[] { dataSource };
            // Display flags are set only on reports implementing IPickOrderReport. Cases show only
            // when the customer uses cases and cases are enabled for pick orders.
            if (report is IPickOrderReport pickOrderReport)
            {
                pickOrderReport.UseCases = settings.CustomerUseCases && settings.PickOrderEnableCases;
                pickOrderReport.UsePallets = settings.CustomerUsePallets;
                pickOrderReport.DoNotHideEmptyColumns = settings.PickOrderDoNotHideEmptyColumnsPdf;
                pickOrderReport.ShowOrderQty = settings.PickOrderShowOrderQtyOnPdf;
                pickOrderReport.ShowUom = settings.ShowUomOnPickOrderPdf;
                pickOrderReport.ShowAvailableQty = settings.PickOrderShowAvailableQtyOnPdf;
                pickOrderReport.HideBoxes = settings.HideBoxesColumnFromPickOrderPdf;
                pickOrderReport.HidePallets = settings.HidePalletsColumnFromPickOrderPdf;
                pickOrderReport.ShowCustomerPoNumber = settings.ShowCustomerPoNumberOnPickOrderPdf;
                pickOrderReport.HideRep = settings.HideRepFromPickOrderPdf;
                pickOrderReport.ShowDefaultPickLocation = settings.AlwaysDisplayDefaultPickLocationFromItem;
            }

            await report.CreateDocumentAsync();
            reports.Add(report);
        }

        // When collating, the per-row reports are returned unmerged so each can be printed as its
        // own job.
        if (collate)
        {
            return reports;
        }

        // The pages of all per-row reports are appended to one empty report, and a list holding
        // only that report is returned.
        var reportMerge = new XtraReport();
        reportMerge.PrintingSystem.ContinuousPageNumbering = false;
        await reportMerge.CreateDocumentAsync();
        reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));

        return new List<XtraReport>(1) { reportMerge };
    }

    /// <summary>
    /// Prints grouped case labels for one order using the grouped case label size and printer from
    /// the printer settings.
    /// </summary>
    public async Task<bool> PrintGroupedCaseLabels(PickOrderModel model, IList<PickOrderItemModel> items)
    {
        var printerSettings = _printerSettingManager.Settings;
        var labelSize = printerSettings.GroupedCaseLabelSize;
        var selectedPrinter = printerSettings.GroupedCaseLabelPrinter;

        var dataSources = await _labelReportService.CreatePickOrderGroupedCasedLabelsDataSources(model, items, labelSize);
        await _labelPrintProvider.PrintCaseLabel(labelSize, dataSources.ToList(), selectedPrinter, true);

        return true;
    }

    public async Task<bool> PrintGroupedCaseLabels(IList<long> ids)
    {
        var printerSettings = _printerSettingManager.Settings;
        var labelSize = printerSettings.GroupedCaseLabelSize;
        var selectedPrinter = printerSettings.GroupedCaseLabelPrinter;

        // Label rows for all ids are loaded in one call and then split by pick order id. Each
        // order's labels go to the printer as a separate call, and an id with no rows still gets a
        // call with an empty list.
        var dataSources = await _labelReportService.CreatePickOrderGroupedCasedLabelsDataSourcesByIds(ids, labelSize);
        foreach (var id in ids)
        {
            var dataSourceForPrint = dataSources.Where(x => x.PickOrderId == id);
            await _labelPrintProvider.PrintCaseLabel(labelSize, dataSourceForPrint.ToList(), selectedPrinter, true);
        }

        return true;
    }
}
