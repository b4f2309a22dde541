using System.ComponentModel;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.Label.SsccLabel;

namespace OMS.Reports.Label.SsccLabel
{
    /// <summary>
    /// SSCC label report.
    /// </summary>
    public partial class SsccLabelReport : XtraReport
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SsccLabelReport"/> class.
        /// </summary>
        public SsccLabelReport()
        {
            this.InitializeComponent();
        }

        #region Methods

        /// <inheritdoc />
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            if (this.DataSource is SsccLabelDataSourceRow[] dataSource && dataSource.Length != 0)
            {
                this.RemoveEmptyLabels(dataSource[0]);
            }
        }

        private void RemoveEmptyLabels(SsccLabelDataSourceRow source)
        {
            string.IsNullOrEmpty(source.ShipToPostalCode).TryHideControls(this.bcShipToPost);
            string.IsNullOrEmpty(source.ItemBarcode).TryHideControls(this.bcItemUpc);
            string.IsNullOrEmpty(source.ItemBarcode).TryHideControls(this.lblUpcBarcode);
            string.IsNullOrEmpty(source.SsccCode).TryHideControls(this.bcSscc);
        }

        #endregion
    }
}

namespace OMS.Reports.Label.SsccLabel
{
    public partial class SsccLabelReport
    {
        #region Fields

        private TopMarginBand TopMargin = null!;
        private BottomMarginBand BottomMargin = null!;
        private DetailBand Detail = null!;
        private XRTable tData = null!;
        private XRTableRow tableRow1 = null!;
        private XRTableRow tableRow2 = null!;
        private XRTableRow tableRow3 = null!;
        private XRTableRow tableRow4 = null!;
        private XRTableCell tcFrom = null!;
        private XRTableCell tcTo = null!;
        private XRLabel label1 = null!;
        private XRLabel lblFromTitle = null!;
        private XRLabel lblShipToValue = null!;
        private XRLabel lblShipToTitle = null!;
        private XRTableCell tcShipToPost = null!;
        private XRTableCell tcCarrier = null!;
        private XRBarCode bcShipToPost = null!;
        private XRLabel lblShipToPostalCode = null!;
        private XRLabel label9 = null!;
        private XRLabel label2 = null!;
        private XRLabel lblNumberOfCartonsTitle = null!;
        private XRLabel lblBillOfLadingTitle = null!;
        private XRLabel lblCarrierTitle = null!;
        private XRTableCell tcFor = null!;
        private XRLabel label8 = null!;
        private XRLabel label7 = null!;
        private XRLabel label6 = null!;
        private XRLabel label5 = null!;
        private XRLabel label4 = null!;
        private XRLabel label3 = null!;
        private XRLabel lbl = null!;
        private XRBarCode bcItemUpc = null!;
        private XRLabel lblPoNumberTitle = null!;
        private XRTableCell tcSSCC = null!;
        private XRBarCode bcSscc = null!;
        private XRLabel lblSsccCode = null!;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1 = null!;
        private XRLabel lblUpcBarcode = null!;

        #endregion

