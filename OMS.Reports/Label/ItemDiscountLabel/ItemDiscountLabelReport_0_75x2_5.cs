/*
 * Discount label report for a different label size. When IsVerticalAlignment is set,
 * BeforeReportPrint switches to a landscape page 250 wide and 75 high. The BeforePrint handlers
 * read the current row as an ItemDiscountLabelDataSourceRow. When HasDiscount is false, the
 * regular-price label is collapsed and hidden, and the description label is set to 40 tall.
 */
using OMS.Reports.DataSources;
using System.ComponentModel;

namespace OMS.Reports.Label.ItemDiscountLabel
{
    public partial class ItemDiscountLabelReport_0_75x2_5 : DevExpress.XtraReports.UI.XtraReport, IItemDiscountLabelReport
    {
        public bool IsVerticalAlignment { get; set; }

        public ItemDiscountLabelReport_0_75x2_5()
        {
            InitializeComponent();
        }

        protected override void BeforeReportPrint()
        {
            base.BeforeReportPrint();
            if (IsVerticalAlignment)
            {
                // The page swap happens only when the flag is set; otherwise the designed size is
                // used.
                this.Landscape = true;
                this.PageHeight = 75;
                this.PageWidth = 250;
            }
        }

        private void lblDescription_BeforePrint(object sender, CancelEventArgs e)
        {
            // If the current row is not an ItemDiscountLabelDataSourceRow, including when there is
            // none, the designed description size is kept.
            if (GetCurrentRow() is not ItemDiscountLabelDataSourceRow row)
                return;

            DevExpress.XtraReports.UI.XRLabel label = sender as DevExpress.XtraReports.UI.XRLabel;
            if (!row.HasDiscount)
            {
                label.Height = 40;
            }
        }

        private void lblRegPrice_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not ItemDiscountLabelDataSourceRow row)
                return;

            DevExpress.XtraReports.UI.XRLabel label = sender as DevExpress.XtraReports.UI.XRLabel;
            if (!row.HasDiscount)
            {
                // The label gets zero height and is hidden, so rows without a discount show no
                // regular price.
                label.Height = 0;
                label.Visible = false;
            }
        }
    }
}
