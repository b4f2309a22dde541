/*
 * Builds the work order receipt report and either hands it to a print action or exports it as a
 * PDF, and supplies the e-mail model for sending a work order. Printing runs from
 * PrintSaleOrderReceiptReport through BuildReceiptReport, which builds the data source via
 * CreateReceiptDataSource, MapTickets and MapTasks and then passes the report to a post-processing
 * action from PrintPostAction. Saving goes through CreatePdfReport, which uses the same data
 * source with no expanded ticket and writes the file itself. The class keeps no state of its own
 * beyond what its base receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Domain.Models.Email;
using OMS.Models.Shared.Files;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources.Workorder;
using OMS.Reports.WorkOrder;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.Domain.Models.WorkOrder;
using OMS.Shared.Common.Helpers;
using OMS.Remote.Mappers;
using OMS.Core.Managers.Interfaces;
using OMS.Reports.DataSources;
using OMS.Reports.ReportDesigner;
using OMS.Managers.Reports;
using OMS.Remote.Services.Orders.VendorCredit;
using OMS.Remote.Services.Reports;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Enums;
using OMS.Shared.Common.Constants;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Reports.SaleOrder;
using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common.Enums.EmailTemplate;
using Action = System.Action;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Helpers.Report.Models;
using OMS.Domain.Models.Item;
using OMS.Reports.PurchaseOrder;
using OMS.Shared.Common.Enums.Settings;
using OMS.ViewModels.Core.Report;

namespace OMS.Helpers.Report
{
    /// <summary>
    /// Builds the work order receipt, which lists each ticket and its tasks.
    /// </summary>
    public class WorkOrderReportService : BaseOrderReportService<WorkOrderModel, WorkOrderTicketModel, BaseOrderReportParam<WorkOrderModel, WorkOrderTicketModel>>
    {
        /// <summary>
        /// Only the base class dependencies are taken, since the receipt is built from the model
        /// alone with no remote services.
        /// </summary>
        public WorkOrderReportService(DialogHelper dialogHelper,
            LoggerFactory loggerFactory,
            ViewParams viewParams,
            ISendEmailManager sendManager) 
            : base(dialogHelper, loggerFactory, viewParams, sendManager)
        {
        }


        /// <summary>
        /// The expanded ticket's own printer takes priority. Without one, the default print action
        /// is used. The result is always true.
        /// </summary>
        public bool PrintSaleOrderReceiptReport(BaseChildControl window, WorkOrderModel model, WorkOrderTicketModel expandedTicket)
        {
            var workStationPrinter = expandedTicket?.PrinterName;
            // A null expanded ticket and a ticket with an empty or null printer name both take the
            // default branch.
            if (string.IsNullOrEmpty(workStationPrinter))
            {
                return BuildReceiptReport(PrintPostAction(window), model, expandedTicket);
            }
            else
            {
                // The workstation printer is handed to PrintPostAction, so the print action
                // targets that printer rather than the default.
                return BuildReceiptReport(PrintPostAction(window, workStationPrinter), model, expandedTicket, workStationPrinter);
            }
        }
      

        #region Template
        protected override string GetFileName(WorkOrderModel model) => model.Number + ".pdf";

        /// <summary>
        /// Saves the work order receipt (no ticket expanded) as a PDF. Returns the saved path, or
        /// null when the dialog was cancelled or no file name was given.
        /// </summary>
        protected override Task<string> CreatePdfReport(string fileName, Func<WorkOrderModel, string[], bool> afterSaveAction, BaseOrderReportParam<WorkOrderModel, WorkOrderTicketModel> param, bool ignoreShowDialog = false)
        {
            // Without a dialog the given file name is used as is, so an existing file at that path
            // is overwritten by the export.
            var path = fileName;
            if (param.NeedShowDialog && !ignoreShowDialog)
            {
                var saveFileDialog = new SaveFileDialog
                {
                    FileName = fileName,
                    Filter = "PDF|*.pdf"
                };
                // A cancelled or closed dialog leaves path null, which the check below turns into
                // a null result.
                path = saveFileDialog.ShowDialog() == true ? saveFileDialog.FileName : null;
            }

            // This check covers both a cancelled dialog and an empty or whitespace file name when
            // no dialog is shown.
            if (string.IsNullOrWhiteSpace(path))
            {
                return Task.FromResult<string>(null);
            }

            // Passing null as the expanded ticket means no ticket is flagged IsExpanded in the
            // saved PDF.
            var report = new WorkOrderReceiptReport() { DataSource = new[] { CreateReceiptDataSource(param.Model, null) } };
            // The export runs synchronously, so the method returns an already completed task
            // rather than awaiting anything.
            report.ExportToPdf(path);

            // With quick save, the file is opened directly and afterSaveAction is not called.
            if (param.QuickSave)
            {
                FileHelperEx.OpenFile(path);
            }
            else
            {
                // The bool returned by afterSaveAction is ignored; the saved path is returned
                // either way.
                afterSaveAction.Invoke(param.Model, new[] { path });
            }

            return Task.FromResult(path);
        }

        /// <summary>
        /// A work order has no vendor or customer, so the email opens with no recipient; only the
        /// work order and the attached files are passed on.
        /// </summary>
        protected override SendEmailModel Map(WorkOrderModel model, string[] filePath, SendEmailExtModel ext = null, IList<KeyValuePair<long, StorageSourceType>> linkedSources = null)
        {
            // Only the order, template, action type and attachments are set, so CustomerId,
            // PageType and Email keep their defaults.
            return new SendEmailModel
            {
                OrderId = model.Id,
                TemplateOrder = model,
                EmailTemplateActionType = OMS.Shared.Common.Enums.EmailTemplate.EmailTemplateActionType.Send,
                FilePaths = filePath,
                LinkedAttachmentSources = linkedSources?.Select(x => new LinkedAttachmentSourceModel { LinkedSourceId = x.Key, SourceType = x.Value }).ToArray()
            };
        }

        #endregion

        #region Receipt 
        /// <summary>
        /// Any failure while building or printing is logged and swallowed, so callers always get
        /// true.
        /// </summary>
        private bool BuildReceiptReport(Action<XtraReport> postProcessAction, WorkOrderModel model, WorkOrderTicketModel expandedTicket, string selectedPrinter = null)
        {
            // The post action may print or preview the report, so its exceptions are caught here
            // along with data source failures.
            try
            {
                // This can throw when a work order, ticket or task field it dereferences is null,
                // and that exception lands in the catch below.
                var dataSource = CreateReceiptDataSource(model, expandedTicket);
                XtraReport xtraReport = new WorkOrderReceiptReport() { DataSource = new[] { dataSource } };
                postProcessAction(xtraReport);
            }
            catch (Exception ex)
            {
                // Errors are only logged; the user sees nothing and the method still reports
                // success.
                LoggerFactory.Logger.Error(ex);
            }

            return true;
        }

        /// <summary>
        /// Copies the work order header into one receipt row; PlannedQty is always null here, and
        /// RelatedSaleOrders and Tickets must not be null, since ToArray and the ticket loop throw
        /// on a null collection.
        /// </summary>
        private WorkorderReceiptDataSourceRow CreateReceiptDataSource(WorkOrderModel model, WorkOrderTicketModel expandedTicket)
        {
            // Status.Value throws if the work order status is null. The same holds for each ticket
            // status below.
            var workOrderStatus = OMS.Shared.Common.Helpers.AttributeHelper.GetDisplayName<WorkOrderStatus>(model.Status.Value);
            return new WorkorderReceiptDataSourceRow()
            {
                Id = model.Id,
                WorkorderNumber = model.Number,
                Status = workOrderStatus,
                RelatedSaleOrders = model.RelatedSaleOrders.ToArray(),
                Name = model.Name,
                Description = model.Description,
                PlannedQty = null,
                Tickets = MapTickets(model.Tickets, expandedTicket),
                Barcode = model.Barcode,
            };
        }
        #region Mapping

        /// <summary>
        /// Returns one row per ticket in the input order, each with its own mapped task rows.
        /// </summary>
        private WorkorderReceiptDataSourceItemRow[] MapTickets(IList<WorkOrderTicketModel> ticketModelsList,
            WorkOrderTicketModel expandedTicket
            )
        {
            var workOrderTickets = new List<WorkorderReceiptDataSourceItemRow>();

            foreach (var ticket in ticketModelsList)
            {
                // Status.Value throws InvalidOperationException when a ticket has no status, which
                // aborts the whole receipt.
                var ticketStatus = OMS.Shared.Common.Helpers.AttributeHelper.GetDisplayName<WorkOrderTicketStatus>(ticket.Status.Value);

                // AssignedUserName stays null for unassigned tickets, and LeftTimeMessage is
                // copied unchanged from the model.
                var workOrderTicket = new WorkorderReceiptDataSourceItemRow()
                {
                    Id = ticket.Id,
                    Name = ticket.Name,
                    Description = ticket.Description,
                    AssignedUserName = ticket.AssignedUser?.Name,
                    Status = ticketStatus,
                    LeftTimeMessage = ticket.LeftTimeMessage,
                    Tasks = MapTasks(ticket.Tasks)
                };

                // Only the ticket matching the expanded one is flagged. Tickets without an id
                // never match, even when the expanded ticket also has none.
                if (expandedTicket != null && workOrderTicket.Id.HasValue && workOrderTicket.Id == expandedTicket.Id)
                {
                    workOrderTicket.IsExpanded = true;
                }

                workOrderTickets.Add(workOrderTicket);
            }

            return workOrderTickets.ToArray();

        }


        /// <summary>
        /// Returns one row per task in the input order; a null task list throws in the loop.
        /// </summary>
        private WorkorderReceiptDataSourceTaskRow[] MapTasks(IList<WorkOrderTaskModel> taskModelsList)

        {
            var workOrderTasks = new List<WorkorderReceiptDataSourceTaskRow>();

            foreach (var task in taskModelsList)
            {

                // The name comes from the item when present, otherwise from the manual task; when
                // both the item name and the manual task are missing this throws
                // NullReferenceException. A task with Qty null gets 0, and a missing unit of
                // measure leaves UnitOfMeasureName null.
                var workOrderTask = new WorkorderReceiptDataSourceTaskRow()
                {
                    Id = task.Id,
                    Name = task.Item?.Name ?? task.ManualTask.Name,
                    Qty = task.Qty.GetValueOrDefault(),
                    UnitOfMeasureName = task.UnitOfMeasure?.Abbreviation,
                };

                workOrderTasks.Add(workOrderTask);

            };
            // An empty task list gives an empty array, so a ticket with no tasks still gets its
            // own receipt row.
            return workOrderTasks.ToArray();

        }

        #endregion
        #endregion

    }
}