        #region Methods

        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, $"OMS.Reports.Label.SsccLabel.{nameof(SsccLabelReport)}.vsrepx");
            this.TopMargin = resources.GetControl<TopMarginBand>(nameof(this.TopMargin));
            this.BottomMargin = resources.GetControl<BottomMarginBand>(nameof(this.BottomMargin));
            this.Detail = resources.GetControl<DetailBand>(nameof(this.Detail));
            this.tData = resources.GetControl<XRTable>(nameof(this.tData));
            this.tableRow1 = resources.GetControl<XRTableRow>(nameof(this.tableRow1));
            this.tableRow2 = resources.GetControl<XRTableRow>(nameof(this.tableRow2));
            this.tableRow3 = resources.GetControl<XRTableRow>(nameof(this.tableRow3));
            this.tableRow4 = resources.GetControl<XRTableRow>(nameof(this.tableRow4));
            this.tcFrom = resources.GetControl<XRTableCell>(nameof(this.tcFrom));
            this.tcTo = resources.GetControl<XRTableCell>(nameof(this.tcTo));
            this.label1 = resources.GetControl<XRLabel>(nameof(this.label1));
            this.lblFromTitle = resources.GetControl<XRLabel>(nameof(this.lblFromTitle));
            this.lblShipToValue = resources.GetControl<XRLabel>(nameof(this.lblShipToValue));
            this.lblShipToTitle = resources.GetControl<XRLabel>(nameof(this.lblShipToTitle));
            this.tcShipToPost = resources.GetControl<XRTableCell>(nameof(this.tcShipToPost));
            this.tcCarrier = resources.GetControl<XRTableCell>(nameof(this.tcCarrier));
            this.bcShipToPost = resources.GetControl<XRBarCode>(nameof(this.bcShipToPost));
            this.lblShipToPostalCode = resources.GetControl<XRLabel>(nameof(this.lblShipToPostalCode));
            this.label9 = resources.GetControl<XRLabel>(nameof(this.label9));
            this.label2 = resources.GetControl<XRLabel>(nameof(this.label2));
            this.lblNumberOfCartonsTitle = resources.GetControl<XRLabel>(nameof(this.lblNumberOfCartonsTitle));
            this.lblBillOfLadingTitle = resources.GetControl<XRLabel>(nameof(this.lblBillOfLadingTitle));
            this.lblCarrierTitle = resources.GetControl<XRLabel>(nameof(this.lblCarrierTitle));
            this.tcFor = resources.GetControl<XRTableCell>(nameof(this.tcFor));
            this.label8 = resources.GetControl<XRLabel>(nameof(this.label8));
            this.label7 = resources.GetControl<XRLabel>(nameof(this.label7));
            this.label6 = resources.GetControl<XRLabel>(nameof(this.label6));
            this.label5 = resources.GetControl<XRLabel>(nameof(this.label5));
            this.label4 = resources.GetControl<XRLabel>(nameof(this.label4));
            this.label3 = resources.GetControl<XRLabel>(nameof(this.label3));
            this.lbl = resources.GetControl<XRLabel>(nameof(this.lbl));
            this.bcItemUpc = resources.GetControl<XRBarCode>(nameof(this.bcItemUpc));
            this.lblPoNumberTitle = resources.GetControl<XRLabel>(nameof(this.lblPoNumberTitle));
            this.tcSSCC = resources.GetControl<XRTableCell>(nameof(this.tcSSCC));
            this.bcSscc = resources.GetControl<XRBarCode>(nameof(this.bcSscc));
            this.lblSsccCode = resources.GetControl<XRLabel>(nameof(this.lblSsccCode));
            this.lblUpcBarcode = resources.GetControl<XRLabel>(nameof(this.lblUpcBarcode));
            this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>(nameof(this.objectDataSource1));
            
            this.objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.Label.SsccLabel.SsccLabelDataSourceRow);
        }

        #endregion
    }
}

namespace OMS.Reports.Label.SoPoAddressLabel
{
    public partial class SoPoAddressLabelReport : XtraReport
    {
        #region Fields

        private TopMarginBand TopMargin = null!;
        private BottomMarginBand BottomMargin = null!;
        private DetailBand Detail = null!;
        private XRLabel label6 = null!;
        private XRLabel xrLabel1 = null!;
        private XRBarCode xrBarCode = null!;
        private XRLabel label5 = null!;
        private XRLabel label4 = null!;
        private XRLine line8 = null!;
        private XRLabel label3 = null!;
        private XRLabel label2 = null!;
        private XRLabel label1 = null!;
        private XRLabel lblBarcodeNumber = null!;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SoPoAddressLabelReport"/> class.
        /// </summary>
        public SoPoAddressLabelReport()
        {
            this.InitializeComponent();
        }

        #region Methods

        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, $"OMS.Reports.Label.SoPoAddressLabel.{nameof(SoPoAddressLabelReport)}.vsrepx");
            this.TopMargin = resources.GetControl<TopMarginBand>(nameof(this.TopMargin));
            this.BottomMargin = resources.GetControl<BottomMarginBand>(nameof(this.BottomMargin));
            this.Detail = resources.GetControl<DetailBand>(nameof(this.Detail));
            this.label6 = resources.GetControl<XRLabel>(nameof(this.label6));
            this.xrLabel1 = resources.GetControl<XRLabel>(nameof(this.xrLabel1));
            this.xrBarCode = resources.GetControl<XRBarCode>(nameof(this.xrBarCode));
            this.label5 = resources.GetControl<XRLabel>(nameof(this.label5));
            this.label4 = resources.GetControl<XRLabel>(nameof(this.label4));
            this.line8 = resources.GetControl<XRLine>(nameof(this.line8));
            this.label3 = resources.GetControl<XRLabel>(nameof(this.label3));
            this.label2 = resources.GetControl<XRLabel>(nameof(this.label2));
            this.label1 = resources.GetControl<XRLabel>(nameof(this.label1));
            this.lblBarcodeNumber = resources.GetControl<XRLabel>(nameof(this.lblBarcodeNumber));
        }

        #endregion
    }
}
