/*
 * Prints, saves and prepares email for transfer orders as DevExpress reports. PrintReport builds
 * the data source, fills its streams, binds it to a TransferOrderReport and sends it to the
 * configured transfer-order printer. PrintReportByIds repeats PrintReport for each loaded order.
 * Receipts use the offline receipt data source and the payment receipt printer through the base
 * class's PrintPostAction. The CreatePdfReport override picks a path by dialog or by unique-name
 * check, writes the server-built PDF, and then either opens it or hands it to the after-save
 * action. Excel list reports are forwarded to the remote service.
 */
using DevExpress.XtraReports.UI;
using Microsoft.Win32;
using OMS.Core.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.TransferOrder;
using OMS.Managers.Reports;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.TransferOrder.Filters;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Reports.Client.Offline.TransferOrder;
using OMS.Reports.DataSources.TransferOrder;
using OMS.Reports.DataSources.TransferOrderReport;
using OMS.Reports.TransferOrder;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using MireDex.Client.Utils;
using NLog;

namespace OMS.Helpers.Report
{
    public class TransferOrderPrintService : BaseOrderReportService<TransferOrderModel, TransferOrderItemModel, BaseOrderReportParam<TransferOrderModel,TransferOrderItemModel>>
    {
        private readonly UniqueFileNameChecker _uniqueFileNameChecker;
        private readonly TransferOrderReportService _transferOrderReportService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly ReportStreamManager _reportStreamManager;
        private readonly OfflineTransferOrderReportService _offlineTransferOrderReportService;
        private readonly TransferOrderService _transferOrderService;

        public TransferOrderPrintService(DialogHelper dialogHelper, LoggerFactory loggerFactory, ViewParams viewParams, ISendEmailManager sendManager, UniqueFileNameChecker uniqueFileNameChecker, TransferOrderReportService transferOrderReportService, CompanySettingsProvider companySettingsProvider, PrinterSettingManager printerSettingManager, ReportStreamManager reportStreamManager, OfflineTransferOrderReportService offlineTransferOrderReportService, TransferOrderService transferOrderService) : base(dialogHelper, loggerFactory, viewParams, sendManager)
        {
            _uniqueFileNameChecker = uniqueFileNameChecker;
            _transferOrderReportService = transferOrderReportService;
            _companySettingsProvider = companySettingsProvider;
            _printerSettingManager = printerSettingManager;
            _reportStreamManager = reportStreamManager;
            _offlineTransferOrderReportService = offlineTransferOrderReportService;
            _transferOrderService = transferOrderService;
        }

        /// <summary>
        /// Orders are printed one at a time in the order List returns them, each using its own
        /// loaded Items and a normal print. The result is true whatever each print returns.
        /// </summary>
        public async Task<bool> PrintReportByIds(BaseChildControl window, List<long> ids)
        {
            var models = await _transferOrderService.List(ids);
            foreach (var model in models)
            {
                await PrintReport(window, model, model.Items, false);
            }
            return true;
        }

        public async Task<bool> PrintReport(BaseChildControl window, TransferOrderModel model, IList<TransferOrderItemModel> items, bool quickPrint = false)
        {
            // Company settings are fetched on every call, so changes to case or pallet use apply
            // to the next print.
            var settings = await _companySettingsProvider.Get();
            var dataSource = await _transferOrderReportService.CreateDataSource(model, items);

            var selectedPrinter = _printerSettingManager.Settings.TransferOrderPdfPrinter;

            // Streams are filled on the data source before it is bound, so the report is built
            // from the filled data.
            await _reportStreamManager.FillStream(dataSource);
            var report = new TransferOrderReport()
            {
                DataSource = new[] { dataSource },
                ShowCases = settings.VendorUseCartons || settings.CustomerUseCases,
                ShowPallets = settings.VendorUsePallets || settings.CustomerUsePallets
            };
            await report.CreateDocumentAsync();

            // The document was created above, so the quick-print helper receives a fully built
            // report along with the transfer-order printer setting.
            PrintHelperEx.QuickPrintReport(report, window, quickPrint, selectedPrinter);

            return true;
        }

        /// <summary>
        /// This client keeps no preloaded reports, so there is never one to show: the result is
        /// false and the caller builds and views the report itself.
        /// </summary>
        public Task<bool> PreLoadReport(string title, bool quickPrint) => Task.FromResult(false);

        public async Task<Stream> CreatePointOfSaleTransferOrderListExcelReport(TransferOrderReportFilter filter)
        {
            return await _transferOrderReportService.CreatePointOfSaleTransferOrderListExcelReport(filter);
        }

