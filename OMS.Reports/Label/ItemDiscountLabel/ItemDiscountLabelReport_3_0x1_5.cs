/*
 * Discount label report with its own landscape size. When IsVerticalAlignment is set,
 * BeforeReportPrint switches to a page 300 wide and 150 high. For rows whose HasDiscount is false,
 * the BeforePrint handlers hide the regular-price label. They also move the description label to
 * (0, 30) and resize it to 56 tall. Unlike the other sizes, the sender is pattern-matched, so a
 * sender that is not an XRLabel is left alone.
 */
using OMS.Reports.DataSources;
using System.ComponentModel;

namespace OMS.Reports.Label.ItemDiscountLabel
{
    public partial class ItemDiscountLabelReport_3_0x1_5 : DevExpress.XtraReports.UI.XtraReport, IItemDiscountLabelReport
    {
        public ItemDiscountLabelReport_3_0x1_5()
        {
            InitializeComponent();
        }

        public bool IsVerticalAlignment { get; set; }

        protected override void BeforeReportPrint()
        {
            base.BeforeReportPrint();
            if (IsVerticalAlignment)
            {
                // This landscape size differs from the 250 by 75 used by the narrower discount
                // labels.
                this.Landscape = true;
                this.PageHeight = 150;
                this.PageWidth = 300;
            }
        }

        private void lblRegPrice_BeforePrint(object sender, CancelEventArgs e)
        {
            // If there is no current row, or the row is another type, the regular-price label is
            // left as designed.
            if (GetCurrentRow() is not ItemDiscountLabelDataSourceRow row)
                return;

            if (!row.HasDiscount)
            {
                if (sender is DevExpress.XtraReports.UI.XRLabel label)
                {
                    label.Height = 0;
                    label.Visible = false;
                }
            }
        }

        private void lblDescription_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not ItemDiscountLabelDataSourceRow row)
                return;

            if (!row.HasDiscount)
            {
                if (sender is DevExpress.XtraReports.UI.XRLabel label)
                {
                    // For rows without a discount, the description is moved to y 30 and given
                    // height 56, not just resized.
                    label.Location = new System.Drawing.Point(0, 30);
                    label.Height = 56;
                }
            }
        }
    }
}
