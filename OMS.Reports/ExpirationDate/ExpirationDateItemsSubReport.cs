/*
 * Defines the item table nested in the expiration date report, with a row of column titles and a
 * value row for quantity and unit, manufacturer part number, category, description, allocated
 * quantity and available quantity. Its controls and layout come from an embedded .vsrepx resource
 * named after the class's namespace and name. The constructor sets the item row type as the data
 * source schema, and ExpirationDateReport assigns the rows for each record before printing.
 */
using OMS.Reports.DataSources.ExpirationDateReport;
using DevExpress.XtraReports.UI;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.ExpirationDate
{
    /// <summary>
    /// Report for expiration date items
    /// </summary>
    public class ExpirationDateItemsSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private GroupHeaderBand GroupHeader1;
        private XRTable xrMainTable;
        private XRTableRow trValues;
        private XRTableCell xrTableCellQtyBefore;
        private XRTableCell xrTableCellUomBefore;
        private XRTableCell xrTableCellManufacturePartNumber;
        private XRTableCell xrTableCellCategory;
        private XRTableCell xrTableCellDescription;
        private XRTableCell xrTableCellAllocatedQty;
        private XRTableCell xrTableCellAvailableQty;
        private XRTable xrHeaderTable;
        private XRTableRow trTitles;
        private XRTableCell xrTableCellQtyTitleBefore;
        private XRTableCell xrTableCellUomTitleBefore;
        private XRTableCell xrTableCellManufacturePartnumberTitle;
        private XRTableCell xrTableCellCategoryTitle;
        private XRTableCell xrTableCellDescriptionTitle;
        private XRTableCell xrTableCellAllocatedQtyTitle;
        private XRTableCell xrTableCellAvailableQtyTitle;
        private ObjectDataSource objectDataSource1;
        /// <summary>
        /// Constructor
        /// </summary>
        public ExpirationDateItemsSubReport()
        {
            InitializeComponent();
            this.objectDataSource1.DataSource = typeof(ExpirationDateDataSourceItemRow);
        }

        #region Visual Studio Designer
        /// <summary>
        /// Each string must match a control name in the embedded layout, so renaming a control
        /// there requires renaming it here too.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, $"{typeof(ExpirationDateItemsSubReport).Namespace}.{nameof(ExpirationDateItemsSubReport)}.vsrepx");
            TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            GroupHeader1 = resources.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader1");
            xrMainTable = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            trValues = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trValues");
            xrTableCellQtyBefore = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyBefore");
            xrTableCellUomBefore = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUomBefore");
            xrTableCellManufacturePartNumber = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellManufacturePartNumber");
            xrTableCellCategory = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCategory");
            xrTableCellDescription = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDescription");
            xrTableCellAllocatedQty = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellAllocatedQty");
            xrTableCellAvailableQty = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellAvailableQty");
            xrHeaderTable = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            trTitles = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTitles");
            xrTableCellQtyTitleBefore = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyTitleBefore");
            xrTableCellUomTitleBefore = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUomTitleBefore");
            xrTableCellManufacturePartnumberTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellManufacturePartnumberTitle");
            xrTableCellCategoryTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCategoryTitle");
            xrTableCellDescriptionTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDescriptionTitle");
            xrTableCellAllocatedQtyTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellAllocatedQtyTitle");
            xrTableCellAvailableQtyTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellAvailableQtyTitle");
            objectDataSource1 = resources.GetDataSource<ObjectDataSource>("objectDataSource1");
        }

        #endregion

    }
}
