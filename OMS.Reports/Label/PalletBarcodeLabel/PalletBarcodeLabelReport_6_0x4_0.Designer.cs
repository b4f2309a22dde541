namespace OMS.Reports.Label.PalletBarcodeLabel
{
	partial class PalletBarcodeLabelReport_6_0x4_0
	{
		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.PalletBarcodeLabel.PalletBarcodeLabelReport_6_0x4_0.vsrepx");
			this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
			this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
			this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
			this.lblDescription = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDescription");
			this.xrBarCode = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
		}

		#endregion

		private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
		private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
		private DevExpress.XtraReports.UI.DetailBand Detail;
		private DevExpress.XtraReports.UI.XRLabel lblDescription;
		private DevExpress.XtraReports.UI.XRBarCode xrBarCode;
	}
}
