/*
 * Sets up a company header for a report: before printing, it hides the contact rows that have no
 * value and loads the logo from the row's stream. OnBeforePrint reads the first BaseReportRow of
 * the data source and decides which table rows to show. pbLogo_BeforePrint runs per picture box
 * and reads the current row's logo stream.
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
    public partial class DefaultHeaderLandscapeSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // Only a BaseReportRow array triggers the check, and it needs at least one element.
            // Any other data source leaves every contact row as designed.
            if (this.DataSource is BaseReportRow[] invoiceReportRows)
            {
                RemoveEmptyLabels(invoiceReportRows[0]);
            }
        }

        /// <summary>
        /// Each line passes "value is null or empty" to TryHideControls for its row. For example, a
        /// row with no fax and an empty slogan passes true for trFax and trSlogan.
        /// </summary>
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
            var invoiceReportRow = GetCurrentRow() as BaseReportRow;
            if (invoiceReportRow is null)
                return;
            var pictureBox = sender as DevExpress.XtraReports.UI.XRPictureBox;
            // A null or zero-length stream clears the picture, so no earlier logo stays shown.
            if (invoiceReportRow.CompanyLogoStream != null && invoiceReportRow.CompanyLogoStream.Length > 0)
            {
                // Rewinds the shared stream so a later print reads the image from the start again.
                invoiceReportRow.CompanyLogoStream.Seek(0, SeekOrigin.Begin);
                var image = ReportImageHelper.FromStreamSafe(invoiceReportRow.CompanyLogoStream);
                pictureBox.ImageSource = image != null ? new ImageSource(image) : null;
            }
            else
            {
                pictureBox.ImageSource = null;
            }
        }

        private void OnBeforePrint(object sender, CancelEventArgs e)
        {
        }
    }
}
