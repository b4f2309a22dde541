namespace OMS.Reports.CustomerCredit
{
    partial class CustomerCreditReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.CustomerCredit.CustomerCreditReport.vsrepx");

            this.sbData = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbData");
            this.drTotals = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drTotals");
            this.sbDiscount = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbDiscount");
            this.sbTax = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbTax");
            this.sbSubtotal = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbSubtotal");
            this.drOrderNotes = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drOrderNotes");
            this.drTermsAndContitions = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drTermsAndContitions");
            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.tcReturnDateTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcReturnDateTitle");
            this.tcReturnDate = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcReturnDate");
            this.tcCustomerPoTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCustomerPoTitle");
            this.tcCustomerPo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCustomerPo");
            this.tcBrandsTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBrandsTitle");
            this.tcBrands = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBrands");
            this.tData = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tData");
            this.tcBillingAddressValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBillingAddressValue");
            this.tcShippingAddressValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShippingAddressValue");
            this.CustomerCreditItemSubReport = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("CustomerCreditItemSubReport");
            this.lblStop = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblStop");
            this.lblSubtotalValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblSubtotalValue");
            this.lblDiscountTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDiscountTitle");
            this.lblDiscountValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDiscountValue");
            this.lblTaxTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblTaxTitle");
            this.lblTaxValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblTaxValue");
            this.lblTotalValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblTotalValue");
            this.lblCustomerCreditNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCustomerCreditNumber");
            this.xrOrderBarCode = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrOrderBarCode");
            this.DefaultHeaderSubReport = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("DefaultHeaderSubReport");
            this.DefaultHeaderSubReport.ReportSource = new global::OMS.Reports.DefaultHeaderSubReport();
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.tData, this.CustomerCreditItemSubReport, this.lblStop, this.lblSubtotalValue, this.lblDiscountTitle, this.lblDiscountValue, this.lblTaxTitle, this.lblTaxValue, this.lblTotalValue, this.lblCustomerCreditNumber, this.xrOrderBarCode, this.DefaultHeaderSubReport });

            this.DefaultHeaderSubReport.BeforePrint += this.DefaultHeaderSubReport_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRTableCell tcReturnDateTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcReturnDate;
        private DevExpress.XtraReports.UI.XRTableCell tcCustomerPoTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcCustomerPo;
        private DevExpress.XtraReports.UI.XRTableCell tcBrandsTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcBrands;
        private DevExpress.XtraReports.UI.XRTable tData;
        private DevExpress.XtraReports.UI.XRTableCell tcBillingAddressValue;
        private DevExpress.XtraReports.UI.XRTableCell tcShippingAddressValue;
        private DevExpress.XtraReports.UI.XRSubreport CustomerCreditItemSubReport;
        private DevExpress.XtraReports.UI.XRLabel lblStop;
        private DevExpress.XtraReports.UI.SubBand sbData;
        private DevExpress.XtraReports.UI.DetailReportBand drTotals;
        private DevExpress.XtraReports.UI.SubBand sbDiscount;
        private DevExpress.XtraReports.UI.SubBand sbTax;
        private DevExpress.XtraReports.UI.SubBand sbSubtotal;
        private DevExpress.XtraReports.UI.DetailReportBand drOrderNotes;
        private DevExpress.XtraReports.UI.DetailReportBand drTermsAndContitions;
        private DevExpress.XtraReports.UI.XRLabel lblSubtotalValue;
        private DevExpress.XtraReports.UI.XRLabel lblDiscountTitle;
        private DevExpress.XtraReports.UI.XRLabel lblDiscountValue;
        private DevExpress.XtraReports.UI.XRLabel lblTaxTitle;
        private DevExpress.XtraReports.UI.XRLabel lblTaxValue;
        private DevExpress.XtraReports.UI.XRLabel lblTotalValue;
        private DevExpress.XtraReports.UI.XRLabel lblCustomerCreditNumber;
        private DevExpress.XtraReports.UI.XRBarCode xrOrderBarCode;
        private DevExpress.XtraReports.UI.XRSubreport DefaultHeaderSubReport;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
