/*
 * Label report whose table of cells, labels and three barcodes is loaded by name from an embedded
 * layout and bound to PelvevexLabelDataSourceRow. Before printing, it reads the first row of an
 * array data source and, for each optional field that is null or empty, passes the matching
 * barcode or label to a shared hide helper. The decision is made once per print from that first
 * row, so later rows in the array do not affect it.
 */
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Reports.DataSources.Label.PelvevexLabel;
using OMS.Reports.Core.Extensions;

namespace OMS.Reports.Label.PelvevexLabel
{
    public class PelvevexLabelReport : DevExpress.XtraReports.UI.XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private XRTable tData;
        private XRTableRow tableRow1;
        private XRTableRow tableRow2;
        private XRTableRow tableRow3;
        private XRTableRow tableRow4;
        private XRTableRow tableRow5;
        private XRTableCell tcFrom;
        private XRTableCell tcTo;
        private XRLabel lblFromTitle;
        private XRLabel lblToValue;
        private XRLabel lblToTitle;
        private XRTableCell tcShipToPost;
        private XRTableCell tcCarrier;
        private XRBarCode bcShipToPost;
        private XRLabel lblShipToPostValue;
        private XRLabel lblShipToPostTitle;
        private XRLabel lblBillOfLadingTitle;
        private XRLabel lblProTitle;
        private XRLabel lblCarrierTitle;
        private XRTableCell tcPoNumber;
        private XRLabel lblSos;
        private XRLabel lblShipUnitCount;
        private XRLabel lblPoNumber;
        private XRTableCell tcFor;
        private XRTableCell tcForNumber;
        private XRBarCode bcFor;
        private XRLabel lblForValue;
        private XRLabel lblForTitle;
        private XRLabel lblForId;
        private XRTableCell tcSSCC;
        private XRLabel lblBlackLine;
        private XRBarCode bcSscc;
        private XRLabel lblSsccValue;
        private XRLabel lblSsccTitle;
        private ObjectDataSource objectDataSource1;

        public PelvevexLabelReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base handler runs first; the DataSource is then read as a row array, so a source of
        /// any other type, a null source or an empty array skips the hide step entirely.
        /// </summary>
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            var dataSource = DataSource as PelvevexLabelDataSourceRow[];
            if (dataSource is not null && dataSource.Length > 0)
            {
                RemoveEmptyLabels(dataSource[0]);
            }
        }

        /// <summary>
        /// Each call pairs one control with a null-or-empty test on a row field; for example, a row
        /// with ShipToZipCode "" and the other fields set yields a true test only for bcShipToPost.
        /// </summary>
        private void RemoveEmptyLabels(PelvevexLabelDataSourceRow source)
        {
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.ShipToZipCode), bcShipToPost);
            // bcFor and lblForId share the PartnerPersonPlaceId test, so both always get the same
            // condition.
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.PartnerPersonPlaceId), bcFor);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.PartnerPersonPlaceId), lblForId);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.SsccCode), bcSscc);
        }

        #region Designer generated code

        private void InitializeComponent()
        {
            ReportInitializer reportInitializer = new(this, "OMS.Reports.Label.PelvevexLabel.PelvevexLabelReport.vsrepx");
            this.TopMargin = reportInitializer.GetControl<TopMarginBand>("TopMargin");
            this.BottomMargin = reportInitializer.GetControl<BottomMarginBand>("BottomMargin");
            this.Detail = reportInitializer.GetControl<DetailBand>("Detail");
            this.tData = reportInitializer.GetControl<XRTable>("tData");
            this.tableRow1 = reportInitializer.GetControl<XRTableRow>("tableRow1");
            this.tableRow2 = reportInitializer.GetControl<XRTableRow>("tableRow2");
            this.tableRow3 = reportInitializer.GetControl<XRTableRow>("tableRow3");
            this.tableRow4 = reportInitializer.GetControl<XRTableRow>("tableRow4");
            this.tableRow5 = reportInitializer.GetControl<XRTableRow>("tableRow5");
            this.tcFrom = reportInitializer.GetControl<XRTableCell>("tcFrom");
            this.tcTo = reportInitializer.GetControl<XRTableCell>("tcTo");
            this.lblFromTitle = reportInitializer.GetControl<XRLabel>("lblFromTitle");
            this.lblToValue = reportInitializer.GetControl<XRLabel>("lblToValue");
            this.lblToTitle = reportInitializer.GetControl<XRLabel>("lblToTitle");
            this.tcShipToPost = reportInitializer.GetControl<XRTableCell>("tcShipToPost");
            this.tcCarrier = reportInitializer.GetControl<XRTableCell>("tcCarrier");
            this.bcShipToPost = reportInitializer.GetControl<XRBarCode>("bcShipToPost");
            this.lblShipToPostValue = reportInitializer.GetControl<XRLabel>("lblShipToPostValue");
            this.lblShipToPostTitle = reportInitializer.GetControl<XRLabel>("lblShipToPostTitle");
            this.lblBillOfLadingTitle = reportInitializer.GetControl<XRLabel>("lblBillOfLadingTitle");
            this.lblProTitle = reportInitializer.GetControl<XRLabel>("lblProTitle");
            this.lblCarrierTitle = reportInitializer.GetControl<XRLabel>("lblCarrierTitle");
            this.tcPoNumber = reportInitializer.GetControl<XRTableCell>("tcPoNumber");
            this.lblSos = reportInitializer.GetControl<XRLabel>("lblSos");
            this.lblShipUnitCount = reportInitializer.GetControl<XRLabel>("lblShipUnitCount");
            this.lblPoNumber = reportInitializer.GetControl<XRLabel>("lblPoNumber");
            this.tcFor = reportInitializer.GetControl<XRTableCell>("tcFor");
            this.tcForNumber = reportInitializer.GetControl<XRTableCell>("tcForNumber");
            this.bcFor = reportInitializer.GetControl<XRBarCode>("bcFor");
            this.lblForValue = reportInitializer.GetControl<XRLabel>("lblForValue");
            this.lblForTitle = reportInitializer.GetControl<XRLabel>("lblForTitle");
            this.lblForId = reportInitializer.GetControl<XRLabel>("lblForId");
            this.tcSSCC = reportInitializer.GetControl<XRTableCell>("tcSSCC");
            this.lblBlackLine = reportInitializer.GetControl<XRLabel>("lblBlackLine");
            this.bcSscc = reportInitializer.GetControl<XRBarCode>("bcSscc");
            this.lblSsccValue = reportInitializer.GetControl<XRLabel>("lblSsccValue");
            this.lblSsccTitle = reportInitializer.GetControl<XRLabel>("lblSsccTitle");
            this.objectDataSource1 = reportInitializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataSource = typeof(PelvevexLabelDataSourceRow);
        }
        #endregion
    }
}
