/*
 * Prints a table of replenishment items whose columns are chosen by nine Show* flags.
 * OnBeforePrint deletes the cells of hidden columns from both the value table and the header
 * table, so the flags must be set before the subreport prints. Name and description share one
 * column, which is dropped only when both flags are off. Per-control before-print handlers size
 * rich text and barcode controls to their parent cells and position the barcode by whether the
 * item has a name or description.
 */
using System.ComponentModel;
using System.Drawing;
using DevExpress.Data.Filtering;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Movements;

namespace OMS.Reports.Movement
{
	public class MovementsReplenishmentGroupItemsSubReport : XtraReport
	{
		private TopMarginBand topMarginBand1;
		private DetailBand detailBand1;
		private BottomMarginBand bottomMarginBand1;
		private GroupHeaderBand GroupHeader1;
		private XRTable xrMainTable;
		private XRTableRow xrTableRowValue;
		private XRTableCell xrTableCellName;
		private XRTableCell xrTablCellStoreFrom;
		private XRTableCell xrTablCellStoreTo;
		private XRTableCell xrTableCellFromLocation;
		private XRTableCell xrTableCellQtyFromLocation;
		private XRTableCell xrTablCellToLocation;
		private XRTableCell xrTablCellQtyToLocation;
		private XRTableCell xrTablCellMoveQty;
		private XRBarCode bcItemBarcode;
		private XRRichText rtName;
		private XRRichText rtStoreTo;
		private XRRichText rtFromLocation;
		private XRRichText rtQtyOnFromLocation;
		private XRRichText rtToLocation;
		private XRRichText rtQtyOnToLocation;
		private XRRichText rtMoveQty;
		private XRTable xrHeaderTable;
		private XRTableRow trHeader;
		private XRTableCell xrTableCellNameTitle;
		private XRTableCell xrTablCellStoreFromTitle;
		private XRTableCell xrTablCellStoreToTitle;
		private XRTableCell xrTableCellFromLocationTitle;
		private XRTableCell xrTableCellQtyFromLocationTitle;
		private XRTableCell xrTablCellToLocationTitle;
		private XRTableCell xrTablCellQtyToLocationTitle;
		private XRTableCell xrTablCellMoveQtyTitle;

		/// <summary>
		/// These flags are read once, in OnBeforePrint; changing them after that has no effect on
		/// cells already deleted.
		/// </summary>
		public bool ShowNameColumn { get; set; }
		public bool ShowDescriptionColumn { get; set; }
		public bool ShowStoreFromColumn { get; set; }
		public bool ShowStoreToColumn { get; set; }
		public bool ShowFromLocation { get; set; }
		public bool ShowQtyOnFromLocation { get; set; }
		public bool ShowToLocation { get; set; }
		public bool ShowQtyOnToLocation { get; set; }
		public bool ShowMoveQty { get; set; }

		public MovementsReplenishmentGroupItemsSubReport()
		{
			InitializeComponent();
		}

