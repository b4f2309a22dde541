/*
 * Prints, saves and emails purchase order PDFs on top of a generic order report base class.
 * Printing builds report data sources through PurchaseOrderReportService and fills logo and
 * item-image streams through ReportStreamManager. It then uses the stored custom purchase-order
 * layout if the cache returns one, or a new PurchaseOrderReport otherwise, and hands the result to
 * PrintHelperEx. CreatePdfReport writes the full PDF and, unless quick-saving, a second "Simple_"
 * PDF, then passes the written paths to an afterSaveAction. EmailReport and
 * EmailReportInBackground give SaveReportInternal callbacks of that shape, which collect the
 * paths, map the order through Map into a SendEmailModel and send it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Managers.Email;
using OMS.Managers.Email.Models;
using OMS.Managers.Reports;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Reports;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.PurchaseOrder;
using OMS.Reports.ReportDesigner;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Report;

namespace OMS.Helpers.Report
{
    /// <summary>
    /// The type arguments bind the base class to purchase order models, their short item models and
    /// the PurchaseOrderReportParam bundle that carries the model, items, expenses and email
    /// extras.
    /// </summary>
    public class PurchaseOrderPrintService : BaseOrderReportService<PurchaseOrderModel, PurchaseOrderItemShortModel, Models.PurchaseOrderReportParam>
    {
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly UniqueFileNameChecker _uniqueFileNameChecker;
        private readonly EmailManager _emailManager;
        private readonly PurchaseOrderReportService _purchaseOrderReportService;
        private readonly ReportStreamManager _reportStreamManager;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly SecurityManager _securityManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly CustomReportService _customReportService;
        private readonly IReportSettingsCacheManager _reportSettingsCacheManager;

        public PurchaseOrderPrintService(DialogHelper dialogHelper, LoggerFactory loggerFactory, CompanySettingsProvider companySettingsProvider, 
            MireDex.Client.Utils.ViewParams viewParams, UniqueFileNameChecker uniqueFileNameChecker, ISendEmailManager sendManager, EmailManager emailManager,
            PurchaseOrderReportService purchaseOrderReportService, ReportStreamManager reportStreamManager, PrinterSettingManager printerSettingManager, 
            SecurityManager securityManager, IFormBuilderSettingsManager formBuilderSettingsManager, CustomReportService customReportService, IReportSettingsCacheManager reportSettingsCacheManager)
            : base(dialogHelper, loggerFactory, viewParams, sendManager)
        {
            _companySettingsProvider = companySettingsProvider;
            _uniqueFileNameChecker = uniqueFileNameChecker;
            _emailManager = emailManager;
            _purchaseOrderReportService = purchaseOrderReportService;
            _reportStreamManager = reportStreamManager;
            _printerSettingManager = printerSettingManager;
            _securityManager = securityManager;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _customReportService = customReportService;
            _reportSettingsCacheManager = reportSettingsCacheManager;
        }

        /// <summary>
        /// Prints one order that is already loaded and always returns true. The layout comes from
        /// the first stored custom report of type PurchaseOrders when the cache yields it;
        /// otherwise a plain PurchaseOrderReport is used.
        /// </summary>
        public async Task<bool> PrintReport(BaseChildControl window, PurchaseOrderModel model, IList<PurchaseOrderItemShortModel> items, IList<PurchaseOrderExpenseModel> expenses, bool printCurrency, bool quickPrint = false)
        {
            var settings = await _companySettingsProvider.Get();
            var selectedPrinter = _printerSettingManager.Settings.PurchaseOrderPdfPrinter;
            // Only expenses marked ShowOnPdf reach the report; ToList builds a new list, so the
            // caller's list is left as it was.
            expenses = expenses.Where(x => x.ShowOnPdf).ToList();

            var dataSource = await _purchaseOrderReportService.CreateDataSource(model, items, expenses, printCurrency);
            await _reportStreamManager.FillStream(dataSource);
            // Item image streams are loaded only when form builder fields exist and ask for the
            // image column; otherwise only the logo stream is filled.
            if (dataSource.FormBuilderFields != null && dataSource.FormBuilderFields.ShowImageColumn)
            {
                await _reportStreamManager.FillStream(dataSource.Items.Select(x => (IItemImage)x).ToList());
            }

            var displayBrandsOnPdf = _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.Brands?.Model?.DisplayOnPdf ?? false;
            // With no stored custom report, FirstOrDefault yields null, so the id is null and the
            // ?? below falls back to a new PurchaseOrderReport.
            var cachedReportId = (await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.PurchaseOrders })).FirstOrDefault()?.Id;
            var report = (await _reportSettingsCacheManager.GetById(cachedReportId, true)) ?? new PurchaseOrderReport();
            report.DataSource = new[] { dataSource };
            // Company and form builder flags are applied only to PurchaseOrderReport instances; a
            // cached layout of another type prints with its own settings.
            if (report is PurchaseOrderReport purchaseOrderReport)
            {
                purchaseOrderReport.UseCartons = settings.VendorUseCartons;
                purchaseOrderReport.ShowUserColumn = settings.ShowUserOnPurchaseOrderPdf;
                purchaseOrderReport.HideBrands = !displayBrandsOnPdf;
            }
            
            // quickPrint and the configured purchase-order printer are passed through; the window
            // is used as the owner for any preview.
            PrintHelperEx.QuickPrintReport(report, window, quickPrint, selectedPrinter);
            return true;
        }

        /// <summary>
        /// Prints several orders as one merged job by rendering each order into its own report and
        /// copying all pages into one container report.
        /// </summary>
        public async Task<bool> PrintReport(IList<long> purchaseOrderIds)
        {
            var settings = await _companySettingsProvider.Get();
            var selectedPrinter = _printerSettingManager.Settings.PurchaseOrderPdfPrinter;
            var dataSources = await _purchaseOrderReportService.CreateDataSources(purchaseOrderIds);
            await _reportStreamManager.FillStream(dataSources.Select(x => (ICompanyLogo)x).ToList());
            // The image column choice is read from the first data source only and then applied to
            // the items of every order; with no data sources, no images are loaded.
            if (dataSources.FirstOrDefault()?.FormBuilderFields?.ShowImageColumn == true)
            {
                await _reportStreamManager.FillStream(dataSources.SelectMany(x => x.Items).Select(x => (IItemImage)x).ToList());
            }
            
            var displayBrandsOnPdf = _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.Brands?.Model?.DisplayOnPdf ?? false;
            // ContinuousPageNumbering is off so each order's pages keep their own numbering inside
            // the merged document.
            var reportMerge = new DevExpress.XtraReports.UI.XtraReport
            {
                PrintingSystem = { ContinuousPageNumbering = false }
            };

            // The empty container is rendered first so it has a document for ModifyDocument to add
            // pages to.
            await reportMerge.CreateDocumentAsync();
            var reports = new List<DevExpress.XtraReports.UI.XtraReport>();
            
            var cachedReportId = (await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.PurchaseOrders })).FirstOrDefault()?.Id;
            var cachedReport = await _reportSettingsCacheManager.GetById(cachedReportId, true);            
            foreach (var dataSource in dataSources)
            {
                // Each order gets a clone of the cached layout, so one report instance is never
                // given several data sources; each clone renders only its own order.
                var report = cachedReport != null ? cachedReport.Clone() : new PurchaseOrderReport();
                report.DataSource = new [] { dataSource };
                if (report is PurchaseOrderReport purchaseOrderReport)
                {
                    purchaseOrderReport.UseCartons = settings.VendorUseCartons;
                    purchaseOrderReport.ShowUserColumn = settings.ShowUserOnPurchaseOrderPdf;
                    purchaseOrderReport.HideBrands = !displayBrandsOnPdf;
                }
                // The document is created before the watermark is assigned, and each report is
                // collected so its pages can be merged in order.
                await report.CreateDocumentAsync();
                ReportWatermarkHelper.AssignWatermarkToReport(report);
                reports.Add(report);
            }

            // Pages are appended in the order of dataSources, so the printout follows the order of
            // the ids returned by CreateDataSources.
            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));
            PrintHelperEx.QuickPrintReport(reportMerge, null, false, selectedPrinter);
            return true;
        }

        /// <summary>
        /// Saves the PDF and emails it without user interaction, returning true. The callback keeps
        /// only the first path, the full report written first in CreatePdfReport, so the "Simple_"
        /// copy is not attached.
        /// </summary>
        public async Task<bool> EmailReportInBackground(PurchaseOrderModel model, IList<PurchaseOrderItemShortModel> items, IList<PurchaseOrderExpenseModel> expenses, bool sendByOutlook, SendEmailExtModel ext = null)
        {
            string pdfFilePath = null;
            var param = new Models.PurchaseOrderReportParam { Model = model, Items = items, Expenses = expenses, Ext = ext };
            await SaveReportInternal((m, filePath) =>
            {
                pdfFilePath = filePath[0];
                return true;
            }, param, true);
            await EmailReportInBackgroundAction(model, new [] { pdfFilePath }, sendByOutlook, ext);

            return true;
        }

        /// <summary>
        /// Picks a target path, writes the full report there and returns that path, or null when
        /// nothing was written. The path comes from a save dialog when the param asks for one and
        /// ignoreShowDialog is false; otherwise the file name is passed through
        /// UniqueFileNameChecker.
        /// </summary>
        protected override async Task<string> CreatePdfReport(string fileName, Func<PurchaseOrderModel, string[], bool> afterSaveAction, Models.PurchaseOrderReportParam param, bool ignoreShowDialog = false)
        {
            string path = null;
            if (param.NeedShowDialog && !ignoreShowDialog)
            {
                var fileDialog = new SaveFileDialog
                {
                    FileName = fileName, 
                    Filter = "PDF|*.pdf"
                };
                var saveFileDialog = fileDialog;

                // A cancelled dialog returns false or null, so path stays null and no file is
                // written.
                if (saveFileDialog.ShowDialog() ?? false)
                {
                    path = saveFileDialog.FileName;
                }
            }
            else if (!string.IsNullOrEmpty(fileName))
            {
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
                var stream = await _purchaseOrderReportService.CreateReport(param.Model, param.Items, param.Expenses, param.PrintCurrency);
                // The stream is rewound before copying so the file gets the report from its first
                // byte.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                await using (var file = File.Create(path))
                {
                    StreamHelper.CopyStream(stream, file);
                }

                // Quick save only opens the written file; afterSaveAction is not called, so no
                // email callback runs on this path.
                if (param.QuickSave)
                {
                    FileHelperEx.OpenFile(path);
                }
                else
                {
                    var simpleStream = await _purchaseOrderReportService.CreateSimpleReport(param.Model, param.Items, param.Expenses, param.PrintCurrency);
                    simpleStream.Seek(0, System.IO.SeekOrigin.Begin);

                    // The simple variant uses the prefixed name, e.g. "PurchaseOrder_1045.pdf"
                    // becomes "Simple_PurchaseOrder_1045.pdf", made unique the same way.
                    var simpleFileName = $"Simple_{fileName}";
                    // The full report path is always at index 0 and the simple one at index 1. If
                    // the simple save fails, afterSaveAction receives just one path.
                    var usedFiles = new List<string> { path };
                    try
                    {
                        var simplePath = _uniqueFileNameChecker.CheckFile(simpleFileName);
                        usedFiles.Add(simplePath);

                        using (var file = File.Create(simplePath))
                        {
                            StreamHelper.CopyStream(simpleStream, file);
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.Logger.Error(ex);
                    }

                    afterSaveAction(param.Model, usedFiles.ToArray());
                }
            }

            return path;
        }

        /// <summary>
        /// Saves the reports, then emails them through EmailReportAction inside the save callback;
        /// this method itself always returns true.
        /// </summary>
        public override async Task<bool> EmailReport(Models.PurchaseOrderReportParam param)
        {
            await SaveReportInternal((m, filePath) =>
            {
                var paths = new List<string>(filePath);
                // With both files present, the first (full) path is stored under
                // PurchaseOrderReportPath and the second (Simple_) path under
                // PurchaseOrderFullReportPath. Clearing first drops entries left from an earlier
                // save.
                if (paths.Count >= 2)
                {
                    param.Model.ReportPaths.Clear();

                    param.Model.ReportPaths.Add(EmailShortcutType.PurchaseOrderReportPath, paths[0]);
                    param.Model.ReportPaths.Add(EmailShortcutType.PurchaseOrderFullReportPath, paths[1]);
                }

                // Extra attachments are appended after the report paths, so the report files stay
                // first in the attachment list.
                if (param.AdditionalFiles != null && param.AdditionalFiles.Any())
                {
                    paths.AddRange(param.AdditionalFiles);
                }

                return EmailReportAction(param.Model, paths.ToArray(), param.Ext, param.LinkedSources);
            }, param, true);
            return true;
        }

        /// <summary>
        /// Builds the email request. Each stored report path becomes a one-item list keyed by its
        /// shortcut type. The model is changed in place with the order changes and the current
        /// user's name before it is used as the template source.
        /// </summary>
        protected override SendEmailModel Map(PurchaseOrderModel model, string[] filePath, SendEmailExtModel ext = null, IList<KeyValuePair<long, StorageSourceType>> linkedSources = null)
        {
            var reportsData = model.ReportPaths.Select(x => new KeyValuePair<EmailShortcutType, IList<string>>(x.Key, new List<string> { x.Value }));

            // When the order has contact cards, their non-blank emails are used, which can give an
            // empty array. Without cards, the vendor's own email is the single entry, which is
            // null when there is no vendor.
            var vendorEmails = model.ContactCards != null && model.ContactCards.Any()
                ? model.ContactCards?.Where(c => !string.IsNullOrWhiteSpace(c.Email)).Select(c => c.Email).ToArray()
                : new[] { model.Vendor?.Email };

            model.OrderModifications = ext?.Changes;
            model.UserName = _securityManager.CurrentUser?.FullName;

            return new SendEmailModel
            {
                OrderId = model.Id,
                VendorId = model.Vendor?.Id,
                PageType = OMS.Domain.Enums.PageType.SuppliersOrder,
                FilePaths = filePath,
                EmailTemplateActionType = model.Status == PurchaseOrderStatus.PO
                    ? EmailTemplateActionType.PoSendEmail
                    : EmailTemplateActionType.ProformaSendEmail,
                Email = vendorEmails,
                ReportPaths = new Dictionary<EmailShortcutType, IList<string>>(reportsData),
                TemplateOrder = model
            };
        }

        /// <summary>
        /// For a PO-status order, a trailing "-D" is dropped, e.g. "1045-D" gives
        /// "PurchaseOrder_1045.pdf". Other statuses keep the full number. A company name adds a
        /// "_from_" part in the email-formatted form.
        /// </summary>
        protected override string GetFileName(PurchaseOrderModel model)
        {
            var orderNumber = model.Status == PurchaseOrderStatus.PO && model.Number.EndsWith("-D") 
                ? model.Number.Remove(model.Number.Length-2)
                : model.Number;

            return string.IsNullOrEmpty(model.CompanyNameFromSettings)
                ? $"PurchaseOrder_{orderNumber}.pdf"
                : $"PurchaseOrder_{orderNumber}_from_{Shared.Common.Helpers.StringHelper.GetEmailFormattedCompanyName(model.CompanyNameFromSettings)}.pdf";
        }

        /// <summary>
        /// Sends the mapped email through EmailManager and then deletes the given files. Linked
        /// sources are not passed to Map here.
        /// </summary>
        protected async Task<bool> EmailReportInBackgroundAction(PurchaseOrderModel model, string[] filePath, bool sendByOutlook, SendEmailExtModel ext = null)
        {
            var sendModel = Map(model, filePath, ext);
            // The first recipient is To and the rest are joined as CC. For example, a, b and c
            // give To a and CC "b,c"; an empty list gives a null To and an empty CC.
            var contactCardTo = sendModel.Email.FirstOrDefault();
            var contactCardCc = sendModel.Email.Skip(1).ToArray();

            var emailModel = new EmailManagerModel
            {
                BusinessObjectType = BusinessObjectType.Undefined,
                PageType = sendModel.PageType,
                ContactCardTo = contactCardTo,
                ContactCardCC = string.Join(",", contactCardCc),
                EmailText = ext?.Body,
                FilePath = sendModel.FilePaths,
                OrderId = sendModel.OrderId,
                Subject = ext?.Subject,
                TemplateOrder = sendModel.TemplateOrder
            };

            // Sender defaults are applied before Send so the outgoing model carries them.
            await _emailManager.ApplyOutgoingSenderDefaultsAsync(emailModel);
            await _emailManager.Send(emailModel, sendByOutlook, false, true)
                .ContinueWith(_ =>
                {
                    foreach (var f in filePath)
                    {
                        if (File.Exists(f))
                        {
                            FileHelperEx.SafeFileDelete(f);
                        }
                    }
                });

            return true;
        }

        /// <summary>
        /// Passes through to the remote report service and returns its Excel stream of barcodes for
        /// the given order id.
        /// </summary>
        public async Task<System.IO.Stream> BuildPurchaseOrderBarcodesExcelReportById(long id)
        {
            return await _purchaseOrderReportService.BuildPurchaseOrderBarcodesExcelReportById(id);
        }
    }
}
