/*
 * Prints vendor credit reports and writes them out as PDF files. PrintReport maps view models to
 * DTOs and hands them to PrintReportByDto. That method builds one data source, fills its streams,
 * binds it to a cached custom layout or a new VendorCreditReport, and passes the report to the
 * print helper. PrintReportByIds builds a data source per credit, renders each credit into its own
 * report, and merges all pages into one document that goes to a single print call.
 * CreatePdfReport, Map and GetFileName are overrides of BaseOrderReportService covering the save
 * and email steps.
 */
using System.Threading.Tasks;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Helpers;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.VendorCredit;
using OMS.Managers.Reports;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.VendorCredit;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Orders.VendorCredit;
using OMS.Remote.Services.Reports;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.VendorCredit;
using OMS.Reports.ReportDesigner;
using OMS.Reports.VendorCredit;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using UIAction = System.Action;
using UIFunc = System.Func<string, bool>;
using Action = System.Action;
using Func = System.Func<string, bool>;

namespace OMS.Helpers.Report
{
    /// <summary>
    /// Because the generic arguments use the plain base parameter type, the param in
    /// CreatePdfReport carries no vendor-credit-specific fields.
    /// </summary>
    public class VendorCreditPrintService : BaseOrderReportService<VendorCreditModel, VendorCreditItemModel, BaseOrderReportParam<VendorCreditModel, VendorCreditItemModel>>
    {
        private readonly VendorCreditReportService _vendorCreditReportService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly ReportStreamManager _reportStreamManager;
        private readonly UniqueFileNameChecker _uniqueFileNameChecker;
        private readonly SecurityManager _securityManager;
        private readonly CustomReportService _customReportService;
        private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
        private readonly VendorCreditMapper _vendorCreditMapper;

        /// <summary>
        /// Only the first four dependencies go to the base service; the rest are kept for the print
        /// and PDF paths in this class.
        /// </summary>
        public VendorCreditPrintService(DialogHelper dialogHelper,
            LoggerFactory loggerFactory,
            ViewParams viewParams,
            ISendEmailManager sendManager,
            VendorCreditReportService vendorCreditReportService,
            CompanySettingsProvider companySettingsProvider,
            PrinterSettingManager printerSettingManager,
            ReportStreamManager reportStreamManager,
            UniqueFileNameChecker uniqueFileNameChecker,
            SecurityManager securityManager,
            CustomReportService customReportService,
            IReportSettingsCacheManager reportSettingsCacheManager,
            VendorCreditMapper vendorCreditMapper)
            : base(dialogHelper, loggerFactory, viewParams, sendManager)
        {
            _vendorCreditReportService = vendorCreditReportService;
            _companySettingsProvider = companySettingsProvider;
            _printerSettingManager = printerSettingManager;
            _reportStreamManager = reportStreamManager;
            _uniqueFileNameChecker = uniqueFileNameChecker;
            _securityManager = securityManager;
            _customReportService = customReportService;
            _reportSettingsCacheManager = reportSettingsCacheManager;
            _vendorCreditMapper = vendorCreditMapper;
        }



        #region Printing
        /// <summary>
        /// Each item is mapped one by one with the same mapper. The method always returns true once
        /// the DTO path finishes, so failures reach the caller only as exceptions.
        /// </summary>
        public async Task<bool> PrintReport(BaseChildControl window, VendorCreditModel model, IList<VendorCreditItemModel> items, bool printCurrency, bool quickPrint = false, string selectedPrinter = null)
        {
            VendorCreditDto modelDto = _vendorCreditMapper.MapDto(model);
            List<VendorCreditItemDto> itemDtos = items.Select(x => _vendorCreditMapper.Map(x)).ToList();
            await PrintReportByDto(window, modelDto, itemDtos, printCurrency, quickPrint, selectedPrinter);
            return true;
        }

