/*
 * Assigns each band, table, row and cell field by looking it up by name through a
 * ReportInitializer built on the embedded layout resource. The constructor does this once, and the
 * class adds no print-time logic of its own.
 */
using DevExpress.Data.Filtering;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.Movements;

namespace OMS.Reports.Movement
{
	/// <summary>
	/// Lays out one table row per stock movement, with a header table of matching titles. The
	/// layout is loaded by name from the embedded definition in InitializeComponent.
	/// </summary>
	public class MovementsHistoryItemsSubReport : XtraReport
	{
		private TopMarginBand TopMargin;
		private BottomMarginBand BottomMargin;
		private DetailBand Detail;
		private GroupHeaderBand GroupHeader1;
		private XRTable xrMainTable;
		private XRTableRow xrTableRowValue;
		private XRTableCell xrTableCellBatchNumber;
		private XRTableCell xrTableCellDate;
		private XRTableCell xrTableCellSourceNumber;
		private XRTableCell xrTableCellItemName;
		private XRTableCell xrTableCellItemDescription;
		private XRTableCell xrTablCellStoreFrom;
		private XRTableCell xrTableCellFromLocation;
		private XRTableCell xrTablCellFromPallet;
		private XRTableCell xrTablCellToLocation;
		private XRTableCell xrTablCellToPallet;
		private XRTableCell xrTablCellMoveQty;
		private XRTableCell xrTableCellUser;
		private XRTable xrHeaderTable;
		private XRTableRow xrTableRow2;
		private XRTableCell xrTableCellBatchNumberTitle;
		private XRTableCell xrTableCellDateTitle;
		private XRTableCell xrTableCellSourceNumberTitle;
		private XRTableCell xrTableCellItemNameTitle;
		private XRTableCell xrTableCellItemDescriptionTitle;
		private XRTableCell xrTablCellStoreFromTitle;
		private XRTableCell xrTableCellFromLocationTitle;
		private XRTableCell xrTablCellFromPalletTitle;
		private XRTableCell xrTablCellToLocationTitle;
		private XRTableCell xrTablCellToPalletTitle;
		private XRTableCell xrTablCellMoveQtyTitle;
		private XRTableCell xrTableCellUserTitle;
		/// <summary>
		/// The two store-to cells come last here, after the header cells. The order of these fields
		/// and lookups does not set the column order, which comes from the layout definition.
		/// </summary>
		private XRTableCell xrTablCellStoreToTitle;
		private XRTableCell xrTablCellStoreTo;

		public MovementsHistoryItemsSubReport()
		{
			// Every field stays null until InitializeComponent assigns it, so this call must come
			// before anything touches the controls.
			InitializeComponent();
		}

		/// <summary>
		/// Each control name passed to GetControl must match a control in the layout definition, so
		/// renaming a field here alone does not rename the control it binds to.
		/// </summary>
		private void InitializeComponent()
		{
			ReportInitializer initializer = new ReportInitializer(this, "OMS.Reports.Movement.MovementsHistoryItemsSubReport.vsrepx");
			TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
			BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
			Detail = initializer.GetControl<DetailBand>("Detail");
			GroupHeader1 = initializer.GetControl<GroupHeaderBand>("GroupHeader1");
			xrMainTable = initializer.GetControl<XRTable>("xrMainTable");
			xrTableRowValue = initializer.GetControl<XRTableRow>("xrTableRowValue");
			xrTableCellBatchNumber = initializer.GetControl<XRTableCell>("xrTableCellBatchNumber");
			xrTableCellDate = initializer.GetControl<XRTableCell>("xrTableCellDate");
			xrTableCellSourceNumber = initializer.GetControl<XRTableCell>("xrTableCellSourceNumber");
			xrTableCellItemName = initializer.GetControl<XRTableCell>("xrTableCellItemName");
			xrTableCellItemDescription = initializer.GetControl<XRTableCell>("xrTableCellItemDescription");
			xrTablCellStoreFrom = initializer.GetControl<XRTableCell>("xrTablCellStoreFrom");
			xrTableCellFromLocation = initializer.GetControl<XRTableCell>("xrTableCellFromLocation");
			xrTablCellFromPallet = initializer.GetControl<XRTableCell>("xrTablCellFromPallet");
			xrTablCellToLocation = initializer.GetControl<XRTableCell>("xrTablCellToLocation");
			xrTablCellToPallet = initializer.GetControl<XRTableCell>("xrTablCellToPallet");
			xrTablCellMoveQty = initializer.GetControl<XRTableCell>("xrTablCellMoveQty");
			xrTableCellUser = initializer.GetControl<XRTableCell>("xrTableCellUser");
			xrHeaderTable = initializer.GetControl<XRTable>("xrHeaderTable");
			xrTableRow2 = initializer.GetControl<XRTableRow>("xrTableRow2");
			xrTableCellBatchNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellBatchNumberTitle");
			xrTableCellDateTitle = initializer.GetControl<XRTableCell>("xrTableCellDateTitle");
			xrTableCellSourceNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellSourceNumberTitle");
			xrTableCellItemNameTitle = initializer.GetControl<XRTableCell>("xrTableCellItemNameTitle");
			xrTableCellItemDescriptionTitle = initializer.GetControl<XRTableCell>("xrTableCellItemDescriptionTitle");
			xrTablCellStoreFromTitle = initializer.GetControl<XRTableCell>("xrTablCellStoreFromTitle");
			xrTableCellFromLocationTitle = initializer.GetControl<XRTableCell>("xrTableCellFromLocationTitle");
			xrTablCellFromPalletTitle = initializer.GetControl<XRTableCell>("xrTablCellFromPalletTitle");
			xrTablCellToLocationTitle = initializer.GetControl<XRTableCell>("xrTablCellToLocationTitle");
			xrTablCellToPalletTitle = initializer.GetControl<XRTableCell>("xrTablCellToPalletTitle");
			xrTablCellMoveQtyTitle = initializer.GetControl<XRTableCell>("xrTablCellMoveQtyTitle");
			xrTableCellUserTitle = initializer.GetControl<XRTableCell>("xrTableCellUserTitle");
			xrTablCellStoreToTitle = initializer.GetControl<XRTableCell>("xrTablCellStoreToTitle");
			xrTablCellStoreTo = initializer.GetControl<XRTableCell>("xrTablCellStoreTo");
		}
	}
}
