/*
 * Builds, prints, saves and emails invoice reports with DevExpress XtraReport. Invoice data comes
 * from the invoice report service as data source rows. The report stream manager fills their image
 * streams: logo, item images, signature and proof of delivery. Each row then renders into its own
 * report, and the pages are appended to one merge report that keeps each report's own page
 * numbers. Printing uses printer settings unless the caller names a printer, and saving copies a
 * PDF stream from the invoice report service to a dialog-chosen or uniquely named path. Emailing
 * copies stored attachments to local files grouped by shortcut type, then hands a send callback to
 * SaveReportInternal.
 */
using DevExpress.XtraReports.UI;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain.Models.Invoice;
using OMS.Managers.Reports;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Reports;
using OMS.Remote.Services;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Reports;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.SaleOrderReport;
using OMS.Reports.Invoice;
using OMS.Reports.ReportDesigner;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Core.Report.Invoice;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Helpers.Report
{
    /// <summary>
    /// Binds the generic order report base to invoice models and items. Only the dialog helper,
    /// logger factory, view params and email manager go to the base; the other dependencies are
    /// kept in the fields below.
    /// </summary>
    public class InvoicePrintService(DialogHelper dialogHelper, LoggerFactory loggerFactory, ViewParams viewParams,
            UniqueFileNameChecker uniqueFileNameChecker, ISendEmailManager sendManager,
            CompanySettingsProvider companySettingsProvider, InvoiceReportService invoiceReportService,
            ReportStreamManager reportStreamManager, PrinterSettingManager printerSettingManager,
            SecurityManager securityManager, InvoiceService invoiceService,
            ReceiptPrintProvider receiptPrintProvider,
            CustomReportService customReportService, IReportSettingsCacheManager reportSettingsCacheManager, FileStorageService fileStorageService)
        : BaseOrderReportService<InvoiceModel, InvoiceItemModel,
                BaseOrderReportParam<InvoiceModel, InvoiceItemModel>>(dialogHelper, loggerFactory, viewParams, sendManager), IInvoiceReport
    {
        private readonly UniqueFileNameChecker _uniqueFileNameChecker = uniqueFileNameChecker;
        private readonly CompanySettingsProvider _companySettingsProvider = companySettingsProvider;
        private readonly InvoiceReportService _invoiceReportService = invoiceReportService;
        private readonly ReportStreamManager _reportStreamManager = reportStreamManager;
        private readonly PrinterSettingManager _printerSettingManager = printerSettingManager;
        private readonly SecurityManager _securityManager = securityManager;
        private readonly InvoiceService _invoiceService = invoiceService;
        private readonly ReceiptPrintProvider _receiptPrintProvider = receiptPrintProvider;
        private readonly CustomReportService _customReportService = customReportService;
        private readonly FileStorageService _fileStorageService = fileStorageService;
        private readonly IReportSettingsCacheManager _reportSettingsCacheManager = reportSettingsCacheManager;

        #region public methods

        /// <summary>
        /// Prints one receipt for an invoice on PaymentReceiptPrinter at PaymentReceiptSize. The
        /// only return is true, so failures surface as exceptions rather than a false result.
        /// </summary>
        public async Task<Boolean> PrintSaleOrderReceiptByInvoice(BaseChildControl window, long invoiceId, bool isGiftReceipt = false)
        {
            var companySettings = await _companySettingsProvider.Get();
            var printerSetting = _printerSettingManager.Settings;
            var selectedPrinter = printerSetting.PaymentReceiptPrinter;
            var selectedSize = printerSetting.PaymentReceiptSize;

            var dataSource = await _invoiceReportService.CreateSaleOrderReceiptDataSourceByInvoiceId(invoiceId);

            // The logo stream is filled on the data source before the receipt report is built from
            // it, so the logo is present when the document is rendered.
            await _reportStreamManager.FillStream((ICompanyLogo)dataSource);
            // The signature stream is loaded only when the row carries a signature file id;
            // otherwise SignatureStream is left as the data source service set it.
            if (dataSource.SignatureImageFileId.HasValue)
            {
                dataSource.SignatureStream = await _reportStreamManager.FillMediumStream(dataSource.SignatureImageFileId.Value);
            }

            // The merge report is given an empty document up front so ModifyDocument has a page
            // collection to append to. Turning off continuous numbering keeps each report's own
            // page numbers.
            var reportMerge = new XtraReport();
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            await reportMerge.CreateDocumentAsync();

            var reports = new List<XtraReport>();

            var report = await _receiptPrintProvider.CreatePaymentReceipt(new List<SaleOrderReceiptDataSourceRow> { dataSource },
                selectedSize, companySettings.HideAccountBalanceOnReceipt, isGiftReceipt);
            // The receipt must have its document created before its Pages collection holds
            // anything to copy into the merge report.
            await report.CreateDocumentAsync();
            reports.Add(report);

            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));
            PrintHelperEx.PrintReport(reportMerge, window, selectedPrinter);

            return true;
        }


        /// <summary>
        /// Starts one SaveReportInternal call per loaded invoice without awaiting each, so the
        /// saves run concurrently. The result paths follow the order of the loaded models, which
        /// may differ from the order of invoiceIds. QuickSave is false and no after-save action is
        /// passed, so nothing runs after each file is written.
        /// </summary>
        public async Task<IList<string>> SaveReport(IList<long> invoiceIds, bool printCurrency = false, bool sortItems = false)
        {
            var model = await _invoiceService.Load(invoiceIds);

            var tasks = new List<Task<string>>();

            foreach (var item in model)
            {
                var param = new BaseOrderReportParam<InvoiceModel, InvoiceItemModel>
                {
                    Items = item.OrderItems,
                    Model = item,
                    PrintCurrency = printCurrency,
                    SortItems = sortItems,
                    QuickSave = false,
                };

                var task = SaveReportInternal(null, param, true);
                tasks.Add(task);
            }

            await Task.WhenAll(tasks);

            // Every task has completed at this point, so Result does not block; a faulted task
            // would already have thrown at the WhenAll await.
            return tasks.Select(x => x.Result).ToList();
        }

        public async Task<Boolean> PrintReport(BaseChildControl window, InvoiceModel model,
            IList<InvoiceItemModel> items, IList<InvoiceItemModel> expenses, bool printCurrency, bool sortItems,
            bool quickPrint = false, string selectedPrinter = null, bool checkCopiesCount = false)
        {
            // A null or empty printer name falls back to the configured invoice PDF printer.
            if (string.IsNullOrEmpty(selectedPrinter))
            {
                var printerSetting = _printerSettingManager.Settings;
                selectedPrinter = printerSetting.InvoicePdfPrinter;
            }

            // quickPrint is passed through to PrintHelperEx.QuickPrintReport, which chooses
            // between its printing paths.
            PrintHelperEx.QuickPrintReport(await BuildReport(model, items, expenses, printCurrency, sortItems, checkCopiesCount), window,
                quickPrint, selectedPrinter);
            return true;
        }

        public async Task<XtraReport> BuildReport(InvoiceModel model, IList<InvoiceItemModel> items, IList<InvoiceItemModel> expenses,
            bool printCurrency, bool sortItems, bool checkCopiesCount = false)
        {
            // Builds a single data source row from the in-memory model, items and expenses, then
            // reuses the multi-row merge path.
            var dataSource = await _invoiceReportService.CreateDataSource(model, items, expenses, printCurrency, sortItems);
            var dataSources = new List<InvoiceDataSourceRow> { dataSource };

            return await BuildReportMergeData(dataSources, checkCopiesCount);
        }

        public async Task<XtraReport> BuildReportMergeData(IList<InvoiceDataSourceRow> dataSources, bool checkCopiesCount)
        {
            var settings = await _companySettingsProvider.Get();
            // Duplication happens only when the caller asks for the copies check and the company
            // setting is on. Each row is repeated in place, so [A, B] becomes [A, A, B, B] and the
            // copies print adjacently.
            if (checkCopiesCount && settings.PrintTwoInvoices)
            {
                dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, 2)).ToList();
            }

            // Every row gets its company logo stream, so duplicated rows are filled too.
            await _reportStreamManager.FillStream(dataSources.Select(x => (ICompanyLogo)x).ToList());
            // Only the first row's form builder fields decide whether item images are loaded, and
            // the decision applies to the items of every row. An empty list yields null here and
            // skips loading.
            if (dataSources.FirstOrDefault()?.FormBuilderFields?.ShowImageColumn == true)
            {
                await _reportStreamManager.FillStream(dataSources.SelectMany(x => x.Items).Select(x => (IItemImage)x).ToList());
            }
            // Signature and proof-of-delivery streams are requested only for rows that carry the
            // matching file id. The Any checks avoid calls with empty lists.
            if (dataSources.Any(x => x.SignatureImageFileId.HasValue))
            {
                await _reportStreamManager.FillStream(dataSources.Where(x => x.SignatureImageFileId.HasValue).Select(x => (ISignatureImage)x).ToList());
            }
            if (dataSources.Any(x => x.ProofOfDeliveryImageFileId.HasValue))
            {
                await _reportStreamManager.FillStream(dataSources.Where(x => x.ProofOfDeliveryImageFileId.HasValue).Select(x => (IProofOfDeliveryImage)x).ToList());
            }
            var reportMerge = new XtraReport();
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            await reportMerge.CreateDocumentAsync();

            var reports = new List<XtraReport>();

            // The first saved custom report of type InvoiceReport is looked up in the settings
            // cache. When there is no custom report, the id passed is null; when the cache returns
            // nothing, the built-in InvoiceReport layout is used below.
            var cachedReport = await _reportSettingsCacheManager.GetById((await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.InvoiceReport })).FirstOrDefault()?.Id, true);

            foreach (var dataSource in dataSources)
            {
                // A fresh clone is made per row, so each report holds its own data source and
                // document and the cached instance is not changed.
                var report = cachedReport != null ? ReportCopyHelper.Clone(cachedReport) : new InvoiceReport();
                report.DataSource = new[] { dataSource };

                // Company display settings are applied only when the report is an InvoiceReport
                // instance. Any other report type keeps the layout it was cloned with.
                if (report is InvoiceReport invoceReport)
                {
                    invoceReport.HideDueDate = settings.HideInvoiceDueDateFromPdf;
                    invoceReport.HideTerm = settings.HideInvoiceTermFromPdf;
                    invoceReport.ShowQtyColumnAfterItemName = settings.ShowQtyColumnAfterItemNameOnInvoicePdf;
                    invoceReport.ShowUserColumn = settings.ShowUserOnInvoicePdf;
                    invoceReport.UseCases = settings.CustomerUseCases;
                }
                await report.CreateDocumentAsync();

                // The watermark is assigned after the document is created, then the report is
                // collected for merging.
                ReportWatermarkHelper.AssignWatermarkToReport(report);
                reports.Add(report);
            }

            // Pages are appended in row order, so duplicated copies stay next to each other.
            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));

            return reportMerge;
        }

        /// <summary>
        /// Prints the most recent invoice on the invoice PDF printer. copiesCount repeats the row
        /// first, and the PrintTwoInvoices check can double it again. For example, copiesCount 3
        /// with both flags on yields 6 copies.
        /// </summary>
        public async Task<Boolean> PrintLastInvoice(BaseChildControl window, bool checkCopiesCount = false, int copiesCount = 1, bool isPosDraft = false)
        {
            var printerSetting = _printerSettingManager.Settings;
            var selectedPrinter = printerSetting.InvoicePdfPrinter;

            var dataSource = await _invoiceReportService.CreateLastInvoiceDataSource();
            var dataSources = new List<InvoiceDataSourceRow> { dataSource };
            if (copiesCount > 1)
            {
                dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, copiesCount)).ToList();
            }

            await PrintHelperEx.PrintReportAsync(await BuildReportMergeData(dataSources, checkCopiesCount), window, selectedPrinter);
            return true;
        }

        /// <summary>
        /// Writes the sale order's invoice PDF and returns the path. With the default
        /// ignoreShowDialog true, the save dialog appears only when the caller passes
        /// needShowDialog true and ignoreShowDialog false. The method returns null and writes
        /// nothing when the dialog is cancelled, the file name is empty, or the unique-name check
        /// throws.
        /// </summary>
        public async Task<string> CreateInvoiceBySaleOrderId(long saleOrderId, string fileName, bool checkCopiesCount = false, bool needShowDialog = false, bool ignoreShowDialog = true, bool isPosDraft = false)
        {
            string path = null;
            if (needShowDialog && !ignoreShowDialog)
            {
                var fileDialog = new SaveFileDialog
                {
                    FileName = fileName,
                    Filter = "PDF|*.pdf",
                };
                if (fileDialog.ShowDialog() == true)
                {
                    path = fileDialog.FileName;
                }
            }
            else if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    path = _uniqueFileNameChecker.CheckFile(fileName);
                }
                catch (Exception exception)
                {
                    // The error is logged and swallowed, leaving path null, so no file is written
                    // and null is returned.
                    LoggerFactory.Logger.Error(exception);
                }
            }

            if (!string.IsNullOrWhiteSpace(path))
            {
                // The generated stream and the file stream are both disposed when the copy
                // finishes.
                using var stream = await _invoiceReportService.CreateInvoiceBySaleOrderId(saleOrderId, isPosDraft);
                using (var fileStream = File.Create(path))
                {
                    StreamHelper.CopyStream(stream, fileStream);
                }
            }

            return path;
        }

        /// <summary>
        /// Returns false without printing when no invoice data source exists for the sale order.
        /// </summary>
        public async Task<Boolean> PrintInvoiceBySaleOrderIds(BaseChildControl window, long saleOrderId, bool checkCopiesCount = false)
        {
            var settings = await _companySettingsProvider.Get();
            var printerSetting = _printerSettingManager.Settings;
            var selectedPrinter = printerSetting.InvoicePdfPrinter;

            var dataSource = await _invoiceReportService.CreateInvoiceDataSourcesBySaleOrderId(saleOrderId);
            // The company settings loaded above are not used; BuildReportMergeData loads them
            // again.
            if (dataSource == null)
            {
                return false;
            }

            var dataSources = new List<InvoiceDataSourceRow> { dataSource };

            await PrintHelperEx.PrintReportAsync(await BuildReportMergeData(dataSources, checkCopiesCount), window, selectedPrinter);
            return true;
        }

        /// <summary>
        /// Prints the invoices of several sale orders as one merged job. copiesCount repeats each
        /// row in place before the PrintTwoInvoices check, which can double the rows again.
        /// </summary>
        public async Task<Boolean> PrintInvoicesBySaleOrderIds(BaseChildControl window, List<long> saleOrderIds, bool checkCopiesCount = false, int copiesCount = 1, bool isPosDraft = false)
        {
            var settings = await _companySettingsProvider.Get();
            var printerSetting = _printerSettingManager.Settings;
            var selectedPrinter = printerSetting.InvoicePdfPrinter;

            var dataSources = await _invoiceReportService.CreateInvoiceDataSourcesBySaleOrderIds(saleOrderIds, isPosDraft);
            // A null result from the data source service stops printing and returns false.
            if (dataSources == null)
            {
                return false;
            }
            if (copiesCount > 1)
            {
                dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, copiesCount)).ToList();
            }
            await PrintHelperEx.PrintReportAsync(await BuildReportMergeData(dataSources, checkCopiesCount), window, selectedPrinter);
            return true;
        }

        /// <summary>
        /// Passes through the invoice report service's DOCX stream for the last invoice. The caller
        /// owns the returned stream and must dispose it.
        /// </summary>
        public async Task<Stream> SaveLastInvoiceDocx()
        {
            return await _invoiceReportService.CreateSaveLastInvoiceDocx();
        }

        /// <summary>
        /// Prints invoices by id, optionally sorted by itemSortField, through the shared merge
        /// path. An empty id list returns false before any settings or data are loaded.
        /// </summary>
        public async Task<bool> PrintReport(BaseChildControl window, IList<long> invoiceIds, bool printCurrency, bool sortItems
            , bool showPreview = true, string selectedPrinter = null, bool checkCopiesCount = false, InvoiceItemSortField? itemSortField = null)
        {
            if (!invoiceIds.Any())
            {
                return false;
            }

            var companySettings = await _companySettingsProvider.Get();
            var dataSources = await _invoiceReportService.CreateDataSources(invoiceIds, printCurrency, sortItems, itemSortField);
            if (string.IsNullOrEmpty(selectedPrinter))
            {
                var printerSetting = _printerSettingManager.Settings;
                selectedPrinter = printerSetting.InvoicePdfPrinter;
            }

            await PrintHelperEx.PrintReportAsync(await BuildReportMergeData(dataSources, checkCopiesCount), window, selectedPrinter);
            return true;
        }

        #endregion

        #region Email
        /// <summary>
        /// Emails the invoice with its PDF and stored attachments. Ship order ids become linked
        /// sources of type ItemDelivery, so their files are listed together with the invoice's own
        /// files. The listing asks only for email-attachment and deposit document types.
        /// </summary>
        public override async Task<Boolean> EmailReport(BaseOrderReportParam<InvoiceModel, InvoiceItemModel> param)
        {
            var attachments = new List<LinkedAttachmentSourceModel>();
            if (param.Model.ShipOrderIds.IsNotEmpty())
            {
                attachments = param.Model.ShipOrderIds.Select(x => new LinkedAttachmentSourceModel
                {
                    LinkedSourceId = x,
                    SourceType = StorageSourceType.ItemDelivery,
                }).ToList();
            }
            var attachmentModels = await _fileStorageService.List(param.Model.Id, StorageSourceType.Invoice, attachments.ToArray(), [AttachmentDocumentType.EmailAttachment, AttachmentDocumentType.Deposit]);
            var filesMap = new Dictionary<EmailShortcutType, IList<String>>();
            foreach (var fileModel in attachmentModels)
            {
                var fileName = fileModel.OriginalFileName;
                // Each listed file is loaded before its shortcut type is checked. A load failure
                // here is outside the try block and ends the whole email call.
                using var attachmentStream = await _fileStorageService.Load(fileModel.Id);
                var shortcutType = MapShortcutType(fileModel.AttachmentType);
                // Files whose type maps to no shortcut are skipped and never written locally.
                if (shortcutType.HasValue)
                {
                    try
                    {
                        var path = _uniqueFileNameChecker.CheckFile(fileName);
                        // The stream is rewound so the copy starts at the first byte whatever
                        // position Load left it at.
                        attachmentStream.Seek(0, SeekOrigin.Begin);
                        using (var fileStream = File.Create(path))
                        {
                            StreamHelper.CopyStream(attachmentStream, fileStream);
                        }
                        // Paths are grouped per shortcut type. For example, a deposit file and an
                        // email attachment both land in the InternalAttachment list as two
                        // entries.
                        if (filesMap.ContainsKey(shortcutType.Value))
                        {
                            filesMap[shortcutType.Value].Add(path);
                        }
                        else
                        {
                            filesMap.Add(shortcutType.Value, new List<String> { path });
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failed file is logged and skipped, and the remaining attachments are
                        // still processed.
                        LoggerFactory.Logger.Error(exception);
                    }
                }
            }

            await SaveReportInternal((m, filePath) =>
            {
                // Copying the saved paths into a new list lets the additional files be appended
                // without touching the array passed in.
                var filePaths = new List<String>(filePath);
                if (param.AdditionalFiles?.Length > 0)
                {
                    filePaths.AddRange(param.AdditionalFiles);
                }

                // FilesMap is set on the model just before EmailReportAction, so the grouped local
                // attachment paths travel with the model being sent.
                param.Model.FilesMap = filesMap;
                return EmailReportAction(param.Model, filePaths.ToArray(), param.Ext, param.LinkedSources);
            }, param, true);
            return true;
        }

        /// <summary>
        /// Uses the same path selection as CreateInvoiceBySaleOrderId, but takes the dialog flag
        /// from param. The PDF is rendered from the in-memory model, items and expenses. Null is
        /// returned when no path was chosen or the name check failed.
        /// </summary>
        protected override async Task<String> CreatePdfReport(String fileName, Func<InvoiceModel, String[], Boolean> afterSaveAction, BaseOrderReportParam<InvoiceModel, InvoiceItemModel> param, bool ignoreShowDialog = false)
        {
            string path = null;
            if (param.NeedShowDialog && !ignoreShowDialog)
            {
                var fileDialog = new SaveFileDialog
                {
                    FileName = fileName,
                    Filter = "PDF|*.pdf",
                };
                if (fileDialog.ShowDialog() == true)
                {
                    path = fileDialog.FileName;
                }
            }
            else if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    path = _uniqueFileNameChecker.CheckFile(fileName);
                }
                catch (Exception exception)
                {
                    LoggerFactory.Logger.Error(exception);
                }
            }

            if (!string.IsNullOrWhiteSpace(path))
            {
                using var stream = await _invoiceReportService.CreateReport(param.Model, param.Items, param.Expenses, param.PrintCurrency, param.SortItems);
                // The report stream is rewound before copying because its position after rendering
                // is not assumed to be zero.
                stream.Seek(0, SeekOrigin.Begin);
                await using (var fileStream = File.Create(path))
                {
                    StreamHelper.CopyStream(stream, fileStream);
                }
                // A quick save opens the written file and skips the after-save action, so email
                // callbacks run only when QuickSave is false.
                if (param.QuickSave)
                {
                    FileHelperEx.OpenFile(path);
                }
                else
                {
                    afterSaveAction?.Invoke(param.Model, new[] { path });
                }
            }

            return path;
        }

        /// <summary>
        /// Sets model.UserName from the current user as a side effect before building the send
        /// model. A blank customer email becomes a null recipient list instead of an array with an
        /// empty entry.
        /// </summary>
        protected override OMS.Domain.Models.Email.SendEmailModel Map(InvoiceModel model, string[] filePath, OMS.Domain.Models.Email.SendEmailExtModel ext = null, IList<KeyValuePair<long, OMS.Shared.Common.Enums.Storage.StorageSourceType>> linkedSources = null)
        {
            var email = model.Email;
            model.UserName = _securityManager.CurrentUser?.FullName;
            return new OMS.Domain.Models.Email.SendEmailModel
            {
                OrderId = model.Id,
                CustomerId = model.CustomerId,
                TemplateOrder = model,
                PageType = OMS.Domain.Enums.PageType.Invoices,
                EmailTemplateActionType = OMS.Shared.Common.Enums.EmailTemplate.EmailTemplateActionType.Send,
                FilePaths = filePath,
                Email = string.IsNullOrWhiteSpace(email) ? null : new[] { email },
                LinkedAttachmentSources = linkedSources?.Select(x => new OMS.Models.Shared.Files.LinkedAttachmentSourceModel { LinkedSourceId = x.Key, SourceType = x.Value }).ToArray()
            };
        }

        protected override String GetFileName(InvoiceModel model)
        {
            // A trailing "-D" is stripped from the model's own Number, so the model is changed as
            // a side effect; "INV5-D" becomes "INV5", and any earlier "-D" is kept.
            model.Number = model.Number.EndsWith("-D") ? model.Number.Substring(0, model.Number.Length - 2) : model.Number;
            // With an empty company name, "INV5" gives "Invoice_INV5.pdf". Otherwise the company
            // name is formatted by GetEmailFormattedCompanyName and appended after "_from_".
            return string.IsNullOrEmpty(model.CompanyNameSettings)
                ? $"Invoice_{model.Number}.pdf"
                : $"Invoice_{model.Number}_from_{model.CompanyNameSettings.GetEmailFormattedCompanyName()}.pdf";
        }

        /// <summary>
        /// Maps CustomerPo to CustomerPO, and Deposit and EmailAttachment to InternalAttachment.
        /// Every other type returns null, which EmailReport treats as skip.
        /// </summary>
        private EmailShortcutType? MapShortcutType(AttachmentDocumentType type)
        {
            switch (type)
            {
                case AttachmentDocumentType.CustomerPo:
                    return EmailShortcutType.CustomerPO;
                case AttachmentDocumentType.Deposit:
                case AttachmentDocumentType.EmailAttachment:
                    return EmailShortcutType.InternalAttachment;
            }

            return null;
        }


        #endregion
    }
}
