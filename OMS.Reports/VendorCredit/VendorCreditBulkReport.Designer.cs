using OMS.Reports.DataSources.VendorCredit;

namespace OMS.Reports.VendorCredit
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using DevExpress.XtraReports.UI;

    public class VendorCreditBulkReport : DevExpress.XtraReports.UI.XtraReport
    {
        private TopMarginBand topMarginBand1;

        private DetailBand detailBand1;

        private BottomMarginBand bottomMarginBand1;

        private XRSubreport VendorCreditSubReport;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        public bool HideItemName { get; set; }
        public bool ShowItemImage { get; set; }
        public VendorCreditBulkReport()
        {
            InitializeComponent();
        }

        private void VendorCreditSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            VendorCreditReport report = (VendorCreditReport)((XRSubreport)sender).ReportSource;

            VendorCreditMasterDataSourceRow currentRow = GetCurrentRow() as VendorCreditMasterDataSourceRow;

            report.DataSource = currentRow?.Reports ?? new List<VendorCreditDataSourceRow>();
            report.HideItemName = this.HideItemName;
            report.ShowItemImage = this.ShowItemImage;
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.VendorCredit.VendorCreditBulkReport.repx");
            this.topMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
            this.detailBand1 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
            this.bottomMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
            this.VendorCreditSubReport = resources.GetControl<DevExpress.XtraReports.UI.XRSubreport>("VendorCreditSubReport");
            ((DevExpress.XtraReports.UI.SubreportBase)this.VendorCreditSubReport).ReportSource = new VendorCreditReport();
            this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
        }
    }
}
