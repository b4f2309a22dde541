/*
 * Prints a generic item-receipt label and adjusts its layout once per report from the first data
 * row and the ShowLotNumber flag. Purchase-order count changes the order label's font and can hide
 * it. ShowLotNumber switches between showing the lot controls and a layout without them, with
 * reshaped borders and a taller description. The object data source is typed to the row class so
 * its fields can be bound.
 */
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Label.ItemReceipt;
using OMS.Reports.Core.Helpers;
using OMS.Reports.Core.Extensions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.Label.ItemReceiptLabel
{
    public class ItemReceiptGenericLabel : XtraReport
    {
        private TopMarginBand topMarginBand1;
        private DetailBand detailBand1;
        private BottomMarginBand bottomMarginBand1;
        private XRLabel lblPurchaseOrderNumber;
        private XRLabel lblBottomBorder;
        private XRLabel lblLotNumberValue;
        private XRLabel lblLotNumberTitle;
        private XRLabel lblDescription;
        private XRBarCode bcLabelBarcode;
        private XRLabel lblItemName;
        private XRLabel lblUmQty;
        private XRLabel lblLotBorder;
        private XRLabel lblCustomUom;
        private XRLabel lblLabelsQty;
        private XRLabel lblUm;
        private XRLabel lblPurchaseOrderBorder;
        private XRBarCode bcItemBarcode;
        private XRLabel lblItemBarodeTitle;
        private ObjectDataSource objectDataSource1;
        /// <summary>
        /// Must be set before printing, since OnBeforePrint and RemoveEmptyLabels read it once to
        /// choose the layout.
        /// </summary>
        public bool ShowLotNumber { get; set; }
        public ItemReceiptGenericLabel()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // Accepts any enumerable of rows; an empty sequence returns early and leaves the
            // layout unchanged.
            var source = DataSource as IEnumerable<ItemReceiptGenericLabelDataSourceRow>;
            if (source != null)
            {
                var row = source.FirstOrDefault();
                if (row == null)
                    return;
                // Any count above 1 switches to a smaller bold font. With a count of 2 the label
                // prints in that font, while a count of 4 also hides it in RemoveEmptyLabels.
                if (row.PurchaseOrdersCount > 1)
                    lblPurchaseOrderNumber.Font = new DevExpress.Drawing.DXFont("Segoe UI", 7.5f, DevExpress.Drawing.DXFontStyle.Bold);
                if (!ShowLotNumber)
                {
                    lblItemName.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
                    // Without the lot controls, the item name gets left and top borders and the
                    // description is set to a height of 110.
                    lblDescription.Height = 110;
                }
                RemoveEmptyLabels(row);
            }
        }

        private void RemoveEmptyLabels(ItemReceiptGenericLabelDataSourceRow source)
        {
            HideOrderControlsMethods.TryHideControls(source.PurchaseOrdersCount > 3, lblPurchaseOrderNumber);
            HideOrderControlsMethods.TryHideControls(!ShowLotNumber, lblLotNumberTitle);
            HideOrderControlsMethods.TryHideControls(!ShowLotNumber, lblLotNumberValue);
            HideOrderControlsMethods.TryHideControls(!ShowLotNumber, bcLabelBarcode);
            // This condition is the inverse of the lot conditions, so this border label appears
            // only when the lot controls are hidden.
            HideOrderControlsMethods.TryHideControls(ShowLotNumber, lblBottomBorder);

        }
        #region Designer generated code

        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemReceiptLabel.ItemReceiptGenericLabel.vsrepx");
            this.topMarginBand1 = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
            this.detailBand1 = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
            this.bottomMarginBand1 = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
            this.lblPurchaseOrderNumber = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPurchaseOrderNumber");
            this.lblBottomBorder = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBottomBorder");
            this.lblLotNumberValue = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblLotNumberValue");
            this.lblLotNumberTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblLotNumberTitle");
            this.lblDescription = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDescription");
            this.bcLabelBarcode = initializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("bcLabelBarcode");
            this.lblItemName = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblItemName");
            this.lblUmQty = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblUmQty");
            this.lblLotBorder = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblLotBorder");
            this.lblCustomUom = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCustomUom");
            this.lblLabelsQty = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblLabelsQty");
            this.lblUm = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblUm");
            this.lblPurchaseOrderBorder = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPurchaseOrderBorder");
            this.bcItemBarcode = initializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("bcItemBarcode");
            this.lblItemBarodeTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblItemBarodeTitle");
            this.objectDataSource1 = initializer.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(ItemReceiptGenericLabelDataSourceRow);
        }
        #endregion
    }
}
