/*
 * Prints an item label from its .repx layout and sizes and splits its text at print time.
 * OnBeforePrint runs first for the whole report: it picks the price layout from the first row and
 * sets _isCustomReport from Bookmark. For a custom report the Detail band's BeforePrint handler
 * then splits each row's description into the text before its last parenthesised part and that
 * part.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 1591

namespace OMS.Reports.Label.ItemLabel {
    
    
    /// <summary>
    /// Summary description for ItemLabelReport_2_25x_1_25_Company
    /// </summary>
    public partial class ItemLabelReport_2_25x_1_25_Company : DevExpress.XtraReports.UI.XtraReport {
        /// <summary>
        /// Set in OnBeforePrint and read for every detail row, so row splitting depends on the
        /// report-level pass having run first.
        /// </summary>
        private bool _isCustomReport;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRLabel lblItemName;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode;
        private DevExpress.XtraReports.UI.XRLabel lblAmount;
        private DevExpress.XtraReports.UI.XRLabel lblDescription;
        private DevExpress.XtraReports.UI.XRLabel lblCompanyName;

        public ItemLabelReport_2_25x_1_25_Company() {
            this.InitializeComponent();
            // Attached after InitializeComponent because Detail is only assigned there.
            this.Detail.BeforePrint += (sender, e) => this.SplitCurrentRowDescription();
        }

        /// <summary>
        /// Splits the current row's description into the description and name labels.
        /// </summary>
        private void SplitCurrentRowDescription()
        {
            var label = this.GetCurrentRow() as OMS.Reports.DataSources.Label.ItemLabel.ItemLabelDataSource;
            // Returns for non-custom reports, leaving the layout's own text; a null description is
            // treated as empty, which gives an empty description and an empty name.
            if (!_isCustomReport || label == null)
                return;
            this.SplitDescription(label.Description ?? string.Empty);
        }

        /// <summary>
        /// Uses the last '(' and the last ')'. For "Blue Shirt (Large)" the open index is 11 and
        /// the close index is 17, giving description "Blue Shirt" and name "(Large)" with the
        /// parentheses kept. Any text after the ')' is dropped: "X (Y) Z" gives "X" and "(Y)".
        /// </summary>
        private void SplitDescription(string text)
        {
            int openParenIndex = text.LastIndexOf('(');
            int closeParenIndex = text.LastIndexOf(')');

            if (openParenIndex >= 0 && closeParenIndex > openParenIndex)
            {
                this.lblDescription.Text = text.Substring(0, openParenIndex).Trim();
                this.lblItemName.Text = text.Substring(openParenIndex, closeParenIndex - openParenIndex + 1).Trim();
            }
            else
            {
                this.lblDescription.Text = text;
                this.lblItemName.Text = string.Empty;
            }
        }

        /// <summary>
        /// Calls the base first, then sets heights for the whole report. Only the first row's
        /// HidePrice counts: hiding gives description 63 and amount 0, showing gives 41 plus 22, so
        /// the total stays 63. If DataSource is not a List of item label rows, the layout heights
        /// stay as they are.
        /// </summary>
        protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            var labels = this.DataSource as List<OMS.Reports.DataSources.Label.ItemLabel.ItemLabelDataSource>;
            if (labels != null && labels.Count > 0)
            {
                bool hidePrice = labels[0].HidePrice;
                if (hidePrice)
                {
                    this.lblDescription.Height = 63;
                    this.lblAmount.Height = 0;
                }
                else
                {
                    this.lblDescription.Height = 41;
                    this.lblAmount.Height = 22;
                }
            }

            // The comparison ignores case, so any casing of the marker text turns on splitting.
            _isCustomReport = this.Bookmark.Equals("Do not Override", StringComparison.InvariantCultureIgnoreCase);
            if (_isCustomReport)
            {
                var labelss = this.DataSource as List<OMS.Reports.DataSources.Label.ItemLabel.ItemLabelDataSource>;
                if (labelss != null)
                {
                    // Each pass writes the same two controls, so after the loop they hold the
                    // split of the last label with a non-empty description; each detail row then
                    // replaces them with its own split.
                    foreach (var label in labelss)
                    {
                        var text = label.Description;
                        if (!string.IsNullOrEmpty(text))
                        {
                            this.SplitDescription(text);
                        }
                    }
                }

            }
        }

        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemLabel.ItemLabelReport_2_25x_1_25_Company.repx");
            this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.lblItemName = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblItemName");
            this.xrBarCode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
            this.lblAmount = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblAmount");
            this.lblDescription = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDescription");
            this.lblCompanyName = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCompanyName");
        }
    }
}

#pragma warning restore 1591