		protected override void OnBeforePrint(CancelEventArgs e)
		{
			base.OnBeforePrint(e);

			// BeginInit and EndInit batch the cell removals so the table applies them together
			// instead of after each DeleteCell call.
			xrMainTable.BeginInit();
			foreach (var obj in xrMainTable.Rows)
			{
				if (obj is XRTableRow tableRow)
				{
					// The combined name column survives if either flag is true. For example,
					// ShowNameColumn false with ShowDescriptionColumn true keeps it.
					if (!ShowNameColumn && !ShowDescriptionColumn)
					{
						tableRow.DeleteCell(xrTableCellName);
					}

					if (!ShowStoreFromColumn)
					{
						tableRow.DeleteCell(xrTablCellStoreFrom);
					}

					if (!ShowStoreToColumn)
					{
						tableRow.DeleteCell(xrTablCellStoreTo);
					}

					if (!ShowFromLocation)
					{
						tableRow.DeleteCell(xrTableCellFromLocation);
					}

					if (!ShowQtyOnFromLocation)
					{
						tableRow.DeleteCell(xrTableCellQtyFromLocation);
					}

					if (!ShowToLocation)
					{
						tableRow.DeleteCell(xrTablCellToLocation);
					}

					if (!ShowQtyOnToLocation)
					{
						tableRow.DeleteCell(xrTablCellQtyToLocation);
					}

					if (!ShowMoveQty)
					{
						tableRow.DeleteCell(xrTablCellMoveQty);
					}
				}
			}
			xrMainTable.EndInit();

			xrHeaderTable.BeginInit();
			// The single column's title reads "Name" whenever ShowNameColumn is true, even if
			// descriptions are also enabled. Otherwise it reads "Description".
			xrTableCellNameTitle.Text = ShowNameColumn ? "Name" : "Description";
			foreach (var obj in xrHeaderTable.Rows)
			{
				if (obj is XRTableRow tableRow)
				{
					// Same flag tests as the value table, so header and value rows lose matching
					// columns.
					if (!ShowNameColumn && !ShowDescriptionColumn)
					{
						tableRow.DeleteCell(xrTableCellNameTitle);
					}

					if (!ShowStoreFromColumn)
					{
						tableRow.DeleteCell(xrTablCellStoreFromTitle);
					}

					if (!ShowStoreToColumn)
					{
						tableRow.DeleteCell(xrTablCellStoreToTitle);
					}

					if (!ShowFromLocation)
					{
						tableRow.DeleteCell(xrTableCellFromLocationTitle);
					}

					if (!ShowQtyOnFromLocation)
					{
						tableRow.DeleteCell(xrTableCellQtyFromLocationTitle);
					}

					if (!ShowToLocation)
					{
						tableRow.DeleteCell(xrTablCellToLocationTitle);
					}

					if (!ShowQtyOnToLocation)
					{
						tableRow.DeleteCell(xrTablCellQtyToLocationTitle);
					}

					if (!ShowMoveQty)
					{
						tableRow.DeleteCell(xrTablCellMoveQtyTitle);
					}
				}
			}
			xrHeaderTable.EndInit();
		}

		/// <summary>
		/// Leaves the barcode untouched when the current row is not an item row. Otherwise it
		/// matches the barcode's width to its parent cell and fixes its height at 30.
		/// </summary>
		private void bcItemBarcode_BeforePrint(object sender, CancelEventArgs e)
		{
			MovementsReplenishmentDataSourceItemRow row = GetCurrentRow() as MovementsReplenishmentDataSourceItemRow;
			if (row == null)
			{
				return;
			}

			XRBarCode bcBarcode = sender as XRBarCode;
			if (bcBarcode == null)
			{
				return;
			}

			XRTableCell tableCell = bcBarcode.Parent as XRTableCell;
			bcBarcode.Width = tableCell.Width;
			bcBarcode.Height = 30;
			// The vertical offset is 12 when the item has neither name nor description, and 24
			// when either is present.
			if (string.IsNullOrEmpty(row.ItemName) && string.IsNullOrEmpty(row.ItemDescription))
			{
				bcBarcode.Location = new Point(2, 12);
			}
			else
			{
				bcBarcode.Location = new Point(2, 24);
			}
			bcBarcode.Text = row.Barcode;
		}

		/// <summary>
		/// The first cell gets only a right border and the last cell none. With a single cell, that
		/// cell is both first and last, so the later assignment leaves it with no border.
		/// </summary>
		private void trTitles_BeforePrint(object sender, CancelEventArgs e)
		{
			BaseReportRow filter = GetCurrentRow() as BaseReportRow;
			XRTableRow trTitles = sender as XRTableRow;
			if (trTitles == null)
			{
				return;
			}

			int count = trTitles.Cells.Count;
			if (count > 0)
			{
				XRTableCell cellRow = trTitles.Cells[0];
				XRTableCell cellLastRow = trTitles.Cells[count - 1];
				cellRow.Borders = BorderSide.Right;
				cellLastRow.Borders = BorderSide.None;
			}
		}

