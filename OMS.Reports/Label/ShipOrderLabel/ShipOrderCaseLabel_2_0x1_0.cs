/*
 * Prints a variant of the shipping-case label that has the same three caller-set properties and
 * loads its layout and controls by name from its own resource. At print time OnBeforePrint takes
 * the first bound row and passes the item and location labels and two alternative bands to
 * TryHideControls. The conditions come only from the row's form-builder flags and the properties,
 * with no checks for empty values.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.Label.ShipOrder;
using System.ComponentModel;

namespace OMS.Reports.Label.ShipOrderLabel
{
    public class ShipOrderCaseLabel_2_0x1_0 : XtraReport, IShipOrderCaseLabel
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private SubBand sbReserve;
        private SubBand sbLabel;
        private XRLabel lblCustomerName;
        private XRLabel lblSaleOrderNumber;
        private XRLabel label7;
        private XRTable table2;
        private XRLabel label8;
        private XRTable tAddress;
        private XRTableRow tableRow1;
        private XRTableCell tableCell3;
        private XRTableCell tableCell4;
        private XRTableRow xrTableRow8;
        private XRTableRow xrTableRow9;
        private XRTableCell tcShipToTitle;
        private XRTableCell tableCell1;
        private XRLabel lblLocationValue;
        private XRLabel lblLocationTitle;
        private XRTableCell tableCell2;
        private XRLabel lblItemValue;
        private XRLabel lblItemTitle;
        private ObjectDataSource objectDataSource1;

        public ShipOrderCaseLabel_2_0x1_0()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is read only at print time, and false gives both location labels a true condition
        /// whatever the layout flag says.
        /// </summary>
        public bool ShowItemLocation { get; set; }

        /// <summary>
        /// This picks between the normal label band and the reserve band.
        /// </summary>
        public bool IsReserveLabel { get; set; }

        public string UnitPerCaseName { get; set; }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            
            // When the binding is not a ShipOrderCaseDataSource array no section is touched;
            // otherwise the first row's flags apply to every row.
            if (DataSource is ShipOrderCaseDataSource[] data)
            {
                RemoveEmptyLabels(data[0]);
            }
        }
        
        private void RemoveEmptyLabels(ShipOrderCaseDataSource source)
        {
            // Missing form-builder settings fall back to a new settings row, so the flag reads
            // never meet null.
            var headers = source.FormBuilderFields ?? new Reports.DataSources.Label.ShipOrder.Case.ShipOrderCaseFormBuilderDataSourceRow();
            
            HideOrderControlsMethods.TryHideControls(!headers.ShowItemNameColumn, lblItemTitle);
            HideOrderControlsMethods.TryHideControls(!headers.ShowItemNameColumn, lblItemValue);
            // The location title and value each get two calls, one for the layout flag and one for
            // ShowItemLocation, instead of a single combined condition.
            HideOrderControlsMethods.TryHideControls(!headers.ShowLocationColumn, lblLocationTitle);
            HideOrderControlsMethods.TryHideControls(!headers.ShowLocationColumn, lblLocationValue);
            HideOrderControlsMethods.TryHideControls(!ShowItemLocation, lblLocationTitle);
            HideOrderControlsMethods.TryHideControls(!ShowItemLocation, lblLocationValue);
            // sbLabel and sbReserve get opposite conditions, so only one of them receives true.
            HideOrderControlsMethods.TryHideControls(IsReserveLabel, sbLabel);
            HideOrderControlsMethods.TryHideControls(!IsReserveLabel, sbReserve);
        }

        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.Label.ShipOrderLabel.ShipOrderCaseLabel_2_0x1_0.vsrepx");

            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            sbReserve = initializer.GetControl<SubBand>("sbReserve");
            sbLabel = initializer.GetControl<SubBand>("sbLabel");
            lblCustomerName = initializer.GetControl<XRLabel>("lblCustomerName");
            lblSaleOrderNumber = initializer.GetControl<XRLabel>("lblSaleOrderNumber");
            label7 = initializer.GetControl<XRLabel>("label7");
            table2 = initializer.GetControl<XRTable>("table2");
            label8 = initializer.GetControl<XRLabel>("label8");
            tAddress = initializer.GetControl<XRTable>("tAddress");
            tableRow1 = initializer.GetControl<XRTableRow>("tableRow1");
            tableCell3 = initializer.GetControl<XRTableCell>("tableCell3");
            tableCell4 = initializer.GetControl<XRTableCell>("tableCell4");
            xrTableRow8 = initializer.GetControl<XRTableRow>("xrTableRow8");
            xrTableRow9 = initializer.GetControl<XRTableRow>("xrTableRow9");
            tcShipToTitle = initializer.GetControl<XRTableCell>("tcShipToTitle");
            tableCell1 = initializer.GetControl<XRTableCell>("tableCell1");
            lblLocationValue = initializer.GetControl<XRLabel>("lblLocationValue");
            lblLocationTitle = initializer.GetControl<XRLabel>("lblLocationTitle");
            tableCell2 = initializer.GetControl<XRTableCell>("tableCell2");
            lblItemValue = initializer.GetControl<XRLabel>("lblItemValue");
            lblItemTitle = initializer.GetControl<XRLabel>("lblItemTitle");
            objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(ShipOrderCaseDataSource);
        }
    }
}
