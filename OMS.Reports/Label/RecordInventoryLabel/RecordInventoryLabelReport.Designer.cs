namespace OMS.Reports.Label.RecordInventoryLabel
{
	partial class RecordInventoryLabelReport
	{
		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.RecordInventoryLabel.RecordInventoryLabelReport.vsrepx");
			this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
			this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
			this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
			this.lblShippingManifestNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblShippingManifestNumber");
			this.pbLogo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbLogo");
			this.tData = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tData");
			this.tableRow1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow1");
			this.tableRow2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow2");
			this.tr13 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tr13");
			this.tableCell1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell1");
			this.tableCell3 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell3");
			this.label9 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label9");
			this.label2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label2");
			this.label11 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label11");
			this.label4 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label4");
			this.tableCell6 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell6");
			this.label12 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label12");
			this.label5 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label5");
			this.tcCustomerNAmeValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCustomerNAmeValue");
			this.tcMfgDateValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMfgDateValue");
			this.label13 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label13");
			this.label7 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label7");
			this.bcItemUpcBarcode = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("bcItemUpcBarcode");
			this.label8 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label8");
			this.objectDataSource1 = reportInitializer.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
			this.objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.Workorder.WorkOrderTicketDataSourceRow);
		}

		#endregion

		private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
		private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
		private DevExpress.XtraReports.UI.DetailBand Detail;
		private DevExpress.XtraReports.UI.XRLabel lblShippingManifestNumber;
		private DevExpress.XtraReports.UI.XRPictureBox pbLogo;
		private DevExpress.XtraReports.UI.XRTable tData;
		private DevExpress.XtraReports.UI.XRTableRow tableRow1;
		private DevExpress.XtraReports.UI.XRTableRow tableRow2;
		private DevExpress.XtraReports.UI.XRTableRow tr13;
		private DevExpress.XtraReports.UI.XRTableCell tableCell1;
		private DevExpress.XtraReports.UI.XRTableCell tableCell3;
		private DevExpress.XtraReports.UI.XRLabel label9;
		private DevExpress.XtraReports.UI.XRLabel label2;
		private DevExpress.XtraReports.UI.XRLabel label11;
		private DevExpress.XtraReports.UI.XRLabel label4;
		private DevExpress.XtraReports.UI.XRTableCell tableCell6;
		private DevExpress.XtraReports.UI.XRLabel label12;
		private DevExpress.XtraReports.UI.XRLabel label5;
		private DevExpress.XtraReports.UI.XRTableCell tcCustomerNAmeValue;
		private DevExpress.XtraReports.UI.XRTableCell tcMfgDateValue;
		private DevExpress.XtraReports.UI.XRLabel label13;
		private DevExpress.XtraReports.UI.XRLabel label7;
		private DevExpress.XtraReports.UI.XRBarCode bcItemUpcBarcode;
		private DevExpress.XtraReports.UI.XRLabel label8;
		private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
	}
}
