/*
 * Defines a DevExpress subreport that prints a payment line, with an optional date and an amount
 * formatted with a currency symbol. The constructor loads the layout and its controls from an
 * embedded .vsrepx resource. Each print, OnBeforePrint rebuilds the value cell's Text expression
 * from CurrencySymbol, so callers must set that property before the report prints.
 */
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.DataAccess.Sql;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Expressions;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Helpers;
using System.ComponentModel;

namespace OMS.Reports {
    public class PaymentPartsSubReport : XtraReport {
        /// <summary>
        /// Each field is looked up by name from the layout in InitializeComponent; only
        /// tcPaymentValue is changed in code.
        /// </summary>
        TopMarginBand TopMargin;
        BottomMarginBand BottomMargin;
        DetailBand Detail;
        GroupHeaderBand GroupHeader1;
        GroupFooterBand GroupFooter1;
        XRTable tMain;
        XRTableRow trValue;
        XRTableCell tcPaymentTitle;
        XRTableCell tcPaymentValue;
        XRTable tPaymentDetailsHeader;
        XRTableRow trPaymentDetailsTitle;
        XRTableRow trEmpty1;
        XRTableCell tcPaymentDetailsTitle;
        XRTableCell tcEmpty1;
        XRTable tPaymentDetailsFooter;
        XRTableRow trEmpty2;
        XRTableCell tcEmpty2;
        /// <summary>
        /// Currency symbol for the amount format. It must be set before printing, because
        /// OnBeforePrint reads it.
        /// </summary>
        public string CurrencySymbol { get; set; }
        
        public PaymentPartsSubReport() {
            InitializeComponent();
        }
        
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // The format is built per print from CurrencySymbol, unlike the reports that use the
            // fixed RoundConstants format.
            var totalWithCurrencySymbolFormat = RoundHelper.CreateTotalWithCurrencySymbolStringFormat(this.CurrencySymbol);
            // Text is " (MM/dd/yyyy) " followed by the amount, and the date part is dropped when
            // Date is null or empty. The doubled braces keep {0:...} literal inside the
            // interpolated string.
            for (int i = tcPaymentValue.ExpressionBindings.Count - 1; i >= 0; i--)
                if (tcPaymentValue.ExpressionBindings[i].EventName == "BeforePrint" && tcPaymentValue.ExpressionBindings[i].PropertyName == "Text")
                    tcPaymentValue.ExpressionBindings.RemoveAt(i);
            // The loop above clears earlier BeforePrint Text bindings, so each print leaves
            // exactly one, built from the current CurrencySymbol. Without it, repeated prints
            // would stack duplicate bindings.
            tcPaymentValue.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", $"Iif(IsNullOrEmpty([Date]), '', ' (' + FormatString('{{0:MM/dd/yyyy}}', [Date]) + ') ') + FormatString('{totalWithCurrencySymbolFormat}', [Amount])")
            });
        }

        /// <summary>
        /// The string names must match the control names in the embedded layout resource, or the
        /// lookups fail.
        /// </summary>
        private void InitializeComponent() {
            // Initialize report
            var resources =
                new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.PaymentPartsSubReport.vsrepx");
                this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
                this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
                this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
                this.GroupHeader1 = resources.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader1");
                this.GroupFooter1 = resources.GetControl<DevExpress.XtraReports.UI.GroupFooterBand>("GroupFooter1");
                this.tMain = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tMain");
                this.trValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trValue");
                this.tcPaymentTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPaymentTitle");
                this.tcPaymentValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPaymentValue");
                this.tPaymentDetailsHeader = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tPaymentDetailsHeader");
                this.trPaymentDetailsTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trPaymentDetailsTitle");
                this.trEmpty1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trEmpty1");
                this.tcPaymentDetailsTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPaymentDetailsTitle");
                this.tcEmpty1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcEmpty1");
                this.tPaymentDetailsFooter = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tPaymentDetailsFooter");
                this.trEmpty2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trEmpty2");
                this.tcEmpty2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcEmpty2");
        }
    }

}
