/*
 * Prints a shipping-case label whose sections are switched off for each report from settings
 * carried on the bound data. InitializeComponent loads the layout resource, binds each field to
 * the control of the same name and types the object data source as ShipOrderCaseDataSource. At
 * print time OnBeforePrint takes the first bound row. It passes each optional section to
 * TryHideControls with a condition built from that row's form-builder flags, empty values and the
 * caller-set properties, then may retitle the units-per-case row. A separate BeforePrint handler
 * moves the ship-to label for blind printing.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.Label.ShipOrder;
using System.ComponentModel;

namespace OMS.Reports.Label.ShipOrderLabel
{
    public class ShipOrderCaseLabel : XtraReport, IShipOrderCaseLabel
    {
        /// <summary>
        /// Each field is assigned in InitializeComponent from the layout control whose name string
        /// matches, so those strings must agree with the layout.
        /// </summary>
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private PageFooterBand PageFooter;
        private XRLabel lblAddressFrom;
        private XRLabel lblAddressTo;
        private SubBand sbSaleOrder;
        private SubBand sbCustomerPo;
        private SubBand sbBarcode;
        private SubBand sbBarcodeEmpty;
        private SubBand sbInfo;
        private SubBand sbReserve;
        private XRLabel lblSaleOrdetNumberTitle;
        private XRLabel lblSaleOrdetNumberValue;
        private XRLabel lblCustomerPoNumberValue;
        private XRLabel lblCustomerPoNumberTitle;
        private XRLabel lblBarcodeMargin;
        private XRBarCode xrOrderBarCode;
        private XRLabel lblBarcodeEmpty;
        private XRTable tAddress;
        private XRTableRow trShippingInstrutions;
        private XRTableRow trItem;
        private XRTableRow trTag;
        private XRTableRow trManufacturerPartNumber;
        private XRTableRow trParentItem;
        private XRTableRow trBrand;
        private XRTableRow trDepartment;
        private XRTableRow trCategory;
        private XRTableRow trLocation;
        private XRTableRow trUnitsPerCase;
        private XRTableRow trTotal;
        private XRTableCell tcShippingInstrutions;
        private XRTableCell tcItem;
        private XRRichText richText2;
        private XRTableCell tvcTagTitle;
        private XRTableCell tcTagValue;
        private XRTableCell tcManufaturerPartNumberTitle;
        private XRTableCell tcManufaturerPartNumberValue;
        private XRTableCell tcParentItemTitle;
        private XRTableCell tcParentItemValue;
        private XRTableCell tcBrandTitle;
        private XRTableCell tcBrandValue;
        private XRTableCell tcDepartmentTitle;
        private XRTableCell tcDepartmentValue;
        private XRTableCell tcCategoryTitle;
        private XRTableCell tcCategoryValue;
        private XRTableCell tcLocationTitle;
        private XRTableCell tcLocationValue;
        private XRTableCell tcUnitsPerCaseTitle;
        private XRTableCell tUnitsPerCaseValue;
        private XRTableCell tcTotalQty;
        private XRTableCell tcTotalCartons;
        private XRRichText rtDescription;
        private XRRichText richText1;
        private XRLabel label3;
        private XRLabel label1;
        private ObjectDataSource objectDataSource1;

        public ShipOrderCaseLabel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is read only when printing starts, and false alone makes the location row's
        /// condition true.
        /// </summary>
        public bool ShowItemLocation { get; set; }
        /// <summary>
        /// When true, the info band and page footer get true conditions and the reserve band gets a
        /// false one; when false it is the reverse.
        /// </summary>
        public bool IsReserveLabel { get; set; }
        /// <summary>
        /// When non-empty, this replaces the units-per-case title, so "Box" gives "Box:"; null or
        /// empty keeps the layout's title.
        /// </summary>
        public string UnitPerCaseName { get; set; }
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // The cast yields null for any binding other than a ShipOrderCaseDataSource array, and
            // then no section is touched.
            var data = DataSource as ShipOrderCaseDataSource[];

            if (data != null)
            {
                // Visibility is settled once from the first row, so every row of this report
                // prints with the same sections.
                RemoveEmptyLabels(data[0]);
            }

            if (!string.IsNullOrEmpty(UnitPerCaseName))
            {
                tcUnitsPerCaseTitle.Text = UnitPerCaseName + ":";
            }
        }
        
        private void RemoveEmptyLabels(ShipOrderCaseDataSource source)
        {
            // A row without form-builder settings falls back to a freshly built settings row, so
            // the flag reads below never meet null.
            var headers = source.FormBuilderFields ?? new Reports.DataSources.Label.ShipOrder.Case.ShipOrderCaseFormBuilderDataSourceRow();

            // True only when item name and description are both off; with the name off but the
            // description on, it is false.
            var itemLabels = !headers.ShowItemNameColumn && !headers.ShowDescriptionColumn;
            
            // Blind print or blind shipping also makes the sender address condition true, even
            // with its column on.
            HideOrderControlsMethods.TryHideControls(!headers.ShowAddressFromColumn || source.IsBlindPrint || source.BlindShipping, lblAddressFrom);
            HideOrderControlsMethods.TryHideControls(!headers.ShowAddressToColumn, lblAddressTo);
            HideOrderControlsMethods.TryHideControls(!headers.ShowSaleOrderNumberColumn || string.IsNullOrEmpty(source.SaleOrderNumber) || source.IsBlindPrint, sbSaleOrder);
            HideOrderControlsMethods.TryHideControls(!headers.ShowCustomerPoNumberColumn || string.IsNullOrEmpty(source.CustomerPONumber), sbCustomerPo);
            // The barcode and its empty placeholder get opposite conditions, so exactly one of the
            // pair receives true.
            HideOrderControlsMethods.TryHideControls(!headers.ShowItemBarcodeColumn, sbBarcode);
            HideOrderControlsMethods.TryHideControls(headers.ShowItemBarcodeColumn, sbBarcodeEmpty);
            // Most rows below pair their column flag with an emptiness check, so a field that is
            // enabled but blank still gets a true condition.
            HideOrderControlsMethods.TryHideControls(!headers.ShowShippingInstructionsColumn || string.IsNullOrEmpty(source.ShippingInstructions), trShippingInstrutions);
            HideOrderControlsMethods.TryHideControls(itemLabels, trItem);
            HideOrderControlsMethods.TryHideControls(!headers.ShowTagColumn || string.IsNullOrEmpty(source.Tag), trTag);
            HideOrderControlsMethods.TryHideControls(!headers.ShowManufacturerPartNumberColumn || string.IsNullOrEmpty(source.ManufacturerPartNumber), trManufacturerPartNumber);
            HideOrderControlsMethods.TryHideControls(!headers.ShowParentItemNameColumn || string.IsNullOrEmpty(source.ParentItemName), trParentItem);
            HideOrderControlsMethods.TryHideControls(!headers.ShowBrandColumn || string.IsNullOrEmpty(source.Brand), trBrand);
            HideOrderControlsMethods.TryHideControls(!headers.ShowDepartmentColumn || string.IsNullOrEmpty(source.Department), trDepartment);
            HideOrderControlsMethods.TryHideControls(!headers.ShowCategoryColumn || string.IsNullOrEmpty(source.Category), trCategory);
            // Location needs its column flag, ShowItemLocation and a non-empty ItemLocation, and
            // if any one is missing the condition is true.
            HideOrderControlsMethods.TryHideControls(!headers.ShowLocationColumn || !ShowItemLocation || string.IsNullOrEmpty(source.ItemLocation), trLocation);
            HideOrderControlsMethods.TryHideControls(!headers.ShowUnitPerCaseColumn, trUnitsPerCase);
            // PageFooter is passed again below with IsReserveLabel, so both reserve labels and
            // labels without the case column give it a true condition.
            HideOrderControlsMethods.TryHideControls(!headers.ShowCaseColumn, PageFooter);
            // Totals are handled cell by cell, so quantity and cartons are switched independently.
            HideOrderControlsMethods.TryHideControls(!headers.ShowTotalQtyColumn, tcTotalQty);
            HideOrderControlsMethods.TryHideControls(!headers.ShowCartonsColumn, tcTotalCartons);
            HideOrderControlsMethods.TryHideControls(IsReserveLabel, sbInfo);
            HideOrderControlsMethods.TryHideControls(IsReserveLabel, PageFooter);
            HideOrderControlsMethods.TryHideControls(!IsReserveLabel, sbReserve);
        }

        /// <summary>
        /// For a blind-print row the label goes to (15, 0), otherwise to (15, 20); x stays 15
        /// either way.
        /// </summary>
        private void lblAddressTo_BeforePrint(object sender, CancelEventArgs e)
        {
            var source = GetCurrentRow() as ShipOrderCaseDataSource;

            // Nothing moves when the sender is not a label or the current row is not a
            // ShipOrderCaseDataSource.
            if (!(sender is XRLabel label) || source == null)
            {
                return;
            }

            if (source.IsBlindPrint)
            {
                label.Location = new System.Drawing.Point(15, 0);
                return;
            }

            label.Location = new System.Drawing.Point(15, 20);
        }

        /// <summary>
        /// Fields are filled by control name from the named layout resource, and setting the data
        /// source to the ShipOrderCaseDataSource type gives the report that class's members as its
        /// schema.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.Label.ShipOrderLabel.ShipOrderCaseLabel.vsrepx");

            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            PageFooter = initializer.GetControl<PageFooterBand>("PageFooter");
            lblAddressFrom = initializer.GetControl<XRLabel>("lblAddressFrom");
            lblAddressTo = initializer.GetControl<XRLabel>("lblAddressTo");
            sbSaleOrder = initializer.GetControl<SubBand>("sbSaleOrder");
            sbCustomerPo = initializer.GetControl<SubBand>("sbCustomerPo");
            sbBarcode = initializer.GetControl<SubBand>("sbBarcode");
            sbBarcodeEmpty = initializer.GetControl<SubBand>("sbBarcodeEmpty");
            sbInfo = initializer.GetControl<SubBand>("sbInfo");
            sbReserve = initializer.GetControl<SubBand>("sbReserve");
            lblSaleOrdetNumberTitle = initializer.GetControl<XRLabel>("lblSaleOrdetNumberTitle");
            lblSaleOrdetNumberValue = initializer.GetControl<XRLabel>("lblSaleOrdetNumberValue");
            lblCustomerPoNumberValue = initializer.GetControl<XRLabel>("lblCustomerPoNumberValue");
            lblCustomerPoNumberTitle = initializer.GetControl<XRLabel>("lblCustomerPoNumberTitle");
            lblBarcodeMargin = initializer.GetControl<XRLabel>("lblBarcodeMargin");
            xrOrderBarCode = initializer.GetControl<XRBarCode>("xrOrderBarCode");
            lblBarcodeEmpty = initializer.GetControl<XRLabel>("lblBarcodeEmpty");
            tAddress = initializer.GetControl<XRTable>("tAddress");
            trShippingInstrutions = initializer.GetControl<XRTableRow>("trShippingInstrutions");
            trItem = initializer.GetControl<XRTableRow>("trItem");
            trTag = initializer.GetControl<XRTableRow>("trTag");
            trManufacturerPartNumber = initializer.GetControl<XRTableRow>("trManufacturerPartNumber");
            trParentItem = initializer.GetControl<XRTableRow>("trParentItem");
            trBrand = initializer.GetControl<XRTableRow>("trBrand");
            trDepartment = initializer.GetControl<XRTableRow>("trDepartment");
            trCategory = initializer.GetControl<XRTableRow>("trCategory");
            trLocation = initializer.GetControl<XRTableRow>("trLocation");
            trUnitsPerCase = initializer.GetControl<XRTableRow>("trUnitsPerCase");
            trTotal = initializer.GetControl<XRTableRow>("trTotal");
            tcShippingInstrutions = initializer.GetControl<XRTableCell>("tcShippingInstrutions");
            tcItem = initializer.GetControl<XRTableCell>("tcItem");
            richText2 = initializer.GetControl<XRRichText>("richText2");
            tvcTagTitle = initializer.GetControl<XRTableCell>("tvcTagTitle");
            tcTagValue = initializer.GetControl<XRTableCell>("tcTagValue");
            tcManufaturerPartNumberTitle = initializer.GetControl<XRTableCell>("tcManufaturerPartNumberTitle");
            tcManufaturerPartNumberValue = initializer.GetControl<XRTableCell>("tcManufaturerPartNumberValue");
            tcParentItemTitle = initializer.GetControl<XRTableCell>("tcParentItemTitle");
            tcParentItemValue = initializer.GetControl<XRTableCell>("tcParentItemValue");
            tcBrandTitle = initializer.GetControl<XRTableCell>("tcBrandTitle");
            tcBrandValue = initializer.GetControl<XRTableCell>("tcBrandValue");
            tcDepartmentTitle = initializer.GetControl<XRTableCell>("tcDepartmentTitle");
            tcDepartmentValue = initializer.GetControl<XRTableCell>("tcDepartmentValue");
            tcCategoryTitle = initializer.GetControl<XRTableCell>("tcCategoryTitle");
            tcCategoryValue = initializer.GetControl<XRTableCell>("tcCategoryValue");
            tcLocationTitle = initializer.GetControl<XRTableCell>("tcLocationTitle");
            tcLocationValue = initializer.GetControl<XRTableCell>("tcLocationValue");
            tcUnitsPerCaseTitle = initializer.GetControl<XRTableCell>("tcUnitsPerCaseTitle");
            tUnitsPerCaseValue = initializer.GetControl<XRTableCell>("tUnitsPerCaseValue");
            tcTotalQty = initializer.GetControl<XRTableCell>("tcTotalQty");
            tcTotalCartons = initializer.GetControl<XRTableCell>("tcTotalCartons");
            rtDescription = initializer.GetControl<XRRichText>("rtDescription");
            richText1 = initializer.GetControl<XRRichText>("richText1");
            label3 = initializer.GetControl<XRLabel>("label3");
            label1 = initializer.GetControl<XRLabel>("label1");
            objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(ShipOrderCaseDataSource);
        }
    }
}
