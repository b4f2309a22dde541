/*
 * Builds a report whose bands, two nested detail report bands, labels, tables, picture box, object
 * data source and named styles all come from the embedded UserPaymentsReport.repx resource, loaded
 * in the constructor. GetControl, GetDataSource and GetStyle match elements by their name strings,
 * so renaming an element in the layout means changing the matching string here. Before printing,
 * xrTableCell5 gets a binding that formats the row's Amount with the shared currency format, and
 * then SetHebrew is applied.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports.Expressions;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core;
using OMS.Shared.Common;

namespace OMS.Reports {
    public class UserPaymentsReport : DevExpress.XtraReports.UI.XtraReport {
        DetailBand Detail;
        TopMarginBand TopMargin;
        BottomMarginBand BottomMargin;
        ReportHeaderBand reportHeaderBand1;
        DetailReportBand DetailReport;
        PageHeaderBand PageHeader;
        XRLabel xrLabel2;
        XRLabel xrLabel1;
        XRLabel Text4;
        XRLabel Text5;
        XRLabel Text8;
        XRLabel Text7;
        XRLabel Text6;
        XRLabel Text3;
        XRLabel Text2;
        XRLabel Text1;
        XRPictureBox xrPictureBox1;
        DetailBand Detail1;
        DetailReportBand DetailReport1;
        XRTable xrTable1;
        XRTableRow xrTableRow1;
        XRTableCell xrTableCell1;
        DetailBand Detail2;
        XRTable xrTable2;
        XRTableRow xrTableRow3;
        XRTableCell xrTableCell5;
        XRTableCell xrTableCell6;
        XRTableCell xrTableCell7;
        ObjectDataSource objectDataSource1;
        XRTable xrTable3;
        XRTableRow xrTableRow2;
        XRTableCell xrTableCell2;
        XRTableCell xrTableCell3;
        XRTableCell xrTableCell4;
        /// <summary>
        /// These fields only hold the named styles from the layout. The style settings themselves
        /// live in the .repx resource.
        /// </summary>
        XRControlStyle Title;
        XRControlStyle DetailCaption1;
        XRControlStyle DetailData1;
        XRControlStyle DetailCaption3;
        XRControlStyle DetailData3;
        XRControlStyle DetailData3_Odd;
        XRControlStyle DetailCaptionBackground3;
        XRControlStyle PageInfo;
        public UserPaymentsReport() {
            InitializeComponent();
        }
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // The format string from RoundConstants is placed inside single quotes in the
            // expression text. The expression is evaluated on each BeforePrint of the cell, so
            // [Amount] must be a field of the data that xrTableCell5's band is bound to.
            xrTableCell5.ExpressionBindings.AddRange(new ExpressionBinding[]{
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", $"FormatString('{RoundConstants.TotalWithCurrencySymbolStringFormat}', [Amount])")
            });
		
            this.SetHebrew();
        }
        
        private void InitializeComponent() {
            // Initialize report
            var resources =
                new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.UserPaymentsReport.repx");
                this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
                this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
                this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
                this.reportHeaderBand1 = resources.GetControl<DevExpress.XtraReports.UI.ReportHeaderBand>("reportHeaderBand1");
                this.DetailReport = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("DetailReport");
                this.PageHeader = resources.GetControl<DevExpress.XtraReports.UI.PageHeaderBand>("PageHeader");
                this.xrLabel2 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel2");
                this.xrLabel1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel1");
                this.Text4 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text4");
                this.Text5 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text5");
                this.Text8 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text8");
                this.Text7 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text7");
                this.Text6 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text6");
                this.Text3 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text3");
                this.Text2 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text2");
                this.Text1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text1");
                this.xrPictureBox1 = resources.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("xrPictureBox1");
                this.Detail1 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail1");
                this.DetailReport1 = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("DetailReport1");
                this.xrTable1 = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrTable1");
                this.xrTableRow1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow1");
                this.xrTableCell1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell1");
                this.Detail2 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail2");
                this.xrTable2 = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrTable2");
                this.xrTableRow3 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow3");
                this.xrTableCell5 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell5");
                this.xrTableCell6 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell6");
                this.xrTableCell7 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell7");
                this.xrTable3 = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrTable3");
                this.xrTableRow2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow2");
                this.xrTableCell2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell2");
                this.xrTableCell3 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell3");
                this.xrTableCell4 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell4");
                this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
                this.Title = resources.GetStyle("Title");
                this.DetailCaption1 = resources.GetStyle("DetailCaption1");
                this.DetailData1 = resources.GetStyle("DetailData1");
                this.DetailCaption3 = resources.GetStyle("DetailCaption3");
                this.DetailData3 = resources.GetStyle("DetailData3");
                this.DetailData3_Odd = resources.GetStyle("DetailData3_Odd");
                this.DetailCaptionBackground3 = resources.GetStyle("DetailCaptionBackground3");
                this.PageInfo = resources.GetStyle("PageInfo");
        }
    }
}
