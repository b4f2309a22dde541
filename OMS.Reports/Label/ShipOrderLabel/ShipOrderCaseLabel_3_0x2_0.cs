/*
 * Prints a ship-order case label that shows a barcode and a combined item-information line, taking
 * its data from the first element of a ShipOrderCaseDataSource array. Just before printing,
 * OnBeforePrint joins the enabled item attributes into lblItemInfo and then calls
 * RemoveEmptyLabels. RemoveEmptyLabels hands each control, along with the negated form-builder
 * flag or caller property, to HideOrderControlsMethods.TryHideControls. The controls are bound by
 * name from an embedded layout resource in the constructor, and ShowItemLocation and
 * IsReserveLabel must be set before printing.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.Label.ShipOrder;
using OMS.Reports.DataSources.Label.ShipOrder.Case;
using System.ComponentModel;

namespace OMS.Reports.Label.ShipOrderLabel
{
    public class ShipOrderCaseLabel_3_0x2_0 : XtraReport, IShipOrderCaseLabel
    {
        #region Controls

        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private SubBand sbReserve;
        private SubBand sbLabel;
        private XRLabel lblSaleOrderNumber;
        private XRLabel lblCustomerName;
        private XRLabel label7;
        private XRLabel label1;
        private XRBarCode xrBarCode;
        private XRLabel lblBarcodeBorder;
        private XRLabel lblLocation;
        private XRLabel label2;
        private XRLabel lblItemInfo;
        private XRTable table1;
        private XRTable tAddress;
        private XRLabel label8;
        private XRTableRow tableRow2;
        private XRTableCell tableCell5;
        private XRTableCell tableCell6;
        private XRLabel lblCaseQty;
        private XRLabel lblCaseValue;
        private XRLabel lblCaseTitle;
        private XRLabel lblUomValue;
        private XRLabel lblUomTitle;
        private XRTableRow xrTableRow8;
        private XRTableRow xrTableRow9;
        private XRTableCell tcShipToTitle;
        private XRTableCell tableCell2;
        private XRLabel lblItemValue;
        private XRLabel lblItemTitle;

        #endregion

        #region Properties

        public bool ShowItemLocation { get; set; }

        /// <summary>
        /// When true, sbLabel receives a true condition, and when false, sbReserve does, so exactly
        /// one of the two sub-bands gets true.
        /// </summary>
        public bool IsReserveLabel { get; set; }

        public string UnitPerCaseName { get; set; }

        #endregion

        #region Constructor

        public ShipOrderCaseLabel_3_0x2_0()
        {
            InitializeComponent();
        }

        #endregion

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            // Any other DataSource type leaves lblItemInfo and the visibility conditions exactly
            // as the layout defines them.
            if (DataSource is ShipOrderCaseDataSource[] sources)
            {
                var source = sources[0];
                // A null first element returns before lblItemInfo is set or any control is passed
                // on, so the layout prints unchanged.
                if (source == null)
                {
                    return;
                }

                var fields = source.FormBuilderFields ?? new ShipOrderCaseFormBuilderDataSourceRow();
                // Builds a comma-separated list in a fixed order (manufacturer part number, parent
                // item name, brand, department, category), skipping any value whose flag is off or
                // that is null or empty.
                var itemInfo = string.Empty;
                if (fields.ShowManufacturerPartNumberColumn && !string.IsNullOrEmpty(source.ManufacturerPartNumber))
                {
                    itemInfo = source.ManufacturerPartNumber;
                }
                if (fields.ShowParentItemNameColumn && !string.IsNullOrEmpty(source.ParentItemName))
                {
                    // The empty check decides whether a separator is needed; for example, with
                    // only Brand "A" and Category "B" present and enabled, the result is "A, B".
                    itemInfo = string.IsNullOrEmpty(itemInfo) ? source.ParentItemName : itemInfo + ", " + source.ParentItemName;
                }
                if (fields.ShowBrandColumn && !string.IsNullOrEmpty(source.Brand))
                {
                    itemInfo = string.IsNullOrEmpty(itemInfo) ? source.Brand : itemInfo + ", " + source.Brand;
                }
                if (fields.ShowDepartmentColumn && !string.IsNullOrEmpty(source.Department))
                {
                    itemInfo = string.IsNullOrEmpty(itemInfo) ? source.Department : itemInfo + ", " + source.Department;
                }
                if (fields.ShowCategoryColumn && !string.IsNullOrEmpty(source.Category))
                {
                    itemInfo = string.IsNullOrEmpty(itemInfo) ? source.Category : itemInfo + ", " + source.Category;
                }

                // This text is set before RemoveEmptyLabels runs; it can be an empty string when
                // nothing is enabled or filled in.
                lblItemInfo.Text = itemInfo;

                RemoveEmptyLabels(source);
            }
        }

        #region Helpers

        /// <summary>
        /// Unlike the 3_0x1_0 label, this variant has a single location label controlled only by
        /// ShowItemLocation, plus barcode and units-per-case conditions.
        /// </summary>
        private void RemoveEmptyLabels(ShipOrderCaseDataSource source)
        {
            var fields = source.FormBuilderFields ?? new ShipOrderCaseFormBuilderDataSourceRow();

            HideOrderControlsMethods.TryHideControls(!fields.ShowItemBarcodeColumn, xrBarCode);
            HideOrderControlsMethods.TryHideControls(!fields.ShowItemNameColumn, lblItemTitle);
            HideOrderControlsMethods.TryHideControls(!fields.ShowItemNameColumn, lblItemValue);
            HideOrderControlsMethods.TryHideControls(!fields.ShowCaseColumn, lblCaseTitle);
            HideOrderControlsMethods.TryHideControls(!fields.ShowCaseColumn, lblCaseValue);
            HideOrderControlsMethods.TryHideControls(!fields.ShowUnitPerCaseColumn, lblCaseQty);
            HideOrderControlsMethods.TryHideControls(!fields.ShowUomColumn, lblUomTitle);
            HideOrderControlsMethods.TryHideControls(!fields.ShowUomColumn, lblUomValue);
            // ShowItemLocation is the only input here, because no form-builder location flag is
            // checked in this layout.
            HideOrderControlsMethods.TryHideControls(!ShowItemLocation, lblLocation);
            HideOrderControlsMethods.TryHideControls(IsReserveLabel, sbLabel);
            HideOrderControlsMethods.TryHideControls(!IsReserveLabel, sbReserve);
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Each name passed to GetControl must exist in the embedded layout resource and match the
        /// requested control type.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ShipOrderLabel.ShipOrderCaseLabel_3_0x2_0.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            sbReserve = initializer.GetControl<SubBand>("sbReserve");
            sbLabel = initializer.GetControl<SubBand>("sbLabel");
            lblSaleOrderNumber = initializer.GetControl<XRLabel>("lblSaleOrderNumber");
            lblCustomerName = initializer.GetControl<XRLabel>("lblCustomerName");
            label7 = initializer.GetControl<XRLabel>("label7");
            label1 = initializer.GetControl<XRLabel>("label1");
            xrBarCode = initializer.GetControl<XRBarCode>("xrBarCode");
            lblBarcodeBorder = initializer.GetControl<XRLabel>("lblBarcodeBorder");
            lblLocation = initializer.GetControl<XRLabel>("lblLocation");
            label2 = initializer.GetControl<XRLabel>("label2");
            lblItemInfo = initializer.GetControl<XRLabel>("lblItemInfo");
            table1 = initializer.GetControl<XRTable>("table1");
            tAddress = initializer.GetControl<XRTable>("tAddress");
            label8 = initializer.GetControl<XRLabel>("label8");
            tableRow2 = initializer.GetControl<XRTableRow>("tableRow2");
            tableCell5 = initializer.GetControl<XRTableCell>("tableCell5");
            tableCell6 = initializer.GetControl<XRTableCell>("tableCell6");
            lblCaseQty = initializer.GetControl<XRLabel>("lblCaseQty");
            lblCaseValue = initializer.GetControl<XRLabel>("lblCaseValue");
            lblCaseTitle = initializer.GetControl<XRLabel>("lblCaseTitle");
            lblUomValue = initializer.GetControl<XRLabel>("lblUomValue");
            lblUomTitle = initializer.GetControl<XRLabel>("lblUomTitle");
            xrTableRow8 = initializer.GetControl<XRTableRow>("xrTableRow8");
            xrTableRow9 = initializer.GetControl<XRTableRow>("xrTableRow9");
            tcShipToTitle = initializer.GetControl<XRTableCell>("tcShipToTitle");
            tableCell2 = initializer.GetControl<XRTableCell>("tableCell2");
            lblItemValue = initializer.GetControl<XRLabel>("lblItemValue");
            lblItemTitle = initializer.GetControl<XRLabel>("lblItemTitle");
        }

        #endregion
    }
}
