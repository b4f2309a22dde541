/*
 * Defines the close cash register receipt as a DevExpress XtraReport whose bands, labels and lines
 * are kept in private fields. The constructor calls InitializeComponent, which builds a
 * ReportInitializer over this report and a .vsrepx resource name, then looks up each band and
 * control by its name and stores it in the matching field. The class has no other logic, so what
 * the receipt shows and how it is laid out comes from that named layout rather than from code
 * here.
 */
using DevExpress.Drawing;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources.CashRegister;

namespace OMS.Reports.CahRegister
{
    /// <summary>
    /// Report for the Close Cash Register receipt
    /// </summary>
    public class CloseCashRegisterReceiptReport: DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// These fields stay null until InitializeComponent assigns them, so nothing should touch
        /// them before the constructor finishes.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblCloseDate;
        private DevExpress.XtraReports.UI.XRLabel label2;
        private DevExpress.XtraReports.UI.XRLabel label4;
        private DevExpress.XtraReports.UI.XRLabel label5;
        private DevExpress.XtraReports.UI.XRLabel label6;
        private DevExpress.XtraReports.UI.XRLabel label7;
        private DevExpress.XtraReports.UI.XRLine line1;
        private DevExpress.XtraReports.UI.XRLabel label8;
        private DevExpress.XtraReports.UI.XRLabel label9;
        private DevExpress.XtraReports.UI.XRLabel label10;
        private DevExpress.XtraReports.UI.XRLabel label11;
        private DevExpress.XtraReports.UI.XRLabel label12;
        private DevExpress.XtraReports.UI.XRLabel label13;
        private DevExpress.XtraReports.UI.XRLine line2;
        private DevExpress.XtraReports.UI.XRLabel label16;
        private DevExpress.XtraReports.UI.XRLabel label18;
        private DevExpress.XtraReports.UI.XRLabel label15;
        private DevExpress.XtraReports.UI.XRLabel label19;
        private DevExpress.XtraReports.UI.XRLabel label20;
        private DevExpress.XtraReports.UI.XRLabel label21;
        private DevExpress.XtraReports.UI.XRLabel label22;
        private DevExpress.XtraReports.UI.XRLabel label23;
        private DevExpress.XtraReports.UI.XRLabel label24;
        private DevExpress.XtraReports.UI.XRLabel label25;
        private DevExpress.XtraReports.UI.XRLabel label26;
        private DevExpress.XtraReports.UI.XRLabel label27;
        private DevExpress.XtraReports.UI.XRLabel label28;
        private DevExpress.XtraReports.UI.XRLabel label29;
        private DevExpress.XtraReports.UI.XRLabel label30;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRLabel label1;
        private DevExpress.XtraReports.UI.XRLabel label3;
        private DevExpress.XtraReports.UI.XRLabel label31;
        private DevExpress.XtraReports.UI.XRLabel label32;
        private DevExpress.XtraReports.UI.XRLabel label33;
        private DevExpress.XtraReports.UI.XRLabel label34;
        private DevExpress.XtraReports.UI.XRLabel label35;
        private DevExpress.XtraReports.UI.XRLabel label36;
        private DevExpress.XtraReports.UI.XRLabel label37;
        private XRLabel label38;

        /// <summary>
        /// The initializer must run here, before any code reads the control fields.
        /// </summary>
        public CloseCashRegisterReceiptReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each lookup key must match the control's name in the layout exactly; renaming a field
        /// alone leaves the key unchanged, while renaming a key without the layout breaks the
        /// lookup. The initializer is created first because every GetControl call goes through it.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.CahRegister.CloseCashRegisterReceiptReport.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            label38 = initializer.GetControl<XRLabel>("label38");
            label37 = initializer.GetControl<XRLabel>("label37");
            label36 = initializer.GetControl<XRLabel>("label36");
            label35 = initializer.GetControl<XRLabel>("label35");
            label34 = initializer.GetControl<XRLabel>("label34");
            label33 = initializer.GetControl<XRLabel>("label33");
            label32 = initializer.GetControl<XRLabel>("label32");
            label31 = initializer.GetControl<XRLabel>("label31");
            label30 = initializer.GetControl<XRLabel>("label30");
            label29 = initializer.GetControl<XRLabel>("label29");
            label28 = initializer.GetControl<XRLabel>("label28");
            label27 = initializer.GetControl<XRLabel>("label27");
            label26 = initializer.GetControl<XRLabel>("label26");
            line2 = initializer.GetControl<XRLine>("line2");
            label25 = initializer.GetControl<XRLabel>("label25");
            label24 = initializer.GetControl<XRLabel>("label24");
            label23 = initializer.GetControl<XRLabel>("label23");
            label22 = initializer.GetControl<XRLabel>("label22");
            label21 = initializer.GetControl<XRLabel>("label21");
            label20 = initializer.GetControl<XRLabel>("label20");
            label19 = initializer.GetControl<XRLabel>("label19");
            label18 = initializer.GetControl<XRLabel>("label18");
            label16 = initializer.GetControl<XRLabel>("label16");
            label15 = initializer.GetControl<XRLabel>("label15");
            label13 = initializer.GetControl<XRLabel>("label13");
            label12 = initializer.GetControl<XRLabel>("label12");
            label11 = initializer.GetControl<XRLabel>("label11");
            label10 = initializer.GetControl<XRLabel>("label10");
            label9 = initializer.GetControl<XRLabel>("label9");
            label8 = initializer.GetControl<XRLabel>("label8");
            line1 = initializer.GetControl<XRLine>("line1");
            label7 = initializer.GetControl<XRLabel>("label7");
            label6 = initializer.GetControl<XRLabel>("label6");
            label5 = initializer.GetControl<XRLabel>("label5");
            label4 = initializer.GetControl<XRLabel>("label4");
            label3 = initializer.GetControl<XRLabel>("label3");
            label2 = initializer.GetControl<XRLabel>("label2");
            label1 = initializer.GetControl<XRLabel>("label1");
            lblCloseDate = initializer.GetControl<XRLabel>("lblCloseDate");
        }
    }
}
