using System.Linq;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.Label.ShipOrder.Carton;
namespace OMS.Reports.Label.ShipOrderLabel
{
    public partial class ShipOrderCartonLabel : DevExpress.XtraReports.UI.XtraReport
    {
        #region Fields

        private DevExpress.XtraReports.UI.TopMarginBand TopMargin = null!;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin = null!;
        private DevExpress.XtraReports.UI.DetailBand Detail = null!;
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport = null!;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter = null!;

        private DevExpress.XtraReports.UI.DetailReportBand rdOrderNotes;
        private DevExpress.XtraReports.UI.XRLabel xrLabel15;
        private DevExpress.XtraReports.UI.XRLabel xrLabel13;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRLabel xrLabel12;
        private DevExpress.XtraReports.UI.XRLabel xrLabel11;

        private DevExpress.XtraReports.UI.SubBand sbPalletInfo;
        private DevExpress.XtraReports.UI.SubBand sbName;
        private DevExpress.XtraReports.UI.XRLabel lblPalletLocation;
        private DevExpress.XtraReports.UI.XRLabel lblPalletNumber;
        private DevExpress.XtraReports.UI.XRLabel lblName;
        private DevExpress.XtraReports.UI.DetailBand Detail1;
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell3;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource2;
        private DevExpress.XtraReports.UI.XRLabel lblPalletsCount;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;

        private DevExpress.XtraReports.UI.DetailBand dOrderNotes;
        private DevExpress.XtraReports.UI.ReportFooterBand rfOrderNotes;
        private DevExpress.XtraReports.UI.XRRichText xrOrderNoteText;
        private DevExpress.XtraReports.UI.XRLabel lblOrderNotesFooterMargin;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether to show pallet info.
        /// </summary>
        public bool ShowPalletInfo { get; set; }        

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ShipOrderCartonLabel"/> class.
        /// </summary>
        public ShipOrderCartonLabel()
        {
            this.InitializeComponent();
        }

        #region Methods

