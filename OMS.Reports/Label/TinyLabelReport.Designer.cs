using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;

namespace OMS.Reports.Label
{
    partial class TinyLabelReport
    {
        #region Component Designer generated code

        /// <summary> 
        ///  Required method for Designer support - do not modify 
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.TinyLabelReport.repx");
            this.topMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
            this.detailBand1 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
            this.bottomMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
            this.tInfo = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tInfo");
            this.xrBarCode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
            this.lblBarcodeNumber = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBarcodeNumber");
            this.trCustomerName = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trCustomerName");
            this.trOrderDate = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trOrderDate");
            this.trShippingDate = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trShippingDate");
            this.trCustomerPhone = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trCustomerPhone");
            this.tcCustomerName = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCustomerName");
            this.tcOrderDateTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcOrderDateTitle");
            this.tcOrderDateValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcOrderDateValue");
            this.tcShippingDateTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShippingDateTitle");
            this.tcShippingDateValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShippingDateValue");
            this.tcCustomerPhoneTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCustomerPhoneTitle");
            this.tcCustomerPhoneValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCustomerPhoneValue");
            this.trOrderNumber = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trOrderNumber");
            this.tcOrderNumberTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcOrderNumberTitle");
            this.tcOrderNumberValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcOrderNumberValue");
            this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            //
            // objectDataSource1
            //
            this.objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.Label.TinyLabel.TinyLabelDataSource);
        }

        #endregion

        private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
        private DevExpress.XtraReports.UI.DetailBand detailBand1;
        private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;
        private DevExpress.XtraReports.UI.XRTable tInfo;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode;
        private DevExpress.XtraReports.UI.XRLabel lblBarcodeNumber;
        private DevExpress.XtraReports.UI.XRTableRow trCustomerName;
        private DevExpress.XtraReports.UI.XRTableRow trOrderDate;
        private DevExpress.XtraReports.UI.XRTableRow trShippingDate;
        private DevExpress.XtraReports.UI.XRTableRow trCustomerPhone;
        private DevExpress.XtraReports.UI.XRTableCell tcCustomerName;
        private DevExpress.XtraReports.UI.XRTableCell tcOrderDateTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcOrderDateValue;
        private DevExpress.XtraReports.UI.XRTableCell tcShippingDateTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcShippingDateValue;
        private DevExpress.XtraReports.UI.XRTableCell tcCustomerPhoneTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcCustomerPhoneValue;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        private DevExpress.XtraReports.UI.XRTableRow trOrderNumber;
        private DevExpress.XtraReports.UI.XRTableCell tcOrderNumberTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcOrderNumberValue;
    }
}
