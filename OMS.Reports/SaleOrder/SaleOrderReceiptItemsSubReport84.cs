/*
 * Prepares a receipt's item sub-report just before it prints. The host sets the public flags and
 * captions first. OnBeforePrint then binds the price, discount and brand text expressions, applies
 * the hide flags and sets the quantity caption. A per-row handler hides the brand label for rows
 * without brands.
 */
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.SaleOrderReport;
using OMS.Shared.Common;
using DevExpress.XtraReports.UI;

namespace OMS.Reports.SaleOrder
{
    public partial class SaleOrderReceiptItemsSubReport84 : DevExpress.XtraReports.UI.XtraReport
    {
        public SaleOrderReceiptItemsSubReport84()
        {
            InitializeComponent();
        }

        public bool HideDiscount { get; set; }
        public bool ShowRestockingFee { get; set; }
        public string QtyName { get; set; }
        public string BrandName { get; set; }
        public bool ShowBrand { get; set; }

        protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            var amountFormat = RoundConstants.TotalWithCurrencySymbolStringFormat;
            // A null Price prints as an empty cell rather than a formatted zero.
            this.tcPriceValue.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", $@"Iif(IsNull([Price]), '', FormatString('{amountFormat}', [Price]))"),
            });

            // When restocking fees are shown, a negative Qty swaps the discount prefix for a
            // restocking one. An empty DiscountRate blanks the text in both branches. For example,
            // DiscountRate 12.5 and Qty 2 give "Discount: -12.50%  Original Price: " followed by
            // ExtPrice as currency.
            if (this.ShowRestockingFee)
            {
                this.lblDiscountInfo.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                    new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", @"IIF(IsNullOrEmpty([DiscountRate]), '', Iif([Qty] < 0, 'Restoking Fee: -', 'Discount: -') + FormatString('{0:#.00}', [DiscountRate]) + '%  Original Price: ' + FormatString('{0:C}', [ExtPrice]))"), });
            }
            else
            {
                this.lblDiscountInfo.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                    new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", @"IIF(IsNullOrEmpty([DiscountRate]), '', 'Discount: -' + FormatString('{0:#.00}', [DiscountRate]) + '%  Original Price: ' + FormatString('{0:C}', [ExtPrice]))"), });
            }

            // BrandName is embedded as a literal, so Make yields "Make: " plus the row's Brands.
            this.lblBrand.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text",  $"'{BrandName}: ' + [Brands]")
            });

            HideOrderControlsMethods.TryHideControls(this.HideDiscount, this.lblDiscountInfo);
            // Negated because ShowBrand states when to show, while the first argument carries the
            // hide condition.
            HideOrderControlsMethods.TryHideControls(!this.ShowBrand, this.lblBrand);

            this.tcQtyTitle.Text = QtyName;
        }

        /// <summary>
        /// If the current row or the sender is not of the expected type, visibility stays
        /// unchanged.
        /// </summary>
        private void lblBrand_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var row = this.GetCurrentRow() as SaleOrderReceiptDataSourceItemRow;
            var label = sender as DevExpress.XtraReports.UI.XRLabel;

            if (row == null || label == null)
                return;

            if (string.IsNullOrEmpty(row.Brands))
            {
                label.Visible = false;
                return;
            }

            label.Visible = true;
        }
    }
}
