/*
 * Item label report that, when IsVerticalAlignment is set, switches in BeforeReportPrint to a
 * landscape page 600 wide and 400 high. The margins become 15 left, 15 right, 10 top and 8 bottom.
 * When the flag is false, the designer's layout is used.
 */
using DevExpress.Drawing;
using OMS.Reports.Base;

namespace OMS.Reports.Label.ItemLabel
{
    public partial class ItemLabelReport_4_0x6_0 : DevExpress.XtraReports.UI.XtraReport, IVerticalAlignmentReport
    {
        public bool IsVerticalAlignment { get; set; }

        public ItemLabelReport_4_0x6_0()
        {
            InitializeComponent();
        }

        protected override void BeforeReportPrint()
        {
            base.BeforeReportPrint();
            if (IsVerticalAlignment)
            {
                this.Landscape = true;
                this.PageHeight = 400;
                this.PageWidth = 600;
                this.Margins = new DXMargins(15, 15, 10, 8);
            }
        }
    }
}
