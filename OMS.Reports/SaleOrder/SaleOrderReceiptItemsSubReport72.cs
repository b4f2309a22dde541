/*
 * Prepares this receipt line-item subreport at print time from flags and captions the caller
 * assigns beforehand. OnBeforePrint binds each row's price, its discount or restocking-fee line
 * and a brand line to expressions, then passes the hide flags to the discount and brand labels and
 * writes the quantity header text. The brand label's per-row handler hides it again for rows whose
 * Brands value is empty.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.SaleOrderReport;
using OMS.Shared.Common;
using System.ComponentModel;

namespace OMS.Reports.SaleOrder
{
    public partial class SaleOrderReceiptItemsSubReport72 : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// OnBeforePrint is the only place these are read, so they must be assigned before printing
        /// begins.
        /// </summary>
        public bool HideDiscount { get; set; }
        public string QtyName { get; set; }
        public bool ShowRestockingFee { get; set; }
        public string BrandName { get; set; }
        public bool ShowBrand { get; set; }

        public SaleOrderReceiptItemsSubReport72()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            var totalFormat = RoundConstants.TotalWithCurrencySymbolStringFormat;

            tcPriceValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
                new("BeforePrint","Text", $"Iif(IsNull([Price]), '', FormatString('{totalFormat}', [Price]))"),
            });

            // For Qty below zero with DiscountRate 5, the text reads 'Restoking Fee: -5.00%
            // Original Price: ' plus ExtPrice formatted as currency. Otherwise the prefix is
            // 'Discount: -'. An empty or null rate leaves the label blank.
            if(ShowRestockingFee)
                lblDiscountInfo.ExpressionBindings.AddRange(new ExpressionBinding[] { new("BeforePrint","Text", "IIF(IsNullOrEmpty([DiscountRate]), '', Iif([Qty] < 0, 'Restoking Fee: -', 'Discount: -') + " +
                        "FormatString('{0:#.00}', [DiscountRate]) + '%  Original Price: ' + FormatString('{0:C}', [ExtPrice]))"), });
            else
                lblDiscountInfo.ExpressionBindings.AddRange(new ExpressionBinding[] { new("BeforePrint","Text",
                        "IIF(IsNullOrEmpty([DiscountRate]), '', 'Discount: -' + FormatString('{0:#.00}', [DiscountRate]) + '%  Original Price: ' + FormatString('{0:C}', [ExtPrice]))"), });

            lblBrand.ExpressionBindings.AddRange(new ExpressionBinding[] {
                new("BeforePrint","Text", "'" + BrandName + ": ' + [Brands]")
                    });

            HideDiscount.TryHideControls(lblDiscountInfo);
            (ShowBrand == false).TryHideControls(lblBrand);

            tcQtyTitle.Text = QtyName;
        }

        private void lblBrand_BeforePrint(object sender, CancelEventArgs e)
        {
            // Quits with visibility untouched if the row is not a receipt item row or the sender
            // is not a label.
            if (GetCurrentRow() is not SaleOrderReceiptDataSourceItemRow item || sender is not XRLabel lbl)
                return;

            if (string.IsNullOrEmpty(item.Brands))
                lbl.Visible = false;
            else
                lbl.Visible = true;
        }
    }
}
