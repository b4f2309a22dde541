/*
 * Innermost level of the item-allocation report, a table row of detail cells whose data source
 * ItemAllocationItemSubReport sets to the current row's Items, with its layout loaded from a
 * .vsrepx resource.
 */
using DevExpress.XtraReports.UI;

namespace OMS.Reports.ItemAllocationDetails
{
    public class ItemAllocationItemItemSubReport : XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private XRTable table1;
        private XRTableRow trItemDetails;
        private XRTableCell tcIndex;
        private XRTableCell tcWarehouse;
        private XRTableCell tcNumber;
        private XRTableCell tcCustomer;
        private XRTableCell tcQty;
        private XRTableCell tcLocation;

        public ItemAllocationItemItemSubReport()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ItemAllocationDetails.ItemAllocationItemItemSubReport.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            table1 = initializer.GetControl<XRTable>("table1");
            trItemDetails = initializer.GetControl<XRTableRow>("trItemDetails");
            tcIndex = initializer.GetControl<XRTableCell>("tcIndex");
            tcWarehouse = initializer.GetControl<XRTableCell>("tcWarehouse");
            tcNumber = initializer.GetControl<XRTableCell>("tcNumber");
            tcCustomer = initializer.GetControl<XRTableCell>("tcCustomer");
            tcQty = initializer.GetControl<XRTableCell>("tcQty");
            tcLocation = initializer.GetControl<XRTableCell>("tcLocation");
        }
    }
}
