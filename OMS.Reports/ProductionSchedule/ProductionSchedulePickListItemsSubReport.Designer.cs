namespace OMS.Reports.ProductionSchedule
{
    using System.ComponentModel;
    using DevExpress.XtraReports.UI;
    using OMS.Reports.Core;
    using OMS.Reports.Core.Extensions;

    public class ProductionSchedulePickListItemsSubReport : DevExpress.XtraReports.UI.XtraReport, IItemConfigurableReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private GroupHeaderBand GroupHeader1;
        private XRTable xrMainTable;
        private XRTableRow xrTableRow2;
        private XRTableCell xrTableCellCustomer;
        private XRTableCell xrTableCellItemName;
        private XRTableCell xrTableCellDescription;
        private XRTableCell xrTableCellQty;
        private XRTableCell xrTableCellLocation;
        private XRTable xrHeaderTable;
        private XRTableRow xrTableRow4;
        private XRTableCell xrTableCellCustomerTitle;
        private XRTableCell xrTableCellItemNameTitle;
        private XRTableCell xrTableCellDescriptionTitle;
        private XRTableCell xrTableCellQtyTitle;
        private XRTableCell xrTableCellLocationTitle;

        public ProductionSchedulePickListItemsSubReport()
        {
            InitializeComponent();
        }

        public bool HideItemName { get; set; }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            this.xrMainTable.BeginInit();
            foreach (var row in this.xrMainTable.Rows)
            {
                if (row is not XRTableRow tableRow) continue;
                if (this.HideItemName)
                {
                    tableRow.DeleteCell(this.xrTableCellItemName);
                }
            }

            this.xrMainTable.EndInit();

            this.xrHeaderTable.BeginInit();
            foreach (var row in this.xrHeaderTable.Rows)
            {
                if (row is not XRTableRow tableRow) continue;
                if (this.HideItemName)
                {
                    tableRow.DeleteCell(this.xrTableCellItemNameTitle);
                }
            }
            
            this.xrHeaderTable.EndInit();

            this.SetHebrew();
        }

        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this,
                "OMS.Reports.ProductionSchedule.ProductionSchedulePickListItemsSubReport.repx");
            this.TopMargin = resources.GetControl<TopMarginBand>("TopMargin");
            this.BottomMargin = resources.GetControl<BottomMarginBand>("BottomMargin");
            this.Detail = resources.GetControl<DetailBand>("Detail");
            this.GroupHeader1 = resources.GetControl<GroupHeaderBand>("GroupHeader1");
            this.xrMainTable = resources.GetControl<XRTable>("xrMainTable");
            this.xrTableRow2 = resources.GetControl<XRTableRow>("xrTableRow2");
            this.xrTableCellCustomer = resources.GetControl<XRTableCell>("xrTableCellCustomer");
            this.xrTableCellItemName = resources.GetControl<XRTableCell>("xrTableCellItemName");
            this.xrTableCellDescription = resources.GetControl<XRTableCell>("xrTableCellDescription");
            this.xrTableCellQty = resources.GetControl<XRTableCell>("xrTableCellQty");
            this.xrTableCellLocation = resources.GetControl<XRTableCell>("xrTableCellLocation");
            this.xrHeaderTable = resources.GetControl<XRTable>("xrHeaderTable");
            this.xrTableRow4 = resources.GetControl<XRTableRow>("xrTableRow4");
            this.xrTableCellCustomerTitle = resources.GetControl<XRTableCell>("xrTableCellCustomerTitle");
            this.xrTableCellItemNameTitle = resources.GetControl<XRTableCell>("xrTableCellItemNameTitle");
            this.xrTableCellDescriptionTitle = resources.GetControl<XRTableCell>("xrTableCellDescriptionTitle");
            this.xrTableCellQtyTitle = resources.GetControl<XRTableCell>("xrTableCellQtyTitle");
            this.xrTableCellLocationTitle = resources.GetControl<XRTableCell>("xrTableCellLocationTitle");
        }
    }
}
