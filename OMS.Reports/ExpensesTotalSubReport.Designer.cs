using System.ComponentModel;
using DevExpress.XtraReports.Expressions;
using DevExpress.XtraReports.UI;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;

namespace OMS.Reports
{
    public partial class ExpensesTotalSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRTable tExpencses;
        private DevExpress.XtraReports.UI.XRTableRow trExpenses;
        private DevExpress.XtraReports.UI.XRTableCell tcExpenseTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcExpensesValue;

        public ExpensesTotalSubReport()
        {
            InitializeComponent();
        }

        public string CurrencySymbol { get; set; }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            var stringFormat = RoundHelper.CreateTotalWithCurrencySymbolStringFormat(CurrencySymbol);
            this.tcExpensesValue.ExpressionBindings
                .AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "FormatString('" + stringFormat + "', [Amount])") });
        }

        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ExpensesTotalSubReport.vsrepx");

            this.TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.tExpencses = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tExpencses");
            this.trExpenses = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trExpenses");
            this.tcExpenseTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcExpenseTitle");
            this.tcExpensesValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcExpensesValue");
        }
    }
}
