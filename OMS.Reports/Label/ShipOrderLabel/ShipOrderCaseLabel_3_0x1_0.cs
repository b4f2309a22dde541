/*
 * Prints a single ship-order case label and, before it prints, hides parts of the layout according
 * to the first data source's form-builder flags and the caller's properties. The layout comes from
 * an embedded layout resource, and its named controls are bound to fields when the report is
 * constructed. OnBeforePrint hands the first element of the data source array to
 * RemoveEmptyLabels, which passes a condition and a control to
 * HideOrderControlsMethods.TryHideControls once per control.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.Label.ShipOrder;
using OMS.Reports.DataSources.Label.ShipOrder.Case;
using System.ComponentModel;

namespace OMS.Reports.Label.ShipOrderLabel
{
    public class ShipOrderCaseLabel_3_0x1_0 : XtraReport, IShipOrderCaseLabel
    {
        #region Controls

        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private SubBand sbReserve;
        private SubBand sbLabel;
        private XRLabel lblCustomerName;
        private XRLabel lblSaleOrdernumber;
        private XRLabel label7;
        private XRLabel label8;
        private XRTable tAddress;
        private XRTable table1;
        private XRTableRow xrTableRow8;
        private XRTableRow xrTableRow9;
        private XRTableCell tcShipToTitle;
        private XRTableCell tableCell1;
        private XRLabel lblLocationValue;
        private XRLabel lblLocationTitle;
        private XRTableCell tableCell2;
        private XRLabel lblItemValue;
        private XRLabel lblItemTitle;
        private XRTableRow tableRow2;
        private XRTableCell tableCell5;
        private XRTableCell tableCell6;
        private XRLabel lblCaseValue;
        private XRLabel lblCaseTitle;
        private XRLabel lblUomValue;
        private XRLabel lblUomTitle;

        #endregion

        #region Properties

        /// <summary>
        /// Read only during OnBeforePrint, so it must be set before printing; when false, both
        /// location labels get a true condition even if the form-builder location flag is on.
        /// </summary>
        public bool ShowItemLocation { get; set; }

        /// <summary>
        /// Chooses the layout variant: true gives sbLabel the true condition, while false gives it
        /// to the customer name, the sale order number and sbReserve.
        /// </summary>
        public bool IsReserveLabel { get; set; }

        public string UnitPerCaseName { get; set; }

        #endregion

        #region Constructor

        public ShipOrderCaseLabel_3_0x1_0()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// The pattern match does nothing unless DataSource is a ShipOrderCaseDataSource array;
        /// only the first element is used.
        /// </summary>
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            if (DataSource is ShipOrderCaseDataSource[] sources)
            {
                RemoveEmptyLabels(sources[0]);
            }
        }

        #region Helpers

        /// <summary>
        /// A null FormBuilderFields is replaced by a default row, so the flag reads below never
        /// dereference null.
        /// </summary>
        private void RemoveEmptyLabels(ShipOrderCaseDataSource source)
        {
            var fields = source.FormBuilderFields ?? new ShipOrderCaseFormBuilderDataSourceRow();

            HideOrderControlsMethods.TryHideControls(!fields.ShowItemNameColumn, lblItemTitle);
            HideOrderControlsMethods.TryHideControls(!fields.ShowItemNameColumn, lblItemValue);
            HideOrderControlsMethods.TryHideControls(!fields.ShowCaseColumn, lblCaseTitle);
            HideOrderControlsMethods.TryHideControls(!fields.ShowCaseColumn, lblCaseValue);
            HideOrderControlsMethods.TryHideControls(!fields.ShowUomColumn, lblUomTitle);
            HideOrderControlsMethods.TryHideControls(!fields.ShowUomColumn, lblUomValue);
            HideOrderControlsMethods.TryHideControls(!fields.ShowLocationColumn, lblLocationTitle);
            HideOrderControlsMethods.TryHideControls(!fields.ShowLocationColumn, lblLocationValue);
            // The location labels are passed a second time, so either the form-builder flag or
            // ShowItemLocation being false gives them a true condition.
            HideOrderControlsMethods.TryHideControls(!ShowItemLocation, lblLocationTitle);
            HideOrderControlsMethods.TryHideControls(!ShowItemLocation, lblLocationValue);
            // The conditions are opposite, so exactly one of sbLabel and sbReserve receives true.
            HideOrderControlsMethods.TryHideControls(IsReserveLabel, sbLabel);
            HideOrderControlsMethods.TryHideControls(!IsReserveLabel, lblCustomerName);
            HideOrderControlsMethods.TryHideControls(!IsReserveLabel, lblSaleOrdernumber);
            HideOrderControlsMethods.TryHideControls(!IsReserveLabel, sbReserve);
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Control names must match those in the embedded layout resource; the constructor calls
        /// this method, so every field is assigned before OnBeforePrint reads them.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ShipOrderLabel.ShipOrderCaseLabel_3_0x1_0.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            sbReserve = initializer.GetControl<SubBand>("sbReserve");
            sbLabel = initializer.GetControl<SubBand>("sbLabel");
            lblCustomerName = initializer.GetControl<XRLabel>("lblCustomerName");
            lblSaleOrdernumber = initializer.GetControl<XRLabel>("lblSaleOrdernumber");
            label7 = initializer.GetControl<XRLabel>("label7");
            label8 = initializer.GetControl<XRLabel>("label8");
            tAddress = initializer.GetControl<XRTable>("tAddress");
            table1 = initializer.GetControl<XRTable>("table1");
            xrTableRow8 = initializer.GetControl<XRTableRow>("xrTableRow8");
            xrTableRow9 = initializer.GetControl<XRTableRow>("xrTableRow9");
            tcShipToTitle = initializer.GetControl<XRTableCell>("tcShipToTitle");
            tableCell1 = initializer.GetControl<XRTableCell>("tableCell1");
            lblLocationValue = initializer.GetControl<XRLabel>("lblLocationValue");
            lblLocationTitle = initializer.GetControl<XRLabel>("lblLocationTitle");
            tableCell2 = initializer.GetControl<XRTableCell>("tableCell2");
            lblItemValue = initializer.GetControl<XRLabel>("lblItemValue");
            lblItemTitle = initializer.GetControl<XRLabel>("lblItemTitle");
            tableRow2 = initializer.GetControl<XRTableRow>("tableRow2");
            tableCell5 = initializer.GetControl<XRTableCell>("tableCell5");
            tableCell6 = initializer.GetControl<XRTableCell>("tableCell6");
            lblCaseValue = initializer.GetControl<XRLabel>("lblCaseValue");
            lblCaseTitle = initializer.GetControl<XRLabel>("lblCaseTitle");
            lblUomValue = initializer.GetControl<XRLabel>("lblUomValue");
            lblUomTitle = initializer.GetControl<XRLabel>("lblUomTitle");
        }

        #endregion
    }
}
