/*
 * Prints a work-order receipt. Before printing, the first data-source row decides whether the
 * name, description and planned-quantity table rows are hidden. For each item, its IsExpanded flag
 * chooses between the expanded ticket sub-band and the collapsed one, and decides whether the task
 * detail band prints. The two ticket handlers set opposite visibility, so each item prints exactly
 * one ticket form.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.Workorder;
using OMS.Reports.Core.Extensions;
using System.ComponentModel;

namespace OMS.Reports.WorkOrder
{
    public partial class WorkOrderReceiptReport : XtraReport
    {
        public WorkOrderReceiptReport()
        {
            InitializeComponent();
        }
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // Only element 0 drives the hiding. Any other DataSource type skips it and leaves all
            // rows visible.
            if (this.DataSource is WorkorderReceiptDataSourceRow[] source)
            {
                this.RemoveEmptyLabels(source[0]);
            }
        }

        private void RemoveEmptyLabels(WorkorderReceiptDataSourceRow source)
        {
            // Each value is paired with the table row that displays it.
            HideOrderControlsMethods.TryHideControls(source.Name, this.trWoName);
            HideOrderControlsMethods.TryHideControls(source.Description, this.trWoDescription);
            HideOrderControlsMethods.TryHideControls(source.PlannedQty, this.trWoPlannedQty);
        }

        private void sbExpandedTicket_BeforePrint(object sender, CancelEventArgs e)
        {
            SubBand sbExpandedTicket = (SubBand)sender;
            // The sub-band's parent is a band, and that band's parent is the DetailReportBand that
            // iterates item rows. This handler reads that band's current item.
            if ((((DetailReportBand)sbExpandedTicket.Parent.Parent).GetCurrentRow() as WorkorderReceiptDataSourceItemRow).IsExpanded)
            {
                sbExpandedTicket.Visible = true;
            }
            else
            {
                sbExpandedTicket.Visible = false;
            }
        }

        private void sbCollapsedTicket_BeforePrint(object sender, CancelEventArgs e)
        {
            SubBand sbCollapsedTicket = (SubBand)sender;
            // Same lookup as the expanded handler with the visibility inverted. For example,
            // IsExpanded true gives expanded visible and collapsed hidden.
            if ((((DetailReportBand)sbCollapsedTicket.Parent.Parent).GetCurrentRow() as WorkorderReceiptDataSourceItemRow).IsExpanded)
            {
                sbCollapsedTicket.Visible = false;
            }
            else
            {
                sbCollapsedTicket.Visible = true;
            }
        }

        private void drTasks_BeforePrint(object sender, CancelEventArgs e)
        {
            var drTasks = (DetailReportBand)sender;
            // The task band sits directly under the item band, so one Parent step reaches the
            // current item.
            if ((((DetailReportBand)drTasks.Parent).GetCurrentRow() as WorkorderReceiptDataSourceItemRow).IsExpanded)
            {
                drTasks.Visible = true;
            }
            else
            {
                drTasks.Visible = false;
            }
        }
    }
}
