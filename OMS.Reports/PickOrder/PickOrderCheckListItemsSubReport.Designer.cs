namespace OMS.Reports.PickOrder
{
    using System.ComponentModel;
    using DevExpress.XtraReports.UI;

    public class PickOrderCheckListItemsSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private GroupHeaderBand GroupHeader1;
        private XRTable xrMainTable;
        private XRTableRow trValues;
        private XRTableCell xrTableCellItemName;
        private XRTableCell xrTableCellDescription;
        private XRTableCell xrTableCellLotNumber;
        private XRTableCell xrTableCellQty;
        private XRTableCell xrTableCellUom;
        private XRTable xrHeaderTable;
        private XRTableRow trTitles;
        private XRTableCell xrTableCellItemNameTitle;
        private XRTableCell xrTableCellDescriptionTitle;
        private XRTableCell xrTableCellLotNumberTitle;
        private XRTableCell xrTableCellQtyTitle;
        private XRTableCell xrTableCellUomTitle;
        private bool _isCustomReport;

        public OMS.Reports.DataSources.PickOrder.PickOrderFormBuilderDataSourceRow FormBuilderFields { get; set; }
        public bool HideUom { get; set; }

        public PickOrderCheckListItemsSubReport()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            this._isCustomReport = this.Bookmark
                .Equals("Do not Override", System.StringComparison.InvariantCultureIgnoreCase);

            this.xrMainTable.BeginInit();
            foreach (var row in this.xrMainTable.Rows)
            {
                if (row is not XRTableRow tableRow) continue;

                if (!this.FormBuilderFields.ShowItemColumn)
                {
                    tableRow.DeleteCell(this.xrTableCellItemName);
                }

                if (!this.FormBuilderFields.ShowDescriptionColumn)
                {
                    tableRow.DeleteCell(this.xrTableCellDescription);
                }

                if (!this.FormBuilderFields.ShowLotNumberColumn)
                {
                    tableRow.DeleteCell(this.xrTableCellLotNumber);
                }

                if (this.HideUom)
                {
                    tableRow.DeleteCell(this.xrTableCellUom);
                }
            }

            this.xrMainTable.EndInit();

            this.xrHeaderTable.BeginInit();
            this.xrTableCellItemNameTitle.Text = this.FormBuilderFields.ItemName;
            this.xrTableCellDescriptionTitle.Text = this.FormBuilderFields.DescriptionName;
            this.xrTableCellLotNumberTitle.Text = this.FormBuilderFields.LotNumberName;

            foreach (var row in this.xrHeaderTable.Rows)
            {
                if (row is not XRTableRow tableRow) continue;
                if (!this.FormBuilderFields.ShowItemColumn)
                {
                    tableRow.DeleteCell(this.xrTableCellItemNameTitle);
                }

                if (!this.FormBuilderFields.ShowDescriptionColumn)
                {
                    tableRow.DeleteCell(this.xrTableCellDescriptionTitle);
                }

                if (!this.FormBuilderFields.ShowLotNumberColumn)
                {
                    tableRow.DeleteCell(this.xrTableCellLotNumberTitle);
                }

                if (this.HideUom)
                {
                    tableRow.DeleteCell(this.xrTableCellUomTitle);
                }
            }

            this.xrHeaderTable.EndInit();
        }

        private void trTitles_BeforePrint(object sender, CancelEventArgs e)
        {
            var sourceRow = GetCurrentRow() as DataSources.PickOrder.PickOrderCheckListDataSourceItemRow;
            var headerRow = sender as XRTableRow;
            if (sourceRow == null || headerRow == null)
                return;

            int cellCount = headerRow.Cells.Count;
            if (cellCount > 0 && !this._isCustomReport)
            {
                var firstCell = headerRow.Cells[0];
                var lastCell = headerRow.Cells[cellCount - 1];

                firstCell.Borders = DevExpress.XtraPrinting.BorderSide.Right;
                lastCell.Borders = DevExpress.XtraPrinting.BorderSide.None;
            }
        }

        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this,
                "OMS.Reports.PickOrder.PickOrderCheckListItemsSubReport.vsrepx");
            this.TopMargin = resources.GetControl<TopMarginBand>("TopMargin");
            this.BottomMargin = resources.GetControl<BottomMarginBand>("BottomMargin");
            this.Detail = resources.GetControl<DetailBand>("Detail");
            this.GroupHeader1 = resources.GetControl<GroupHeaderBand>("GroupHeader1");
            this.xrMainTable = resources.GetControl<XRTable>("xrMainTable");
            this.trValues = resources.GetControl<XRTableRow>("trValues");
            this.xrTableCellItemName = resources.GetControl<XRTableCell>("xrTableCellItemName");
            this.xrTableCellDescription = resources.GetControl<XRTableCell>("xrTableCellDescription");
            this.xrTableCellLotNumber = resources.GetControl<XRTableCell>("xrTableCellLotNumber");
            this.xrTableCellQty = resources.GetControl<XRTableCell>("xrTableCellQty");
            this.xrTableCellUom = resources.GetControl<XRTableCell>("xrTableCellUom");
            this.xrHeaderTable = resources.GetControl<XRTable>("xrHeaderTable");
            this.trTitles = resources.GetControl<XRTableRow>("trTitles");
            this.xrTableCellItemNameTitle = resources.GetControl<XRTableCell>("xrTableCellItemNameTitle");
            this.xrTableCellDescriptionTitle = resources.GetControl<XRTableCell>("xrTableCellDescriptionTitle");
            this.xrTableCellLotNumberTitle = resources.GetControl<XRTableCell>("xrTableCellLotNumberTitle");
            this.xrTableCellQtyTitle = resources.GetControl<XRTableCell>("xrTableCellQtyTitle");
            this.xrTableCellUomTitle = resources.GetControl<XRTableCell>("xrTableCellUomTitle");
        }
    }
}
