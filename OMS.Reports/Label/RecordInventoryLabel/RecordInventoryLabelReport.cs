/*
 * Record inventory label that loads each row's company logo into the picture box as the row
 * prints.
 */
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Workorder;

namespace OMS.Reports.Label.RecordInventoryLabel
{
    public partial class RecordInventoryLabelReport : XtraReport
    {
        public RecordInventoryLabelReport()
        {
            InitializeComponent();
        }

        void pbLogo_BeforePrint(object sender, CancelEventArgs e)
        {
            // Rows that are not BaseReportRow leave the picture box unchanged.
            if (GetCurrentRow() is not BaseReportRow row)
            {
                return;
            }

            var mf = (XRPictureBox)sender;

            if(row.CompanyLogoStream != null && row.CompanyLogoStream.Length > 0)
            {
                // The stream is rewound before decoding, so a stream already read on an earlier
                // pass is decoded from its start.
                row.CompanyLogoStream.Seek(0, System.IO.SeekOrigin.Begin);
                var bitmap = ReportImageHelper.FromStreamSafe(row.CompanyLogoStream);
                // A null result from the helper clears the image instead of wrapping null.
                mf.ImageSource = bitmap != null ? new DevExpress.XtraPrinting.Drawing.ImageSource(bitmap) : null;
            }
            else
            {
                // Clearing here keeps a previous row's logo from showing on a row without one.
                mf.ImageSource = null;
            }
        }
    }
}
