/*
 * Prints and saves bills of lading for ship orders. For a single order, BuildReportsList prefers a
 * stored PDF listed for the ship order and its linked sale order, and repeats it according to the
 * company copy settings. Without such a PDF, it builds a report from one data source row through
 * BuildReport. BuildReport repeats rows for copies, fills each row from a cached custom template
 * or the default BillOfLadingReport, and merges all pages into one document. Both PrintReport
 * overloads send output to the printer configured for bills of lading, and CreatePdfReport writes
 * a service-generated stream to disk.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using DevExpress.XtraReports.UI;
using Microsoft.Win32;
using OMS.Core.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.ShipOrders;
using OMS.Managers.Reports;
using OMS.Models.Shared;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Reports;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Reports;
using OMS.Reports;
using OMS.Reports.BillOfLading;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.BillOfLadingReport;
using OMS.Reports.ReportDesigner;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;

namespace OMS.Helpers.Report
{
    /// <summary>
    /// Map throws NotSupportedException, so this service cannot build an email model.
    /// </summary>
    public class BillOfLadingPrintService : BaseOrderReportService<ShipOrderModel, ShipOrderItemModel, BaseOrderReportParam<ShipOrderModel, ShipOrderItemModel>>
    {
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ShipOrderReportService _shipOrderReportService;
        private readonly ReportStreamManager _reportStreamManager;
        private readonly UniqueFileNameChecker _uniqueFileNameChecker;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly FileStorageService _fileStorageService;
        private readonly CustomReportService _customReportService;
        private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
        private readonly ShipOrderMapper _shipOrderMapper;

        public BillOfLadingPrintService(
            DialogHelper dialogHelper,
            LoggerFactory loggerFactory,
            ViewParams viewParams,
            ISendEmailManager sendManager,
            CompanySettingsProvider companySettingsProvider,
            ShipOrderReportService shipOrderReportService,
            ReportStreamManager reportStreamManager,
            UniqueFileNameChecker uniqueFileNameChecker,
            PrinterSettingManager printerSettingManager,
            FileStorageService fileStorageService,
            CustomReportService customReportService,
            IReportSettingsCacheManager reportSettingsCacheManager,
            ShipOrderMapper shipOrderMapper) : base(dialogHelper, loggerFactory, viewParams, sendManager)
        {
            _companySettingsProvider = companySettingsProvider;
            _shipOrderReportService = shipOrderReportService;
            _reportStreamManager = reportStreamManager;
            _uniqueFileNameChecker = uniqueFileNameChecker;
            _printerSettingManager = printerSettingManager;
            _fileStorageService = fileStorageService;
            _customReportService = customReportService;
            _reportSettingsCacheManager = reportSettingsCacheManager;
            _shipOrderMapper = shipOrderMapper;
        }

        /// <summary>
        /// Maps the view models to domain DTOs before building, because BuildReportsList and the
        /// report service work on DTOs. Returns false only when no report was produced.
        /// </summary>
        public async Task<bool> PrintReport(BaseChildControl window, ShipOrderModel model, IList<ShipOrderItemModel> items)
        {
            var selectedPrinter = _printerSettingManager.Settings.BillOfLadingPrinter;
            var dto = _shipOrderMapper.ToDomainModel(model);
            var itemsDto = _shipOrderMapper.ToItemDomainModels(items);
            var billOfLadingReports = await BuildReportsList(dto, itemsDto);

            if (billOfLadingReports.Count == 0)
            {
                return false;
            }

            // With several reports, such as a stored PDF plus two copies, all pages go out as one
            // print job instead of one job per copy.
            if (billOfLadingReports.Count > 1)
            {
                var combined = new XtraReport
                {
                    PrintingSystem = { ContinuousPageNumbering = false }
                };
                // The empty report must have a document before ModifyDocument can add pages to it.
                await combined.CreateDocumentAsync();

                combined.ModifyDocument(x =>
                {
                    x.AddPages(billOfLadingReports.SelectMany(r => r.Pages).ToList());
                });

                PrintHelperEx.QuickPrintReport(combined, window, false, selectedPrinter);
                return true;
            }

            // Only reached with exactly one report, so this prints that single report.
            foreach (var report in billOfLadingReports)
            {
                PrintHelperEx.QuickPrintReport(report, window, false, selectedPrinter);
            }

            return true;
        }

        /// <summary>
        /// Batch overload for several orders. An empty id list returns false before any service
        /// call.
        /// </summary>
        public async Task<bool> PrintReport(BaseChildControl window, IList<long> shipOrderIds)
        {
            if (!shipOrderIds.Any())
            {
                return false;
            }

            try
            {
                var selectedPrinter = _printerSettingManager.Settings.BillOfLadingPrinter;
                var dataSources = await _shipOrderReportService.CreateBillOfLadingDataSources(shipOrderIds);
                // The rows are handed to the stream manager as ICompanyLogo before BuildReport
                // renders them.
                await _reportStreamManager.FillStream(dataSources.Select<BillOfLadingDataSourceRow, ICompanyLogo>(x => x).ToList());
                // All orders end up in one merged document and one print job.
                PrintHelperEx.QuickPrintReport(await BuildReport(dataSources.ToList()), window, false, selectedPrinter);
            }
            catch (Exception ex)
            {
                LoggerFactory.Logger.Error(ex);
                return false;
            }

            // Returns false when building or printing failed; the failure is logged.
            return true;
        }


        /// <summary>
        /// Список PdfReport.
        /// Якщо бракує PDF у сховищі — повертаємо один синтезований BillOfLadingReport.
        /// </summary>
        public async Task<List<XtraReport>> BuildReportsList(
            OMS.Models.Shared.ShipOrder.ShipOrderDto model,
            IList<OMS.Models.Shared.ShipOrder.ShipOrderItemDto> items)
        {
            // The copy settings are read here but only used on the stored-PDF path; the
            // synthesized path reads them again inside BuildReport.
            var settings = await _companySettingsProvider.Get();
            var billOfLadingReports = new List<XtraReport>();


            // Only the first matching attachment of the PartOfDocumenation type is used, even when
            // several exist.
            var pdfFile = (await _fileStorageService.List(
                    model.Id,
                    StorageSourceType.ShipOrder,
                    new[] { new LinkedAttachmentSourceModel { LinkedSourceId = model.SaleOrderId, SourceType = StorageSourceType.SaleOrder } },
                    new[] { AttachmentDocumentType.PartOfDocumenation }))
                .FirstOrDefault();

            // With no stored file, or a file without an id, the code falls through to the
            // synthesized report below.
            if (pdfFile?.Id != null)
            {
                var pdfStream = await _fileStorageService.Load(pdfFile?.Id);
                var pdf = new PdfReport { PdfStream = pdfStream  };
                await pdf.CreateDocumentAsync();
                billOfLadingReports.Add(pdf);

                // copyCount counts extra copies beyond the original. Neither setting gives 0 (one
                // page set), two gives 1, and three gives 2. When both are on, the three-copy
                // setting wins because it is checked last.
                var copyCount = 0;
                if (settings.PrintTwoBillOfLadings)
                {
                    copyCount = 1;
                }

                if (settings.PrintThreeBillOfLadings)
                {
                    copyCount = 2;
                }

                for (var i = 0; i < copyCount; i++)
                {
                    // Each copy gets its own MemoryStream, so every PdfReport reads from a
                    // separate stream.
                    var copyStream = new MemoryStream();
                    // The source is rewound first, because loading it and any earlier copy leave
                    // its position at the end.
                    pdfStream.Seek(0, SeekOrigin.Begin);
                    await pdfStream.CopyToAsync(copyStream);
                    // The copy is rewound so the PdfReport reads it from the beginning.
                    copyStream.Seek(0, SeekOrigin.Begin);
                    var copyPdf = new PdfReport { PdfStream = copyStream };
                    await copyPdf.CreateDocumentAsync();
                    billOfLadingReports.Add(copyPdf);
                }

                return billOfLadingReports;
            }

            // Builds a single row; BuildReport then repeats it for the copy settings.
            var dataSource = await _shipOrderReportService.CreateBillOfLadingDataSource(model, items);
            var dataSources = new List<BillOfLadingDataSourceRow> { dataSource };

            await _reportStreamManager.FillStream(dataSource);
            var report = await BuildReport(dataSources);
            billOfLadingReports.Add(report);

            return billOfLadingReports;
        }






        /// <summary>
        /// Синтезоване представлення ВЗ на базі шаблону CustomReport (Type=BillOfLading).
        /// </summary>
        public async Task<XtraReport> BuildReport(List<BillOfLadingDataSourceRow> dataSources)
        {
            var settings = await _companySettingsProvider.Get();
            var reportMerge = new XtraReport();
            try
            {
                // Doubling applies only when the three-copy setting is off. For example, rows [A,
                // B] become [A, A, B, B].
                if (settings.PrintTwoBillOfLadings && !settings.PrintThreeBillOfLadings)
                {
                    dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, 2)).ToList();
                }

                // When both settings are on, the three-copy setting wins, so each row appears
                // three times, matching the stored-PDF path.
                if (settings.PrintThreeBillOfLadings)
                {
                    dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, 3)).ToList();
                }

                reportMerge.PrintingSystem.ContinuousPageNumbering = false;
                await reportMerge.CreateDocumentAsync();

                var reports = new List<XtraReport>();
                // The first custom report of the bill of lading type is used; its id may be null
                // when none exists.
                var customVersion = (await _customReportService.Load(new CustomReportFilter() { Type = ReportTypes.BillOfLadingReport })).FirstOrDefault();
                var customReportId = customVersion?.Id;
                var cachedReport = await _reportSettingsCacheManager.GetById(customReportId, true);
                foreach (var row in dataSources)
                {
                    // The cached template is cloned for every row so each page set is bound to its
                    // own row. Without a cached template, the built-in report class is used.
                    var report = cachedReport != null
                        ? cachedReport.Clone()
                        : new BillOfLadingReport();
                    report.DataSource = new[] { row };

                    // DisplayByPallet is set only on BillOfLadingReport instances; a cloned custom
                    // template of another type keeps its own behavior.
                    if (report is BillOfLadingReport billOfLadingReport)
                    {
                        billOfLadingReport.DisplayByPallet = settings.DisplayBillOfLadingBasedOnPallet;
                    }

                    await report.CreateDocumentAsync();
                    reports.Add(report);
                }

                // Pages are merged only after every row has rendered, so an exception earlier
                // leaves reportMerge without these pages.
                reportMerge.ModifyDocument(x =>
                    x.AddPages(reports.SelectMany(r => r.Pages)));
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; callers still receive reportMerge, possibly
                // with no pages.
                LoggerFactory.Logger.Error(ex);
            }

            return reportMerge;
        }



        protected override async Task<string> CreatePdfReport(string fileName, Func<ShipOrderModel, string[], bool> afterSaveAction,
            BaseOrderReportParam<ShipOrderModel, ShipOrderItemModel> param, bool ignoreShowDialog = false)
        {
            // filePath stays null when the dialog is cancelled, when no file name is given, or
            // when the unique-name check throws. In each of those cases nothing is written.
            string filePath = null;
            if (param.NeedShowDialog && !ignoreShowDialog)
            {
                var dialog = new SaveFileDialog()
                {
                    FileName = fileName,
                    Filter = "PDF|*.pdf"
                };
                if (dialog.ShowDialog() == true)
                {
                    filePath = dialog.FileName;
                }
            }
            else if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    // CheckFile derives the target path from fileName; on an exception the error
                    // is logged and the save is skipped.
                    filePath = _uniqueFileNameChecker.CheckFile(fileName);
                }
                catch (Exception e)
                {
                    LoggerFactory.Logger.Error(e);
                }
            }

            if (!string.IsNullOrWhiteSpace(filePath))
            {
                // The saved PDF comes from the report service, not from BuildReport or a stored
                // attachment, so the copy settings do not apply here.
                var docStream = await _shipOrderReportService.CreateBillOfLadingReport(param.Model, param.Items);
                // Rewound so the whole stream is copied into the file.
                docStream.Seek(0L, SeekOrigin.Begin);

                await using (var fileStream = File.Create(filePath))
                {
                    StreamHelper.CopyStream(docStream, fileStream);
                }

                // QuickSave opens the file directly; otherwise afterSaveAction receives the model
                // and path, and its bool result is ignored.
                if (param.QuickSave)
                {
                    FileHelperEx.OpenFile(filePath);
                }
                else
                {
                    afterSaveAction(param.Model, new[] { filePath });
                }
            }

            // Returns null when no file was written.
            return filePath;
        }

        protected override SendEmailModel Map(ShipOrderModel model, string[] filePath, SendEmailExtModel? ext = null,
            IList<KeyValuePair<long, StorageSourceType>> linkedSources = null)
        {
            throw new NotSupportedException();
        }

        protected override string GetFileName(ShipOrderModel model)
        {
            // For ShipOrderNumber 1001 and no company name this gives "BillOfLading_1001.pdf".
            // With a company name set, "_from_" and the formatted company name are inserted before
            // the extension.
            return string.IsNullOrEmpty(model.CompanyNameSettings)
                ? $"BillOfLading_{model.ShipOrderNumber}.pdf"
                : $"BillOfLading_{model.ShipOrderNumber}_from_{StringHelper.GetEmailFormattedCompanyName(model.CompanyNameSettings)}.pdf";
        }
    }
}
