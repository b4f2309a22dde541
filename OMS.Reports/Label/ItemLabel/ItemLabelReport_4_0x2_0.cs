/*
 * Prints an item label from a .vsrepx layout and can turn it on its side. Callers set
 * IsVerticalAlignment through IVerticalAlignmentReport, and BeforeReportPrint then runs
 * RotateToVertical once: it moves every detail control a quarter turn inside the old printable
 * width, rotates the barcode and both text labels, and swaps in a 200 by 400 page with new
 * margins.
 */
using DevExpress.Drawing;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraReports.UI;
using OMS.Reports.Base;
using System.Linq;

#pragma warning disable

namespace OMS.Reports.Label.ItemLabel
{
    /// <summary>
    /// Summary description for ItemLabelReport_4_0x2_0
    /// </summary>
    public partial class ItemLabelReport_4_0x2_0 : XtraReport, IVerticalAlignmentReport
    {
        private const float VerticalAngle = 90f;
        private const BarCodeOrientation VerticalBarCodeOrientation = BarCodeOrientation.RotateLeft;

        /// <summary>
        /// Keeps the rotation to one run; a second pass would move controls that are already
        /// rotated, and by then the page width has changed as well.
        /// </summary>
        private bool _rotatedToVertical;
        private TopMarginBand topMarginBand1;
        private DetailBand detailBand1;
        private BottomMarginBand bottomMarginBand1;
        private XRBarCode xrBarCode;
        private XRLabel lblBarcodeNumber;
        private XRLabel lblDescription;

        /// <summary>
        /// Takes effect only if set before printing starts. Clearing it after a rotation does not
        /// restore the horizontal layout.
        /// </summary>
        public bool IsVerticalAlignment { get; set; }

        public ItemLabelReport_4_0x2_0()
        {
            InitializeComponent();
        }

        protected override void BeforeReportPrint()
        {
            base.BeforeReportPrint();

            if (IsVerticalAlignment && !_rotatedToVertical)
            {
                _rotatedToVertical = true;
                RotateToVertical();
            }
        }

        private void RotateToVertical()
        {
            // Measured before PageWidth and Margins are replaced below, so this is the horizontal
            // printable width that the rotated controls map into.
            float currentWidth = PageWidth - Margins.Left - Margins.Right;

            foreach (var control in detailBand1.Controls.OfType<XRControl>().ToList())
            {
                var left = control.LeftF;
                var top = control.TopF;
                var width = control.WidthF;
                var height = control.HeightF;

                // Old top becomes left and old height becomes width. With currentWidth 380, a
                // control at left 10, top 5, width 100, height 20 moves to left 5, top 270 (380 -
                // 10 - 100), width 20, height 100.
                control.LeftF = top;
                control.TopF = currentWidth - left - width;
                control.WidthF = height;
                control.HeightF = width;
            }

            xrBarCode.BarCodeOrientation = VerticalBarCodeOrientation;
            lblBarcodeNumber.Angle = VerticalAngle;
            lblDescription.Angle = VerticalAngle;
            // The band must be as tall as the old printable width, or controls placed up to
            // currentWidth would overflow it.
            detailBand1.HeightF = currentWidth;
            PageWidth = 200;
            PageHeight = 400;
            // Left 6, right 6, top 8, bottom 8, which leaves 188 of printable width on the
            // 200-wide page.
            Margins = new DXMargins(6f, 6f, 8f, 8f);
        }

        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemLabel.ItemLabelReport_4_0x2_0.vsrepx");
            topMarginBand1 = resources.GetControl<TopMarginBand>("topMarginBand1");
            detailBand1 = resources.GetControl<DetailBand>("detailBand1");
            bottomMarginBand1 = resources.GetControl<BottomMarginBand>("bottomMarginBand1");
            xrBarCode = resources.GetControl<XRBarCode>("xrBarCode");
            lblBarcodeNumber = resources.GetControl<XRLabel>("lblBarcodeNumber");
            lblDescription = resources.GetControl<XRLabel>("lblDescription");
        }
    }
}

#pragma warning restore
