/*
 * Shows an existing PDF inside a report. When OnBeforePrint runs, the stream in PdfStream is
 * copied into memory, and the resulting bytes become the source of the XRPdfContent control loaded
 * from PdfReport.vsrepx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ComponentModel;
using DevExpress.XtraReports.UI;

namespace OMS.Reports {
    public class PdfReport : XtraReport {

        TopMarginBand TopMargin;
        BottomMarginBand BottomMargin;
        DetailBand Detail;
        XRPdfContent pdfContent1;
        public PdfReport() {
            InitializeComponent();
        }

        
        /// <summary>
        /// Must be set before printing. CopyTo reads from the stream's current position to its end,
        /// so a stream already read to the end gives an empty source.
        /// </summary>
        public Stream PdfStream { get; set; }
        void OnBeforePrint(object sender, CancelEventArgs e) {
            using (var ms = new MemoryStream()) {
                PdfStream.CopyTo(ms);
                pdfContent1.Source = ms.ToArray();
            }
        }
        


        private void InitializeComponent() {
            // Initialize report
            var resources =
                new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.PdfReport.vsrepx");
                this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
                this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
                this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
                this.pdfContent1 = resources.GetControl<DevExpress.XtraReports.UI.XRPdfContent>("pdfContent1");
        }
    }

}
