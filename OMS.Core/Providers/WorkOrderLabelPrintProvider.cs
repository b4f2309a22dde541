/*
 * Prints work order labels as DevExpress reports. Ticket ids come from a work order model, from
 * the production flows of a scheduled work order, or from the caller. WorkOrderService turns them
 * into label rows, a report is chosen and bound to those rows, and PrintHelperEx prints it either
 * to the configured ticket label printer or through its default path. Print chooses among
 * bill-of-materials, complete and plain ticket labels, and turns any exception into a
 * LabelPrintResult. CheckPrint on that result shows the message when printing failed.
 */
namespace OMS.Core.Providers
{
    using DevExpress.XtraReports.UI;
    using OMS.Core.Helpers;
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.Enums;
    using OMS.Models.Shared.Enums.ProductionLine;
    using OMS.Models.Shared.Reports;
    using OMS.Models.Shared.WorkOrder;
    using OMS.Remote.Services;
    using OMS.Remote.Services.Orders.WorkOrder;
    using OMS.Remote.Services.Reports;
    using OMS.Reports.DataSources;
    using OMS.Reports.DataSources.Workorder;
    using OMS.Reports.ReportDesigner;
    using OMS.Reports.WorkOrder;
    using OMS.Utils.Settings;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    public class WorkOrderLabelPrintProvider
    {
        private readonly WorkOrderService _workOrderService;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly FileStorageService _fileStorageService;
        private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
        private readonly CustomReportService _customReportService;

        public WorkOrderLabelPrintProvider(
            WorkOrderService workOrderService,
            PrinterSettingManager printerSettingManager,
            CompanySettingsProvider companySettingsProvider,
            FileStorageService fileStorageService,
            IReportSettingsCacheManager reportSettingsCacheManager,
            CustomReportService customReportService)
        {
            _workOrderService = workOrderService;
            _printerSettingManager = printerSettingManager;
            _companySettingsProvider = companySettingsProvider;
            _fileStorageService = fileStorageService;
            _reportSettingsCacheManager = reportSettingsCacheManager;
            _customReportService = customReportService;
        }

        /// <summary>
        /// Builds the ticket label rows as a reprint with empty labels allowed. It uses the first
        /// custom work order label report found in the settings cache and falls back to the
        /// built-in WorkOrderTicketLabelReport.
        /// </summary>
        public async Task PrintWorkOrderTicketLabelReport(params long[] ids)
        {
            var printer = _printerSettingManager.Settings.WorkOrderTicketLabelPrinter;
            var verticalAlignment = _printerSettingManager.Settings.WorkOrderTicketLabelVerticalAlignment;
            var reportCollection = await _workOrderService.BuildWorkOrderTicketsLabelDataSource(
              new WorkOrderTicketsPrintLabelModel { Ids = ids, RePrint = true, EmptyLabel = true });

            var xtraReport = (await _customReportService.Load(new CustomReportFilter()
            {
                Type = ReportTypes.WorkOrderLabel
            })).FirstOrDefault()?.Id;
            var report = (await _reportSettingsCacheManager.GetById(xtraReport, true)) ??
                         new WorkOrderTicketLabelReport();
            report.DataSource = reportCollection;

            // The vertical alignment setting reaches only reports of the
            // WorkOrderTicketLabelReport type, which includes the built-in fallback; other custom
            // reports print without it.
            if (report is WorkOrderTicketLabelReport workOrderTicketLabelReport)
            {
                workOrderTicketLabelReport.IsVerticalAlignment = verticalAlignment;
            }

            var memoryStream = new MemoryStream();
            await report.ExportToPdfAsync(memoryStream);
            memoryStream.Seek(0, SeekOrigin.Begin);

            // When a printer name is configured, one copy goes straight to that printer; a null or
            // empty name falls back to PrintReportAsync.
            if (!string.IsNullOrEmpty(printer))
            {
                await PrintHelperEx.PrintReportCopiesAsync(report, null, copies: 1, selectedPrinter: printer);
            }
            else
            {
                await PrintHelperEx.PrintReportAsync(report);
            }
        }

        /// <summary>
        /// emptyLabelsCount also serves as the empty label flag: any positive count sets
        /// EmptyLabel, while 0 prints only the tickets' own labels.
        /// </summary>
        public async Task PrintWorkOrderCompleteTicketLabelReport(
            int emptyLabelsCount, decimal? labelQty, bool rePrint, bool? printWithoutCompanyInfo, long[] reprintLogIds, params long[] ids)
        {
            var reportCollection =
                await _workOrderService.BuildWorkOrderCompleteTicketsLabelDataSource(
                    new WorkOrderTicketsPrintLabelModel
                    {
                        Ids = ids,
                        CountOfLabels = emptyLabelsCount,
                        EmptyLabel = emptyLabelsCount > 0,
                        LabelQty = labelQty,
                        RePrint = rePrint,
                        HideCompanyInfo = printWithoutCompanyInfo,
                        ReprintLogIds = reprintLogIds,
                    });

            XtraReport report;
            // The case label report is used when the company prints case content labels or when
            // empty labels are asked for. Otherwise the logo report is used, and it needs the
            // logos loaded first. This choice never consults custom reports.
            if ((await _companySettingsProvider.Get()).ProductionLineTicketLabelType == ProductionLineTicketLabelType.CaseContent ||
                emptyLabelsCount > 0)
            {
                report = new WorkOrderTicketCaseLabelReport
                {
                    DataSource = reportCollection
                };
            }
            else
            {
                // Each row is cast to ICompanyLogo, so the rows of this data source must implement
                // it or the cast throws InvalidCastException.
                await FillStream(
                    reportCollection.Select(
                        x => (ICompanyLogo)x)
                    .ToList());

                report = new WorkOrderTicketLabelWithLogoReport
                {
                    DataSource = reportCollection,
                };
            }
            var memoryStream = new MemoryStream();
            await report.ExportToPdfAsync(memoryStream);
            memoryStream.Seek(0, SeekOrigin.Begin);

            // The printer is read after the report is built, and the same printer rule as for
            // ticket labels applies.
            var printer = _printerSettingManager.Settings.WorkOrderTicketLabelPrinter;
            if (!string.IsNullOrEmpty(printer))
            {
                await PrintHelperEx.PrintReportCopiesAsync(report, null, copies: 1, selectedPrinter: printer);
            }
            else
            {
                await PrintHelperEx.PrintReportAsync(report);
            }
        }

        /// <summary>
        /// Prints one ticket's bill-of-materials label with the built-in report, through
        /// PrintReportAsync and without the configured label printer.
        /// </summary>
        public async Task PrintWorkOrderBillOfMaterialsLabelReport(long? ticketId)
        {
            var labelItem = await _workOrderService.BuildWorkOrderBomLabelDataSource(ticketId);

            WorkOrderBillOfMaterialsLabelReport billOfMaterialsLabelReport = new()
            {
                DataSource = new[] { labelItem },
            };
            await PrintHelperEx.PrintReportAsync(billOfMaterialsLabelReport);
        }

        /// <summary>
        /// This bulk form creates one label row per ticket; the returned sequence is copied to an
        /// array for the data source.
        /// </summary>
        public async Task PrintWorkOrderBillOfMaterialsLabelReport(IList<long> ticketIds)
        {
            var labels = await _workOrderService.BuildWorkOrderBomLabelDataSource(ticketIds);
            WorkOrderBillOfMaterialsLabelReport billOfMaterialsLabelReport = new()
            {
                DataSource = labels.ToArray(),
            };
            await PrintHelperEx.PrintReportAsync(billOfMaterialsLabelReport);
        }

        /// <summary>
        /// Works like the single-ticket form, but for a draft ticket described by the model instead
        /// of a stored ticket id.
        /// </summary>
        public async Task PrintDraftWorkOrderBillOfMaterialsLabelReport(WorkOrderDraftTicketPrintLabelModel model)
        {
            var labelItem = await _workOrderService.BuildDraftWorkOrderBomLabelDataSource(model);
            WorkOrderBillOfMaterialsLabelReport billOfMaterialsLabelReport = new()
            {
                DataSource = new[] { labelItem },
            };
            await PrintHelperEx.PrintReportAsync(billOfMaterialsLabelReport);
        }

        /// <summary>
        /// Pairs each file id with its medium-size image so results from parallel loads can be
        /// matched back to rows.
        /// </summary>
        /// <summary>
        /// Prints the ticket labels of every ticket of the work order's production lines.
        /// </summary>
        public Task ProductionPrint(OMS.Domain.Models.WorkOrder.ProductionLine.WorkOrderModel workOrder)
        {
            return PrintWorkOrderTicketLabelReport(GetTicketIds(workOrder).ToArray());
        }

        /// <summary>
        /// Prints the bill-of-materials labels of every ticket of the work order's production lines.
        /// </summary>
        public Task BomLabelPrint(OMS.Domain.Models.WorkOrder.ProductionLine.WorkOrderModel workOrder)
        {
            return PrintWorkOrderBillOfMaterialsLabelReport(GetTicketIds(workOrder));
        }

        /// <summary>
        /// Prints the work order's label of the ticket: its bill-of-materials label when the work
        /// order prints that kind, the complete label of a completed ticket, its ticket label
        /// otherwise. Labels are generated as PDF reports.
        /// </summary>
        public async Task<LabelPrintResult> Print(OMS.Domain.Models.WorkOrder.ProductionLine.WorkOrderModel workOrder, OMS.Shared.Common.Enums.DocumentGenerationFormat format, long? ticketId)
        {
            if (workOrder == null || ticketId == null)
            {
                return new LabelPrintResult { Message = "There is no ticket to print." };
            }

            try
            {
                // The work order's label type is checked first, so a bill-of-materials work order
                // prints that label even for a completed ticket.
                if (workOrder.ProductionLabelType == OMS.Shared.Common.Enums.WorkOrder.ProductionLabelType.BillOfMaterialLabel)
                {
                    await PrintWorkOrderBillOfMaterialsLabelReport(ticketId);
                }
                else if (workOrder.ProductionFlowItems?.SelectMany(x => x.Tickets ?? []).FirstOrDefault(x => x.Id == ticketId)?.Status == OMS.Shared.Common.Enums.WorkOrder.WorkOrderTicketStatus.Completed)
                {
                    // Prints a complete label for the single ticket, with no empty labels, no
                    // label quantity, no reprint and no hide-company-info setting.
                    await PrintWorkOrderCompleteTicketLabelReport(0, null, false, null, null, ticketId.Value);
                }
                else
                {
                    await PrintWorkOrderTicketLabelReport(ticketId.Value);
                }

                return new LabelPrintResult { Success = true };
            }
            catch (System.Exception exception)
            {
                // Any failure while building or printing ends up here; Success stays false, and
                // the exception message is what CheckPrint later shows.
                return new LabelPrintResult { Message = exception.Message };
            }
        }

        /// <summary>
        /// Prints the general (ticket) label of the work order's ticket.
        /// </summary>
        public async Task PrintGeneralLabel(OMS.Domain.Models.WorkOrder.ProductionLine.WorkOrderModel workOrder, OMS.Shared.Common.Enums.DocumentGenerationFormat format, long? ticketId)
        {
            if (workOrder == null || ticketId == null)
            {
                return;
            }

            await PrintWorkOrderTicketLabelReport(ticketId.Value);
        }

        /// <summary>
        /// Prints the ticket labels of the work order a scheduled production line belongs to.
        /// </summary>
        public async Task PrintLabelByEnterpriseFlowModelAsync(OMS.Domain.Models.Schedule.Production.ProductionLineSchedulingInfoModel model)
        {
            // A null model gives a null work order id and so an empty list, and then nothing is
            // printed.
            var ticketIds = await GetTicketIds(model?.WorkOrderId);
            if (ticketIds.Count > 0)
            {
                await PrintWorkOrderTicketLabelReport(ticketIds.ToArray());
            }
        }

        /// <summary>
        /// Prints the bill-of-materials labels of the tickets of the work order a scheduled
        /// production line belongs to.
        /// </summary>
        public async Task PrintBomLabelByEnterpriseFlowLineHistoricalModelAsync(OMS.Domain.Models.Schedule.Production.ProductionLineSchedulingInfoModel model)
        {
            // The same empty-list guard applies as in the ticket label form above.
            var ticketIds = await GetTicketIds(model?.WorkOrderId);
            if (ticketIds.Count > 0)
            {
                await PrintWorkOrderBillOfMaterialsLabelReport(ticketIds);
            }
        }

        /// <summary>
        /// Loads the work order's flows from the service, skipping flows without tickets and
        /// tickets without an id; for example, a flow with tickets [4, null] and a flow with none
        /// give [4].
        /// </summary>
        private async Task<IList<long>> GetTicketIds(long? workOrderId)
        {
            if (workOrderId == null)
            {
                return new List<long>();
            }

            var flows = await _workOrderService.LoadWorkOrderProductionFlowsAsync(workOrderId.Value);
            return flows
                .Where(x => x.Tickets != null)
                .SelectMany(x => x.Tickets)
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();
        }

        /// <summary>
        /// Applies the same filtering to the flows already in the model. A null work order or flow
        /// list gives an empty list, and no service call is made.
        /// </summary>
        private static IList<long> GetTicketIds(OMS.Domain.Models.WorkOrder.ProductionLine.WorkOrderModel workOrder)
        {
            return (workOrder?.ProductionFlowItems ?? new List<OMS.Domain.Models.WorkOrder.ProductionLine.WorkOrderProductionFlowModel>())
                .Where(x => x.Tickets != null)
                .SelectMany(x => x.Tickets)
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();
        }

        /// <summary>
        /// Keeps the file id together with its loaded medium-size image, so the parallel results in
        /// FillStream can be matched back to their rows.
        /// </summary>
        public async Task<KeyValuePair<long, Stream>> FillStreamMediumPair(long imageFileId)
        {
            Stream completeFileStream = await _fileStorageService.LoadMedium(imageFileId);
            return new KeyValuePair<long, Stream>(imageFileId, completeFileStream);
        }

        public async Task FillStream(IList<ICompanyLogo> rows)
        {
            // Each distinct logo file id is loaded once and all loads run in parallel; for
            // example, rows with ids 5, 5 and 7 start two loads.
            var files = await Task.WhenAll(
                rows.Where(x => x.CompanyLogoFileId.HasValue)
                .Select(x => x.CompanyLogoFileId.Value)
                .Distinct()
                .ToList()
                .Select(FillStreamMediumPair));

            foreach (var companyImage in rows)
            {
                if (companyImage.CompanyLogoFileId.HasValue)
                {
                    // When no pair matches, FirstOrDefault returns the default pair with Key 0,
                    // which the check below treats as no loaded file.
                    var current = files.FirstOrDefault(x => x.Key == companyImage.CompanyLogoFileId);
                    if (current.Key != 0)
                    {
                        // Each row gets its own copy of the image, and the shared source is
                        // rewound before each copy, so rows that share a logo each get a full
                        // stream positioned at its start.
                        var newStream = new MemoryStream();
                        current.Value.Seek(0, SeekOrigin.Begin);
                        await current.Value.CopyToAsync(newStream);
                        newStream.Seek(0, SeekOrigin.Begin);
                        companyImage.CompanyLogoStream = newStream;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Whether a label printed, and why not.
    /// </summary>
    public class LabelPrintResult
    {
        public bool Success { get; set; }

        /// <summary>
        /// Null on success; on failure it holds either the exception message or the no-ticket text.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// True when the label printed; otherwise the reason is shown (as a dialog or a
        /// notification) and the result is false.
        /// </summary>
        public bool CheckPrint(OMS.Shared.Common.Enums.ShowMode showMode)
        {
            if (Success)
            {
                return true;
            }

            // The Notification mode shows a notification; every other mode shows a message dialog.
            var dialogHelper = new OMS.Utils.Helpers.DialogHelper();
            if (showMode == OMS.Shared.Common.Enums.ShowMode.Notification)
            {
                dialogHelper.ShowNotification(Message);
            }
            else
            {
                dialogHelper.ShowMessage(Message);
            }

            return false;
        }
    }
}
