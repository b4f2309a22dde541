/*
 * Prints an item-receipt carton label whose layout is loaded from an embedded report resource and
 * then trimmed to fit the bound data. Before printing, the first data row decides which company,
 * order, item, brand and case rows or labels are passed to the hide helper, and that decision
 * applies to the whole report. Separately, the logo picture box reloads its image from the current
 * row's logo stream each time it prints, so the image follows the row being printed.
 */
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Label.ItemReceipt;
using OMS.Reports.Core.Helpers;
using OMS.Reports.Core.Extensions;
using System.ComponentModel;

namespace OMS.Reports.Label.ItemReceiptLabel
{
    public class ItemReceiptCartonLabel : XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private PageFooterBand PageFooter;
        private XRTable tItemInfo;
        private XRLabel lblPurchaseOrderNumberValue;
        private XRLabel lblPurchaseOrderNumberTitle;
        private XRLabel lblSaleOrderNumberTitle;
        private XRLabel lblSaleOrderNumberValue;
        private XRLabel lblShippingAddress;
        private XRLabel lblCustomerName;
        private XRLine line1;
        private XRTable tCompanyInfo;
        private XRPictureBox pbLogo;
        private XRTableRow trItemNameAndDescription;
        private XRTableRow trTags;
        private XRTableRow trNameDescrTagsMargin;
        private XRTableRow trBrand;
        private XRTableRow trBrandMargin;
        private XRTableRow trQty;
        private XRTableRow trQtyMargin;
        private XRTableRow trUnitPerCase;
        private XRTableRow trTotalCases;
        private XRTableCell tcItemNameAndDescription;
        private XRTableCell tcTags;
        private XRTableCell tcNameDescrTagsMargin;
        private XRTableCell tcBrand;
        private XRTableCell tcBrandMargin;
        private XRTableCell tcQty;
        private XRTableCell tcQtyMargin;
        private XRTableCell tcUnitPerCase;
        private XRTableCell tcTotalCases;
        private XRTableRow trCompanyName;
        private XRTableRow trCompanyAddress;
        private XRTableRow trCompanyPhone;
        private XRTableRow trCompanyEmail;
        private XRTableCell tcCompanyName;
        private XRTableCell tcCompanyAddress;
        private XRTableCell tcCompanyPhone;
        private XRTableCell tableCell1;
        private XRBarCode xrOrderBarCode;
        private XRLabel lblCases;
        public ItemReceiptCartonLabel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The first row alone drives visibility because the controls are shared by every printed
        /// row. If DataSource is any type other than this row array, such as a List, the cast
        /// yields null and nothing is hidden.
        /// </summary>
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            var source = DataSource as ItemReceiptCartonLabelDataSourceRow[];
            if (source != null)
            {
                RemoveEmptyLabels(source[0]);
            }

        }

        /// <summary>
        /// Each call pairs a condition that is true when the data is missing with the control it
        /// governs. Strings count as missing when they are null or empty.
        /// </summary>
        private void RemoveEmptyLabels(ItemReceiptCartonLabelDataSourceRow source)
        {
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CompanyPhone), trCompanyPhone);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.SONumber), lblSaleOrderNumberTitle);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.SONumber), lblSaleOrderNumberValue);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CustomerPO), lblPurchaseOrderNumberTitle);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CustomerPO), lblPurchaseOrderNumberValue);
            // The name and description share one row, so that row is dropped only when both are
            // empty; a name alone keeps it.
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Name) && string.IsNullOrEmpty(source.Description), trItemNameAndDescription);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Tags), trTags);
            // The spacer row below name, description and tags goes only when all three are empty.
            // For example, Name empty, Description empty and Tags "x" hides the name row but keeps
            // the spacer and the tags row.
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Name) && string.IsNullOrEmpty(source.Description) && string.IsNullOrEmpty(source.Tags), trNameDescrTagsMargin);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Brands), trBrand);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Brands), trBrandMargin);
            // Only null hides these rows; a value of 0 still prints.
            HideOrderControlsMethods.TryHideControls(!source.UnitPerCases.HasValue, trUnitPerCase);
            HideOrderControlsMethods.TryHideControls(!source.TotalCases.HasValue, trTotalCases);
            // The cases label is tied to TotalCases, the same as its table row.
            HideOrderControlsMethods.TryHideControls(!source.TotalCases.HasValue, lblCases);

        }
        
        /// <summary>
        /// GetCurrentRow returns the row being printed, so each label can show its own logo. Rows
        /// that are not BaseReportRow leave the picture untouched.
        /// </summary>
        private void pbLogo_BeforePrint(object? sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not BaseReportRow row)
            {
                return;
            }

            var pictureBox = sender as XRPictureBox;
            if (row.CompanyLogoStream != null && row.CompanyLogoStream.Length > 0)
            {
                // The stream is rewound because an earlier preview or print pass may have left its
                // position at the end.
                row.CompanyLogoStream.Seek(0, System.IO.SeekOrigin.Begin);
                DevExpress.Drawing.DXImage? image = ReportImageHelper.FromStreamSafe(row.CompanyLogoStream);
                // A null from the image helper clears the picture, so a previous row's logo is not
                // carried over.
                pictureBox.ImageSource = image != null ? new DevExpress.XtraPrinting.Drawing.ImageSource(image) : null;
            }
            else
            {
                pictureBox.ImageSource = null;
            }
        }


        #region Designer generated code

        /// <summary>
        /// Controls are looked up by name in the embedded layout, so a renamed control in the
        /// layout leaves its field unassigned.
        /// </summary>
        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemReceiptLabel.ItemReceiptCartonLabel.vsrepx");
            this.TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.PageFooter = initializer.GetControl<DevExpress.XtraReports.UI.PageFooterBand>("PageFooter");
            this.tItemInfo = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tItemInfo");
            this.lblPurchaseOrderNumberValue = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPurchaseOrderNumberValue");
            this.lblPurchaseOrderNumberTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPurchaseOrderNumberTitle");
            this.lblSaleOrderNumberTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblSaleOrderNumberTitle");
            this.lblSaleOrderNumberValue = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblSaleOrderNumberValue");
            this.lblShippingAddress = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblShippingAddress");
            this.lblCustomerName = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCustomerName");
            this.line1 = initializer.GetControl<DevExpress.XtraReports.UI.XRLine>("line1");
            this.tCompanyInfo = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tCompanyInfo");
            this.pbLogo = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbLogo");
            this.trItemNameAndDescription = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trItemNameAndDescription");
            this.trTags = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTags");
            this.trNameDescrTagsMargin = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trNameDescrTagsMargin");
            this.trBrand = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trBrand");
            this.trBrandMargin = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trBrandMargin");
            this.trQty = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trQty");
            this.trQtyMargin = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trQtyMargin");
            this.trUnitPerCase = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trUnitPerCase");
            this.trTotalCases = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTotalCases");
            this.tcItemNameAndDescription = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcItemNameAndDescription");
            this.tcTags = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTags");
            this.tcNameDescrTagsMargin = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcNameDescrTagsMargin");
            this.tcBrand = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBrand");
            this.tcBrandMargin = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBrandMargin");
            this.tcQty = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQty");
            this.tcQtyMargin = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQtyMargin");
            this.tcUnitPerCase = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcUnitPerCase");
            this.tcTotalCases = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTotalCases");
            this.trCompanyName = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trCompanyName");
            this.trCompanyAddress = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trCompanyAddress");
            this.trCompanyPhone = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trCompanyPhone");
            this.trCompanyEmail = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trCompanyEmail");
            this.tcCompanyName = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCompanyName");
            this.tcCompanyAddress = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCompanyAddress");
            this.tcCompanyPhone = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCompanyPhone");
            this.tableCell1 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell1");
            this.xrOrderBarCode = initializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrOrderBarCode");
            this.lblCases = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCases");
        }
        #endregion
    }
}
