/*
 * Label report whose layout comes from an embedded report definition. Before printing, it binds
 * the price label's text to the Price field, formatted with the shared currency format, and leaves
 * it blank when Price is null.
 */
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraReports.Expressions;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Label.ProductionDoorStickerLabel;
using OMS.Shared.Common;
using System.ComponentModel;

namespace OMS.Reports.Label.OutlineLabel
{
    public partial class OutlineLabelReport : XtraReport
    {
        public OutlineLabelReport()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            var format = RoundConstants.TotalWithCurrencySymbolStringFormat;
            // The binding is evaluated on each label's BeforePrint, so every data row gets its own
            // formatted price.
            lblPrice.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", nameof(XRLabel.Text), $"Iif(IsNull([Price]), '', FormatString('{format}', [Price]))") });
        }
    }
}
