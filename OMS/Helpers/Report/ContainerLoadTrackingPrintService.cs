/*
 * Builds and outputs shipment load tracking reports for container load orders as a PDF file, a
 * printed report, a merged print of several loads, or an in-memory Excel sheet. Printing goes
 * through a shared pattern: company settings and printer settings are read, data sources are built
 * by the container load order report service, logos and optional item images are filled in, and
 * then a custom report layout is used if one is registered, otherwise the built-in one. The Print
 * overloads map domain models to DTOs and delegate to PrintReportByDto. Saving to PDF and mapping
 * to an email model are overrides used by the base order report service.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MireDex.Client.Utils;
using OMS.Core.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain;
using OMS.Domain.Enums;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Settings;
using OMS.Managers.Reports;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using OMS.Remote.Services.Reports;
using OMS.Reports;
using OMS.Reports.ContainerLoadTracking;
using OMS.Reports.Core;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.ContainerLoadTrackingReport;
using OMS.Reports.ReportDesigner;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Export.Xl;
using OMS.Domain.Models.Email;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Reports;
using OMS.Utils.Extensions;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Settings;
using OMS.Reports.Core.Helpers;

namespace OMS.Helpers.Report;

/// <summary>
/// Report service for container load tracking orders; the base class supplies the dialog, logging
/// and email plumbing that these overrides plug into.
/// </summary>
public class ContainerLoadTrackingPrintService : BaseOrderReportService<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel,
    BaseOrderReportParam<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel>>
{
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly UniqueFileNameChecker _uniqueFileNameChecker;
    private readonly ContainerLoadOrderReportService _containerLoadOrderReportService;
    private readonly ReportStreamManager _reportStreamManager;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly CustomReportService _customReportService;

    private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
    private readonly ContainerLoadOrderMapper _containerLoadOrderMapper;

    public ContainerLoadTrackingPrintService(DialogHelper dialogHelper,
        LoggerFactory loggerFactory,
        ViewParams viewParams,
        ISendEmailManager sendManager,
        CompanySettingsProvider companySettingsProvider,
        UniqueFileNameChecker uniqueFileNameChecker,
        ContainerLoadOrderReportService containerLoadOrderReportService,
        ReportStreamManager reportStreamManager,
        PrinterSettingManager printerSettingManager,
        CustomReportService customReportService,
        IReportSettingsCacheManager reportSettingsCacheManager,
        ContainerLoadOrderMapper containerLoadOrderMapper)
        : base(dialogHelper,
            loggerFactory,
            viewParams,
            sendManager)
    {
        _companySettingsProvider = companySettingsProvider;
        _uniqueFileNameChecker = uniqueFileNameChecker;
        _containerLoadOrderReportService = containerLoadOrderReportService;
        _reportStreamManager = reportStreamManager;
        _printerSettingManager = printerSettingManager;
        _customReportService = customReportService;
        _reportSettingsCacheManager = reportSettingsCacheManager;
        _containerLoadOrderMapper = containerLoadOrderMapper;
    }

    /// <summary>
    /// Resolves a target path, writes the PDF there, and returns the path. A null return means
    /// nothing was written: the save dialog was cancelled, no file name was given, or the
    /// unique-name check threw.
    /// </summary>
    protected override async Task<string> CreatePdfReport(string fileName, Func<ContainerLoadTrackingModel, string[], bool> afterSaveAction, BaseOrderReportParam<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel> param, bool ignoreShowDialog = false)
    {
        string targetPath = null;

        // The dialog is shown only when the parameter asks for it and the caller has not
        // suppressed it; otherwise the given file name is used without asking the user.
        if (param.NeedShowDialog && !ignoreShowDialog)
        {
            var dlg = new Microsoft.Win32.SaveFileDialog { FileName = fileName, Filter = "PDF|*.pdf" };

            if (dlg.ShowDialog() == true)
            {
                targetPath = dlg.FileName;
            }
        }
        else if (!string.IsNullOrEmpty(fileName))
        {
            try
            {
                // CheckFile turns the name into a path that does not clash with an existing file;
                // a failure is logged and leaves targetPath null, so the save is skipped.
                targetPath = _uniqueFileNameChecker.CheckFile(fileName);
            }
            catch (Exception e)
            {
                LoggerFactory.Logger.Error(e);
            }
        }

        if (!string.IsNullOrWhiteSpace(targetPath))
        {
            await using var pdfDocumentStream = await _containerLoadOrderReportService.CreateReport(param.Model, param.Items);

            // Rewinds the stream so the copy includes the whole PDF, wherever CreateReport left
            // the position.
            pdfDocumentStream.Seek(0, System.IO.SeekOrigin.Begin);

            await using (var file = System.IO.File.Create(targetPath))
            {
                StreamHelper.CopyStream(pdfDocumentStream, file);
            }

            // A quick save only opens the saved file; afterSaveAction is skipped, and its result
            // is ignored in the other branch too.
            if (param.QuickSave)
            {
                FileHelperEx.OpenFile(targetPath);
            }
            else
            {
                afterSaveAction(param.Model, [targetPath]);
            }
        }

        return targetPath;
    }

    /// <summary>
    /// Builds the email for a saved report addressed to the order's vendor. A missing or blank
    /// vendor email leaves Email null, not an empty array. A New order uses the New template action
    /// and any other status uses Modified. Linked storage sources become attachment source models
    /// in the same order.
    /// </summary>
    protected override SendEmailModel Map(ContainerLoadTrackingModel model, string[] filePath,
        SendEmailExtModel ext = null, IList<KeyValuePair<long, Shared.Common.Enums.Storage.StorageSourceType>>? linkedSources = null)
    {
        var email = model.Vendor?.Email;

        var emailModel = new SendEmailModel
        {
            OrderId = model.Id,
            VendorId = model.Vendor?.Id,
            TemplateOrder = model,
            PageType = PageType.ContainerLoadOrder,
            EmailTemplateActionType = model.Status == ContainerLoadOrderStatus.New ? EmailTemplateActionType.New : EmailTemplateActionType.Modified,
            FilePaths = filePath,
            Email = string.IsNullOrWhiteSpace(email) ? null : new[] { email },
            LinkedAttachmentSources = linkedSources?.Select(x => new global::OMS.Models.Shared.Files.LinkedAttachmentSourceModel { LinkedSourceId = x.Key, SourceType = x.Value }).ToArray()
        };

        return emailModel;
    }

    protected override string GetFileName(ContainerLoadTrackingModel model)
    {
        // An order numbered 1045 gets the file name 1045.pdf.
        return $"{model.Number}.pdf";
    }

    /// <summary>
    /// Prints one load from DTOs. Item images are loaded only when the company setting enables them
    /// on the PDF. The first registered custom report of the shipment load tracking type is used;
    /// if there is none, or the cache returns nothing, the built-in report is used. The method
    /// always returns true.
    /// </summary>
    public async Task<bool> PrintReportByDto(BaseChildControl window, ContainerLoadOrderDto model,
        IList<ContainerLoadOrderItemDto> items, bool quickPrint = false)
    {
        var printerSettings = _printerSettingManager.Settings;
        var settings = await _companySettingsProvider.Get();
        var selectedPrinter = printerSettings.ShipmentLoadTrackingPdfPrinter;

        var dataSource = await _containerLoadOrderReportService.CreateDataSource(model, items);
        
        await _reportStreamManager.FillStream(dataSource);
        if (settings.ShowItemImageOnSltPdf)
        {
            await _reportStreamManager.FillStream(dataSource.Items.Select(x => (IItemImage)x).ToList());
        }

        var reportId = (await _customReportService.Load(new CustomReportFilter() { Type = global::OMS.Models.Shared.Enums.ReportTypes.ShipmentLoadTrackingReport })).FirstOrDefault()?.Id;
        var report = await _reportSettingsCacheManager.GetById(reportId, true)
                     ?? new ContainerLoadTrackingReport();
        
        report.DataSource = new[] { dataSource };

        // The display flags exist only on the built-in report class, so a custom layout of another
        // type keeps whatever its own design shows.
        if (report is ContainerLoadTrackingReport ctrReport)
        {
            ctrReport.HideItemName = settings.CustomerItemNameDisplayMode == ItemNameDisplayMode.CustomerItemName;
            ctrReport.ShowItemImage = settings.ShowItemImageOnSltPdf;
            ctrReport.HideVendorColumn = settings.HideVendorsFromSltPdf;
            ctrReport.HideTotal = settings.HideTotalFromSltPdf;
        }
        
        PrintHelperEx.QuickPrintReport(report, window, quickPrint, selectedPrinter);

        return true;
    }

    /// <summary>
    /// Prints the load as the report parameter holds it: with Preview it opens in the print
    /// preview, otherwise (or with quickPrint) it goes to the load printer.
    /// </summary>
    public Task<bool> Print(BaseOrderReportParam<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel> param, bool quickPrint, OMS.Shared.Common.Enums.PrintAction action)
    {
        // Converts the domain model and items to DTOs, with null items treated as an empty list.
        // No window is passed, and a Print action forces quick printing even when quickPrint is
        // false.
        return PrintReportByDto(null, _containerLoadOrderMapper.Map(param.Model),
            (param.Items ?? new List<ContainerLoadTrackingItemModel>()).Select(_containerLoadOrderMapper.Map).ToList(),
            quickPrint || action == OMS.Shared.Common.Enums.PrintAction.Print);
    }

    /// <summary>
    /// Sends the load straight to the load printer.
    /// </summary>
    public Task<bool> PrintWithPrinter(BaseOrderReportParam<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel> param)
    {
        return Print(param, true, OMS.Shared.Common.Enums.PrintAction.Print);
    }

    /// <summary>
    /// Prints several loads as one merged document sent to the load tracking printer, with one
    /// report built per data source. Returns true after sending the print.
    /// </summary>
    public async Task<bool> PrintReportByIds(IList<long> ids)
    {
        var printerSettings = _printerSettingManager.Settings;
        var settings = await _companySettingsProvider.Get();
        var selectedPrinter = printerSettings.ShipmentLoadTrackingPdfPrinter;

        var dataSources = await _containerLoadOrderReportService.CreateDataSources(ids);
        
        // Each data source is passed as a company logo holder, so logos are filled for every load
        // in one call; item images for all loads are collected the same way.
        await _reportStreamManager.FillStream(dataSources.Select(x => (ICompanyLogo)x).ToList());
        if (settings.ShowItemImageOnSltPdf)
        {
            await _reportStreamManager.FillStream(dataSources.SelectMany(x => x.Items).Select(x => (IItemImage)x).ToList());
        }

        var reportMerge = new XtraReport();
        // Page numbers restart for each load instead of running across the merged document.
        reportMerge.PrintingSystem.ContinuousPageNumbering = false;

        // The merged report needs a generated document before pages from other reports can be
        // added to it.
        await reportMerge.CreateDocumentAsync();
        
        var reports = new List<XtraReport>();

        var reportId = (await _customReportService.Load(new CustomReportFilter() { Type = global::OMS.Models.Shared.Enums.ReportTypes.ShipmentLoadTrackingReport })).FirstOrDefault()?.Id;
        var cachedReport = await _reportSettingsCacheManager.GetById(reportId, true);
        
        foreach (var dataSource in dataSources)
        {
            // A cached custom report is cloned for each load, so every copy holds its own
            // DataSource and generated pages; reusing one instance would overwrite earlier loads.
            var report = cachedReport != null
                ? ReportCopyHelper.Clone(cachedReport)
                : new ContainerLoadTrackingReport();

            report.DataSource = new[] { dataSource };
            if (report is ContainerLoadTrackingReport ctrReport)
            {
                ctrReport.HideItemName = settings.CustomerItemNameDisplayMode == ItemNameDisplayMode.CustomerItemName;
                ctrReport.ShowItemImage = settings.ShowItemImageOnSltPdf;
                ctrReport.HideVendorColumn = settings.HideVendorsFromSltPdf;
                ctrReport.HideTotal = settings.HideTotalFromSltPdf;
            }
            
            await report.CreateDocumentAsync();
            
            // The watermark is assigned after the document is generated, so it applies to that
            // load's pages before they are merged.
            ReportWatermarkHelper.AssignWatermarkToReport(report);
            
            reports.Add(report);
        }

        // Pages are appended in data source order, so three loads of two pages each give a
        // six-page print.
        reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));

        PrintHelperEx.QuickPrintReport(reportMerge, null, false, selectedPrinter);

        return true;
    }

    /// <summary>
    /// Returns the Excel stream rewound to the start; the caller owns and disposes it.
    /// </summary>
    public Task<System.IO.Stream> SaveXlsReport(ContainerLoadTrackingModel model, IList<ContainerLoadTrackingItemModel> items)
    {
        return BuildXlsReport(model, items);
    }

    /// <summary>
    /// Writes an xlsx workbook into a memory stream: one bold title row, a table of one row per
    /// item, and a closing row. The order, quantity and warehouse values come from the model and
    /// item, and the other columns are fixed text.
    /// </summary>
    private async Task<System.IO.Stream> BuildXlsReport(ContainerLoadTrackingModel orderModel, IList<ContainerLoadTrackingItemModel> itemsList)
    {
        var settings = await _companySettingsProvider.Get();
        
        var memStream = new System.IO.MemoryStream();

        using (var document = XlExport.CreateExporter(XlDocumentFormat.Xlsx).CreateDocument(memStream))
        {
            // The current culture controls how dates and numbers are formatted in the sheet.
            document.Options.Culture = CultureInfo.CurrentCulture;

            using (var sheet = document.CreateSheet())
            {
                // One width in pixels per column, in the same order as headerTitles; both arrays
                // hold 18 entries, as does each data row.
                int[] columnWidths = [90, 78, 140, 70, 75, 88, 112, 120, 130, 130, 85, 75, 90, 90, 90, 90, 90, 90];

                foreach (var width in columnWidths)
                {
                    using (var col = sheet.CreateColumn())
                    {
                        col.WidthInPixels = width;
                    }
                }

                sheet.Name = "SLT Report";

                var headerTitles = new[]
                {
                    "Order NO",
                    "Int Item NO",
                    "Product ID",
                    "MP#",
                    "Quantity",
                    "Customer NO",
                    "Shipping Method",
                    "Ship to",
                    "Ship to Addr 1",
                    "Ship to City",
                    "Ship to State",
                    "Ship to Zip",
                    "Ref Order NO",
                    "Order Date",
                    "Customer PO",
                    "User Defined 1",
                    "UOM",
                    "DSTUOM"
                };

                using (var headerRow = sheet.CreateRow())
                {
                    headerRow.HeightInPixels = 26;

                    var titleFormat = new XlFont() { Bold = true };
                    headerRow.ApplyFormatting(titleFormat);

                    foreach (var headerTitle in headerTitles)
                    {
                        using (var cell = headerRow.CreateCell())
                        {
                            cell.Value = headerTitle;
                        }
                    }
                }

                IXlTable xlTable;

                using (var headerRow = sheet.CreateRow())
                {
                    // The table is opened on the row after the title row, using the same column
                    // names as the titles written above.
                    xlTable = headerRow.BeginTable(headerTitles, false);
                    xlTable.Style.Name = "";

                    // Index 13 is the Order Date column; GenerateTableRow puts the order date
                    // there, so that column gets the date format here.
                    xlTable.Columns[13].DataFormatting = XlNumberFormat.ShortDate;
                }

                // The Int Item No column is the item's 1-based position, so the third item gets 3.
                int i = 1;

                foreach (var item in itemsList)
                {
                    GenerateTableRow(sheet, orderModel, item, i);
                    i++;
                }

                using (var row = sheet.CreateRow())
                {
                    XlFont titleFormat = new XlFont() { Bold = true };
                    row.ApplyFormatting(titleFormat);
                    // Closing the table on this bold row ends the item rows; it runs after all
                    // items are written.
                    row.EndTable(xlTable, false);
                }
            }
        }

        // Rewinding happens only after the document's using block has ended, once the exporter has
        // finished writing to the stream.
        memStream.Seek(0, System.IO.SeekOrigin.Begin);

        return memStream;
    }

    /// <summary>
    /// Writes one item as a row. The row values are in header order, and the warehouse fields fill
    /// the Ship to columns. The order number appears in both the Order NO and Ref Order NO columns.
    /// </summary>
    private void GenerateTableRow(IXlSheet sheet, ContainerLoadTrackingModel orderModel, ContainerLoadTrackingItemModel item, int i)
    {
        using (var row = sheet.CreateRow())
        {
            row.BulkCells(new object[]
            {
                orderModel.Number,
                i,  //Int Item No
                item.Item?.Name,
                item.Item?.ManufacturerPartNumber,
                item.CltQty,
                "SLS",
                "",
                orderModel.Warehouse?.Name,
                orderModel.Warehouse?.BillingAddress,
                orderModel.Warehouse?.BillingAddressCity,
                orderModel.Warehouse?.BillingAddressState,
                orderModel.Warehouse?.BillingAddressZipCode,
                orderModel.Number,
                orderModel.EstimateDepartureDate,
                "",
                "",
                "CTN",
                "CTN"
            }, formatting: null);
        }

        // A row with no cells follows each item row, so items in the sheet are separated by empty
        // rows.
        using (var row = sheet.CreateRow())
        {
        }
    }
}
