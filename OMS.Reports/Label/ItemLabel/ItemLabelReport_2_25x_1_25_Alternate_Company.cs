/*
 * Prints an item label from its .repx layout and adjusts it row by row. InitializeComponent loads
 * the controls by name and then subscribes Detail_BeforePrint, which reads each row's stock and
 * price flags to resize the name and description labels and to show or hide the stock marker.
 */
#pragma warning disable 1591

namespace OMS.Reports.Label.ItemLabel {
    
    
    /// <summary>
    /// Summary description for ItemLabelReport_2_25x_1_25_Alternate_Company
    /// </summary>
    public partial class ItemLabelReport_2_25x_1_25_Alternate_Company : DevExpress.XtraReports.UI.XtraReport {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRLabel lblStockItem;
        private DevExpress.XtraReports.UI.XRLabel lblCompanyName;
        private DevExpress.XtraReports.UI.XRLabel lblDescription;
        private DevExpress.XtraReports.UI.XRLabel lblAmount;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode;
        private DevExpress.XtraReports.UI.XRLabel lblItemName;

        public ItemLabelReport_2_25x_1_25_Alternate_Company() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs before each detail row prints, so its size changes apply to that row's label only.
        /// </summary>
        private void Detail_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            OMS.Reports.DataSources.Label.ItemLabel.ItemLabelDataSource dataRow = GetCurrentRow() as OMS.Reports.DataSources.Label.ItemLabel.ItemLabelDataSource;
            // The current row is not an item label row, so no sizes are changed and the previous
            // row's settings stay in place.
            if (dataRow == null)
                return;

            // Both branches set the width, the padding and the marker's visibility, so one row's
            // layout never carries over to the next. A stock item narrows the name from 213 to 170
            // with 43 of left padding and shows lblStockItem.
            if (dataRow.IsStockItem)
            {
                this.lblItemName.Width = 170;
                this.lblItemName.Padding = new DevExpress.XtraPrinting.PaddingInfo(43, 0, 0, 0);
                this.lblStockItem.Visible = true;
            }
            else
            {
                this.lblItemName.Width = 213;
                this.lblItemName.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0);
                this.lblStockItem.Visible = false;
            }

            // With the price hidden the description grows from 38 to 45, taking 7 more units of
            // the label.
            this.lblDescription.Height = dataRow.HidePrice ? 45 : 38;
        }

        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemLabel.ItemLabelReport_2_25x_1_25_Alternate_Company.repx");
            this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.lblStockItem = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblStockItem");
            this.lblCompanyName = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCompanyName");
            this.lblDescription = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDescription");
            this.lblAmount = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblAmount");
            this.xrBarCode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
            this.lblItemName = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblItemName");
            this.Detail.BeforePrint += this.Detail_BeforePrint;
        }
    }
}

#pragma warning restore 1591
