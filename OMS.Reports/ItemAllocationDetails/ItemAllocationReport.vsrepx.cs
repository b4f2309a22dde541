/*
 * Prints an item allocation report whose layout is loaded from a .vsrepx resource into the fields
 * below. Before printing, it reads the current allocation row and checks whether every item has a
 * customer and notes. If any item lacks one, the matching cells are deleted from every row of both
 * the value table and the header table, so titles stay aligned with values. A separate handler
 * gives the header subreport the current row as its data.
 */
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.ItemAllocation;
using System.ComponentModel;
using System.Linq;

namespace OMS.Reports.ItemAllocationDetails
{
    public class ItemAllocationReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport;
        private DevExpress.XtraReports.UI.XRSubreport srHeader;
        private DevExpress.XtraReports.UI.XRLabel lblNumber;
        private DevExpress.XtraReports.UI.XRLine line1;
        private DevExpress.XtraReports.UI.XRPageInfo lblPageInfo;
        private DevExpress.XtraReports.UI.XRTable xrHeaderTable;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell tcItemTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcDescriptionTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcWarehouseTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcCustomerTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcNumberTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcNotesTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcQtyTitle;
        private DevExpress.XtraReports.UI.DetailBand Detail1;
        private DevExpress.XtraReports.UI.XRTable xrMainTable;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRowValue;
        private DevExpress.XtraReports.UI.XRTableCell tcItemValue;
        private DevExpress.XtraReports.UI.XRTableCell tcDescriptionValue;
        private DevExpress.XtraReports.UI.XRTableCell tcWarehouseValue;
        private DevExpress.XtraReports.UI.XRTableCell tcCustomerValue;
        private DevExpress.XtraReports.UI.XRTableCell tcNumberValue;
        private DevExpress.XtraReports.UI.XRTableCell tcNotesValue;
        private DevExpress.XtraReports.UI.XRTableCell tcQtyValue;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource2;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

        public ItemAllocationReport()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            // If the current row is not an OrderAllocationInfoDataSourceRow, including when there
            // is none, the table layout is left as designed.
            if (GetCurrentRow() is not OrderAllocationInfoDataSourceRow row)
            {
                return;
            }

            // The value-table cell deletions are grouped between BeginInit and EndInit.
            xrMainTable.BeginInit();

            // A null Items becomes an empty list, and All on an empty list is true, so both
            // columns are kept. With three items where one has empty Notes, allItemsHasNotes is
            // false and only the notes cells are deleted.
            var items = row.Items?.ToList() ?? [];
            var allItemsHasCustomerLink = items.All(x => !string.IsNullOrEmpty(x.Customer));
            var allItemsHasNotes = items.All(x => !string.IsNullOrEmpty(x.Notes));

            foreach (var tableRow in xrMainTable.Rows)
            {
                if (tableRow is DevExpress.XtraReports.UI.XRTableRow xrTableRow)
                {
                    if (!allItemsHasCustomerLink)
                    {
                        xrTableRow.DeleteCell(tcCustomerValue);
                    }

                    if (!allItemsHasNotes)
                    {
                        xrTableRow.DeleteCell(tcNotesValue);
                    }
                }
            }

            xrMainTable.EndInit();

            // The header table gets the same two decisions, so its title columns match the value
            // columns left above.
            xrHeaderTable.BeginInit();
            foreach (var headerTableRow in xrHeaderTable.Rows)
            {
                if (headerTableRow is DevExpress.XtraReports.UI.XRTableRow xrTableRow)
                {
                    if (!allItemsHasCustomerLink)
                    {
                        xrTableRow.DeleteCell(tcCustomerTitle);
                    }

                    if (!allItemsHasNotes)
                    {
                        xrTableRow.DeleteCell(tcNotesTitle);
                    }
                }
            }
            xrHeaderTable.EndInit();
        }

        private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            // This cast relies on srHeader's ReportSource being the DefaultHeaderSubReport
            // assigned in InitializeComponent.
            var subReport = (DefaultHeaderSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;
            var context = GetCurrentRow() as BaseReportRow;

            // The subreport gets a one-element array holding the current row, or null if that row
            // is not a BaseReportRow.
            subReport.DataSource = new BaseReportRow[]
            {
                context
            };
        }

        /// <summary>
        /// Each field is looked up by name in the layout resource, so a renamed control must match
        /// here. srHeader's ReportSource is assigned after srHeader is retrieved.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ItemAllocationDetails.ItemAllocationReport.vsrepx");
            TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            ReportHeader = initializer.GetControl<DevExpress.XtraReports.UI.ReportHeaderBand>("ReportHeader");
            GroupHeader1 = initializer.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader1");
            DetailReport = initializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("DetailReport");
            srHeader = initializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("srHeader");
            srHeader.ReportSource = new DefaultHeaderSubReport();
            lblNumber = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblNumber");
            line1 = initializer.GetControl<DevExpress.XtraReports.UI.XRLine>("line1");
            lblPageInfo = initializer.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("lblPageInfo");
            xrHeaderTable = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            xrTableRow1 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow1");
            tcItemTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcItemTitle");
            tcDescriptionTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDescriptionTitle");
            tcWarehouseTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcWarehouseTitle");
            tcCustomerTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCustomerTitle");
            tcNumberTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcNumberTitle");
            tcNotesTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcNotesTitle");
            tcQtyTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQtyTitle");
            Detail1 = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail1");
            xrMainTable = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            xrTableRowValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRowValue");
            tcItemValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcItemValue");
            tcDescriptionValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDescriptionValue");
            tcWarehouseValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcWarehouseValue");
            tcCustomerValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCustomerValue");
            tcNumberValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcNumberValue");
            tcNotesValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcNotesValue");
            tcQtyValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQtyValue");
            objectDataSource2 = initializer.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource2");
            objectDataSource1 = initializer.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
        }
    }
}
