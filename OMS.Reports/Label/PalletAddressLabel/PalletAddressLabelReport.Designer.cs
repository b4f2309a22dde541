namespace OMS.Reports.Label.PalletAddressLabel
{
	partial class PalletAddressLabelReport
	{

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.PalletAddressLabel.PalletAddressLabelReport.vsrepx");
			this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
			this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
			this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
			this.lblItemBarcodeTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblItemBarcodeTitle");
			this.lblPackingSlipBarcodeTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPackingSlipBarcodeTitle");
			this.lblPackingSlipBarcodeValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPackingSlipBarcodeValue");
			this.bcItemBarcode = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("bcItemBarcode");
			this.label3 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label3");
			this.line8 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLine>("line8");
			this.lblShipTo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblShipTo");
			this.label2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label2");
			this.label1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
			this.lblBarcodeNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBarcodeNumber");
			this.label5 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label5");
			this.label4 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label4");
			this.bcPackingSlipBarcode = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("bcPackingSlipBarcode");
			this.lblItemBarodeValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblItemBarodeValue");
			this.xrLabel2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel2");
		}

		#endregion

		private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
		private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
		private DevExpress.XtraReports.UI.DetailBand Detail;
		private DevExpress.XtraReports.UI.XRLabel lblItemBarcodeTitle;
		private DevExpress.XtraReports.UI.XRLabel lblPackingSlipBarcodeTitle;
		private DevExpress.XtraReports.UI.XRLabel lblPackingSlipBarcodeValue;
		private DevExpress.XtraReports.UI.XRBarCode bcItemBarcode;
		private DevExpress.XtraReports.UI.XRLabel label3;
		private DevExpress.XtraReports.UI.XRLine line8;
		private DevExpress.XtraReports.UI.XRLabel lblShipTo;
		private DevExpress.XtraReports.UI.XRLabel label2;
		private DevExpress.XtraReports.UI.XRLabel label1;
		private DevExpress.XtraReports.UI.XRLabel lblBarcodeNumber;
		private DevExpress.XtraReports.UI.XRLabel label5;
		private DevExpress.XtraReports.UI.XRLabel label4;
		private DevExpress.XtraReports.UI.XRBarCode bcPackingSlipBarcode;
		private DevExpress.XtraReports.UI.XRLabel lblItemBarodeValue;
		private DevExpress.XtraReports.UI.XRLabel xrLabel2;
	}
}
