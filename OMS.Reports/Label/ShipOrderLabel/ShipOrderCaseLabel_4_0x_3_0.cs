/*
 * Prints one case label per data row. Each control takes its text from the current row through
 * expression bindings that are evaluated at BeforePrint. Before printing starts, OnBeforePrint
 * runs once and hides controls, table rows and one of the two sub-bands. It decides this from the
 * form-builder settings and blind flags of the first row, plus the ShowItemLocation and
 * IsReserveLabel properties. Then, for each row, the lblAddressTo handler moves the recipient
 * address to match that row's IsBlindPrint. InitializeComponent must run first, because every
 * method here works on the controls it creates.
 */
#nullable disable
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.Label.ShipOrder;
using System;
using System.ComponentModel;
using System.Drawing;
using OMS.Reports.DataSources.Label.ShipOrder.Case;
using DevExpress.XtraPrinting.BarCode;

namespace OMS.Reports.Label.ShipOrderLabel
{
    /// <summary>
    /// Case label with a 400 x 300 page and a 360-wide printable area (20 + 360 + 20); each data
    /// row starts a new page except the first.
    /// </summary>
    public class ShipOrderCaseLabel_4_0x_3_0 : XtraReport, IShipOrderCaseLabel
    {
        private IContainer components;
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private XRLabel lblCustomerPoNumberValue;
        private XRLabel lblCustomerPoNumberTitle;
        private XRLabel lblAddressTo;
        private XRLabel lblAddressFrom;
        private XRLabel lblSaleOrdetNumberValue;
        private XRLabel lblSaleOrdetNumberTitle;
        /// <summary>
        /// Code128 barcode that spans the full 360-wide band with its text hidden; Module 1.5 sets
        /// the bar width.
        /// </summary>
        private XRBarCode xrOrderBarCode;
        /// <summary>
        /// Printed after the detail band for every row unless IsReserveLabel hides it. It is 173
        /// high and holds the shipping instructions, case text, item line and detail table.
        /// </summary>
        private SubBand sbInfo;
        private XRLabel lblItem;
        private XRLabel lblCase;
        private XRLabel lblShippingInstrutions;
        /// <summary>
        /// Ten rows whose weights split the 131-high table: nine rows weigh about 0.403 and the
        /// total row about 0.434. That is a sum of about 4.063, so each of the nine gets about 13
        /// and the total row about 14. Title and value cell weights of 0.593 and 1.541 split the
        /// 360 width into about 100 and 260.
        /// </summary>
        private XRTable tAddress;
        private XRTableRow trManufacturerPartNumber;
        private XRTableCell tcManufaturerPartNumberTitle;
        private XRTableCell tcManufaturerPartNumberValue;
        private XRTableRow trParentItem;
        private XRTableCell tcParentItemTitle;
        private XRTableCell tcParentItemValue;
        private XRTableRow trBrand;
        private XRTableCell tcBrandTitle;
        private XRTableCell tcBrandValue;
        private XRTableRow trDepartment;
        private XRTableCell tcDepartmentTitle;
        private XRTableCell tcDepartmentValue;
        private XRTableRow trCategory;
        private XRTableCell tcCategoryTitle;
        private XRTableCell tcCategoryValue;
        private XRTableRow trLocation;
        private XRTableCell tcLocationTitle;
        private XRTableCell tcLocationValue;
        private XRTableRow trUnitsPerCase;
        private XRTableCell tcUnitsPerCaseTitle;
        private XRTableCell tUnitsPerCaseValue;
        private XRTableRow trCase;
        private XRTableCell tCaseTitle;
        private XRTableCell tcCaseValue;
        private XRTableRow trTotal;
        private XRTableCell tcTotalQty;
        private XRTableCell tcTotalCartons;
        /// <summary>
        /// Holds one label that prints "Reserve" in 50-point bold, rotated 55 degrees across the
        /// full 360 x 206 area.
        /// </summary>
        private SubBand sbReserve;
        private XRLabel label3;

        /// <summary>
        /// Read in RemoveEmptyLabels, so it must be set before printing; false keeps the location
        /// row hidden whatever the settings say.
        /// </summary>
        public bool ShowItemLocation { get; set; } = false;
        /// <summary>
        /// Chooses which sub-band prints for every row: true shows sbReserve, false shows sbInfo.
        /// </summary>
        public bool IsReserveLabel { get; set; } = false;
        /// <summary>
        /// Also read in OnBeforePrint, so it must be set before printing.
        /// </summary>
        public string UnitPerCaseName { get; set; }
        private XRTableRow trTag;
        private XRTableCell tcTagTitle;
        private XRTableCell tcTagValue;

        public ShipOrderCaseLabel_4_0x_3_0()
        {
            this.InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // DataSource must be a ShipOrderCaseDataSource array; any other type skips hiding, so
            // every control stays visible.
            var baseLabelModel = DataSource as ShipOrderCaseDataSource[];
            if (baseLabelModel != null)
            {
                // Only the first element drives field visibility; these are report-level controls,
                // so every label in the array shares the settings and blind flags of element 0. An
                // empty array would throw here.
                RemoveEmptyLabels(baseLabelModel[0]);
            }

            // Replaces the design-time "Units per Case:" title; null or empty keeps the default.
            if (!string.IsNullOrEmpty(UnitPerCaseName))
            {
                // For example, "Pieces" becomes "Pieces:".
                tcUnitsPerCaseTitle.Text = UnitPerCaseName + ":";
            }
        }