        /// <inheritdoc />
        protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            // Data source should be null or empty only if we don't have a rows in table
            if (this.DataSource is ShipOrderCartonDataSource[] items && items is { Length: not 0 })
            {
                this.RemoveEmptyLabels(items[0]);
            }
        }
        private void RemoveEmptyLabels(ShipOrderCartonDataSource source)
        {
            (!this.ShowPalletInfo).TryHideControls(this.sbPalletInfo);
            (!this.ShowPalletInfo).TryHideControls(this.lblPalletsCount);
            this.ShowPalletInfo.TryHideControls(this.sbName);
            (source.PalletNotes?.Cast<object>().ToArray()).TryHideControls(this.rdOrderNotes);
        }

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, $"OMS.Reports.Label.ShipOrderLabel.{nameof(ShipOrderCartonLabel)}.repx");
            this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>(nameof(this.TopMargin));
            this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>(nameof(this.BottomMargin));
            this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>(nameof(this.Detail));
            this.DetailReport = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>(nameof(this.DetailReport));
            this.PageFooter = resources.GetControl<DevExpress.XtraReports.UI.PageFooterBand>(nameof(this.PageFooter));
            this.rdOrderNotes = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>(nameof(this.rdOrderNotes));
            this.xrLabel15 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.xrLabel15));
            this.xrLabel13 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.xrLabel13));
            this.xrLabel5 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.xrLabel5));
            this.xrLabel12 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.xrLabel12));
            this.xrLabel11 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.xrLabel11));
            this.sbPalletInfo = resources.GetControl<DevExpress.XtraReports.UI.SubBand>(nameof(this.sbPalletInfo));
            this.sbName = resources.GetControl<DevExpress.XtraReports.UI.SubBand>(nameof(this.sbName));
            this.lblPalletLocation = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.lblPalletLocation));
            this.lblPalletNumber = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.lblPalletNumber));
            this.lblName = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.lblName));
            this.Detail1 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>(nameof(this.Detail1));
            this.xrTable1 = resources.GetControl<DevExpress.XtraReports.UI.XRTable>(nameof(this.xrTable1));
            this.xrTableRow1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>(nameof(this.xrTableRow1));
            this.xrTableCell1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>(nameof(this.xrTableCell1));
            this.xrTableCell2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>(nameof(this.xrTableCell2));
            this.xrTableCell3 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>(nameof(this.xrTableCell3));
            this.objectDataSource2 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>(nameof(this.objectDataSource2));
            this.lblPalletsCount = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.lblPalletsCount));
            this.xrLabel2 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.xrLabel2));
            this.dOrderNotes = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>(nameof(this.dOrderNotes));
            this.rfOrderNotes = resources.GetControl<DevExpress.XtraReports.UI.ReportFooterBand>(nameof(this.rfOrderNotes));
            this.xrOrderNoteText = resources.GetControl<DevExpress.XtraReports.UI.XRRichText>(nameof(this.xrOrderNoteText));
            this.lblOrderNotesFooterMargin = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.lblOrderNotesFooterMargin));
            this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>(nameof(this.objectDataSource1));

            this.objectDataSource2.DataSource = typeof(ShipOrderCartonDataSource);
        }

        #endregion
    }

    public partial class ShipOrderCartonLabelTypeTwo : DevExpress.XtraReports.UI.XtraReport
    {
        #region Fields

        private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
        private DevExpress.XtraReports.UI.DetailBand detailBand1;
        private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;
        private DevExpress.XtraReports.UI.DetailReportBand drItems;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRLabel lblPalletNumber;
        private DevExpress.XtraReports.UI.XRLabel lblOrderNumber;
        private DevExpress.XtraReports.UI.XRLabel lblShipTo;
        private DevExpress.XtraReports.UI.XRLabel lblPreparedFor;
        private DevExpress.XtraReports.UI.XRLabel lblFrom;
        private DevExpress.XtraReports.UI.DetailBand dItems;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        private DevExpress.XtraReports.UI.XRTable tItems;
        private DevExpress.XtraReports.UI.XRTableRow trItems1;
        private DevExpress.XtraReports.UI.XRTableRow trItems2;
        private DevExpress.XtraReports.UI.XRTableRow trItems3;
        private DevExpress.XtraReports.UI.XRTableCell tcIndex;
        private DevExpress.XtraReports.UI.XRTableCell tcDescription;
        private DevExpress.XtraReports.UI.XRTableCell tcQty;
        private DevExpress.XtraReports.UI.XRTableCell tcEmpty1;
        private DevExpress.XtraReports.UI.XRTableCell tcName;
        private DevExpress.XtraReports.UI.XRTableCell tcEmpty2;
        private DevExpress.XtraReports.UI.XRTableCell tcEmty3;
        private DevExpress.XtraReports.UI.XRTableCell tcTags;
        private DevExpress.XtraReports.UI.XRTableCell tEmpty4;
        private DevExpress.XtraReports.UI.XRLabel lblEmpty1;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource2;
        private DevExpress.XtraReports.UI.XRLabel lblTotalQty;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ShipOrderCartonLabelTypeTwo"/> class.
        /// </summary>
        public ShipOrderCartonLabelTypeTwo()
        {
            this.InitializeComponent();
        }

        protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            // Data source should be null or empty only if we don't have a rows in table
            if (this.DataSource is ShipOrderCartonDataSource[] items && items.Length != 0)
            {
                var item = items[0];
                if (!string.IsNullOrEmpty(item.SaleOrderNumber))
                {
                    this.lblOrderNumber.Text = $"SO#: {item.SaleOrderNumber}";
                }
                else if (!string.IsNullOrEmpty(item.TransferOrderNumber))
                {
                    this.lblOrderNumber.Text = $"TO#: {item.TransferOrderNumber}";
                }
                else
                {
                    this.lblOrderNumber.Text = string.Empty;
                }
            }
        }

        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, $"OMS.Reports.Label.ShipOrderLabel.{nameof(ShipOrderCartonLabelTypeTwo)}.repx");
            this.topMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>(nameof(this.topMarginBand1));
            this.detailBand1 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>(nameof(this.detailBand1));
            this.bottomMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>(nameof(this.bottomMarginBand1));
            this.drItems = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>(nameof(this.drItems));
            this.PageFooter = resources.GetControl<DevExpress.XtraReports.UI.PageFooterBand>(nameof(this.PageFooter));
            this.lblPalletNumber = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.lblPalletNumber));
            this.lblOrderNumber = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.lblOrderNumber));
            this.lblShipTo = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.lblShipTo));
            this.lblPreparedFor = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.lblPreparedFor));
            this.lblFrom = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.lblFrom));
            this.dItems = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>(nameof(this.dItems));
            this.GroupFooter1 = resources.GetControl<DevExpress.XtraReports.UI.GroupFooterBand>(nameof(this.GroupFooter1));
            this.tItems = resources.GetControl<DevExpress.XtraReports.UI.XRTable>(nameof(this.tItems));
            this.trItems1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>(nameof(this.trItems1));
            this.trItems2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>(nameof(this.trItems2));
            this.trItems3 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>(nameof(this.trItems3));
            this.tcIndex = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>(nameof(this.tcIndex));
            this.tcDescription = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>(nameof(this.tcDescription));
            this.tcQty = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>(nameof(this.tcQty));
            this.tcEmpty1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>(nameof(this.tcEmpty1));
            this.tcName = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>(nameof(this.tcName));
            this.tcEmpty2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>(nameof(this.tcEmpty2));
            this.tcEmty3 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>(nameof(this.tcEmty3));
            this.tcTags = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>(nameof(this.tcTags));
            this.tEmpty4 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>(nameof(this.tEmpty4));
            this.lblEmpty1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.lblEmpty1));
            this.lblTotalQty = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>(nameof(this.lblTotalQty));
            this.objectDataSource2 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>(nameof(this.objectDataSource2));
            this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>(nameof(this.objectDataSource1));
            
            this.objectDataSource2.DataSource = typeof(OMS.Reports.DataSources.Label.ShipOrder.Carton.ShipOrderCartonDataSource);
            this.objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.Label.ProductionDoorStickerLabel.ProductionDoorStickerLabelDataSource);
        }
    }
}
