namespace OMS.Reports.Label.OutlineLabel
{
	partial class OutlineLabelReport
	{
		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.OutlineLabel.OutlineLabelReport.repx");
			this.topMarginBand1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
			this.detailBand1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
			this.bottomMarginBand1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
			this.panel1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRPanel>("panel1");
			this.lblMainDimension = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblMainDimension");
			this.lblSecondaryDimension = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblSecondaryDimension");
			this.lblDescription = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDescription");
			this.lblPrice = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPrice");
			this.lblBarcode = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBarcode");
			this.lblName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblName");
			this.xrBarCode = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
			this.objectDataSource1 = reportInitializer.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
			this.objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.Label.ProductionDoorStickerLabel.ProductionDoorStickerLabelDataSource);
		}

		#endregion

		private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
		private DevExpress.XtraReports.UI.DetailBand detailBand1;
		private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;
		private DevExpress.XtraReports.UI.XRPanel panel1;
		private DevExpress.XtraReports.UI.XRLabel lblMainDimension;
		private DevExpress.XtraReports.UI.XRLabel lblSecondaryDimension;
		private DevExpress.XtraReports.UI.XRLabel lblDescription;
		private DevExpress.XtraReports.UI.XRLabel lblPrice;
		private DevExpress.XtraReports.UI.XRLabel lblBarcode;
		private DevExpress.XtraReports.UI.XRLabel lblName;
		private DevExpress.XtraReports.UI.XRBarCode xrBarCode;
		private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
	}
}
