/*
 * Prints a simplified item-receipt report, with a vendor, receipt number and date table, then
 * items, totals, order notes and a created-by line, each in its own detail report band. Before
 * printing, the current SimplifiedReceiptDataSourceRow decides, through HideOrderControlsMethods,
 * the flags for the order-notes title, order-notes and created-by bands. The layout comes from a
 * .repx resource, after which two object data sources are pointed at the ItemLabelDataSource type.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using System.ComponentModel;

namespace OMS.Reports.ItemReceipt
{
    public class SimplifiedItemReceiptReport : XtraReport
    {
        private TopMarginBand topMarginBand1;
        private DetailBand DetailBand;
        private BottomMarginBand bottomMarginBand1;
        private DetailReportBand drItems;
        private DetailReportBand drTotals;
        private DetailReportBand drOrderNotes;
        private DetailReportBand drOrderNotesTitle;
        private DetailReportBand drCreatedBy;
        private XRTable tData;
        private XRTableRow trVendor;
        private XRTableRow trItemReceiptNumber;
        private XRTableRow trDateReceived;
        private XRTableCell tcVendor;
        private XRTableCell tcItemReceiptNumber;
        private XRTableCell tcDateReceived;
        private DetailBand dItems;
        private XRTable tItem;
        private XRTableRow trItem;
        private XRTableCell tcIemName;
        private XRTableCell tcItemDEscription;
        private XRTableCell tcQty;
        private ObjectDataSource objectDataSource3;
        private DetailBand dTotals;
        private XRLabel lblTotalQty;
        private XRLabel lblTotalSku;
        private DetailBand dOrderNotes;
        private XRLabel lblOrderNote;
        private DetailBand dOrderNotesTitle;
        private XRLabel lblOrderNotesTitle;
        private DetailBand dCreatedBy;
        private XRLabel lblCreatedBy;
        private ObjectDataSource objectDataSource1;
        private ObjectDataSource objectDataSource2;

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // Uses GetCurrentRow rather than DataSource. With no current row, or a row of another
            // type, no flags are applied and band visibility stays as the layout set it.
            if (GetCurrentRow() is not DataSources.ItemReceiptReport.SimplifiedReceiptDataSourceRow row) return;

            RemoveEmptyLabels(row);

        }

        private void RemoveEmptyLabels(DataSources.ItemReceiptReport.SimplifiedReceiptDataSourceRow source)
        {
            // Notes count as empty when null or of zero length. The notes title band and the notes
            // band receive the same flag, so they are treated together.
            var isOrderNotesEmpty = source.OrderNotes == null || source.OrderNotes.Length == 0;
            HideOrderControlsMethods.TryHideControls(isOrderNotesEmpty, drOrderNotesTitle);
            HideOrderControlsMethods.TryHideControls(isOrderNotesEmpty, drOrderNotes);
            // The created-by band's flag is true for a null or empty CreatedBy.
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CreatedBy), drCreatedBy);
        }

        public SimplifiedItemReceiptReport()
        {
            InitializeComponent();  
        }

        /// <summary>
        /// Each field is looked up by its name in the loaded layout. objectDataSource1 and
        /// objectDataSource2 then get the ItemLabelDataSource type, which replaces whatever
        /// DataSource value the layout gave them.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ItemReceipt.SimplifiedItemReceiptReport.repx");
            topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
            DetailBand = initializer.GetControl<DetailBand>("DetailBand");
            bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
            drItems = initializer.GetControl<DetailReportBand>("drItems");
            drTotals = initializer.GetControl<DetailReportBand>("drTotals");
            drOrderNotes = initializer.GetControl<DetailReportBand>("drOrderNotes");
            drOrderNotesTitle = initializer.GetControl<DetailReportBand>("drOrderNotesTitle");
            drCreatedBy = initializer.GetControl<DetailReportBand>("drCreatedBy");
            tData = initializer.GetControl<XRTable>("tData");
            trVendor = initializer.GetControl<XRTableRow>("trVendor");
            trItemReceiptNumber = initializer.GetControl<XRTableRow>("trItemReceiptNumber");
            trDateReceived = initializer.GetControl<XRTableRow>("trDateReceived");
            tcVendor = initializer.GetControl<XRTableCell>("tcVendor");
            tcItemReceiptNumber = initializer.GetControl<XRTableCell>("tcItemReceiptNumber");
            tcDateReceived = initializer.GetControl<XRTableCell>("tcDateReceived");
            dItems = initializer.GetControl<DetailBand>("dItems");
            tItem = initializer.GetControl<XRTable>("tItem");
            trItem = initializer.GetControl<XRTableRow>("trItem");
            tcIemName = initializer.GetControl<XRTableCell>("tcIemName");
            tcItemDEscription = initializer.GetControl<XRTableCell>("tcItemDEscription");
            tcQty = initializer.GetControl<XRTableCell>("tcQty");
            dTotals = initializer.GetControl<DetailBand>("dTotals");
            lblTotalQty = initializer.GetControl<XRLabel>("lblTotalQty");
            lblTotalSku = initializer.GetControl<XRLabel>("lblTotalSku");
            dOrderNotes = initializer.GetControl<DetailBand>("dOrderNotes");
            lblOrderNote = initializer.GetControl<XRLabel>("lblOrderNote");
            dOrderNotesTitle = initializer.GetControl<DetailBand>("dOrderNotesTitle");
            lblOrderNotesTitle = initializer.GetControl<XRLabel>("lblOrderNotesTitle");
            dCreatedBy = initializer.GetControl<DetailBand>("dCreatedBy");
            lblCreatedBy = initializer.GetControl<XRLabel>("lblCreatedBy");
            objectDataSource3 = initializer.GetDataSource<ObjectDataSource>("objectDataSource3");
            objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(DataSources.Label.ItemLabel.ItemLabelDataSource);
            objectDataSource2 = initializer.GetDataSource<ObjectDataSource>("objectDataSource2");
            objectDataSource2.DataSource = typeof(DataSources.Label.ItemLabel.ItemLabelDataSource);
        }
    }
}
