/*
 * Prints a sale order with ship-from, ship-to and bill-to details, order number and date, totals
 * and a footer, and nests the item sub-report for the order's lines. InitializeComponent loads the
 * layout from an embedded .vsrepx resource and attaches one FedExInternationalItemsSubReport
 * instance to the SaleOrderItemsSubReport control. The constructor then gives objectDataSource1
 * the order row type as its schema. SaleOrderItemsSubReport_BeforePrint feeds the nested report
 * the Items of whichever order row is current.
 */
using OMS.Reports.DataSources.Ecommerce.FedExInternational;
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using System.Collections.Generic;
using System.Linq;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.Ecommerce.FedExInternationalReport
{
    /// <summary>
    /// Report for sale orders
    /// </summary>
    public class FedExInternationalReport : DevExpress.XtraReports.UI.XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private XRSubreport SaleOrderItemsSubReport;
        private XRLabel lblTotalTitle;
        private XRLabel lblTotalValue;
        private XRTable tInfo;
        private XRTable tShip;
        private XRTable tOrderInfo;
        private XRTableRow trInfoTitles;
        private XRTableRow trInfoValues;
        private XRTableCell tcOtherImporterTitle;
        private XRTableCell tcEmpty3;
        private XRTableCell tcShipmentInformationTitle;
        private XRTableCell tcOtherImporterValue;
        private XRTableCell tcEmpty4;
        private XRTableCell tcShipmentInformationValue;
        private XRLabel label7;
        private XRLabel label6;
        private XRLabel label4;
        private XRLabel label5;
        private XRLabel label3;
        private XRLabel label2;
        private XRLabel label1;
        private XRTableRow trShipTitles;
        private XRTableRow trShipValues;
        private XRTableCell tcShipFromTitle;
        private XRTableCell tcEpty1;
        private XRTableCell tcShipToTitle;
        private XRTableCell tcShipFromValue;
        private XRTableCell tcEmpty2;
        private XRTableCell tcShipToValue;
        private XRTableRow xrTableRow12;
        private XRTableCell tcBillToValue;
        private XRLabel lblOrderDateValue;
        private XRLabel lblOrderDateTitle;
        private XRLabel lblOrderNumberValue;
        private XRLabel lblOrderNumberTitle;
        private SubBand SubBand1;
        private XRTable tInfoFooter;
        private XRLabel lblSignature;
        private XRLabel lblDate;
        private XRTableRow trInfoFooterTitles;
        private XRTableRow trInfoFootersValues;
        private XRTableCell tcShipmentInformation;
        private XRTableCell tcShipedOnValue;
        private XRTableCell tcTrademarkValue;
        private XRTableCell tcFooterNumber;
        private ObjectDataSource objectDataSource2;
        private ObjectDataSource objectDataSource1;
        /// <summary>
        /// Report constructor
        /// </summary>
        public FedExInternationalReport()
        {
            InitializeComponent();
            this.objectDataSource1.DataSource = typeof(FedExInternationalDataSourceRow);
        }

        /// <summary>
        /// Runs as the subreport control's BeforePrint handler, so the sender must be an
        /// XRSubreport whose ReportSource is the FedExInternationalItemsSubReport set in
        /// InitializeComponent, or the casts throw. GetCurrentRow returns the parent record being
        /// printed.
        /// </summary>
        private void SaleOrderItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var subReport = (FedExInternationalItemsSubReport)((XRSubreport)sender).ReportSource;
            var dataSource = GetCurrentRow() as FedExInternationalDataSourceRow;
            // The single nested instance is reused for each order, so DataSource is reassigned
            // every time. A null row or null Items gives an empty list. For example, an order with
            // 3 items binds a 3-element list, and one with none binds 0 rows instead of keeping
            // the previous order's items.
            subReport.DataSource = dataSource?.Items?.ToList() ?? new List<FedExInternationalDataSourceItemRow>();
        }
        #region Visual Studio Designer
        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, $"{typeof(FedExInternationalReport).Namespace}.{nameof(FedExInternationalReport)}.vsrepx");
            TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            SaleOrderItemsSubReport = resources.GetControl<DevExpress.XtraReports.UI.XRSubreport>("SaleOrderItemsSubReport");
            SaleOrderItemsSubReport.ReportSource = new FedExInternationalItemsSubReport();
            lblTotalTitle = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblTotalTitle");
            lblTotalValue = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblTotalValue");
            tInfo = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tInfo");
            tShip = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tShip");
            tOrderInfo = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tOrderInfo");
            trInfoTitles = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trInfoTitles");
            trInfoValues = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trInfoValues");
            tcOtherImporterTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcOtherImporterTitle");
            tcEmpty3 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcEmpty3");
            tcShipmentInformationTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShipmentInformationTitle");
            tcOtherImporterValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcOtherImporterValue");
            tcEmpty4 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcEmpty4");
            tcShipmentInformationValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShipmentInformationValue");
            label7 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label7");
            label6 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label6");
            label4 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label4");
            label5 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label5");
            label3 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label3");
            label2 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label2");
            label1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
            trShipTitles = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trShipTitles");
            trShipValues = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trShipValues");
            tcShipFromTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShipFromTitle");
            tcEpty1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcEpty1");
            tcShipToTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShipToTitle");
            tcShipFromValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShipFromValue");
            tcEmpty2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcEmpty2");
            tcShipToValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShipToValue");
            xrTableRow12 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow12");
            tcBillToValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBillToValue");
            lblOrderDateValue = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblOrderDateValue");
            lblOrderDateTitle = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblOrderDateTitle");
            lblOrderNumberValue = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblOrderNumberValue");
            lblOrderNumberTitle = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblOrderNumberTitle");
            SubBand1 = resources.GetControl<DevExpress.XtraReports.UI.SubBand>("SubBand1");
            tInfoFooter = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tInfoFooter");
            lblSignature = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblSignature");
            lblDate = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDate");
            trInfoFooterTitles = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trInfoFooterTitles");
            trInfoFootersValues = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trInfoFootersValues");
            tcShipmentInformation = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShipmentInformation");
            tcShipedOnValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShipedOnValue");
            tcTrademarkValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTrademarkValue");
            tcFooterNumber = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcFooterNumber");
            objectDataSource1 = resources.GetDataSource<ObjectDataSource>("objectDataSource1");
        }
        #endregion
    }
}