        /// <summary>
        /// Attached to lblAddressTo.BeforePrint in InitializeComponent, so it runs once per printed
        /// row, after visibility has already been set from the first row.
        /// </summary>
        private void lblAddressTo_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as ShipOrderCaseDataSource;
            var label = sender as XRLabel;
            // A row of another type, or a non-label sender, leaves the label wherever the previous
            // row put it.
            if (row == null || label == null)
            {
                return;
            }

            // With blind print the sender label is hidden, so the recipient address moves to the
            // left edge. Otherwise it sits at x = 180, right of the 180-wide sender label, filling
            // the 360-wide band.
            if (row.IsBlindPrint)
            {
                label.Location = new Point(0, 0);
            }
            else
            {
                label.Location = new Point(180, 0);
            }
        }

        /// <summary>
        /// Called once per print from OnBeforePrint. Each call passes a hide flag and a control to
        /// TryHideControls, so the result depends only on this row and the two properties.
        /// </summary>
        private void RemoveEmptyLabels(ShipOrderCaseDataSource source)
        {
            // Missing settings fall back to a default settings row, so the method never
            // dereferences null settings.
            var labelFormBuilder = source.FormBuilderFields ?? new ShipOrderCaseFormBuilderDataSourceRow();
            // The item line stays visible if either the name or the description column is enabled.
            var hideItemDetails = !labelFormBuilder.ShowItemNameColumn && !labelFormBuilder.ShowDescriptionColumn;
            // The sender address is hidden for blind print and for blind shipping as well as by
            // the setting; only the setting hides the recipient address.
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowAddressFromColumn || source.IsBlindPrint || source.BlindShipping, lblAddressFrom);
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowAddressToColumn, lblAddressTo);
            // The title and the value share one condition, so they show or hide as a pair. Blind
            // print hides the sale order number but not the PO number.
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowSaleOrderNumberColumn || source.IsBlindPrint, lblSaleOrdetNumberTitle);
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowSaleOrderNumberColumn || source.IsBlindPrint, lblSaleOrdetNumberValue);
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowCustomerPoNumberColumn, lblCustomerPoNumberTitle);
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowCustomerPoNumberColumn, lblCustomerPoNumberValue);
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowItemBarcodeColumn, xrOrderBarCode);
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowShippingInstructionsColumn, lblShippingInstrutions);
            // ShowCaseColumn also drives trCase below, so the "CASE #" line and the "Case:" row
            // appear together.
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowCaseColumn, lblCase);
            HideOrderControlsMethods.TryHideControls(hideItemDetails, lblItem);
            // Detail rows are hidden when their value is empty as well as when the setting is off,
            // so the table shows no blank rows.
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowTagColumn || string.IsNullOrEmpty(source.Tag), trTag);
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowManufacturerPartNumberColumn || string.IsNullOrEmpty(source.ManufacturerPartNumber), trManufacturerPartNumber);
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowParentItemNameColumn || string.IsNullOrEmpty(source.ParentItemName), trParentItem);
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowBrandColumn || string.IsNullOrEmpty(source.Brand), trBrand);
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowDepartmentColumn || string.IsNullOrEmpty(source.Department), trDepartment);
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowCategoryColumn || string.IsNullOrEmpty(source.Category), trCategory);
            // The location row needs the setting, the ShowItemLocation property and a non-empty
            // value all at once.
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowLocationColumn || !ShowItemLocation || string.IsNullOrEmpty(source.ItemLocation), trLocation);
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowUnitPerCaseColumn, trUnitsPerCase);
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowCaseColumn, trCase);
            // The two total cells are switched separately, while the row that holds them stays in
            // the table.
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowTotalQtyColumn, tcTotalQty);
            HideOrderControlsMethods.TryHideControls(!labelFormBuilder.ShowCartonsColumn, tcTotalCartons);

            // The two sub-bands are mutually exclusive: a reserve label shows only the watermark
            // band and never the info band.
            HideOrderControlsMethods.TryHideControls(IsReserveLabel, sbInfo);
            HideOrderControlsMethods.TryHideControls(!IsReserveLabel, sbReserve);
        }

        /// <summary>
        /// Releases the component container when disposing is true, then lets XtraReport release
        /// its bands and controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the bands, controls and bindings. Numbers are shown with '{0:#,0.#####}', so
        /// 1234.5 prints as "1,234.5" in a culture that uses a comma separator. The Case cell joins
        /// [Index] and [TotalCases], for example "3 / 12". lblCase prints "CASE #" plus OrderIndex
        /// only when OrderIndex is above zero. BeginInit and EndInit bracket the setup of the table
        /// and the report.
        /// </summary>
        private void InitializeComponent()
        {
            var code128 = new Code128Generator();
            var resources = new ComponentResourceManager(typeof(ShipOrderCaseLabel_4_0x_3_0));
            Detail = new DetailBand();
            lblCustomerPoNumberValue = new XRLabel();
            lblCustomerPoNumberTitle = new XRLabel();
            lblAddressTo = new XRLabel();
            lblAddressFrom = new XRLabel();
            lblSaleOrdetNumberValue = new XRLabel();
            lblSaleOrdetNumberTitle = new XRLabel();
            xrOrderBarCode = new XRBarCode();
            sbInfo = new SubBand();
            lblItem = new XRLabel();
            lblCase = new XRLabel();
            lblShippingInstrutions = new XRLabel();
            tAddress = new XRTable();
            trTag = new XRTableRow();
            tcTagTitle = new XRTableCell();
            tcTagValue = new XRTableCell();
            trManufacturerPartNumber = new XRTableRow();
            tcManufaturerPartNumberTitle = new XRTableCell();
            tcManufaturerPartNumberValue = new XRTableCell();
            trParentItem = new XRTableRow();
            tcParentItemTitle = new XRTableCell();
            tcParentItemValue = new XRTableCell();
            trBrand = new XRTableRow();
            tcBrandTitle = new XRTableCell();
            tcBrandValue = new XRTableCell();
            trDepartment = new XRTableRow();
            tcDepartmentTitle = new XRTableCell();
            tcDepartmentValue = new XRTableCell();
            trCategory = new XRTableRow();
            tcCategoryTitle = new XRTableCell();
            tcCategoryValue = new XRTableCell();
            trLocation = new XRTableRow();
            tcLocationTitle = new XRTableCell();
            tcLocationValue = new XRTableCell();
            trUnitsPerCase = new XRTableRow();
            tcUnitsPerCaseTitle = new XRTableCell();
            tUnitsPerCaseValue = new XRTableCell();
            trCase = new XRTableRow();
            tCaseTitle = new XRTableCell();
            tcCaseValue = new XRTableCell();
            trTotal = new XRTableRow();
            tcTotalQty = new XRTableCell();
            tcTotalCartons = new XRTableCell();
            sbReserve = new SubBand();
            label3 = new XRLabel();
            TopMargin = new TopMarginBand();
            BottomMargin = new BottomMarginBand();
            ((ISupportInitialize)(tAddress)).BeginInit();
            ((ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new XRControl[] {
            lblCustomerPoNumberValue,
            lblCustomerPoNumberTitle,
            lblAddressTo,
            lblAddressFrom,
            lblSaleOrdetNumberValue,
            lblSaleOrdetNumberTitle,
            xrOrderBarCode});
            Detail.HeightF = 64F;
            Detail.Name = "Detail";
            Detail.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            Detail.PageBreak = PageBreak.BeforeBandExceptFirstEntry;
            Detail.SubBands.AddRange(new SubBand[] { sbInfo, sbReserve });
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblCustomerPoNumberValue
            // 
            lblCustomerPoNumberValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[CustomerPONumber]")});
            lblCustomerPoNumberValue.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            lblCustomerPoNumberValue.ForeColor = Color.FromArgb(56, 56, 56);
            lblCustomerPoNumberValue.LocationFloat = new DevExpress.Utils.PointFloat(37.9235F, 40F);
            lblCustomerPoNumberValue.Multiline = true;
            lblCustomerPoNumberValue.Name = "lblCustomerPoNumberValue";
            lblCustomerPoNumberValue.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            lblCustomerPoNumberValue.SizeF = new SizeF(322.0766F, 12F);
            lblCustomerPoNumberValue.StylePriority.UseFont = false;
            lblCustomerPoNumberValue.StylePriority.UseForeColor = false;
            lblCustomerPoNumberValue.StylePriority.UsePadding = false;
            lblCustomerPoNumberValue.StylePriority.UseTextAlignment = false;
            lblCustomerPoNumberValue.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblCustomerPoNumberTitle
            // 
            lblCustomerPoNumberTitle.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "IIF(IsNullOrEmpty([CustomerPONumber]), '', 'PO#:')")});
            lblCustomerPoNumberTitle.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            lblCustomerPoNumberTitle.ForeColor = Color.FromArgb(56, 56, 56);
            lblCustomerPoNumberTitle.LocationFloat = new DevExpress.Utils.PointFloat(0F, 40F);
            lblCustomerPoNumberTitle.Multiline = true;
            lblCustomerPoNumberTitle.Name = "lblCustomerPoNumberTitle";
            lblCustomerPoNumberTitle.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            lblCustomerPoNumberTitle.SizeF = new SizeF(37.92F, 12F);
            lblCustomerPoNumberTitle.StylePriority.UseFont = false;
            lblCustomerPoNumberTitle.StylePriority.UseForeColor = false;
            lblCustomerPoNumberTitle.StylePriority.UsePadding = false;
            lblCustomerPoNumberTitle.StylePriority.UseTextAlignment = false;
            lblCustomerPoNumberTitle.Text = "PO#:";
            lblCustomerPoNumberTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblAddressTo
            // 
            lblAddressTo.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "Iif(IsNullOrEmpty([CustomerAddress]), '', Iif([IsBlindPrint], \'\', \'To: \') + [C" +
                    "ustomerAddress])")});
            lblAddressTo.Font = new DXFont("Arial", 6F);
            lblAddressTo.LocationFloat = new DevExpress.Utils.PointFloat(180F, 0F);
            lblAddressTo.Multiline = true;
            lblAddressTo.Name = "lblAddressTo";
            lblAddressTo.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            lblAddressTo.SizeF = new SizeF(180F, 28F);
            lblAddressTo.StylePriority.UseFont = false;
            lblAddressTo.StylePriority.UsePadding = false;
            lblAddressTo.StylePriority.UseTextAlignment = false;
            lblAddressTo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            lblAddressTo.BeforePrint += new BeforePrintEventHandler(lblAddressTo_BeforePrint);
            // 
            // lblAddressFrom
            // 
            lblAddressFrom.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "Iif(IsNull([CompanyName]) And IsNull([CompanyAddress]), \'\', \'From: \' + IsNull([Compan" +
                    "yName], \'\') + \'\n\' + IsNull([CompanyAddress], \'\')\n)")});
            lblAddressFrom.Font = new DXFont("Arial", 6F);
            lblAddressFrom.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            lblAddressFrom.Multiline = true;
            lblAddressFrom.Name = "lblAddressFrom";
            lblAddressFrom.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            lblAddressFrom.SizeF = new SizeF(180F, 28F);
            lblAddressFrom.StylePriority.UseFont = false;
            lblAddressFrom.StylePriority.UsePadding = false;
            lblAddressFrom.StylePriority.UseTextAlignment = false;
            lblAddressFrom.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblSaleOrdetNumberValue
            // 
            lblSaleOrdetNumberValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[SaleOrderNumber]")});
            lblSaleOrdetNumberValue.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            lblSaleOrdetNumberValue.ForeColor = Color.FromArgb(56, 56, 56);
            lblSaleOrdetNumberValue.LocationFloat = new DevExpress.Utils.PointFloat(37.9201F, 28F);
            lblSaleOrdetNumberValue.Multiline = true;
            lblSaleOrdetNumberValue.Name = "lblSaleOrdetNumberValue";
            lblSaleOrdetNumberValue.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            lblSaleOrdetNumberValue.SizeF = new SizeF(322.08F, 12F);
            lblSaleOrdetNumberValue.StylePriority.UseFont = false;
            lblSaleOrdetNumberValue.StylePriority.UseForeColor = false;
            lblSaleOrdetNumberValue.StylePriority.UsePadding = false;
            lblSaleOrdetNumberValue.StylePriority.UseTextAlignment = false;
            lblSaleOrdetNumberValue.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblSaleOrdetNumberTitle
            // 
            lblSaleOrdetNumberTitle.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            lblSaleOrdetNumberTitle.ForeColor = Color.FromArgb(56, 56, 56);
            lblSaleOrdetNumberTitle.LocationFloat = new DevExpress.Utils.PointFloat(0F, 28F);
            lblSaleOrdetNumberTitle.Multiline = true;
            lblSaleOrdetNumberTitle.Name = "lblSaleOrdetNumberTitle";
            lblSaleOrdetNumberTitle.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            lblSaleOrdetNumberTitle.SizeF = new SizeF(37.92F, 12F);
            lblSaleOrdetNumberTitle.StylePriority.UseFont = false;
            lblSaleOrdetNumberTitle.StylePriority.UseForeColor = false;
            lblSaleOrdetNumberTitle.StylePriority.UsePadding = false;
            lblSaleOrdetNumberTitle.StylePriority.UseTextAlignment = false;
            lblSaleOrdetNumberTitle.Text = "SO#:";
            lblSaleOrdetNumberTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrOrderBarCode
            // 
            xrOrderBarCode.Alignment = DevExpress.XtraPrinting.TextAlignment.TopJustify;
            xrOrderBarCode.BorderColor = Color.FromArgb(225, 225, 225);
            xrOrderBarCode.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Barcode]")});
            xrOrderBarCode.LocationFloat = new DevExpress.Utils.PointFloat(0F, 52F);
            xrOrderBarCode.Module = 1.5F;
            xrOrderBarCode.Name = "xrOrderBarCode";
            xrOrderBarCode.Padding = new PaddingInfo(4, 10, 0, 0, 100F);
            xrOrderBarCode.ShowText = false;
            xrOrderBarCode.SizeF = new SizeF(360.0001F, 12F);
            xrOrderBarCode.StylePriority.UseBorderColor = false;
            xrOrderBarCode.StylePriority.UsePadding = false;
            xrOrderBarCode.StylePriority.UseTextAlignment = false;
            xrOrderBarCode.Symbology = code128;
            xrOrderBarCode.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            // 
            // sbInfo
            // 
            sbInfo.Controls.AddRange(new XRControl[] {
            lblItem,
            lblCase,
            lblShippingInstrutions,
            tAddress});
            sbInfo.HeightF = 173F;
            sbInfo.Name = "sbInfo";
            // 
            // lblItem
            // 
            lblItem.CanGrow = false;
            lblItem.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", resources.GetString("lblItem.ExpressionBindings"))});
            lblItem.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            lblItem.ForeColor = Color.FromArgb(56, 56, 56);
            lblItem.LocationFloat = new DevExpress.Utils.PointFloat(7.086329E-05F, 28F);
            lblItem.Multiline = true;
            lblItem.Name = "lblItem";
            lblItem.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            lblItem.SizeF = new SizeF(360F, 14F);
            lblItem.StylePriority.UseFont = false;
            lblItem.StylePriority.UseForeColor = false;
            lblItem.StylePriority.UseTextAlignment = false;
            lblItem.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            lblItem.TextTrimming = DXStringTrimming.EllipsisCharacter;
            // 
            // lblCase
            // 
            lblCase.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "Iif([OrderIndex] > 0, \'CASE #\' + [OrderIndex], \'\')")});
            lblCase.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            lblCase.ForeColor = Color.FromArgb(59, 59, 59);
            lblCase.LocationFloat = new DevExpress.Utils.PointFloat(0F, 14F);
            lblCase.Multiline = true;
            lblCase.Name = "lblCase";
            lblCase.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            lblCase.SizeF = new SizeF(360F, 14F);
            lblCase.StylePriority.UseFont = false;
            lblCase.StylePriority.UseForeColor = false;
            lblCase.StylePriority.UseTextAlignment = false;
            lblCase.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblShippingInstrutions
            // 
            lblShippingInstrutions.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "IIf(IsNullOrEmpty([ShippingInstructions]), '', [ShippingInstructions])")});
            lblShippingInstrutions.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            lblShippingInstrutions.ForeColor = Color.FromArgb(59, 59, 59);
            lblShippingInstrutions.LocationFloat = new DevExpress.Utils.PointFloat(7.064253E-05F, 0F);
            lblShippingInstrutions.Multiline = true;
            lblShippingInstrutions.Name = "lblShippingInstrutions";
            lblShippingInstrutions.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            lblShippingInstrutions.SizeF = new SizeF(360F, 14F);
            lblShippingInstrutions.StylePriority.UseFont = false;
            lblShippingInstrutions.StylePriority.UseForeColor = false;
            lblShippingInstrutions.Text = "xrLabel5";
            // 
            // tAddress
            // 
            tAddress.BorderColor = Color.FromArgb(200, 200, 199);
            tAddress.Borders = DevExpress.XtraPrinting.BorderSide.All;
            tAddress.ForeColor = Color.Black;
            tAddress.LocationFloat = new DevExpress.Utils.PointFloat(0.003393491F, 41.99999F);
            tAddress.Name = "tAddress";
            tAddress.Rows.AddRange(new XRTableRow[] {
            trTag,
            trManufacturerPartNumber,
            trParentItem,
            trBrand,
            trDepartment,
            trCategory,
            trLocation,
            trUnitsPerCase,
            trCase,
            trTotal});
            tAddress.SizeF = new SizeF(359.9967F, 131F);
            tAddress.StylePriority.UseBorderColor = false;
            tAddress.StylePriority.UseBorders = false;
            tAddress.StylePriority.UseForeColor = false;
            // 
            // trTag
            // 
            trTag.Cells.AddRange(new XRTableCell[] {
            tcTagTitle,
            tcTagValue});
            trTag.Name = "trTag";
            trTag.Weight = 0.4031841456183776D;
            // 
            // tcTagTitle
            // 
            tcTagTitle.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcTagTitle.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            tcTagTitle.ForeColor = Color.FromArgb(56, 56, 56);
            tcTagTitle.Multiline = true;
            tcTagTitle.Name = "tcTagTitle";
            tcTagTitle.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcTagTitle.StylePriority.UseBorders = false;
            tcTagTitle.StylePriority.UseFont = false;
            tcTagTitle.StylePriority.UseForeColor = false;
            tcTagTitle.StylePriority.UsePadding = false;
            tcTagTitle.StylePriority.UseTextAlignment = false;
            tcTagTitle.Text = "Tag:";
            tcTagTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcTagTitle.Weight = 0.59269230439231653D;
            // 
            // tcTagValue
            // 
            tcTagValue.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcTagValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Tag]")});
            tcTagValue.Font = new DXFont("Segoe UI", 6F);
            tcTagValue.ForeColor = Color.FromArgb(56, 56, 56);
            tcTagValue.Multiline = true;
            tcTagValue.Name = "tcTagValue";
            tcTagValue.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcTagValue.StylePriority.UseBorders = false;
            tcTagValue.StylePriority.UseFont = false;
            tcTagValue.StylePriority.UseForeColor = false;
            tcTagValue.StylePriority.UsePadding = false;
            tcTagValue.StylePriority.UseTextAlignment = false;
            tcTagValue.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcTagValue.Weight = 1.5410534009614294D;
            // 
            // trManufacturerPartNumber
            // 
            trManufacturerPartNumber.Cells.AddRange(new XRTableCell[] {
            tcManufaturerPartNumberTitle,
            tcManufaturerPartNumberValue});
            trManufacturerPartNumber.Name = "trManufacturerPartNumber";
            trManufacturerPartNumber.Weight = 0.4031841456183776D;
            // 
            // tcManufaturerPartNumberTitle
            // 
            tcManufaturerPartNumberTitle.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcManufaturerPartNumberTitle.CanShrink = true;
            tcManufaturerPartNumberTitle.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            tcManufaturerPartNumberTitle.ForeColor = Color.FromArgb(56, 56, 56);
            tcManufaturerPartNumberTitle.KeepTogether = true;
            tcManufaturerPartNumberTitle.Multiline = true;
            tcManufaturerPartNumberTitle.Name = "tcManufaturerPartNumberTitle";
            tcManufaturerPartNumberTitle.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcManufaturerPartNumberTitle.StylePriority.UseBorders = false;
            tcManufaturerPartNumberTitle.StylePriority.UseFont = false;
            tcManufaturerPartNumberTitle.StylePriority.UseForeColor = false;
            tcManufaturerPartNumberTitle.StylePriority.UsePadding = false;
            tcManufaturerPartNumberTitle.StylePriority.UseTextAlignment = false;
            tcManufaturerPartNumberTitle.Text = "MP#:";
            tcManufaturerPartNumberTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcManufaturerPartNumberTitle.Weight = 0.59269230439231653D;
            // 
            // tcManufaturerPartNumberValue
            // 
            tcManufaturerPartNumberValue.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcManufaturerPartNumberValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[ManufacturerPartNumber]")});
            tcManufaturerPartNumberValue.Font = new DXFont("Segoe UI", 6F);
            tcManufaturerPartNumberValue.ForeColor = Color.FromArgb(56, 56, 56);
            tcManufaturerPartNumberValue.Name = "tcManufaturerPartNumberValue";
            tcManufaturerPartNumberValue.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcManufaturerPartNumberValue.StylePriority.UseBorders = false;
            tcManufaturerPartNumberValue.StylePriority.UseFont = false;
            tcManufaturerPartNumberValue.StylePriority.UseForeColor = false;
            tcManufaturerPartNumberValue.StylePriority.UsePadding = false;
            tcManufaturerPartNumberValue.StylePriority.UseTextAlignment = false;
            tcManufaturerPartNumberValue.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcManufaturerPartNumberValue.Weight = 1.5410534009614294D;
            // 
            // trParentItem
            // 
            trParentItem.Cells.AddRange(new XRTableCell[] {
            tcParentItemTitle,
            tcParentItemValue});
            trParentItem.Name = "trParentItem";
            trParentItem.Weight = 0.40318414561837745D;
            // 
            // tcParentItemTitle
            // 
            tcParentItemTitle.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcParentItemTitle.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            tcParentItemTitle.ForeColor = Color.FromArgb(56, 56, 56);
            tcParentItemTitle.Multiline = true;
            tcParentItemTitle.Name = "tcParentItemTitle";
            tcParentItemTitle.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcParentItemTitle.StylePriority.UseBorders = false;
            tcParentItemTitle.StylePriority.UseFont = false;
            tcParentItemTitle.StylePriority.UseForeColor = false;
            tcParentItemTitle.StylePriority.UsePadding = false;
            tcParentItemTitle.StylePriority.UseTextAlignment = false;
            tcParentItemTitle.Text = "Parent Item:";
            tcParentItemTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcParentItemTitle.Weight = 0.59269230439231653D;
            // 
            // tcParentItemValue
            // 
            tcParentItemValue.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcParentItemValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[ParentItemName]")});
            tcParentItemValue.Font = new DXFont("Segoe UI", 6F);
            tcParentItemValue.ForeColor = Color.FromArgb(56, 56, 56);
            tcParentItemValue.Name = "tcParentItemValue";
            tcParentItemValue.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcParentItemValue.StylePriority.UseBorders = false;
            tcParentItemValue.StylePriority.UseFont = false;
            tcParentItemValue.StylePriority.UseForeColor = false;
            tcParentItemValue.StylePriority.UsePadding = false;
            tcParentItemValue.StylePriority.UseTextAlignment = false;
            tcParentItemValue.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcParentItemValue.Weight = 1.5410534009614294D;
            // 
            // trBrand
            // 
            trBrand.Cells.AddRange(new XRTableCell[] {
            tcBrandTitle,
            tcBrandValue});
            trBrand.Name = "trBrand";
            trBrand.Weight = 0.4031841456183778D;
            // 
            // tcBrandTitle
            // 
            tcBrandTitle.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcBrandTitle.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            tcBrandTitle.ForeColor = Color.FromArgb(56, 56, 56);
            tcBrandTitle.Multiline = true;
            tcBrandTitle.Name = "tcBrandTitle";
            tcBrandTitle.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcBrandTitle.StylePriority.UseBorders = false;
            tcBrandTitle.StylePriority.UseFont = false;
            tcBrandTitle.StylePriority.UseForeColor = false;
            tcBrandTitle.StylePriority.UsePadding = false;
            tcBrandTitle.StylePriority.UseTextAlignment = false;
            tcBrandTitle.Text = "Brand:";
            tcBrandTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcBrandTitle.Weight = 0.59269230439231653D;
            // 
            // tcBrandValue
            // 
            tcBrandValue.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcBrandValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Brand]")});
            tcBrandValue.Font = new DXFont("Segoe UI", 6F);
            tcBrandValue.ForeColor = Color.FromArgb(56, 56, 56);
            tcBrandValue.Name = "tcBrandValue";
            tcBrandValue.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcBrandValue.StylePriority.UseBorders = false;
            tcBrandValue.StylePriority.UseFont = false;
            tcBrandValue.StylePriority.UseForeColor = false;
            tcBrandValue.StylePriority.UsePadding = false;
            tcBrandValue.StylePriority.UseTextAlignment = false;
            tcBrandValue.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcBrandValue.Weight = 1.5410534009614294D;
            // 
            // trDepartment
            // 
            trDepartment.Cells.AddRange(new XRTableCell[] {
            tcDepartmentTitle,
            tcDepartmentValue});
            trDepartment.Name = "trDepartment";
            trDepartment.Weight = 0.40318414561837734D;
            // 
            // tcDepartmentTitle
            // 
            tcDepartmentTitle.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcDepartmentTitle.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            tcDepartmentTitle.ForeColor = Color.FromArgb(56, 56, 56);
            tcDepartmentTitle.Multiline = true;
            tcDepartmentTitle.Name = "tcDepartmentTitle";
            tcDepartmentTitle.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcDepartmentTitle.StylePriority.UseBorders = false;
            tcDepartmentTitle.StylePriority.UseFont = false;
            tcDepartmentTitle.StylePriority.UseForeColor = false;
            tcDepartmentTitle.StylePriority.UsePadding = false;
            tcDepartmentTitle.StylePriority.UseTextAlignment = false;
            tcDepartmentTitle.Text = "Department:";
            tcDepartmentTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcDepartmentTitle.Weight = 0.59269230439231653D;
            // 
            // tcDepartmentValue
            // 
            tcDepartmentValue.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcDepartmentValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Department]")});
            tcDepartmentValue.Font = new DXFont("Segoe UI", 6F);
            tcDepartmentValue.ForeColor = Color.FromArgb(56, 56, 56);
            tcDepartmentValue.Name = "tcDepartmentValue";
            tcDepartmentValue.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcDepartmentValue.StylePriority.UseBorders = false;
            tcDepartmentValue.StylePriority.UseFont = false;
            tcDepartmentValue.StylePriority.UseForeColor = false;
            tcDepartmentValue.StylePriority.UsePadding = false;
            tcDepartmentValue.StylePriority.UseTextAlignment = false;
            tcDepartmentValue.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcDepartmentValue.Weight = 1.5410534009614294D;
            // 
            // trCategory
            // 
            trCategory.Cells.AddRange(new XRTableCell[] {
            tcCategoryTitle,
            tcCategoryValue});
            trCategory.Name = "trCategory";
            trCategory.Weight = 0.4031841456183776D;
            // 
            // tcCategoryTitle
            // 
            tcCategoryTitle.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcCategoryTitle.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            tcCategoryTitle.ForeColor = Color.FromArgb(56, 56, 56);
            tcCategoryTitle.Multiline = true;
            tcCategoryTitle.Name = "tcCategoryTitle";
            tcCategoryTitle.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcCategoryTitle.StylePriority.UseBorders = false;
            tcCategoryTitle.StylePriority.UseFont = false;
            tcCategoryTitle.StylePriority.UseForeColor = false;
            tcCategoryTitle.StylePriority.UsePadding = false;
            tcCategoryTitle.StylePriority.UseTextAlignment = false;
            tcCategoryTitle.Text = "Category:";
            tcCategoryTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcCategoryTitle.Weight = 0.59269230439231653D;
            // 
            // tcCategoryValue
            // 
            tcCategoryValue.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcCategoryValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Category]")});
            tcCategoryValue.Font = new DXFont("Segoe UI", 6F);
            tcCategoryValue.ForeColor = Color.FromArgb(56, 56, 56);
            tcCategoryValue.Name = "tcCategoryValue";
            tcCategoryValue.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcCategoryValue.StylePriority.UseBorders = false;
            tcCategoryValue.StylePriority.UseFont = false;
            tcCategoryValue.StylePriority.UseForeColor = false;
            tcCategoryValue.StylePriority.UsePadding = false;
            tcCategoryValue.StylePriority.UseTextAlignment = false;
            tcCategoryValue.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcCategoryValue.Weight = 1.5410534009614294D;
            // 
            // trLocation
            // 
            trLocation.Cells.AddRange(new XRTableCell[] {
            tcLocationTitle,
            tcLocationValue});
            trLocation.Name = "trLocation";
            trLocation.Weight = 0.40318414561837757D;
            // 
            // tcLocationTitle
            // 
            tcLocationTitle.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcLocationTitle.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            tcLocationTitle.ForeColor = Color.FromArgb(56, 56, 56);
            tcLocationTitle.Multiline = true;
            tcLocationTitle.Name = "tcLocationTitle";
            tcLocationTitle.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcLocationTitle.StylePriority.UseBorders = false;
            tcLocationTitle.StylePriority.UseFont = false;
            tcLocationTitle.StylePriority.UseForeColor = false;
            tcLocationTitle.StylePriority.UsePadding = false;
            tcLocationTitle.StylePriority.UseTextAlignment = false;
            tcLocationTitle.Text = "Location:";
            tcLocationTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcLocationTitle.Weight = 0.59269230439231653D;
            // 
            // tcLocationValue
            // 
            tcLocationValue.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcLocationValue.Font = new DXFont("Segoe UI", 6F);
            tcLocationValue.ForeColor = Color.FromArgb(56, 56, 56);
            tcLocationValue.Name = "tcLocationValue";
            tcLocationValue.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcLocationValue.StylePriority.UseBorders = false;
            tcLocationValue.StylePriority.UseFont = false;
            tcLocationValue.StylePriority.UseForeColor = false;
            tcLocationValue.StylePriority.UsePadding = false;
            tcLocationValue.StylePriority.UseTextAlignment = false;
            tcLocationValue.Text = "[ItemLocation]";
            tcLocationValue.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcLocationValue.Weight = 1.5410534009614294D;
            // 
            // trUnitsPerCase
            // 
            trUnitsPerCase.Cells.AddRange(new XRTableCell[] {
            tcUnitsPerCaseTitle,
            tUnitsPerCaseValue});
            trUnitsPerCase.Name = "trUnitsPerCase";
            trUnitsPerCase.Weight = 0.40318414561837773D;
            // 
            // tcUnitsPerCaseTitle
            // 
            tcUnitsPerCaseTitle.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcUnitsPerCaseTitle.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            tcUnitsPerCaseTitle.ForeColor = Color.FromArgb(56, 56, 56);
            tcUnitsPerCaseTitle.Multiline = true;
            tcUnitsPerCaseTitle.Name = "tcUnitsPerCaseTitle";
            tcUnitsPerCaseTitle.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcUnitsPerCaseTitle.StylePriority.UseBorders = false;
            tcUnitsPerCaseTitle.StylePriority.UseFont = false;
            tcUnitsPerCaseTitle.StylePriority.UseForeColor = false;
            tcUnitsPerCaseTitle.StylePriority.UsePadding = false;
            tcUnitsPerCaseTitle.StylePriority.UseTextAlignment = false;
            tcUnitsPerCaseTitle.Text = "Units per Case:";
            tcUnitsPerCaseTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcUnitsPerCaseTitle.Weight = 0.59269230439231653D;
            // 
            // tUnitsPerCaseValue
            // 
            tUnitsPerCaseValue.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tUnitsPerCaseValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString(\'{0:#,0.#####}\', [QtyInCase])")});
            tUnitsPerCaseValue.Font = new DXFont("Segoe UI", 6F);
            tUnitsPerCaseValue.ForeColor = Color.FromArgb(56, 56, 56);
            tUnitsPerCaseValue.Multiline = true;
            tUnitsPerCaseValue.Name = "tUnitsPerCaseValue";
            tUnitsPerCaseValue.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tUnitsPerCaseValue.StylePriority.UseBorders = false;
            tUnitsPerCaseValue.StylePriority.UseFont = false;
            tUnitsPerCaseValue.StylePriority.UseForeColor = false;
            tUnitsPerCaseValue.StylePriority.UsePadding = false;
            tUnitsPerCaseValue.StylePriority.UseTextAlignment = false;
            tUnitsPerCaseValue.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tUnitsPerCaseValue.Weight = 1.5410534009614294D;
            // 
            // trCase
            // 
            trCase.Cells.AddRange(new XRTableCell[] {
            tCaseTitle,
            tcCaseValue});
            trCase.Name = "trCase";
            trCase.Weight = 0.40318414561837757D;
            // 
            // tCaseTitle
            // 
            tCaseTitle.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tCaseTitle.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            tCaseTitle.ForeColor = Color.FromArgb(56, 56, 56);
            tCaseTitle.Multiline = true;
            tCaseTitle.Name = "tCaseTitle";
            tCaseTitle.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tCaseTitle.StylePriority.UseBorders = false;
            tCaseTitle.StylePriority.UseFont = false;
            tCaseTitle.StylePriority.UseForeColor = false;
            tCaseTitle.StylePriority.UsePadding = false;
            tCaseTitle.StylePriority.UseTextAlignment = false;
            tCaseTitle.Text = "Case:";
            tCaseTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tCaseTitle.Weight = 0.59269230439231653D;
            // 
            // tcCaseValue
            // 
            tcCaseValue.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcCaseValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Index] + \' / \' + FormatString(\'{0:#,0.#####}\', [TotalCases])")});
            tcCaseValue.Font = new DXFont("Segoe UI", 6F);
            tcCaseValue.ForeColor = Color.FromArgb(56, 56, 56);
            tcCaseValue.Multiline = true;
            tcCaseValue.Name = "tcCaseValue";
            tcCaseValue.Padding = new PaddingInfo(2, 2, 2, 0, 100F);
            tcCaseValue.StylePriority.UseBorders = false;
            tcCaseValue.StylePriority.UseFont = false;
            tcCaseValue.StylePriority.UseForeColor = false;
            tcCaseValue.StylePriority.UsePadding = false;
            tcCaseValue.StylePriority.UseTextAlignment = false;
            tcCaseValue.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcCaseValue.Weight = 1.5410534009614294D;
            // 
            // trTotal
            // 
            trTotal.Cells.AddRange(new XRTableCell[] {
            tcTotalQty,
            tcTotalCartons});
            trTotal.Name = "trTotal";
            trTotal.Weight = 0.43419821774551925D;
            // 
            // tcTotalQty
            // 
            tcTotalQty.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcTotalQty.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "\'Total Qty for this item: \' + FormatString(\'{0:#,0.#####}\', [Qty])")});
            tcTotalQty.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            tcTotalQty.ForeColor = Color.FromArgb(56, 56, 56);
            tcTotalQty.Multiline = true;
            tcTotalQty.Name = "tcTotalQty";
            tcTotalQty.Padding = new PaddingInfo(2, 2, 6, 0, 100F);
            tcTotalQty.StylePriority.UseBorders = false;
            tcTotalQty.StylePriority.UseFont = false;
            tcTotalQty.StylePriority.UseForeColor = false;
            tcTotalQty.StylePriority.UsePadding = false;
            tcTotalQty.StylePriority.UseTextAlignment = false;
            tcTotalQty.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcTotalQty.Weight = 1.0668826165799554D;
            // 
            // tcTotalCartons
            // 
            tcTotalCartons.Borders = DevExpress.XtraPrinting.BorderSide.None;
            tcTotalCartons.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "\'Total cartons from entire PO: \' + FormatString(\'{0:#,0.#####}\', [TotalCases" +
                    "PerOrder])")});
            tcTotalCartons.Font = new DXFont("Segoe UI", 6F, DXFontStyle.Bold);
            tcTotalCartons.ForeColor = Color.FromArgb(56, 56, 56);
            tcTotalCartons.Multiline = true;
            tcTotalCartons.Name = "tcTotalCartons";
            tcTotalCartons.Padding = new PaddingInfo(2, 2, 6, 0, 100F);
            tcTotalCartons.StylePriority.UseBorders = false;
            tcTotalCartons.StylePriority.UseFont = false;
            tcTotalCartons.StylePriority.UseForeColor = false;
            tcTotalCartons.StylePriority.UsePadding = false;
            tcTotalCartons.StylePriority.UseTextAlignment = false;
            tcTotalCartons.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            tcTotalCartons.Weight = 1.0668630887737904D;
            // 
            // sbReserve
            // 
            sbReserve.Controls.AddRange(new XRControl[] {
            label3});
            sbReserve.HeightF = 206F;
            sbReserve.Name = "sbReserve";
            // 
            // label3
            // 
            label3.Angle = 55F;
            label3.Font = new DXFont("Arial", 50F, DXFontStyle.Bold);
            label3.ForeColor = Color.FromArgb(235, 106, 103);
            label3.KeepTogether = true;
            label3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            label3.Multiline = true;
            label3.Name = "label3";
            label3.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            label3.SizeF = new SizeF(360F, 206F);
            label3.StylePriority.UseFont = false;
            label3.StylePriority.UseForeColor = false;
            label3.StylePriority.UsePadding = false;
            label3.StylePriority.UseTextAlignment = false;
            label3.Text = "Reserve";
            label3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // TopMargin
            // 
            TopMargin.HeightF = 15F;
            TopMargin.Name = "TopMargin";
            TopMargin.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            BottomMargin.HeightF = 15F;
            BottomMargin.Name = "BottomMargin";
            BottomMargin.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // ShipOrderCaseLabel_4_0x_3_0
            // 
            Bands.AddRange(new Band[] { Detail, TopMargin, BottomMargin });
            Margins = new DevExpress.Drawing.DXMargins(20F, 20F, 15F, 15F);
            PageHeight = 300;
            PageWidth = 400;
            PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
            Version = "23.2";
            ((ISupportInitialize)(tAddress)).EndInit();
            ((ISupportInitialize)(this)).EndInit();

        }
    }
}