        public async Task<bool> PrintTransferOrderReceiptReport(BaseChildControl window, long id, CompanySettingsDto companySettings = null)
        {
            // Receipts go to the payment receipt printer, not the transfer-order printer used by
            // PrintReport.
            var settings = _printerSettingManager.Settings;

            var selectedPrinter = settings.PaymentReceiptPrinter;

            var model = await _transferOrderService.Load(id);

            // Settings passed in by the caller are reused, and they are fetched only when none
            // were given.
            companySettings ??= await _companySettingsProvider.Get();

            var dataSource = await _offlineTransferOrderReportService.CreateOrderReceiptDataSource(model, model.Items, companySettings);

            // The single receipt goes through the same merge path as a batch would, and
            // PrintPostAction sends the merged report to the selected printer.
            var success = await BuildReceiptReport(PrintPostAction(window, selectedPrinter), new[] { dataSource });

            return success;
        }

        protected override async Task<string> CreatePdfReport(string fileName, Func<TransferOrderModel, string[], bool> afterSaveAction, BaseOrderReportParam<TransferOrderModel, TransferOrderItemModel> param, bool ignoreShowDialog = false)
        {
            string path = null;
            // The dialog is shown only when the parameters ask for it and the caller has not
            // suppressed it. A cancelled dialog leaves path null, so nothing is written and null
            // is returned.
            if (param.NeedShowDialog && !ignoreShowDialog)
            {
                var sfd = new SaveFileDialog
                {
                    FileName = fileName,
                    Filter = "PDF|*.pdf",
                };

                var rslt = sfd.ShowDialog();
                if (rslt == true)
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
                catch (Exception ex)
                {
                    // A failed name check is logged and leaves path null, which skips the write
                    // below.
                    LoggerFactory.Logger.Error(ex);
                }
            }

            if (!string.IsNullOrWhiteSpace(path))
            {
                // The PDF is built on the server only once a target path is known.
                await using var stream = await _transferOrderReportService.CreateReport(param.Model, param.Items);
                stream.Seek(0, SeekOrigin.Begin);
                await using (var fileStream = System.IO.File.Create(path))
                {
                    StreamHelper.CopyStream(stream, fileStream);
                }

                // Quick save opens the written file instead of running afterSaveAction, so the
                // after-save step is skipped in that mode.
                if (param.QuickSave)
                {
                    FileHelperEx.OpenFile(path);
                }
                else
                {
                    afterSaveAction(param.Model, new[] { path });
                }
            }

            // Null means no file was written. Otherwise this is the path actually used, which may
            // differ from fileName after the unique-name check.
            return path;
        }

        protected override SendEmailModel Map(TransferOrderModel model, string[] filePath, SendEmailExtModel ext = null, IList<KeyValuePair<long, OMS.Shared.Common.Enums.Storage.StorageSourceType>> linkedSources = null)
        {
            // Distinct customer names from all items are joined with "; ", skipping items whose
            // name list is null. For example, items with [A, B] and [B] give "A; B". This
            // overwrites CustomerName on the model passed in, so the caller's object changes too.
            var names = model.Items
                .Where(x => x.CustomerNames != null)
                .SelectMany(x => x.CustomerNames).Distinct().ToList();
            string result = string.Join("; ", names.Select(x => x));
            model.CustomerName = result;
            return new SendEmailModel
            {
                OrderId = model.Id,
                TemplateOrder = model,
                EmailTemplateActionType = EmailTemplateActionType.Default,
                FilePaths = filePath,
                Email = Array.Empty<string>(),
                HideEnvelopeButtons = true,
                PageType = Domain.Enums.PageType.TransferOrderReports,
            };
        }

        protected override string GetFileName(TransferOrderModel model)
        {
            return $"{model.Number}_{DateTime.Now:yyyy-MM-dd}.pdf";
        }

        /// <summary>
        /// Each data source becomes its own receipt report, and their pages are appended to one
        /// empty XtraReport, which is passed to postProcessAction. Exceptions are logged instead of
        /// rethrown, and the result stays true in either case.
        /// </summary>
        private async Task<bool> BuildReceiptReport(Action<XtraReport> postProcessAction, TransferOrderReceiptDataSourceRow[] dataSources)
        {
            try
            {
                var reportMerge = new XtraReport();
                // With continuous numbering off, the appended pages are not renumbered as one run
                // across receipts.
                reportMerge.PrintingSystem.ContinuousPageNumbering = false;
                await reportMerge.CreateDocumentAsync();

                List<XtraReport> reports = new();
                foreach (var dataSource in dataSources)
                {
                    var report = new TransferOrderReceiptReport()
                    {
                        DataSource = new[] { dataSource }
                    };
                    await report.CreateDocumentAsync();
                    reports.Add(report);
                }

                reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));

                postProcessAction(reportMerge);
            }
            catch (Exception ex)
            {
                LoggerFactory.Logger.Error(ex);
            }

            return true;
        }

        /// <summary>
        /// Forwards the filter to the remote service, which builds the Excel list.
        /// </summary>
        public async Task<Stream> CreateTransferOrderListExcelReport(TransferOrderReportFilter filter)
        {
            return await _transferOrderReportService.CreateTransferOrderListExcelReport(filter);
        }

    }
}
