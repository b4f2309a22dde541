using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Base;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.PurchaseOrderReport.Web;
using OMS.Reports.DataSources.ShipOrderReport;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace OMS.Reports.ShipOrder
{
	/// <summary>
	/// Ship Order item report
	/// </summary>
	public partial class ShipOrderItemsSubReport : XtraReport
	{
		#region Protected Fields


		/// <summary>
		/// Check if report in Custom Mode
		/// </summary>
		bool _isCustomReport;

		#endregion

		#region Constructor


		/// <summary>
		/// Constructor
		/// </summary>
		public ShipOrderItemsSubReport()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties


		/// <summary>
		/// Gets or sets a value indicating whether to hide the item name.
		/// </summary>
		/// <value>
		///   <c>true</c> to hide the item name; otherwise, <c>false</c>.
		/// </value>
		public bool HideItemName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to hide the uom.
		/// </summary>
		/// <value>
		///   <c>true</c> to hide the uom; otherwise, <c>false</c>.
		/// </value>
		public bool HideUom
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to hide the quantity per case.
		/// </summary>
		/// <value>
		///   <c>true</c> to hide the quantity per case; otherwise, <c>false</c>.
		/// </value>
		public bool HideQtyPerCase
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to hide the cases.
		/// </summary>
		/// <value>
		///   <c>true</c> to hide the cases; otherwise, <c>false</c>.
		/// </value>
		public bool HideCases
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to hide the boxes.
		/// </summary>
		/// <value>
		///   <c>true</c> to hide the boxes; otherwise, <c>false</c>.
		/// </value>
		public bool HideBox
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to hide the pallets.
		/// </summary>
		/// <value>
		///   <c>true</c> to hide the pallets; otherwise, <c>false</c>.
		/// </value>
		public bool HidePallet
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether [show item image].
		/// </summary>
		/// <value>
		///   <c>true</c> if [show item image]; otherwise, <c>false</c>.
		/// </value>
		public bool ShowItemImage
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to hide the total weight.
		/// </summary>
		/// <value>
		///   <c>true</c> to hide the total weight; otherwise, <c>false</c>.
		/// </value>
		public bool HideTotalWeight
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether [show Rate and amount'].
		/// </summary>
		/// <value>
		///   <c>true</c> if [show Rate and amount']; otherwise, <c>false</c>.
		/// </value>
		public bool ShowRateAndAmount
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the form builder fields.
		/// </summary>
		/// <value>
		/// The form builder fields.
		/// </value>
		public ShipOrderFormBuilderDataSourceRow FormBuilderFields
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the first custom field.
		/// </summary>
		/// <value>
		/// The first custom field.
		/// </value>
		public string FirstCustomColumnTitle
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the second custom field.
		/// </summary>
		/// <value>
		/// The second custom field.
		/// </value>
		public string SecondCustomColumnTitle
		{
			get;
			set;
		}


		/// <summary>
		/// All column titles, including custom
		/// </summary>
		public List<NameDto> CustomColumnsTitles { get; set; }


		/// <summary>
		/// Custom titles are added
		/// </summary>
		public bool CustomTitleColumnsAdded { get; set; }

		/// <summary>
		///Custom columns are added
		/// </summary>
		public bool CustomColumnsAdded { get; set; }
		#endregion

		#region Protected Methods


		/// <summary>
		/// Override OnBeforePrint()
		/// </summary>
		/// <param name="e">Parameter from client</param>
		protected override void OnBeforePrint(CancelEventArgs e)
		{
			base.OnBeforePrint(e);

			// Custom mode is on only when Bookmark equals "Do not Override", ignoring case. In
			// that mode the custom columns, their border tweaks, item images and lot sizing are
			// skipped, and header padding uses a separate set of values.
			_isCustomReport = Bookmark.Equals("Do not Override", StringComparison.InvariantCultureIgnoreCase);

			rtDescription.BeforePrint -= rtDescription_BeforePrint;
			rtDescription.BeforePrint += rtDescription_BeforePrint;

			// BeginInit and EndInit group the many cell deletions into one layout update for the
			// table.
			xrMainTable.BeginInit();

			// Each column is removed by the same condition here and in the header-table loop
			// below. Keep the two lists in step, or titles and values shift under each other.
			foreach (XRTableRow xrTableRow in xrMainTable.Rows)
			{
				if (xrTableRow is not null)
				{
					if (!this.FormBuilderFields.ShowLineNumberColumn)
					{
						xrTableRow.DeleteCell(tcHeaderNumber);
						xrTableRow.DeleteCell(xrTableCellNumber);
					}
					if ((!ShowItemImage || !this.FormBuilderFields.ShowImageColumn))
					{
						xrTableRow.DeleteCell(xrTableCellImage);
						xrTableRow.DeleteCell(tcHeaderImage);
					}
					if ((HideItemName || !this.FormBuilderFields.ShowItemColumn))
					{
						xrTableRow.DeleteCell(xrTableCellItemName);
					}
					if (!this.FormBuilderFields.ShowManufacturePartNumberColumn)
					{
						xrTableRow.DeleteCell(xrTableCellManufacturerPartNumber);
					}
					if (!this.FormBuilderFields.ShowDescriptionColumn)
					{
						xrTableRow.DeleteCell(xrTableCellDescription);
					}
					if (!this.FormBuilderFields.ShowBrandColumn)
					{
						xrTableRow.DeleteCell(xrTableCellBrand);
					}
					if (!this.FormBuilderFields.ShowQtyColumn)
					{
						xrTableRow.DeleteCell(xrTableCellOrderedQty);
					}
					if (!this.FormBuilderFields.ShowShipQtyColumn)
					{
						xrTableRow.DeleteCell(xrTableCellTotalUnits);
					}
					// A custom column is kept only when its title is neither null nor empty. The
					// title itself becomes the header text further down.
					if (string.IsNullOrEmpty(FirstCustomColumnTitle))
					{
						xrTableRow.DeleteCell(xrTableCellFirstCustomColumn);
					}
					if (string.IsNullOrEmpty(SecondCustomColumnTitle))
					{
						xrTableRow.DeleteCell(xrTableCellSecondCustomColumn);
					}
					if ((HideUom || !this.FormBuilderFields.ShowUomColumn))
					{
						xrTableRow.DeleteCell(xrTableCellUom);
					}
					// The cast requires FormBuilderFields to be an
					// ItemPackagingFormBuilderDataSourceRow. Any other runtime type throws
					// InvalidCastException here and again in the header loop and the title setup.
					if ((HideQtyPerCase || !((ItemPackagingFormBuilderDataSourceRow)this.FormBuilderFields).ShowQtyPerCaseColumn))
					{
						xrTableRow.DeleteCell(xrTableCellQtyPerCase);
					}
					if ((HideCases || !((ItemPackagingFormBuilderDataSourceRow)this.FormBuilderFields).ShowNumOfCasesColumn))
					{
						xrTableRow.DeleteCell(xrTableCellCases);
					}
					if ((HideTotalWeight || !this.FormBuilderFields.ShowWeightColumn))
					{
						xrTableRow.DeleteCell(xrTableCellWeight);
					}
					if ((HideBox || !this.FormBuilderFields.ShowBoxesColumn))
					{
						xrTableRow.DeleteCell(xrTableCellBoxes);
					}
					if ((HidePallet || !this.FormBuilderFields.ShowPalletsColumn))
					{
						xrTableRow.DeleteCell(xrTableCellPallet);
					}
					if (!this.FormBuilderFields.ShowLotNumberColumn)
					{
						xrTableRow.DeleteCell(xrTableCellLotNumber);
					}
					if ((!ShowRateAndAmount || !this.FormBuilderFields.ShowRate))
					{
						xrTableRow.DeleteCell(xrTableCellRate);
					}
					if ((!ShowRateAndAmount || !this.FormBuilderFields.ShowAmount))
					{
						xrTableRow.DeleteCell(xrTableCellAmount);
					}
				}
			}

			xrMainTable.EndInit();

			xrHeaderTable.BeginInit();

			this.xrTableCellNumberTitle.Text = this.FormBuilderFields.LineNumberName;
			this.xrTableCellImageTitle.Text = this.FormBuilderFields.ImageName;
			this.xrTableCellItemNameTitle.Text = this.FormBuilderFields.ItemName;
			this.xrTableCellManufacturerPartNumberTitle.Text = this.FormBuilderFields.ManufacturePartNumberName;
			this.xrTableCellDescriptionTitle.Text = this.FormBuilderFields.DescriptionName;
			this.xrTableCellBrandTitle.Text = this.FormBuilderFields.BrandName;
			this.xrTableCellOrderedQtyTitle.Text = this.FormBuilderFields.QtyName;
			this.xrTableCellTotalUnitsTitle.Text = this.FormBuilderFields.ShipQtyName;
			this.xrTableCellFirstCustomColumnTitle.Text = this.FirstCustomColumnTitle;
			this.xrTableCellSecondCustomColumnTitle.Text = this.SecondCustomColumnTitle;
			this.xrTableCellUomTitle.Text = this.FormBuilderFields.UomName;
			this.xrTableCellQtyPerCaseTitle.Text = ((ItemPackagingFormBuilderDataSourceRow)this.FormBuilderFields).QtyPerCaseName;
			this.xrTableCellCasesTitle.Text = ((ItemPackagingFormBuilderDataSourceRow)this.FormBuilderFields).NumOfCasesName;
			// The unit is always appended, so a field name of "Weight" prints as "Weight (Lb)".
			this.xrTableCellWeightTitle.Text = this.FormBuilderFields.WeightName + " (Lb)";
			this.xrTableCellBoxesTitle.Text = this.FormBuilderFields.BoxesName;
			this.xrTableCellPalletTitle.Text = this.FormBuilderFields.PalletsName;
			this.xrTableCellLotNumberTitle.Text = this.FormBuilderFields.LotNumberName;
			this.xrTableCellRateTitle.Text = this.FormBuilderFields.RateName;
			this.xrTableCellAmountTitle.Text = this.FormBuilderFields.AmountName;

			foreach (XRTableRow xrTableRow in xrHeaderTable.Rows)
			{
				if (xrTableRow is not null)
				{
					if (!this.FormBuilderFields.ShowLineNumberColumn)
					{
						xrTableRow.DeleteCell(xrTableCellNumberTitle);
					}
					if ((!ShowItemImage || !this.FormBuilderFields.ShowImageColumn))
					{
						xrTableRow.DeleteCell(xrTableCellImageTitle);
					}
					if ((HideItemName || !this.FormBuilderFields.ShowItemColumn))
					{
						xrTableRow.DeleteCell(xrTableCellItemNameTitle);
					}
					if (!this.FormBuilderFields.ShowManufacturePartNumberColumn)
					{
						xrTableRow.DeleteCell(xrTableCellManufacturerPartNumberTitle);
					}
					if (!this.FormBuilderFields.ShowDescriptionColumn)
					{
						xrTableRow.DeleteCell(xrTableCellDescriptionTitle);
					}
					if (!this.FormBuilderFields.ShowBrandColumn)
					{
						xrTableRow.DeleteCell(xrTableCellBrandTitle);
					}
					if (!this.FormBuilderFields.ShowQtyColumn)
					{
						xrTableRow.DeleteCell(xrTableCellOrderedQtyTitle);
					}
					if (!this.FormBuilderFields.ShowShipQtyColumn)
					{
						xrTableRow.DeleteCell(xrTableCellTotalUnitsTitle);
					}
					if (string.IsNullOrEmpty(FirstCustomColumnTitle))
					{
						xrTableRow.DeleteCell(xrTableCellFirstCustomColumnTitle);
					}
					if (string.IsNullOrEmpty(SecondCustomColumnTitle))
					{
						xrTableRow.DeleteCell(xrTableCellSecondCustomColumnTitle);
					}
					if ((HideUom || !this.FormBuilderFields.ShowUomColumn))
					{
						xrTableRow.DeleteCell(xrTableCellUomTitle);
					}
					if ((HideQtyPerCase || !((ItemPackagingFormBuilderDataSourceRow)this.FormBuilderFields).ShowQtyPerCaseColumn))
					{
						xrTableRow.DeleteCell(xrTableCellQtyPerCaseTitle);
					}
					if ((HideCases || !((ItemPackagingFormBuilderDataSourceRow)this.FormBuilderFields).ShowNumOfCasesColumn))
					{
						xrTableRow.DeleteCell(xrTableCellCasesTitle);
					}
					if ((HideTotalWeight || !this.FormBuilderFields.ShowWeightColumn))
					{
						xrTableRow.DeleteCell(xrTableCellWeightTitle);
					}
					if ((HideBox || !this.FormBuilderFields.ShowBoxesColumn))
					{
						xrTableRow.DeleteCell(xrTableCellBoxesTitle);
					}
					if ((HidePallet || !this.FormBuilderFields.ShowPalletsColumn))
					{
						xrTableRow.DeleteCell(xrTableCellPalletTitle);
					}
					if (!this.FormBuilderFields.ShowLotNumberColumn)
					{
						xrTableRow.DeleteCell(xrTableCellLotNumberTitle);
					}
					if ((!ShowRateAndAmount || !this.FormBuilderFields.ShowRate))
					{
						xrTableRow.DeleteCell(xrTableCellRateTitle);
					}
					if ((!ShowRateAndAmount || !this.FormBuilderFields.ShowAmount))
					{
						xrTableRow.DeleteCell(xrTableCellAmountTitle);
					}
				}
			}

			xrHeaderTable.EndInit();

			// This runs after both tables are trimmed, so it applies to the final set of cells
			// only.
			this.SetHebrew();
		}

		/// <summary>
		/// Generate row with title columns
		/// </summary>
		/// <param name="sender">Parameter from client</param>
		/// <param name="e">Parameter from client</param>
		void trTitles_BeforePrint(object sender, CancelEventArgs e)
		{
			var currentRow = GetCurrentRow() as ShipOrderDataSourceItemRow;
			var titleRow = sender as XRTableRow;
			// The flag makes custom title cells get added only once per report instance, even
			// though the row prints for every record.
			if (currentRow is null || titleRow is null || CustomTitleColumnsAdded)
				return;
			if (!_isCustomReport)
			{
				foreach (var column in CustomColumnsTitles)
				{
					var cell = ReportTableCellHelper.CreateHeaderTableCell(column.Name);
					// The width of 75 must match the width passed to CreateValuesTableCells for
					// value rows.
					cell.Width = 75;
					titleRow.Cells.Add(cell);
				}
			}
			int cellsCount = titleRow.Cells.Count;
			if (cellsCount > 0 && !_isCustomReport)
			{
				var firstCell = titleRow.Cells[0];
				var lastCell = titleRow.Cells[cellsCount - 1];
				// Assignment, not OR, replaces whatever borders the designer set. The first cell
				// keeps only a right border and the last cell has none.
				firstCell.Borders = DevExpress.XtraPrinting.BorderSide.Right;
				lastCell.Borders = DevExpress.XtraPrinting.BorderSide.None;
			}
			CustomTitleColumnsAdded = true;
		}

		/// <summary>
		/// Generate row with value columns
		/// </summary>
		/// <param name="sender">Parameter from client</param>
		/// <param name="e">Parameter from client</param>
		void xrMainTable_BeforePrint(object sender, CancelEventArgs e)
		{
			// With no custom titles there is nothing to add. CustomColumnsAdded then stays false,
			// so the check runs again on each print.
			if (sender is not XRTable xrTable || CustomColumnsAdded || (CustomColumnsTitles.Count == 0))
				return;

			// The width of 75 must match the width of the custom title cells made in
			// trTitles_BeforePrint, so each value lines up under its title.
			CustomColumnsAdded = ReportTableCellHelper.CreateValuesTableCells(xrTable, CustomColumnsTitles.Count, 75, 1);
		}

		/// <summary>
		/// Shows the header row only for header lines
		/// </summary>
		/// <param name="sender">Parameter from client</param>
		/// <param name="e">Parameter from client</param>
		void trHeader_BeforePrint(object sender, CancelEventArgs e)
		{
			var currentRow = GetCurrentRow() as ShipOrderDataSourceItemRow;
			var headerRow = sender as XRTableRow;
			if (currentRow is null || headerRow is null)
				return;

			int cellsCount = headerRow.Cells.Count;
			if (cellsCount > 0 && !_isCustomReport)
			{
				var firstCell = headerRow.Cells[0];
				var lastCell = headerRow.Cells[cellsCount - 1];
				// OR adds the outer left and right edges while keeping the borders already set on
				// these cells.
				firstCell.Borders |= DevExpress.XtraPrinting.BorderSide.Left;
				lastCell.Borders |= DevExpress.XtraPrinting.BorderSide.Right;
			}
			// Header rows and value rows share one detail band. Each record shows exactly one of
			// them, chosen by IsHeader.
			headerRow.Visible = currentRow.IsHeader;
		}

		/// <summary>
		/// Handles values line visibility and adds custom values
		/// </summary>
		/// <param name="sender">Parameter from client</param>
		/// <param name="e">Parameter from client</param>
		void trValues_BeforePrint(object sender, CancelEventArgs e)
		{
			var currentRow = GetCurrentRow() as ShipOrderDataSourceItemRow;
			var valuesRow = sender as XRTableRow;
			if (currentRow is null || valuesRow is null)
				return;

			int cellsCount = valuesRow.Cells.Count;
			var customValuesCount = currentRow.CustomColumnValues.Count;
			if (!_isCustomReport)
			{
				foreach (var value in currentRow.CustomColumnValues)
				{
					// Custom values fill the last N cells in order. With 10 cells and 3 values,
					// they go to indexes 7, 8 and 9. This needs the custom cells to sit at the end
					// of the row, and no more values than cells.
					valuesRow.Cells[cellsCount - customValuesCount].Text = value;
					--customValuesCount;
				}
			}
			// This is the counterpart of trHeader_BeforePrint, so a record never prints both rows.
			valuesRow.Visible = !currentRow.IsHeader;
		}

		/// <summary>
		/// Sets cell width
		/// </summary>
		/// <param name="sender">Parameter from client</param>
		/// <param name="e">Parameter from client</param>
		void xrTableCellImage_BeforePrint(object sender, CancelEventArgs e)
		{
			if (sender is XRTableCell cell)
			{
				// This fixed width applies on every print, whatever the designer layout says.
				cell.Width = 54;
			}
		}

		/// <summary>
		/// Sets cell width
		/// </summary>
		/// <param name="sender">Parameter from client</param>
		/// <param name="e">Parameter from client</param>
		void xrTableCellNumber_BeforePrint(object sender, CancelEventArgs e)
		{
			if (sender is XRTableCell cell)
			{
				// This fixed width applies on every print, whatever the designer layout says.
				cell.Width = 34;
			}
		}

		/// <summary>
		/// Print item image
		/// </summary>
		/// <param name="sender">Parameter from client</param>
		/// <param name="e">Parameter from client</param>
		void pbItemImage_BeforePrint(object sender, CancelEventArgs e)
		{
			var currentRow = GetCurrentRow() as ShipOrderDataSourceItemRow;
			if (currentRow is null)
				return;

			// An image shows only when the row has a stream, is not a header, both the caller flag
			// and the form-builder flag allow it, and custom mode is off.
			if (currentRow.ImageStream is not null && !currentRow.IsHeader && ShowItemImage && FormBuilderFields.ShowImageColumn && !_isCustomReport)
			{
				// 53 fits an item image. Rows without an image collapse the box to 10 and hide it,
				// so they take little height.
				this.pbItemImage.Height = 53;
				this.pbItemImage.Visible = true;

				// The stream is rewound before each read, because the same row's stream can be
				// read again when the report is rendered more than once.
				currentRow.ImageStream.Seek(0L, SeekOrigin.Begin);
				var image = ReportImageHelper.FromStreamSafe(currentRow.ImageStream);
				// A stream that cannot be read as an image leaves the picture box empty instead of
				// failing the row.
				this.pbItemImage.ImageSource = image is null ? null : new ImageSource(image);
			}
			else
			{
				this.pbItemImage.Height = 10;
				this.pbItemImage.Visible = false;

				this.pbItemImage.ImageSource = null;
			}
		}

		/// <summary>
		/// Sets Header Name padding
		/// </summary>
		/// <param name="sender">Parameter from client</param>
		/// <param name="e">Parameter from client</param>
		void rtHeaderName_BeforePrint(object sender, CancelEventArgs e)
		{
			var currentRow = GetCurrentRow() as ShipOrderDataSourceItemRow;
			var rt = sender as XRRichText;
			if (currentRow is null || rt is null)
				return;

			// The row counts as a header here only when GetPreviousRow returns the same object as
			// the current row. It is a reference comparison, not a check of IsHeader.
			bool isHeader = (object)currentRow == GetPreviousRow();

			if (!_isCustomReport)
			{
				// PaddingInfo takes left, right, top, bottom. The non-header case gets 30 on top
				// instead of 10, which adds space above the name.
				rt.Padding = isHeader ? new DevExpress.XtraPrinting.PaddingInfo(4, 4, 10, 8) : new DevExpress.XtraPrinting.PaddingInfo(4, 4, 30, 8);
			}
			else
			{
				// Custom mode uses its own tighter padding. The top padding is 2 in the header
				// case and 6 otherwise.
				rt.Padding = isHeader ? new DevExpress.XtraPrinting.PaddingInfo(8, 8, 2, 0) : new DevExpress.XtraPrinting.PaddingInfo(8, 8, 6, 2);
			}
		}

		/// <summary>
		/// Hide Item Name
		/// </summary>
		/// <param name="sender">Parameter from client</param>
		/// <param name="e">Parameter from client</param>
		void rtItemName_BeforePrint(object sender, CancelEventArgs e)
		{
			var currentRow = GetCurrentRow() as ShipOrderDataSourceItemRow;
			if (currentRow is null)
				return;

			var rtItemName = sender as XRRichText;
			if (rtItemName is null)
				return;

			var cell = rtItemName.Parent as XRTableCell;
			// The rich text is resized to its cell's current width, which changes after columns
			// are removed. The parent must be an XRTableCell, or the cast returns null and the
			// Width read throws.
			rtItemName.Width = cell.Width;
			if (currentRow.IsGroupChild)
			{
				// Group children get 10 on the left instead of 4, which indents them under their
				// group.
				rtItemName.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 4, 10, 8);
			}
			else
			{
				rtItemName.Padding = new DevExpress.XtraPrinting.PaddingInfo(4, 4, 10, 8);
			}
			// Header records print no item name.
			rtItemName.Visible = !currentRow.IsHeader;
		}

		void rtDescription_BeforePrint(object sender, CancelEventArgs e)
		{
			var currentRow = GetCurrentRow() as ShipOrderDataSourceItemRow;
			GetPreviousRow();
			if (currentRow is null)
				return;

			var rtDescription = sender as XRRichText;
			var cell = rtDescription.Parent as XRTableCell;
			rtDescription.Width = cell.Width;
			// The description stays visible when the row has a description or an order note. In
			// custom mode it is always visible.
			rtDescription.Visible = !string.IsNullOrEmpty(currentRow.ItemDescription) || !string.IsNullOrEmpty(currentRow.OrderNote) || _isCustomReport;
		}

		void rtLots_BeforePrint(object sender, CancelEventArgs e)
		{
			var currentRow = GetCurrentRow() as ShipOrderDataSourceItemRow;
			var rt = sender as XRRichText;

			// In custom mode the lot text keeps its designed width.
			if (currentRow is null || rt is null || _isCustomReport)
				return;

			var cell = rt.Parent as XRTableCell;
			// This keeps the lot text inside its cell after columns have been deleted.
			rt.Width = cell.Width;
		}

		#endregion
	}
}