        public async Task<bool> PrintReportByDto(BaseChildControl window, VendorCreditDto model, IList<VendorCreditItemDto> items, bool printCurrency, bool quickPrint = false, string selectedPrinter = null)
        {
            CompanySettingsDto settings = await _companySettingsProvider.Get();

            // A null or empty printer name falls back to the vendor credit printer stored in
            // printer settings.
            if (string.IsNullOrEmpty(selectedPrinter))
            {
                selectedPrinter = _printerSettingManager.Settings.VendorCreditPdfPrinter;
            }

            VendorCreditDataSourceRow dataSource = await _vendorCreditReportService.CreateDataSource(model, items, printCurrency);
            await _reportStreamManager.FillStream(dataSource);
            // Item images are loaded only when the company setting asks for them, and the same
            // flag later turns on ShowItemImage.
            if (settings.ShowItemImageOnVendorCreditPdf)
            {
                await _reportStreamManager.FillStream(dataSource.Items.Select(x => (IItemImage)x).ToList());
            }

            // FirstOrDefault gives a null id when Load returns no report.
            long? reportSettingsId = (await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.PurchaseAuthorization })).FirstOrDefault()?.Id;
            // Whenever the cache returns null, a new built-in VendorCreditReport is used instead.
            XtraReport cachedReport = await _reportSettingsCacheManager.GetById(reportSettingsId, true) ?? new VendorCreditReport();
            // The single data source is wrapped in a one-element array, so the report binds to
            // exactly one row.
            cachedReport.DataSource = new[] { dataSource };
            // Only the built-in layout gets these flags; a cached custom layout keeps its own. For
            // example, with VendorItemNameDisplayMode set to OnlyInventory, HideItemName becomes
            // true.
            if (cachedReport is VendorCreditReport report)
            {
                report.HideItemName = settings.VendorItemNameDisplayMode == ItemNameDisplayMode.OnlyInventory;
                report.ShowItemImage = settings.ShowItemImageOnVendorCreditPdf;
            }
            PrintHelperEx.QuickPrintReport(cachedReport, window, quickPrint, selectedPrinter);
            return true;
        }

        /// <summary>
        /// Batch print with no owner window and no quick-print option, always sent to the
        /// configured vendor credit printer.
        /// </summary>
        public async Task<bool> PrintReportByIds(IList<long> ids)
        {
            PrinterSettingsModel printerSettings = _printerSettingManager.Settings;
            CompanySettingsDto settings = await _companySettingsProvider.Get();
            string selectedPrinter = printerSettings.VendorCreditPdfPrinter;
            IList<VendorCreditDataSourceRow> dataSources = await _vendorCreditReportService.CreateDataSources(ids);
            // The logo streams of all rows are filled in one call through the ICompanyLogo cast.
            await _reportStreamManager.FillStream(dataSources.Select(x => (ICompanyLogo)x).ToList());
            if (settings.ShowItemImageOnVendorCreditPdf)
            {
                // SelectMany flattens the items of every credit, so all images load in one call
                // rather than one call per credit.
                await _reportStreamManager.FillStream(dataSources.SelectMany(x => x.Items).Select(x => (IItemImage)x).ToList());
            }

            XtraReport reportMerge = new();
            // Disable continuous numbering in order to reset page numbering after each report printed
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            // The merge report is given an empty document first, so that ModifyDocument below has
            // pages to add to.
            await reportMerge.CreateDocumentAsync();

            List<XtraReport> reports = new();
            long? reportSettingsId = (await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.PurchaseAuthorization })).FirstOrDefault()?.Id;
            XtraReport cachedReport = await _reportSettingsCacheManager.GetById(reportSettingsId, true);
            foreach (VendorCreditDataSourceRow rowDataSource in dataSources)
            {
                // Each credit gets its own clone, because reusing one instance would rebind
                // DataSource and rebuild its pages on every loop. All entries in reports would
                // then show the last credit.
                XtraReport report = cachedReport != null ? ReportCopyHelper.Clone(cachedReport) : new VendorCreditReport();
                report.DataSource = new[] { rowDataSource };
                if (report is VendorCreditReport advancedReport)
                {
                    advancedReport.HideItemName = settings.VendorItemNameDisplayMode == ItemNameDisplayMode.OnlyInventory;
                    advancedReport.ShowItemImage = settings.ShowItemImageOnVendorCreditPdf;
                }
                // The document is built here so that its Pages exist when they are gathered after
                // the loop.
                await report.CreateDocumentAsync();
                ReportWatermarkHelper.AssignWatermarkToReport(report);

                reports.Add(report);
            }

            // Pages are appended in the order of dataSources. With no rows, nothing is added and
            // the empty merged report is still passed to the print helper.
            reportMerge.ModifyDocument(x => { x.AddPages(reports.SelectMany(r => r.Pages)); });
            PrintHelperEx.QuickPrintReport(reportMerge, null, false, selectedPrinter);

            return true;
        }
        #endregion

        #region Templates
        /// <summary>
        /// Resolves a target path, writes the PDF there, then either opens the file or runs
        /// afterSaveAction. It returns null when no path was resolved.
        /// </summary>
        protected override async Task<string> CreatePdfReport(string fileName, Func<VendorCreditModel, string[], bool> afterSaveAction, BaseOrderReportParam<VendorCreditModel, VendorCreditItemModel> param,
            bool ignoreShowDialog = false)
        {
            string path = null;

            // A cancelled dialog leaves path null, so nothing is written.
            if (param.NeedShowDialog && !ignoreShowDialog)
            {
                SaveFileDialog saveFileDialog = new() { FileName = fileName, Filter = "PDF|*.pdf" };
                if (saveFileDialog.ShowDialog() == true)
                {
                    path = saveFileDialog.FileName;
                }
            }
            else if (!string.IsNullOrEmpty(fileName))
            {
                // If the unique-name check throws, the error is logged and path stays null, so the
                // save is skipped quietly.
                try
                {
                    path = _uniqueFileNameChecker.CheckFile(fileName);
                }
                catch (Exception ex)
                {
                    LoggerFactory.Logger.Error(ex);
                }
            }

            if (!string.IsNullOrWhiteSpace(path))
            {
                // The PDF bytes come from the report service's stream, not from the layouts used
                // for printing.
                await using Stream stream = await _vendorCreditReportService.CreateReport(param.Model, param.Items, param.PrintCurrency);
                // The stream is rewound so the copy starts at the first byte, not at wherever
                // writing left the position.
                stream.Seek(0, SeekOrigin.Begin);
                // File.Create overwrites any existing file at this path.
                await using (Stream file = File.Create(path))
                {
                    StreamHelper.CopyStream(stream, file);
                }

                // QuickSave opens the saved file and skips afterSaveAction. Otherwise the callback
                // gets the model and the one path, and its bool result is ignored.
                if (param.QuickSave)
                {
                    FileHelperEx.OpenFile(path);
                }
                else
                {
                    afterSaveAction(param.Model, new[] { path });
                }
            }

            return path;
        }

        protected override SendEmailModel Map(VendorCreditModel model, string[] filePath, SendEmailExtModel ext = null, IList<KeyValuePair<long, StorageSourceType>> linkedSources = null)
        {
            // A missing or blank vendor email gives Email a null value rather than an array
            // holding an empty string.
            string email = model.Vendor?.Email;

            // This sets UserName on the passed model itself, so the caller's model is changed. The
            // name is null when there is no current user.
            model.UserName = _securityManager.CurrentUser?.FullName;

            // An Unpaid credit uses the DefaultEditModal action; every other status uses
            // CloseVendorCredit. A null linkedSources list gives null attachments, and each pair
            // maps its Key to the id and its Value to the source type.
            return new SendEmailModel
            {
                OrderId = model.Id,
                CustomerId = model.Vendor?.Id,
                TemplateOrder = model,
                PageType = PageType.VendorCredit,
                EmailTemplateActionType = model.Status == VendorCreditStatus.Unpaid ? EmailTemplateActionType.DefaultEditModal : EmailTemplateActionType.CloseVendorCredit,
                FilePaths = filePath,
                Email = string.IsNullOrWhiteSpace(email) ? null : new[] { email },
                LinkedAttachmentSources = linkedSources?.Select(x => new LinkedAttachmentSourceModel { LinkedSourceId = x.Key, SourceType = x.Value }).ToArray()
            };
        }

        /// <summary>
        /// For example, Number 123 gives "VendorCredit_123.pdf", and a null Number gives
        /// "VendorCredit_.pdf".
        /// </summary>
        protected override string GetFileName(VendorCreditModel model) => "VendorCredit_" + model.Number + ".pdf";

        #endregion
    }
}
