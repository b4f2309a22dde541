/*
 * Defines the pay out receipt as a DevExpress XtraReport with bands, sub-bands, labels, lines, a
 * customer table, rich text and a logo picture box held in fields. The constructor fills those
 * fields through InitializeComponent, which looks each control up by name in the PayOutReport
 * .vsrepx layout. The only logic is the logo handler, which reads the current row as a
 * PayOutDataSourceRow and chooses which image stream the picture box shows.
 */
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using System.ComponentModel;
using DevExpress.XtraPrinting.Drawing;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources.CashRegister;
using DevExpress.Drawing;

namespace OMS.Reports.CahRegister
{
    /// <summary>
    /// Report for the Pay Out receipt
    /// </summary>
    public class PayOutReport: DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.XRLabel lbPayout;
        private DevExpress.XtraReports.UI.XRLabel lbAmountText;
        private DevExpress.XtraReports.UI.XRLabel lbRegisterText;
        private DevExpress.XtraReports.UI.XRLabel lbReason;
        private DevExpress.XtraReports.UI.XRLabel lbReasonText;
        private DevExpress.XtraReports.UI.XRLine line1;
        private DevExpress.XtraReports.UI.XRLine line2;
        private DevExpress.XtraReports.UI.XRLabel lbPayeeText;
        private DevExpress.XtraReports.UI.XRLabel label38;
        private DevExpress.XtraReports.UI.XRLabel lbPayee;
        private DevExpress.XtraReports.UI.XRLabel lbRegister;
        private DevExpress.XtraReports.UI.XRLabel lbAmount;
        private DevExpress.XtraReports.UI.XRLabel lblCompanyName;
        private DevExpress.XtraReports.UI.XRLabel lblCompanyAddress;
        private DevExpress.XtraReports.UI.XRLabel lblCloseDate;
        private DevExpress.XtraReports.UI.XRPictureBox pbLogo;

        /// <summary>
        /// Like the fields above, these are null until InitializeComponent assigns them from the
        /// layout.
        /// </summary>
        private XRRichText richText1;
        private XRTable tCustomer;
        private XRTableRow trPhone;
        private XRTableRow trWebsite;
        private XRTableCell tcPhoneValue;
        private XRTableCell tcWebsiteValue;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private SubBand sbCompanyLogo;
        private SubBand sbInfo;
        private SubBand sbSubreport;
        private SubBand sbSpecialInstructions;

        public PayOutReport()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Runs before the logo prints and gets its image from the current data row; a row of any
        /// other type returns at once and leaves the picture box as it was.
        /// </summary>
        private void pbLogo_BeforePrint(
            object sender, 
            CancelEventArgs e
        ) {
            if (this.GetCurrentRow() is not PayOutDataSourceRow row) {
                return;
            }

            // The local pbLogo is the sender, not the field of the same name.
            var pbLogo = sender as XRPictureBox;
            // A row-specific image wins only if it exists and has at least one byte; for example,
            // an ImageStream of length 0 falls back to CompanyLogoStream.
            var logoStream = row.ImageStream is { Length: > 0 } ? row.ImageStream : row.CompanyLogoStream;
            // Rewinding lets the image be read from the first byte even when the stream was read
            // before, as on a second print pass.
            logoStream?.Seek(0, System.IO.SeekOrigin.Begin);
            if (logoStream is { Length: > 0 }) {
                // If the helper returns null the picture box is cleared rather than keeping an
                // older image.
                var image = ReportImageHelper.FromStreamSafe(logoStream);
                pbLogo.ImageSource = image != null ? new ImageSource(image) : null;
            }
            else {
                // A missing or empty stream also clears the image, so no logo from an earlier row
                // carries over.
                pbLogo.ImageSource = null;
            }
        }

        /// <summary>
        /// The lookup names must match the layout; fields are assigned in the order the controls
        /// are fetched.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.CahRegister.PayOutReport.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            sbCompanyLogo = initializer.GetControl<SubBand>("sbCompanyLogo");
            sbInfo = initializer.GetControl<SubBand>("sbInfo");
            sbSubreport = initializer.GetControl<SubBand>("sbSubreport");
            sbSpecialInstructions = initializer.GetControl<SubBand>("sbSpecialInstructions");
            pbLogo = initializer.GetControl<XRPictureBox>("pbLogo");
            lblCompanyName = initializer.GetControl<XRLabel>("lblCompanyName");
            lblCompanyAddress = initializer.GetControl<XRLabel>("lblCompanyAddress");
            tCustomer = initializer.GetControl<XRTable>("tCustomer");
            trPhone = initializer.GetControl<XRTableRow>("trPhone");
            trWebsite = initializer.GetControl<XRTableRow>("trWebsite");
            tcPhoneValue = initializer.GetControl<XRTableCell>("tcPhoneValue");
            tcWebsiteValue = initializer.GetControl<XRTableCell>("tcWebsiteValue");
            lblCloseDate = initializer.GetControl<XRLabel>("lblCloseDate");
            lbPayout = initializer.GetControl<XRLabel>("lbPayout");
            line1 = initializer.GetControl<XRLine>("line1");
            lbAmountText = initializer.GetControl<XRLabel>("lbAmountText");
            lbAmount = initializer.GetControl<XRLabel>("lbAmount");
            line2 = initializer.GetControl<XRLine>("line2");
            lbReasonText = initializer.GetControl<XRLabel>("lbReasonText");
            lbReason = initializer.GetControl<XRLabel>("lbReason");
            label38 = initializer.GetControl<XRLabel>("label38");
            lbPayee = initializer.GetControl<XRLabel>("lbPayee");
            lbPayeeText = initializer.GetControl<XRLabel>("lbPayeeText");
            lbRegister = initializer.GetControl<XRLabel>("lbRegister");
            lbRegisterText = initializer.GetControl<XRLabel>("lbRegisterText");
            richText1 = initializer.GetControl<XRRichText>("richText1");
        }
    }
}
