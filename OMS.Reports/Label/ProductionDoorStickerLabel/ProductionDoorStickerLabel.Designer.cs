namespace OMS.Reports.Label.ProductionDoorStickerLabel
{
	partial class ProductionDoorStickerLabel
	{
		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ProductionDoorStickerLabel.ProductionDoorStickerLabel.repx");
			this.topMarginBand1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
			this.detailBand1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
			this.bottomMarginBand1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
			this.label1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
			this.lblBarcodeNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBarcodeNumber");
			this.xrBarCode = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
			this.lblShipValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblShipValue");
			this.lblShipTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblShipTitle");
			this.rtSONumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtSONumber");
			this.rtItemName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtItemName");
			this.rtPONumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtPONumber");
			this.rtZone = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtZone");
			this.rtDescription = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtDescription");
			this.rtCustomer = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtCustomer");
			this.pbLogo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbLogo");
			this.objectDataSource1 = reportInitializer.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
		}

		#endregion

		private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
		private DevExpress.XtraReports.UI.DetailBand detailBand1;
		private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;
		private DevExpress.XtraReports.UI.XRLabel label1;
		private DevExpress.XtraReports.UI.XRLabel lblBarcodeNumber;
		private DevExpress.XtraReports.UI.XRBarCode xrBarCode;
		private DevExpress.XtraReports.UI.XRLabel lblShipValue;
		private DevExpress.XtraReports.UI.XRLabel lblShipTitle;
		private DevExpress.XtraReports.UI.XRRichText rtSONumber;
		private DevExpress.XtraReports.UI.XRRichText rtItemName;
		private DevExpress.XtraReports.UI.XRRichText rtPONumber;
		private DevExpress.XtraReports.UI.XRRichText rtZone;
		private DevExpress.XtraReports.UI.XRRichText rtDescription;
		private DevExpress.XtraReports.UI.XRRichText rtCustomer;
		private DevExpress.XtraReports.UI.XRPictureBox pbLogo;
		private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
	}
}
