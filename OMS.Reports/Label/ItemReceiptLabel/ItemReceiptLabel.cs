/*
 * Prints an item-receipt label from an embedded layout and adds two pieces of print-time logic.
 * Before printing, a Bookmark value that matches a fixed marker rewrites every row's customer
 * display name in place. While each row prints, its logo stream is turned into the picture box
 * image. The display-name rewrite runs first, so bound text already holds the changed names.
 */
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Label.ItemReceipt;
using OMS.Reports.Core.Helpers;
using OMS.Reports.Core.Extensions;
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace OMS.Reports.Label.ItemReceiptLabel
{
    public class ItemReceiptLabel : XtraReport
    {
        /// <summary>
        /// This flag is recomputed at the start of every print pass from Bookmark.
        /// </summary>
        private bool _isCustomReport;
        private TopMarginBand topMarginBand1;
        private DetailBand detailBand1;
        private BottomMarginBand bottomMarginBand1;
        private XRBarCode xrOrderBarCode;
        private XRLabel lblCount;
        private XRLabel label1;
        private XRLine line1;
        private XRLabel lblFaxTitle;
        private XRLabel lblEmailTitle;
        private XRLabel lblPhoneTitle;
        private XRLabel lblFaxValue;
        private XRLabel lblEmailValue;
        private XRLabel lblCompanyPhoneValue;
        private XRPictureBox pbLogo;
        public ItemReceiptLabel()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // The comparison ignores case, so any casing of the marker text turns the rewrite on.
            _isCustomReport = Bookmark.Equals("Do not Override", StringComparison.InvariantCultureIgnoreCase);
            // Only a List of these rows is rewritten; other collection types pass through
            // unchanged.
            var listOfRows = DataSource as List<ItemReceiptLabelDataSourceRow>;
            if (listOfRows != null && _isCustomReport)
            {
                foreach (var row in listOfRows)
                {
                    // Rows are changed in place, so the change persists after printing. "A/B"
                    // becomes "A : B", and a second pass leaves it alone because no slash remains.
                    row.CustomerDisplayName = row.CustomerDisplayName.Replace("/", " : ");
                }
            }
        }
        
        private void pbLogo_BeforePrint(object? sender, CancelEventArgs e)
        {
            // This requires the exact row type, unlike the carton label, which accepts any
            // BaseReportRow.
            if (GetCurrentRow() is not ItemReceiptLabelDataSourceRow row)
            {
                return;
            }

            var pictureBox = sender as XRPictureBox;
            if (row.CompanyLogoStream != null && row.CompanyLogoStream.Length > 0)
            {
                // The stream is rewound so repeated renders read the image from its start.
                row.CompanyLogoStream.Seek(0, System.IO.SeekOrigin.Begin);
                DevExpress.Drawing.DXImage? image = ReportImageHelper.FromStreamSafe(row.CompanyLogoStream);
                pictureBox.ImageSource = image != null ? new DevExpress.XtraPrinting.Drawing.ImageSource(image) : null;
            }
            else
            {
                pictureBox.ImageSource = null;
            }
        }


        #region Designer generated code

        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemReceiptLabel.ItemReceiptLabel.vsrepx");
            this.topMarginBand1 = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
            this.detailBand1 = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
            this.bottomMarginBand1 = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
            this.xrOrderBarCode = initializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrOrderBarCode");
            this.lblCount = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCount");
            this.label1 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
            this.line1 = initializer.GetControl<DevExpress.XtraReports.UI.XRLine>("line1");
            this.lblFaxTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblFaxTitle");
            this.lblEmailTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblEmailTitle");
            this.lblPhoneTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPhoneTitle");
            this.lblFaxValue = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblFaxValue");
            this.lblEmailValue = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblEmailValue");
            this.lblCompanyPhoneValue = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCompanyPhoneValue");
            this.pbLogo = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbLogo");
        }
        #endregion
    }
}
