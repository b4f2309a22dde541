namespace OMS.Reports.Label.PalletAddressLabel
{
	partial class PalletAddressLabelReport_4_0x3_0
	{
		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.PalletAddressLabel.PalletAddressLabelReport_4_0x3_0.vsrepx");
			this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
			this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
			this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
			this.lblCount = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCount");
			this.bcPackingSlipBarcode = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("bcPackingSlipBarcode");
			this.lblShipTo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblShipTo");
			this.lblOrderNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblOrderNumber");
			this.lblCustomerName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCustomerName");
			this.lblDate = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDate");
			this.lblCompanyName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCompanyName");
			this.lblStopNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblStopNumber");
		}

		#endregion

		private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
		private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
		private DevExpress.XtraReports.UI.DetailBand Detail;
		private DevExpress.XtraReports.UI.XRLabel lblCount;
		private DevExpress.XtraReports.UI.XRBarCode bcPackingSlipBarcode;
		private DevExpress.XtraReports.UI.XRLabel lblShipTo;
		private DevExpress.XtraReports.UI.XRLabel lblOrderNumber;
		private DevExpress.XtraReports.UI.XRLabel lblCustomerName;
		private DevExpress.XtraReports.UI.XRLabel lblDate;
		private DevExpress.XtraReports.UI.XRLabel lblCompanyName;
		private DevExpress.XtraReports.UI.XRLabel lblStopNumber;
	}
}
