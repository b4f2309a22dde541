/*
 * Middle level of the item-allocation report, printing one detail row per item that
 * ItemAllocationItemGroupReport passes in. For each row that reads as an
 * OrderAllocationInfoGroupDataSourceRow, one handler loads its ImageStream into the item picture.
 * Another handler binds the same row's Items to the nested ItemAllocationItemItemSubReport.
 * InitializeComponent loads the layout from a .vsrepx resource and creates the nested subreport
 * instance that the handler later casts.
 */
using DevExpress.Drawing;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace OMS.Reports.ItemAllocationDetails
{
    public class ItemAllocationItemSubReport : XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private GroupHeaderBand GroupHeader1;
        private XRTable table1;
        private XRSubreport ItemAllocationItemItemSubReport;
        private XRTableRow trItem;
        private XRTableCell tableCell5;
        private XRTableCell tableCell1;
        private XRTableCell tableCell4;
        private XRTableCell tableCell2;
        private XRTableCell tableCell3;
        private XRRichText rtItemDetails;
        private XRPictureBox pbItemImage;
        private XRRichText rtQtyReceived;
        private XRTable xrHeaderTable;
        private XRTableRow xrTableRow1;
        private XRTableCell tableCell6;
        private XRTableCell tcItemTitle;
        private XRTableCell tcNumberTitle;
        private XRTableCell tcNotesTitle;
        private XRTableCell tcQtyTitle;
        private XRTableCell tcLocationTitle;
        private XRTableCell tcLocation;

        public ItemAllocationItemSubReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only calls the base implementation, so printing behaves as if the method were not
        /// overridden.
        /// </summary>
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
        }
        private void ItemAllocationItemItemSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            // The cast assumes ReportSource is the ItemAllocationItemItemSubReport assigned in
            // InitializeComponent.
            ItemAllocationItemItemSubReport subReport = (ItemAllocationItemItemSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;
            var param = GetCurrentRow() as DataSources.ItemAllocation.OrderAllocationInfoGroupDataSourceRow;

            // If the current row is not an OrderAllocationInfoGroupDataSourceRow, or its Items is
            // null, the nested subreport gets an empty list and prints no detail rows.
            subReport.DataSource = param?.Items?.ToList() ?? [];
        }

        private void pbItemImage_BeforePrint(object sender, CancelEventArgs e)
        {
            // Rows of another type return early and leave the picture as it was. A null or empty
            // ImageStream instead clears it.
            if (GetCurrentRow() is not DataSources.ItemAllocation.OrderAllocationInfoGroupDataSourceRow param) return;

            XRPictureBox picture = sender as XRPictureBox;

            if (param.ImageStream != null && param.ImageStream.Length > 0)
            {
                // Rewinding lets the same stream be decoded again when the row prints more than
                // once.
                param.ImageStream.Seek(0, SeekOrigin.Begin);

                DXImage dxImage = Core.Helpers.ReportImageHelper.FromStreamSafe(param.ImageStream);
                // A null decode result leaves no image rather than an ImageSource wrapped around
                // null.
                picture.ImageSource = dxImage != null ? new ImageSource(dxImage) : null;
            }
            else
            {
                picture.ImageSource = null;
            }
        }

        private void InitializeComponent()
        {
            var initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ItemAllocationDetails.ItemAllocationItemSubReport.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            GroupHeader1 = initializer.GetControl<GroupHeaderBand>("GroupHeader1");
            table1 = initializer.GetControl<XRTable>("table1");
            this.ItemAllocationItemItemSubReport = initializer.GetControl<XRSubreport>("ItemAllocationItemItemSubReport");
            this.ItemAllocationItemItemSubReport.ReportSource = new ItemAllocationItemItemSubReport();
            trItem = initializer.GetControl<XRTableRow>("trItem");
            tableCell5 = initializer.GetControl<XRTableCell>("tableCell5");
            tableCell1 = initializer.GetControl<XRTableCell>("tableCell1");
            tableCell4 = initializer.GetControl<XRTableCell>("tableCell4");
            tableCell2 = initializer.GetControl<XRTableCell>("tableCell2");
            tableCell3 = initializer.GetControl<XRTableCell>("tableCell3");
            rtItemDetails = initializer.GetControl<XRRichText>("rtItemDetails");
            pbItemImage = initializer.GetControl<XRPictureBox>("pbItemImage");
            rtQtyReceived = initializer.GetControl<XRRichText>("rtQtyReceived");
            xrHeaderTable = initializer.GetControl<XRTable>("xrHeaderTable");
            xrTableRow1 = initializer.GetControl<XRTableRow>("xrTableRow1");
            tableCell6 = initializer.GetControl<XRTableCell>("tableCell6");
            tcItemTitle = initializer.GetControl<XRTableCell>("tcItemTitle");
            tcNumberTitle = initializer.GetControl<XRTableCell>("tcNumberTitle");
            tcNotesTitle = initializer.GetControl<XRTableCell>("tcNotesTitle");
            tcQtyTitle = initializer.GetControl<XRTableCell>("tcQtyTitle");
            tcLocationTitle = initializer.GetControl<XRTableCell>("tcLocationTitle");
            tcLocation = initializer.GetControl<XRTableCell>("tcLocation");
        }
    }
}
