namespace OMS.Reports.PurchaseOrder
{
    using System.ComponentModel;
    using DevExpress.XtraReports.UI;
    using OMS.Reports.Core.Extensions;

    public class SimplifiedPurchaseOrderReport : DevExpress.XtraReports.UI.XtraReport
    {
        private TopMarginBand topMarginBand1;
        private DetailBand DetailBand;
        private BottomMarginBand bottomMarginBand1;
        private DetailReportBand drItems;
        private DetailReportBand drTotals;
        private DetailReportBand drOrderNotes;
        private DetailReportBand drOrderNotesTitle;
        private DetailReportBand drCreatedBy;
        private XRTable tData;
        private XRTableRow trVendor;
        private XRTableRow trPurchaseOrderNumber;
        private XRTableRow trDateReceived;
        private XRTableCell tcVendor;
        private XRTableCell tcPurchaseOrderNumber;
        private XRTableCell tcDateReceived;
        private DetailBand dItems;
        private XRTable tItem;
        private XRTableRow trItem;
        private XRTableCell tcIemName;
        private XRTableCell tcItemDEscription;
        private XRTableCell tcQty;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource4;
        private DetailBand dTotals;
        private XRLabel lblTotalQty;
        private XRLabel lblTotalSku;
        private DetailBand dOrderNotes;
        private XRLabel lblOrderNote;
        private DetailBand dOrderNotesTitle;
        private XRLabel lblOrderNotesTitle;
        private DetailBand dCreatedBy;
        private XRLabel lblCreatedBy;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource2;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource3;

        public SimplifiedPurchaseOrderReport()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            if (GetCurrentRow() is not DataSources.PurchaseOrderReport.SimplifiedPurchaseDataSourceRow row) return;
            RemoveEmptyLabels(row);
        }

        private void RemoveEmptyLabels(DataSources.PurchaseOrderReport.SimplifiedPurchaseDataSourceRow source)
        {
            var orderNotesIsEmpty = source.OrderNotes == null || source.OrderNotes.Length == 0;
            orderNotesIsEmpty.TryHideControls(drOrderNotesTitle);
            orderNotesIsEmpty.TryHideControls(drOrderNotes);
            string.IsNullOrEmpty(source.CreatedBy).TryHideControls(drCreatedBy);
        }

        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this,"OMS.Reports.PurchaseOrder.SimplifiedPurchaseOrderReport.repx");
            this.topMarginBand1 = resources.GetControl<TopMarginBand>("topMarginBand1");
            this.DetailBand = resources.GetControl<DetailBand>("DetailBand");
            this.bottomMarginBand1 = resources.GetControl<BottomMarginBand>("bottomMarginBand1");
            this.drItems = resources.GetControl<DetailReportBand>("drItems");
            this.drTotals = resources.GetControl<DetailReportBand>("drTotals");
            this.drOrderNotes = resources.GetControl<DetailReportBand>("drOrderNotes");
            this.drOrderNotesTitle = resources.GetControl<DetailReportBand>("drOrderNotesTitle");
            this.drCreatedBy = resources.GetControl<DetailReportBand>("drCreatedBy");
            this.tData = resources.GetControl<XRTable>("tData");
            this.trVendor = resources.GetControl<XRTableRow>("trVendor");
            this.trPurchaseOrderNumber = resources.GetControl<XRTableRow>("trPurchaseOrderNumber");
            this.trDateReceived = resources.GetControl<XRTableRow>("trDateReceived");
            this.tcVendor = resources.GetControl<XRTableCell>("tcVendor");
            this.tcPurchaseOrderNumber = resources.GetControl<XRTableCell>("tcPurchaseOrderNumber");
            this.tcDateReceived = resources.GetControl<XRTableCell>("tcDateReceived");
            this.dItems = resources.GetControl<DetailBand>("dItems");
            this.tItem = resources.GetControl<XRTable>("tItem");
            this.trItem = resources.GetControl<XRTableRow>("trItem");
            this.tcIemName = resources.GetControl<XRTableCell>("tcIemName");
            this.tcItemDEscription = resources.GetControl<XRTableCell>("tcItemDEscription");
            this.tcQty = resources.GetControl<XRTableCell>("tcQty");
            this.dTotals = resources.GetControl<DetailBand>("dTotals");
            this.lblTotalQty = resources.GetControl<XRLabel>("lblTotalQty");
            this.lblTotalSku = resources.GetControl<XRLabel>("lblTotalSku");
            this.dOrderNotes = resources.GetControl<DetailBand>("dOrderNotes");
            this.lblOrderNote = resources.GetControl<XRLabel>("lblOrderNote");
            this.dOrderNotesTitle = resources.GetControl<DetailBand>("dOrderNotesTitle");
            this.lblOrderNotesTitle = resources.GetControl<XRLabel>("lblOrderNotesTitle");
            this.dCreatedBy = resources.GetControl<DetailBand>("dCreatedBy");
            this.lblCreatedBy = resources.GetControl<XRLabel>("lblCreatedBy");
            this.objectDataSource4 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource4");
            this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            this.objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.Label.ItemLabel.ItemLabelDataSource);
            this.objectDataSource2 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource2");
            this.objectDataSource2.DataSource = typeof(OMS.Reports.DataSources.Label.ItemLabel.ItemLabelDataSource);
            this.objectDataSource3 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource3");

        }
    }
}
