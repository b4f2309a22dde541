/*
 * Defines the item table printed inside the FedEx international sale order report, made of a table
 * of column titles and a value row with cells for quantity, unit, unit value, description, weight
 * and total value. InitializeComponent loads the layout and controls from an embedded .vsrepx
 * resource. The constructor then gives the object data source the item row type as its schema, and
 * the parent report sets the actual item list before each print.
 */
using OMS.Reports.DataSources.Ecommerce.FedExInternational;
using DevExpress.XtraReports.UI;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.Ecommerce.FedExInternationalReport
{
    /// <summary>
    /// Report for sale order items
    /// </summary>
    public class FedExInternationalItemsSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        private TopMarginBand topMarginBand1;
        private DetailBand detailBand1;
        private BottomMarginBand bottomMarginBand1;
        private GroupHeaderBand GroupHeader1;
        private XRTable xrMainTable;
        private XRTableRow xrTableRowValue;
        private XRTableCell xrTableCellQty;
        private XRTableCell xrTableCellUom;
        private XRTableCell xrTableCellUnitValue;
        private XRTableCell xrTableCellDescription;
        private XRTableCell xrTableCellWeight;
        private XRTableCell xrTableCellTotalValue;
        private XRTable xrHeaderTable;
        private XRTableRow xrTableRow2;
        private XRTableCell xrTableCellQtyTitle;
        private XRTableCell xrTableCellUomTitle;
        private XRTableCell xrTableCellUnitValueTitle;
        private XRTableCell xrTableCellDescriptionTitle;
        private XRTableCell xrTableCellWeightTitle;
        private XRTableCell xrTableCellTotalValueTitle;
        private ObjectDataSource objectDataSource1;
        /// <summary>
        /// Constructor
        /// </summary>
        public FedExInternationalItemsSubReport()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because objectDataSource1 is only assigned
            // there. A type rather than an instance supplies the field schema, not rows.
            this.objectDataSource1.DataSource = typeof(FedExInternationalDataSourceItemRow);
        }

        #region Visual Studio Designer
        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, $"{typeof(FedExInternationalItemsSubReport).Namespace}.{nameof(FedExInternationalItemsSubReport)}.vsrepx");
            topMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
            detailBand1 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
            bottomMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
            GroupHeader1 = resources.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader1");
            xrMainTable = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            xrTableRowValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRowValue");
            xrTableCellQty = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQty");
            xrTableCellUom = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUom");
            xrTableCellUnitValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUnitValue");
            xrTableCellDescription = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDescription");
            xrTableCellWeight = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellWeight");
            xrTableCellTotalValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellTotalValue");
            xrHeaderTable = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            xrTableRow2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow2");
            xrTableCellQtyTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyTitle");
            xrTableCellUomTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUomTitle");
            xrTableCellUnitValueTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUnitValueTitle");
            xrTableCellDescriptionTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDescriptionTitle");
            xrTableCellWeightTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellWeightTitle");
            xrTableCellTotalValueTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellTotalValueTitle");
            objectDataSource1 = resources.GetDataSource<ObjectDataSource>("objectDataSource1");
        }

        #endregion
    }
}