		/// <summary>
		/// Stretches each rich text control to the width of its parent cell. It does nothing if the
		/// sender is not rich text or is not inside a table cell.
		/// </summary>
		private void rtGrid_BeforePrint(object sender, CancelEventArgs e)
		{
			XRRichText reportControl = sender as XRRichText;
			if (reportControl == null)
			{
				return;
			}
			XRTableCell tableCell = reportControl.Parent as XRTableCell;
			if (tableCell is null)
			{
				return;
			}
			reportControl.Width = tableCell.Width;
		}

		/// <summary>
		/// Each control is fetched by its name in the embedded definition, so these strings must
		/// match the names used there.
		/// </summary>
		private void InitializeComponent()
		{
			ReportInitializer initializer = new ReportInitializer(this, "OMS.Reports.Movement.MovementsReplenishmentGroupItemsSubReport.vsrepx");
			topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
			detailBand1 = initializer.GetControl<DetailBand>("detailBand1");
			bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
			GroupHeader1 = initializer.GetControl<GroupHeaderBand>("GroupHeader1");
			xrMainTable = initializer.GetControl<XRTable>("xrMainTable");
			xrTableRowValue = initializer.GetControl<XRTableRow>("xrTableRowValue");
			xrTableCellName = initializer.GetControl<XRTableCell>("xrTableCellName");
			xrTablCellStoreFrom = initializer.GetControl<XRTableCell>("xrTablCellStoreFrom");
			xrTablCellStoreTo = initializer.GetControl<XRTableCell>("xrTablCellStoreTo");
			xrTableCellFromLocation = initializer.GetControl<XRTableCell>("xrTableCellFromLocation");
			xrTableCellQtyFromLocation = initializer.GetControl<XRTableCell>("xrTableCellQtyFromLocation");
			xrTablCellToLocation = initializer.GetControl<XRTableCell>("xrTablCellToLocation");
			xrTablCellQtyToLocation = initializer.GetControl<XRTableCell>("xrTablCellQtyToLocation");
			xrTablCellMoveQty = initializer.GetControl<XRTableCell>("xrTablCellMoveQty");
			bcItemBarcode = initializer.GetControl<XRBarCode>("bcItemBarcode");
			rtName = initializer.GetControl<XRRichText>("rtName");
			rtStoreTo = initializer.GetControl<XRRichText>("rtStoreTo");
			rtFromLocation = initializer.GetControl<XRRichText>("rtFromLocation");
			rtQtyOnFromLocation = initializer.GetControl<XRRichText>("rtQtyOnFromLocation");
			rtToLocation = initializer.GetControl<XRRichText>("rtToLocation");
			rtQtyOnToLocation = initializer.GetControl<XRRichText>("rtQtyOnToLocation");
			rtMoveQty = initializer.GetControl<XRRichText>("rtMoveQty");
			xrHeaderTable = initializer.GetControl<XRTable>("xrHeaderTable");
			trHeader = initializer.GetControl<XRTableRow>("trHeader");
			xrTableCellNameTitle = initializer.GetControl<XRTableCell>("xrTableCellNameTitle");
			xrTablCellStoreFromTitle = initializer.GetControl<XRTableCell>("xrTablCellStoreFromTitle");
			xrTablCellStoreToTitle = initializer.GetControl<XRTableCell>("xrTablCellStoreToTitle");
			xrTableCellFromLocationTitle = initializer.GetControl<XRTableCell>("xrTableCellFromLocationTitle");
			xrTableCellQtyFromLocationTitle = initializer.GetControl<XRTableCell>("xrTableCellQtyFromLocationTitle");
			xrTablCellToLocationTitle = initializer.GetControl<XRTableCell>("xrTablCellToLocationTitle");
			xrTablCellQtyToLocationTitle = initializer.GetControl<XRTableCell>("xrTablCellQtyToLocationTitle");
			xrTablCellMoveQtyTitle = initializer.GetControl<XRTableCell>("xrTablCellMoveQtyTitle");
		}
	}
}
