/*
 * Builds the portrait company header the same way. OnBeforePrint hides contact rows with no value
 * using the first BaseReportRow, and pbLogo_BeforePrint loads the current row's logo.
 */
using DevExpress.Drawing;
using DevExpress.XtraPrinting.Drawing;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using System.ComponentModel;
using System.IO;

namespace OMS.Reports
{
    public partial class DefaultHeaderSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // Reads element 0 only, so the array must not be empty. Its values decide the
            // visibility of every row.
            if (this.DataSource is BaseReportRow[] baseReport)
            {
                RemoveEmptyLabels(baseReport[0]);
            }
        }

        private void RemoveEmptyLabels(BaseReportRow source)
        {
            string.IsNullOrEmpty(source.CompanyPhone).TryHideControls(trPhone);
            string.IsNullOrEmpty(source.CompanyEmail).TryHideControls(trEmail);
            string.IsNullOrEmpty(source.CompanyFax).TryHideControls(trFax);
            string.IsNullOrEmpty(source.CompanyWebsite).TryHideControls(trWebsite);
            string.IsNullOrEmpty(source.CompanySlogan).TryHideControls(trSlogan);
        }

        private void pbLogo_BeforePrint(object sender, CancelEventArgs e)
        {
            // With no BaseReportRow as the current row, the picture keeps whatever image it
            // already had.
            if (this.GetCurrentRow() is not BaseReportRow row)
                return;

            var pictureBox = sender as DevExpress.XtraReports.UI.XRPictureBox;
            if (row.CompanyLogoStream != null && row.CompanyLogoStream.Length > 0)
            {
                // Seeks back to position 0, because a stream read by an earlier print sits at its
                // end.
                row.CompanyLogoStream.Seek(0, SeekOrigin.Begin);
                var image = ReportImageHelper.FromStreamSafe(row.CompanyLogoStream);
                // A null result from FromStreamSafe clears the image instead of wrapping null.
                pictureBox.ImageSource = image != null ? new ImageSource(image) : null;
            }
            else
            {
                pictureBox.ImageSource = null;
            }
        }
    }
}
