/*
 * Defines a receipt-items sub-report whose bands, table, rows, cells and two lines come from a
 * layout stored as an embedded report resource, not built in code; the constructor only links each
 * private field to its control in that layout, and no data binding or event logic appears here.
 */
using System.Resources;
using System.Drawing.Imaging;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using OMS.Reports.DataSources;

namespace OMS.Reports.Customer.CustomersStatements
{
    public class CustomersStatementsReceiptItemsSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// These fields stay null until InitializeComponent runs, so any code that uses them must
        /// run after the constructor.
        /// </summary>
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRTable tItem;
        private DevExpress.XtraReports.UI.XRLine line2;
        private DevExpress.XtraReports.UI.XRLine line1;
        private DevExpress.XtraReports.UI.XRTableRow trDate;
        private DevExpress.XtraReports.UI.XRTableRow tableRow4;
        private DevExpress.XtraReports.UI.XRTableRow tableRow5;
        private DevExpress.XtraReports.UI.XRTableRow tableRow6;
        private DevExpress.XtraReports.UI.XRTableRow tableRow7;
        private DevExpress.XtraReports.UI.XRTableCell tcDateTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcDateValue;
        private DevExpress.XtraReports.UI.XRTableCell tcDesctiptionValue;
        private DevExpress.XtraReports.UI.XRTableCell tcOpenAmountTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcOpenAmountValue;
        private DevExpress.XtraReports.UI.XRTableCell tcBalanceTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcBalanceValue;
        private DevExpress.XtraReports.UI.XRTableCell tcAgeTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcAgeValue;

        public CustomersStatementsReceiptItemsSubReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds a ReportInitializer to this report and the named resource, then looks up each
        /// control by name; every string must match a control name in that layout.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer components = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Customer.CustomersStatements.CustomersStatementsReceiptItemsSubReport.vsrepx");
            TopMargin = components.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            BottomMargin = components.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            Detail = components.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            tItem = components.GetControl<DevExpress.XtraReports.UI.XRTable>("tItem");
            line2 = components.GetControl<DevExpress.XtraReports.UI.XRLine>("line2");
            line1 = components.GetControl<DevExpress.XtraReports.UI.XRLine>("line1");
            trDate = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trDate");
            tableRow4 = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow4");
            tableRow5 = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow5");
            tableRow6 = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow6");
            tableRow7 = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow7");
            tcDateTitle = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDateTitle");
            tcDateValue = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDateValue");
            tcDesctiptionValue = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDesctiptionValue");
            tcOpenAmountTitle = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcOpenAmountTitle");
            tcOpenAmountValue = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcOpenAmountValue");
            tcBalanceTitle = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBalanceTitle");
            tcBalanceValue = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBalanceValue");
            tcAgeTitle = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcAgeTitle");
            tcAgeValue = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcAgeValue");
        }
    }
}
