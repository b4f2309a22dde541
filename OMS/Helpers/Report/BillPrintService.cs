/*
 * Saves, prints and e-mails bill PDFs built by the bill report service. A save either asks the
 * user for a path through a save dialog or, when the dialog is skipped, passes the name through
 * the unique-file-name checker. Only a non-blank resulting path leads to the report stream being
 * copied to disk. Printing first fills logo and, if the company setting asks for it, item-image
 * streams into the report data sources. A single bill uses the first custom bill layout found in
 * the settings cache, or the built-in BillReport; several bills are each rendered and their pages
 * merged into one report. E-mailing stamps the company name on the model before the base save
 * flow, and the PDF writer runs the after-save callback only once the file exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.XtraReports.UI;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Email;
using OMS.Managers.Reports;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Settings;
using OMS.Reports.Bill;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.BillReport;
using OMS.Reports.ReportDesigner;
using OMS.Remote.Helpers;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Orders.Bill;
using OMS.Remote.Services.Reports;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;
using MireDex.Client.Utils;
using DevExpress.XtraPrinting;
using OMS.Domain.Enums;

namespace OMS.Helpers.Report;

public class BillPrintService : BaseOrderReportService<BillModel, BillItemModel, BaseOrderReportParam<BillModel, BillItemModel>>
{
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly UniqueFileNameChecker _uniqueFileNameChecker;
    private readonly BillReportService _billReportService;
    private readonly ReportStreamManager _reportStreamManager;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly CustomReportService _customReportService;
    private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
    private readonly BillMapper _billMapper;
    private readonly SecurityManager _securityManager;

    public BillPrintService(DialogHelper dialogHelper, LoggerFactory loggerFactory, ViewParams viewParams
        , ISendEmailManager sendManager, CompanySettingsProvider companySettingsProvider, UniqueFileNameChecker uniqueFileNameChecker, BillReportService billReportService
        , ReportStreamManager reportStreamManager, PrinterSettingManager printerSettingManager, CustomReportService customReportService, IReportSettingsCacheManager reportSettingsCacheManager
        , BillMapper billMapper, SecurityManager securityManager)
        : base(dialogHelper, loggerFactory, viewParams, sendManager)
    {
        _companySettingsProvider = companySettingsProvider;
        _uniqueFileNameChecker = uniqueFileNameChecker;
        _billReportService = billReportService;
        _reportStreamManager = reportStreamManager;
        _printerSettingManager = printerSettingManager;
        _customReportService = customReportService;
        _reportSettingsCacheManager = reportSettingsCacheManager;
        _billMapper = billMapper;
        _securityManager = securityManager;
    }

    /// <summary>
    /// Saves the bills with the given ids as one PDF. The result is true even when the dialog is
    /// cancelled or the name check fails and nothing is written.
    /// </summary>
    public async Task<bool> SaveReport(IList<long> billIds, bool printCurrency, bool printByDeposit, string fileName = null, bool ignoreShowDialog = false, string path = null)
    {
        // With no name given, GetFileName(null) supplies "Bills.pdf".
        if (fileName == null)
            fileName = GetFileName(null);
        // The folder is joined only when the dialog is skipped; with a dialog, the path is ignored
        // and the dialog starts from the bare name.
        if (ignoreShowDialog && path != null)
            fileName = Path.Combine(path, fileName);

        // Stays empty when the dialog is cancelled or the check throws, and an empty value skips
        // the write below.
        var combinedFileName = string.Empty;
        if (!ignoreShowDialog)
        {
            var saveFileDialog = new SaveFileDialog
            {
                FileName = fileName,
                Filter = "PDF|*.pdf"
            };
            // ShowDialog returns a nullable bool, so both false and null count as a cancel.
            if (saveFileDialog.ShowDialog() == true)
                combinedFileName = saveFileDialog.FileName;
        }
        else if (!string.IsNullOrEmpty(fileName))
        {
            // A failing name check is logged and swallowed, leaving the name empty so no file is
            // created.
            try
            {
                combinedFileName = _uniqueFileNameChecker.CheckFile(fileName);
            }
            catch (Exception ex)
            {
                LoggerFactory.Logger.Error(ex);
            }
        }

        if (!string.IsNullOrWhiteSpace(combinedFileName))
        {
            var stream = await _billReportService.CreateReport(billIds, printCurrency, printByDeposit);
            // The stream is rewound so the copy reads the report from its first byte.
            stream.Seek(0, SeekOrigin.Begin);
            using (var file = File.Create(combinedFileName))
                StreamHelper.CopyStream(stream, file);
            // After writing, the containing folder is shown to the user.
            DialogHelper.OpenFolder(combinedFileName);
        }

        return true;
    }

    /// <summary>
    /// Prints the bill of the parameter with no owner window; false when the parameter holds no
    /// bill.
    /// </summary>
    public async Task<bool> TryPrintReport(BaseOrderReportParam<BillModel, BillItemModel> param)
    {
        if (param?.Model == null)
            return false;
        return await PrintReport(null, param.Model, param.Items, param.PrintCurrency, param.QuickSave);
    }

    /// <summary>
    /// A bill can be e-mailed only once it is saved, since the e-mail is linked to its id.
    /// </summary>
    public Task<bool> CheckValidationEmail(BillModel model) => Task.FromResult(model?.Id != null);

    /// <summary>
    /// Saves the report and opens the e-mail with it, as EmailReport does.
    /// </summary>
    public Task<bool> SendByEmail(BaseOrderReportParam<BillModel, BillItemModel> param) => EmailReport(param);

    /// <summary>
    /// Maps the model and items to DTOs and prints them through PrintReportByDto. It always returns
    /// true.
    /// </summary>
    public async Task<bool> PrintReport(BaseChildControl window, BillModel model, IList<BillItemModel> items, bool printCurrency, bool quickPrint = false)
    {
        var dto = _billMapper.MapToDto(model);
        var itemDtos = _billMapper.MapToDto(items);
        await PrintReportByDto(window, dto, itemDtos, printCurrency, quickPrint);
        return true;
    }

    public async Task<bool> PrintReportByDto(BaseChildControl window, BillDto model, IList<BillItemDto> items, bool printCurrency, bool quickPrint = false)
    {
        var settings = await _companySettingsProvider.Get();
        var dataSource = await _billReportService.CreateDataSource(model, items, printCurrency);
        var settingsModel = _printerSettingManager.Settings;
        var selectedPrinter = settingsModel.BillPdfPrinter;
        // Fills the company logo data on the data source before the report reads it.
        await _reportStreamManager.FillStream(dataSource);
        if (settings.ShowItemImageOnBillPdf)
            await _reportStreamManager.FillStream(dataSource.Items.Select(x => (IItemImage)x).ToList());

        // Takes the id of the first custom bill report returned. The id is null when no custom
        // bill report exists.
        var defaultCustomReportId = (await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.BillReport })).FirstOrDefault()?.Id;
        // Falls back to the built-in BillReport when the cache lookup yields null.
        var report = await _reportSettingsCacheManager.GetById(defaultCustomReportId) ?? new BillReport();
        report.DataSource = new[] { dataSource };

        // The item-name and item-image flags exist only on BillReport, so a custom layout keeps
        // its own settings.
        if (report is BillReport billReport)
        {
            // Item names are hidden when vendor items are shown by distributor SKU.
            billReport.HideItemName = settings.VendorItemNameDisplayMode == ItemNameDisplayMode.DistributorSku;
            billReport.ShowItemImage = settings.ShowItemImageOnBillPdf;
        }

        PrintHelperEx.QuickPrintReport(report, window, quickPrint, selectedPrinter);
        return true;
    }

    /// <summary>
    /// Prints several bills as one job: each bill gets its own BillReport document, and their pages
    /// are appended in the order of the data sources.
    /// </summary>
    public async Task<bool> PrintReport(BaseChildControl window, IList<long> billIds, bool printCurrency, bool printByDeposit, bool quickPrint = false)
    {
        var settings = await _companySettingsProvider.Get();
        var dataSources = await _billReportService.CreateDataSources(billIds, printCurrency, printByDeposit);
        var settingsModel = _printerSettingManager.Settings;
        var selectedPrinter = settingsModel.BillPdfPrinter;
        // OfType keeps only the data sources that carry a company logo; the others are not passed
        // to the logo fill.
        await _reportStreamManager.FillStream(dataSources.OfType<ICompanyLogo>().ToList());
        if (settings.ShowItemImageOnBillPdf)
            await _reportStreamManager.FillStream(dataSources.SelectMany(x => x.Items).OfType<IItemImage>().ToList());

        var reportMerge = new XtraReport();
        // With continuous numbering off, pages taken from each bill keep the numbering of their
        // own document instead of running on across the merged report.
        reportMerge.PrintingSystem.ContinuousPageNumbering = false;
        // The empty merge report gets its document generated here so that pages can be added to it
        // below.
        await reportMerge.CreateDocumentAsync();

        var reports = new List<XtraReport>();
        foreach (var dataSource in dataSources)
        {
            var report = new BillReport
            {
                DataSource = new[] { dataSource },
                HideItemName = settings.VendorItemNameDisplayMode == ItemNameDisplayMode.DistributorSku,
                ShowItemImage = settings.ShowItemImageOnBillPdf
            };
            // Each bill's document must be generated before its Pages collection is read for the
            // merge.
            await report.CreateDocumentAsync();
            reports.Add(report);
        }

        reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));

        PrintHelperEx.QuickPrintReport(reportMerge, window, quickPrint, selectedPrinter);

        return true;
    }

    /// <summary>
    /// Saves without a dialog and then opens the e-mail with the saved PDF plus any additional
    /// files. The result is always true.
    /// </summary>
    public override async Task<bool> EmailReport(BaseOrderReportParam<BillModel, BillItemModel> param)
    {
        await SaveReportInternal(
            (m, filePath) =>
            {
                // Copies the saved paths into a new list so the extra attachments can be appended
                // after them.
                var filePaths = new List<string>(filePath);
                if (param.AdditionalFiles?.Length > 0)
                    filePaths.AddRange(param.AdditionalFiles);
                return EmailReportAction(param.Model, filePaths.ToArray(), param.Ext, param.LinkedSources);
            }, param, true);

        return true;
    }

    /// <summary>
    /// Sets the company name on the model before the base flow runs, because GetFileName reads
    /// CompanyNameSettings for the "_from_" part of the name.
    /// </summary>
    protected override async Task<string> SaveReportInternal(Func<BillModel, string[], bool> afterSaveAction, BaseOrderReportParam<BillModel, BillItemModel> param, bool ignoreShowDialog = false)
    {
        var settings = await _companySettingsProvider.Get();
        param.Model.CompanyNameSettings = settings.CompanyName;
        return await base.SaveReportInternal(afterSaveAction, param, ignoreShowDialog);
    }

    protected override async Task<string> CreatePdfReport(string fileName, Func<BillModel, string[], bool> afterSaveAction, BaseOrderReportParam<BillModel, BillItemModel> param, bool ignoreShowDialog = false)
    {
        string combinedFileName = null;
        // The dialog appears only when the parameter asks for it and the caller has not suppressed
        // it, as EmailReport does.
        if (param.NeedShowDialog && !ignoreShowDialog)
        {
            var saveFileDialog = new SaveFileDialog
            {
                FileName = fileName,
                Filter = "PDF|*.pdf"
            };
            if (saveFileDialog.ShowDialog() == true)
                combinedFileName = saveFileDialog.FileName;
        }
        else if (!string.IsNullOrEmpty(fileName))
        {
            try
            {
                combinedFileName = _uniqueFileNameChecker.CheckFile(fileName);
            }
            catch (Exception ex)
            {
                LoggerFactory.Logger.Error(ex);
            }
        }

        if (!string.IsNullOrWhiteSpace(combinedFileName))
        {
            var stream = await _billReportService.CreateReport(param.Model, param.Items, param.PrintCurrency);
            stream.Seek(0, SeekOrigin.Begin);
            await using (var file = File.Create(combinedFileName))
                StreamHelper.CopyStream(stream, file);
            // With QuickSave, the PDF is only opened and the after-save callback is skipped, so no
            // e-mail is started.
            if (param.QuickSave)
                FileHelperEx.OpenFile(combinedFileName);
            else
                afterSaveAction(param.Model, new[] { combinedFileName });
        }

        // Null when the dialog was cancelled or the name check failed.
        return combinedFileName;
    }

    protected override OMS.Domain.Models.Email.SendEmailModel Map(BillModel model, string[] filePath, OMS.Domain.Models.Email.SendEmailExtModel ext = null, IList<KeyValuePair<long, OMS.Shared.Common.Enums.Storage.StorageSourceType>> linkedSources = null)
    {
        var email = model.Email;
        // Stamps the current user's full name on the model itself, so the change is visible to the
        // e-mail template and to any later use of the model.
        model.UserName = _securityManager.CurrentUser?.FullName;
        // A blank bill e-mail leaves the recipients null rather than an array holding an empty
        // string.
        return new OMS.Domain.Models.Email.SendEmailModel
        {
            OrderId = model.Id,
            VendorId = model.Vendor?.Id,
            TemplateOrder = model,
            PageType = OMS.Domain.Enums.PageType.Bills,
            EmailTemplateActionType = OMS.Shared.Common.Enums.EmailTemplate.EmailTemplateActionType.Send,
            FilePaths = filePath,
            Email = string.IsNullOrWhiteSpace(email) ? null : new[] { email },
            LinkedAttachmentSources = linkedSources?.Select(x => new OMS.Models.Shared.Files.LinkedAttachmentSourceModel { LinkedSourceId = x.Key, SourceType = x.Value }).ToArray()
        };
    }

    /// <summary>
    /// Builds the PDF name from the bill number and, when set, the company name formatted for
    /// e-mail.
    /// </summary>
    protected override string GetFileName(BillModel model)
    {
        if (model == null)
            return "Bills.pdf";

        // A trailing "-D" is stripped from the number on the model itself, so the change outlives
        // this call. Only the trailing "-D" is removed, e.g. "B-Dx-D" becomes "B-Dx".
        model.Number = model.Number.EndsWith("-D") ? model.Number.Substring(0, model.Number.Length - 2) : model.Number;

        // For example, number "B12" with no company name gives "Bill_B12.pdf"; with a company name
        // it gives "Bill_B12_from_" plus the formatted name plus ".pdf".
        return string.IsNullOrEmpty(model.CompanyNameSettings)
            ? $"Bill_{model.Number}.pdf"
            : $"Bill_{model.Number}_from_{StringHelper.GetEmailFormattedCompanyName(model.CompanyNameSettings)}.pdf";
    }
}
