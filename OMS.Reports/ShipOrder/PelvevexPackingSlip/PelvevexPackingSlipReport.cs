/*
 * Prints a packing slip whose bands and controls are loaded from an embedded layout, with order
 * items printed through a subreport. The constructor calls InitializeComponent, which looks up
 * each control by name into a field, gives ItemsTable a PelvevexPackingSlipSubReport as its
 * ReportSource and hooks ItemsTable_BeforePrint. When the report prints, that handler runs for the
 * ItemsTable control on each order row. It reads the main report's current row, copies that row's
 * Items into a list and sets the list as the subreport's DataSource. The handler's cast depends on
 * the ReportSource set in InitializeComponent, so the two must change together.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;


namespace OMS.Reports.ShipOrder.PelvevexPackingSlip {
    /// <summary>
    /// Full-page packing slip. The layout and control settings come from the embedded .vsrepx
    /// resource. The fields below only give code a handle on those controls.
    /// </summary>
    public class PelvevexPackingSlipReport : DevExpress.XtraReports.UI.XtraReport {
        /// <summary>
        /// Each field is filled by one name lookup in InitializeComponent; apart from ItemsTable,
        /// code in this class only assigns them.
        /// </summary>
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        /// <summary>
        /// Only this control is used beyond lookup: InitializeComponent sets its ReportSource and
        /// BeforePrint handler, and that handler rebinds its data on every print.
        /// </summary>
        private DevExpress.XtraReports.UI.XRSubreport ItemsTable;
        private DevExpress.XtraReports.UI.XRTable table2;
        private DevExpress.XtraReports.UI.XRTableRow tableRow6;
        private DevExpress.XtraReports.UI.XRTableRow tableRow7;
        private DevExpress.XtraReports.UI.XRTableCell tableCell4;
        private DevExpress.XtraReports.UI.XRTableCell tableCell11;
        private DevExpress.XtraReports.UI.XRTableCell tableCell9;
        private DevExpress.XtraReports.UI.XRTableCell tableCell7;
        private DevExpress.XtraReports.UI.XRTableCell tableCell3;
        private DevExpress.XtraReports.UI.XRTableCell tableCell5;
        private DevExpress.XtraReports.UI.XRTableCell tableCell12;
        private DevExpress.XtraReports.UI.XRTableCell tableCell10;
        private DevExpress.XtraReports.UI.XRTableCell tableCell8;
        private DevExpress.XtraReports.UI.XRTableCell tableCell6;
        private DevExpress.XtraReports.UI.XRLabel label4;
        private DevExpress.XtraReports.UI.XRLabel label5;
        private DevExpress.XtraReports.UI.XRLabel label18;
        private DevExpress.XtraReports.UI.XRLabel label17;
        private DevExpress.XtraReports.UI.XRLabel label16;
        private DevExpress.XtraReports.UI.XRLabel label15;
        private DevExpress.XtraReports.UI.XRLabel label14;
        private DevExpress.XtraReports.UI.XRLabel label13;
        private DevExpress.XtraReports.UI.XRLabel label12;
        private DevExpress.XtraReports.UI.XRLabel label11;
        private DevExpress.XtraReports.UI.XRLabel label10;
        private DevExpress.XtraReports.UI.XRLabel label9;
        private DevExpress.XtraReports.UI.XRLabel label8;
        private DevExpress.XtraReports.UI.XRLabel label7;
        private DevExpress.XtraReports.UI.XRTable tData;
        private DevExpress.XtraReports.UI.XRTableRow tableRow1;
        private DevExpress.XtraReports.UI.XRTableRow tableRow2;
        private DevExpress.XtraReports.UI.XRTableRow tableRow3;
        private DevExpress.XtraReports.UI.XRTableCell tcTo;
        private DevExpress.XtraReports.UI.XRRichText rtPrivacyAndPolicy1;
        private DevExpress.XtraReports.UI.XRTableCell tcShipToPost;
        private DevExpress.XtraReports.UI.XRTableCell tableCell1;
        private DevExpress.XtraReports.UI.XRRichText rtPrivacyAndPolicy2;
        private DevExpress.XtraReports.UI.XRLabel label6;
        private DevExpress.XtraReports.UI.XRPageInfo lblPageInfo;
        private DevExpress.XtraReports.UI.XRTable table1;
        private DevExpress.XtraReports.UI.XRTableRow tableRow4;
        private DevExpress.XtraReports.UI.XRTableCell tableCell2;
        private DevExpress.XtraReports.UI.XRLabel label3;
        private DevExpress.XtraReports.UI.XRLabel label2;
        private DevExpress.XtraReports.UI.XRPictureBox pbLogo;
        private DevExpress.XtraReports.UI.XRLabel label1;
        private DevExpress.XtraReports.UI.XRLabel lblShipToPostTitle;

        /// <summary>
        /// Setup happens only in InitializeComponent, so layout, subreport and handler are all in
        /// place before any data source is bound or printing starts.
        /// </summary>
        public PelvevexPackingSlipReport() {
            InitializeComponent();
        }

        /// <summary>
        /// Rebinds the embedded item table to the order row now printing, so each slip lists only
        /// its own item lines.
        /// </summary>
        private void ItemsTable_BeforePrint(object sender, CancelEventArgs e)
        {
            // This hard cast holds only while InitializeComponent sets an
            // PelvevexPackingSlipSubReport as ReportSource. Change one without the other and this
            // line throws InvalidCastException.
            var subreport = (PelvevexPackingSlipSubReport)((XRSubreport)sender).ReportSource;
            // The as cast yields null when there is no current row or it is not a
            // ShipOrderDataSourceRow, and the next line turns that null into an empty list.
            var row = GetCurrentRow() as OMS.Reports.DataSources.ShipOrderDataSourceRow;
            // A current row of another type, or one whose Items is null, gives an empty list. The
            // table then prints no lines rather than keeping the previous order's items.
            var items = (row?.Items)?.ToList() ?? new List<OMS.Reports.DataSources.ShipOrderDataSourceItemRow>();
            // One subreport instance serves every order row, so it keeps whatever list was last
            // assigned. For example, order A with 3 items and then order B with 2 items gives slip
            // A 3 lines and slip B 2 lines, because each BeforePrint replaces the list before that
            // row's table prints.
            subreport.DataSource = items;
        }


        /// <summary>
        /// Each GetControl name must match a control name in the .vsrepx layout, and the resource
        /// name must match the embedded file's name.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer((DevExpress.XtraReports.UI.XtraReport)this, "OMS.Reports.ShipOrder.PelvevexPackingSlip.PelvevexPackingSlipReport.vsrepx");
            TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            ReportFooter = reportInitializer.GetControl<DevExpress.XtraReports.UI.ReportFooterBand>("ReportFooter");
            PageHeader = reportInitializer.GetControl<DevExpress.XtraReports.UI.PageHeaderBand>("PageHeader");
            ReportHeader = reportInitializer.GetControl<DevExpress.XtraReports.UI.ReportHeaderBand>("ReportHeader");
            ItemsTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("ItemsTable");
            ItemsTable.ReportSource = new OMS.Reports.ShipOrder.PelvevexPackingSlip.PelvevexPackingSlipSubReport();
            ItemsTable.BeforePrint += ItemsTable_BeforePrint;
            table2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table2");
            tableRow6 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow6");
            tableRow7 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow7");
            tableCell4 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell4");
            tableCell11 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell11");
            tableCell9 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell9");
            tableCell7 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell7");
            tableCell3 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell3");
            tableCell5 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell5");
            tableCell12 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell12");
            tableCell10 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell10");
            tableCell8 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell8");
            tableCell6 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell6");
            label4 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label4");
            label5 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label5");
            label18 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label18");
            label17 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label17");
            label16 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label16");
            label15 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label15");
            label14 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label14");
            label13 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label13");
            label12 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label12");
            label11 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label11");
            label10 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label10");
            label9 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label9");
            label8 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label8");
            label7 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label7");
            tData = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tData");
            tableRow1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow1");
            tableRow2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow2");
            tableRow3 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow3");
            tcTo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTo");
            rtPrivacyAndPolicy1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtPrivacyAndPolicy1");
            tcShipToPost = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShipToPost");
            tableCell1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell1");
            rtPrivacyAndPolicy2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtPrivacyAndPolicy2");
            label6 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label6");
            lblPageInfo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("lblPageInfo");
            table1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table1");
            tableRow4 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow4");
            tableCell2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell2");
            label3 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label3");
            label2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label2");
            pbLogo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbLogo");
            label1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
            lblShipToPostTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblShipToPostTitle");
        }
    }

}
