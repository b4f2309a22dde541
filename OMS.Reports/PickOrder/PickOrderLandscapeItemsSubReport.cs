/*
 * Lays out the item table of a landscape pick-order report. Before printing, columns are removed
 * from the value table and the title table according to caller flags and FormBuilderFields, and
 * the title texts are filled from FormBuilderFields. During printing, BeforePrint handlers read
 * the current PickOrderDataSourceItemRow to switch between a header row and a values row, write
 * custom-column values, and size or hide the image, barcode and rich-text controls. Custom columns
 * are appended only once per instance, guarded by CustomTitleColumnsAdded and CustomColumnsAdded.
 * FormBuilderFields and CustomColumnsTitles must be assigned before printing, because both are
 * dereferenced without null checks.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Base;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.PickOrder;

namespace OMS.Reports.PickOrder;

  public class PickOrderLandscapeItemsSubReport : DevExpress.XtraReports.UI.XtraReport
  {
    private TopMarginBand topMarginBand1;
    private DetailBand detailBand1;
    private BottomMarginBand bottomMarginBand1;
    private GroupHeaderBand GroupHeader1;
    private XRTable xrMainTable;
    private XRTableRow trHeader;
    private XRTableRow trValues;
    private XRTableCell tcHeaderNumber;
    private XRTableCell tcHeaderImage;
    private XRTableCell rtHeaderDescription;
    private XRRichText richText1;
    private XRTableCell xrTableCellRowNumber;
    private XRTableCell xrTableCellImage;
    private XRTableCell xrTableCellItemName;
    private XRTableCell xrTableCellBrand;
    private XRTableCell xrTableCellManufacturerPartNumber;
    private XRTableCell xrTableCellDescription;
    private XRTableCell xrTableCellLocation;
    private XRTableCell xrTableCellDefaultPickLocation;
    private XRTableCell xrTableCellLotNumber;
    private XRTableCell xrTableCellShoStatus;
    private XRTableCell xrTableCellPurchaseOrderNumber;
    private XRTableCell xrTableCellOrderQty;
    private XRTableCell xrTableCellPickOrderQty;
    private XRTableCell xrTableCellUom;
    private XRTableCell xrTableCellAvailQty;
    private XRTableCell xrTableCellRouteNumber;
    private XRTableCell xrTableCellUnitsPerCase;
    private XRTableCell xrTableCellCases;
    private XRTableCell xrTableCellCasePerPallet;
    private XRTableCell xrTableCellNumberOfPallets;
    private XRTableCell xrTableCellPickedQty;
    private XRTableCell xrTableCellBoxes;
    private XRTableCell xrTableCellPallet;
    private XRPictureBox pbItemImage;
    private XRBarCode bcItemBarcode;
    private XRRichText rtDescription;
    private XRRichText rtLots;
    private XRRichText rtPickOrderQty;
    private XRRichText rtRoutes;
    private XRTable xrHeaderTable;
    private XRTableRow trTitles;
    private XRTableCell xrTableCellRowNumberTitle;
    private XRTableCell xrTableCellImageTitle;
    private XRTableCell xrTableCellItemNameTitle;
    private XRTableCell xrTableCellBrandTitle;
    private XRTableCell xrTableCellManufacturerPartNumberTitle;
    private XRTableCell xrTableCellDescriptionTitle;
    private XRTableCell xrTableCellLocationTitle;
    private XRTableCell xrTableCellDefaultPickLocationTitle;
    private XRTableCell xrTableCellLotNumberTitle;
    private XRTableCell xrTableCellShoStatusTitle;
    private XRTableCell xrTableCellPurchaseOrderNumberTitle;
    private XRTableCell xrTableCellOrderQtyTitle;
    private XRTableCell xrTableCellPickOrderQtyTitle;
    private XRTableCell xrTableCellUomTitle;
    private XRTableCell xrTableCellAvailQtyTitle;
    private XRTableCell xrTableCellRouteNumberTitle;
    private XRTableCell xrTableCellUnitsPerCaseTitle;
    private XRTableCell xrTableCellCasesTitle;
    private XRTableCell xrTableCellCasePerPalletTitle;
    private XRTableCell xrTableCellNumberOfPalletsTitle;
    private XRTableCell xrTableCellPickedQtyTitle;
    private XRTableCell xrTableCellBoxesTitle;
    private XRTableCell xrTableCellPalletTitle;
    private XRTableCell xrTableCellExpirationDateTitle;
    private XRTableCell xrTableCellExpirationDate;

    /// <summary>
    /// Display switches set by the caller. In OnBeforePrint several of them are combined with a
    /// FormBuilderFields flag, so a column survives only if both allow it. For example, the
    /// units-per-case column needs HideUnitsPerCase false and ShowQtyPerCaseColumn true.
    /// </summary>
    public bool UseCases { get; set; }
    public bool UsePallets { get; set; }
    public bool ShowOrderQty { get; set; }
    public bool ShowAvailableQty { get; set; }
    public bool ShowItemImage { get; set; }
    public bool ShowUom { get; set; }
    public bool HidePickOrderQty { get; set; }
    public bool HideUnitsPerCase { get; set; }
    public bool HideNumberOfCases { get; set; }
    public bool HideCasePerPallet { get; set; }
    public bool HideNumberOfPallets { get; set; }
    public bool HideBoxesAndPallets { get; set; }
    public bool HideBoxes { get; set; }
    public bool HidePallets { get; set; }
    public bool ShowDefaultPickLocation { get; set; }
    public bool HideManufacturerPartNumber { get; set; }
    /// <summary>
    /// Titles of the extra columns. Their count also decides how many value cells
    /// xrMainTable_BeforePrint appends and how many trailing cells trValues_BeforePrint fills.
    /// </summary>
    public List<NameDto> CustomColumnsTitles { get; set; }
    /// <summary>
    /// Set to true after the first header or table pass, so later records do not append the custom
    /// cells again. An instance printed twice keeps these flags set.
    /// </summary>
    public bool CustomTitleColumnsAdded { get; set; }
    public bool CustomColumnsAdded { get; set; }
    /// <summary>
    /// Must be set before printing, since OnBeforePrint and pbItemImage_BeforePrint read it
    /// directly.
    /// </summary>
    public PickOrderFormBuilderDataSourceRow FormBuilderFields { get; set; }
    public bool ShowRouteInfo { get; set; }

    public PickOrderLandscapeItemsSubReport()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Runs once before the report prints. It strips unwanted cells from every row of both tables,
    /// then sets the title texts, so the column layout is fixed before any record is rendered.
    /// </summary>
    protected override void OnBeforePrint(CancelEventArgs e)
    {
      base.OnBeforePrint(e);
      // BeginInit and EndInit bracket the deletions, so the table is re-laid out once rather than
      // after every removed cell.
      this.xrMainTable.BeginInit();

      foreach (var row in this.xrMainTable.Rows)
      {
        // Only real table rows are processed. The same list of deletions is tried on each row, so
        // a cell is removed from whichever row holds it.
        if (row is not XRTableRow tableRow)
          continue;

        if (!FormBuilderFields.ShowLineNumberColumn)
        {
          // Hiding line numbers also drops the number cell of the group header row, so that row
          // stays aligned with the values row.
          tableRow.DeleteCell(this.tcHeaderNumber);
          tableRow.DeleteCell(this.xrTableCellRowNumber);
        }
        // The item cell is kept if either the item column or the item UPC column is enabled. Its
        // title text is chosen later from the same two flags.
        if (!FormBuilderFields.ShowItemColumn && !FormBuilderFields.ShowItemUpcColumn)
          tableRow.DeleteCell(this.xrTableCellItemName);
        if (!FormBuilderFields.ShowDescriptionColumn)
          tableRow.DeleteCell(this.xrTableCellDescription);
        if (!FormBuilderFields.ShowShoStatusColumn)
          tableRow.DeleteCell(this.xrTableCellShoStatus);
        if (HideManufacturerPartNumber)
          tableRow.DeleteCell(this.xrTableCellManufacturerPartNumber);
        if (!ShowUom)
          tableRow.DeleteCell(this.xrTableCellUom);
        if (HidePickOrderQty)
          tableRow.DeleteCell(this.xrTableCellPickOrderQty);
        if (HideUnitsPerCase || !FormBuilderFields.ShowQtyPerCaseColumn)
          tableRow.DeleteCell(this.xrTableCellUnitsPerCase);
        if (HideNumberOfCases || !FormBuilderFields.ShowNumOfCasesColumn)
          tableRow.DeleteCell(this.xrTableCellCases);
        if (HideCasePerPallet || !FormBuilderFields.ShowCasePerPalletColumn)
          tableRow.DeleteCell(this.xrTableCellCasePerPallet);
        if (HideNumberOfPallets || !FormBuilderFields.ShowNumOfPalletsColumn)
          tableRow.DeleteCell(this.xrTableCellNumberOfPallets);
        // Boxes and pallet cells require UseCases. Each of them can also be hidden on its own by
        // HideBoxes or HidePallets.
        if (!UseCases || HideBoxes)
          tableRow.DeleteCell(this.xrTableCellBoxes);
        if (!UseCases || HidePallets)
          tableRow.DeleteCell(this.xrTableCellPallet);
        // Both the value image cell and the header-row image cell go, keeping the two rows of the
        // main table the same width.
        if (!ShowItemImage || !FormBuilderFields.ShowItemImageColumn)
        {
          tableRow.DeleteCell(this.xrTableCellImage);
          tableRow.DeleteCell(this.tcHeaderImage);
        }
        if (!ShowOrderQty)
          tableRow.DeleteCell(this.xrTableCellOrderQty);
        if (!ShowAvailableQty)
          tableRow.DeleteCell(this.xrTableCellAvailQty);
        // Note the route cell is removed when ShowRouteInfo is true, not when it is false, as well
        // as when the form builder disables it.
        if (ShowRouteInfo || !FormBuilderFields.ShowRouteNumberColumn)
          tableRow.DeleteCell(this.xrTableCellRouteNumber);
        if (!ShowDefaultPickLocation)
          tableRow.DeleteCell(this.xrTableCellDefaultPickLocation);
        if (!FormBuilderFields.ShowBrandsColumn)
          tableRow.DeleteCell(this.xrTableCellBrand);
        if (!FormBuilderFields.ShowLotNumberColumn)
          tableRow.DeleteCell(this.xrTableCellLotNumber);
        if (!FormBuilderFields.ShowExpirationDateColumn)
          tableRow.DeleteCell(this.xrTableCellExpirationDate);
        if (!FormBuilderFields.ShowPurchaseOrderNumberColumn)
          tableRow.DeleteCell(this.xrTableCellPurchaseOrderNumber);
      }

      xrMainTable.EndInit();

      this.xrHeaderTable.BeginInit();

      // Title texts are assigned even for columns about to be deleted below; those assignments
      // simply have no visible effect.
      this.xrTableCellRowNumberTitle.Text = FormBuilderFields.LineNumberName;
      this.xrTableCellImageTitle.Text = FormBuilderFields.ItemImageName;
      // With both item flags true, the item name wins over the UPC name.
      this.xrTableCellItemNameTitle.Text = FormBuilderFields.ShowItemColumn ? FormBuilderFields.ItemName : FormBuilderFields.ItemUpcName;
      this.xrTableCellDescriptionTitle.Text = FormBuilderFields.DescriptionName;
      this.xrTableCellUnitsPerCaseTitle.Text = FormBuilderFields.QtyPerCaseName;
      this.xrTableCellCasesTitle.Text = FormBuilderFields.NumOfCasesName;
      this.xrTableCellCasePerPalletTitle.Text = FormBuilderFields.CasePerPalletName;
      this.xrTableCellNumberOfPalletsTitle.Text = FormBuilderFields.NumOfPalletsName;
      this.xrTableCellBrandTitle.Text = FormBuilderFields.Brands;
      this.xrTableCellLotNumberTitle.Text = FormBuilderFields.LotNumberName;
      this.xrTableCellExpirationDateTitle.Text = FormBuilderFields.ExpirationDateName;
      this.xrTableCellShoStatusTitle.Text = FormBuilderFields.ShoStatusName;
      this.xrTableCellPurchaseOrderNumberTitle.Text = FormBuilderFields.PurchaseOrderNumberName;
      this.xrTableCellRouteNumberTitle.Text = FormBuilderFields.RouteNumberName;

      // Each title cell is removed under the same condition as its value cell in the loop above,
      // so the separate header table keeps its columns over the matching value columns.
      foreach (var row in this.xrHeaderTable.Rows)
      {
        if (row is not XRTableRow tableRow)
          continue;

        if (!FormBuilderFields.ShowLineNumberColumn)
          tableRow.DeleteCell(this.xrTableCellRowNumberTitle);
        if (!FormBuilderFields.ShowItemColumn && !FormBuilderFields.ShowItemUpcColumn)
          tableRow.DeleteCell(this.xrTableCellItemNameTitle);
        if (!FormBuilderFields.ShowDescriptionColumn)
          tableRow.DeleteCell(this.xrTableCellDescriptionTitle);
        if (!FormBuilderFields.ShowShoStatusColumn)
          tableRow.DeleteCell(this.xrTableCellShoStatusTitle);
        if (HideManufacturerPartNumber)
          tableRow.DeleteCell(this.xrTableCellManufacturerPartNumberTitle);
        if (!ShowUom)
          tableRow.DeleteCell(this.xrTableCellUomTitle);
        if (HidePickOrderQty)
          tableRow.DeleteCell(this.xrTableCellPickOrderQtyTitle);
        if (HideUnitsPerCase || !FormBuilderFields.ShowQtyPerCaseColumn)
          tableRow.DeleteCell(this.xrTableCellUnitsPerCaseTitle);
        if (HideNumberOfCases || !FormBuilderFields.ShowNumOfCasesColumn)
          tableRow.DeleteCell(this.xrTableCellCasesTitle);
        if (HideCasePerPallet || !FormBuilderFields.ShowCasePerPalletColumn)
          tableRow.DeleteCell(this.xrTableCellCasePerPalletTitle);
        if (HideNumberOfPallets || !FormBuilderFields.ShowNumOfPalletsColumn)
          tableRow.DeleteCell(this.xrTableCellNumberOfPalletsTitle);
        if (!UseCases || HideBoxes)
          tableRow.DeleteCell(this.xrTableCellBoxesTitle);
        if (!UseCases || HidePallets)
          tableRow.DeleteCell(this.xrTableCellPalletTitle);
        if (!ShowItemImage || !FormBuilderFields.ShowItemImageColumn)
          tableRow.DeleteCell(this.xrTableCellImageTitle);
        if (!ShowOrderQty)
          tableRow.DeleteCell(this.xrTableCellOrderQtyTitle);
        if (!ShowAvailableQty)
          tableRow.DeleteCell(this.xrTableCellAvailQtyTitle);
        if (ShowRouteInfo || !FormBuilderFields.ShowRouteNumberColumn)
          tableRow.DeleteCell(this.xrTableCellRouteNumberTitle);
        if (!ShowDefaultPickLocation)
          tableRow.DeleteCell(this.xrTableCellDefaultPickLocationTitle);
        if (!FormBuilderFields.ShowBrandsColumn)
          tableRow.DeleteCell(this.xrTableCellBrandTitle);
        if (!FormBuilderFields.ShowLotNumberColumn)
          tableRow.DeleteCell(this.xrTableCellLotNumberTitle);
        if (!FormBuilderFields.ShowExpirationDateColumn)
          tableRow.DeleteCell(this.xrTableCellExpirationDateTitle);
        if (!FormBuilderFields.ShowPurchaseOrderNumberColumn)
          tableRow.DeleteCell(this.xrTableCellPurchaseOrderNumberTitle);
      }

      this.xrHeaderTable.EndInit();
    }

    /// <summary>
    /// Appends one header cell per custom column title to the title row, each 65 wide, on the first
    /// call that has a current record. It then resets borders on the row ends.
    /// </summary>
    private void trTitles_BeforePrint(object sender, CancelEventArgs e)
    {
      var record = GetCurrentRow() as PickOrderDataSourceItemRow;
      if (sender is not XRTableRow row || record == null || CustomTitleColumnsAdded)
        return;

      foreach (var customColumn in CustomColumnsTitles)
      {
        var tableCell = ReportTableCellHelper.CreateHeaderTableCell(customColumn.Name);
        tableCell.Width = 65;
        row.Cells.Add(tableCell);
      }

      int cellsCount = row.Cells.Count;

      // After appending, the first cell keeps only a right border and the last has none. With 12
      // built-in titles and 2 custom ones, cell 0 gets Right and cell 13 gets None.
      if (cellsCount > 0)
      {
        XRTableCell first = row.Cells[0];
        XRTableCell last = row.Cells[cellsCount - 1];
        first.Borders = BorderSide.Right;
        last.Borders = BorderSide.None;
      }

      CustomTitleColumnsAdded = true;
    }

    /// <summary>
    /// Appends value cells for the custom columns through ReportTableCellHelper once. The helper's
    /// result becomes the guard flag, so a false result lets the next print call try again. With no
    /// custom titles nothing is added.
    /// </summary>
    private void xrMainTable_BeforePrint(object sender, CancelEventArgs e)
    {
      if (sender is not XRTable xrTable || CustomColumnsAdded || CustomColumnsTitles.Count == 0)
        return;

      CustomColumnsAdded = ReportTableCellHelper.CreateValuesTableCells(xrTable, CustomColumnsTitles.Count, 65, 1);
    }

    /// <summary>
    /// Shows the group header row only for records flagged IsHeader, adding a left border to its
    /// first cell and a right border to its last.
    /// </summary>
    private void trHeader_BeforePrint(object sender, CancelEventArgs e)
    {
      var record = GetCurrentRow() as PickOrderDataSourceItemRow;

      if (sender is not XRTableRow row || record == null)
        return;

      int cellsCount = row.Cells.Count;

      if (cellsCount > 0)
      {
        XRTableCell firstXrTableCell = row.Cells[0];
        XRTableCell lastXrTableCell = row.Cells[cellsCount -1];
        // The |= adds the outer border while keeping whatever borders the cell already has.
        firstXrTableCell.Borders |= BorderSide.Left;
        lastXrTableCell.Borders |= BorderSide.Right;
        row.Visible = record.IsHeader;
      }

      row.Visible = record.IsHeader;
    }

    /// <summary>
    /// Writes custom column values into the trailing cells of the values row and shows the row only
    /// for non-header records.
    /// </summary>
    private void trValues_BeforePrint(object sender, CancelEventArgs e)
    {
      var record = GetCurrentRow() as PickOrderDataSourceItemRow;

      if (sender is not XRTableRow row || record == null)
        return;

      int cellsCount = row.Cells.Count;
      int customColumnValueCount = record.CustomColumnValues?.Count ?? 0;

      if (record.CustomColumnValues != null)
      {
        foreach (var customValue in record.CustomColumnValues)
        {
          // Values fill the last N cells in order. With 10 cells and 3 values, the index runs
          // 10-3=7, then 8, then 9. This assumes the custom cells were appended at the end of the
          // row.
          row.Cells[cellsCount - customColumnValueCount].Text = customValue;
          customColumnValueCount -= 1;
        }
      }

      row.Visible = !record.IsHeader;
    }

    /// <summary>
    /// Sets the rich text padding as left 5, right 4, top and bottom. Top padding is 10 when the
    /// current record is the same object as the previous one, and 30 otherwise, to give new records
    /// more space above.
    /// </summary>
    private void rtHeaderName_BeforePrint(object sender, CancelEventArgs e)
    {
      var record = GetCurrentRow() as PickOrderDataSourceItemRow;
      if (sender is not XRRichText richText || record == null)
        return;

     if(record == GetPreviousRow())
       richText.Padding = new PaddingInfo(5, 4, 10, 8);
     else
       richText.Padding = new PaddingInfo(5, 4, 30, 8);
    }

    /// <summary>
    /// Shows the item image only when the record has a non-empty stream and both image switches are
    /// on. Otherwise it collapses the box to height 10 with no image.
    /// </summary>
    private void pbItemImage_BeforePrint(object sender, CancelEventArgs e)
    {
      var record = GetCurrentRow() as PickOrderDataSourceItemRow;
      if (record == null)
        return;

      if (record.ImageStream != null &&
          record.ImageStream.Length > 0 &&
          ShowItemImage &&
          FormBuilderFields.ShowItemImageColumn)
      {
        pbItemImage.Height = 53;
        pbItemImage.Visible = true;
        // Rewinds the stream first, so a stream that was already read, for example by an earlier
        // print pass, is decoded from its start.
        record.ImageStream.Seek(0, System.IO.SeekOrigin.Begin);
        var image = ReportImageHelper.FromStreamSafe(record.ImageStream);
        // FromStreamSafe may return null, in which case the box stays visible but shows no image.
        pbItemImage.ImageSource = image != null ? new ImageSource(image) : null;
      }
      else
      {
        pbItemImage.Visible = false;
        pbItemImage.Height = 10;
        pbItemImage.ImageSource = null;
      }
    }

    /// <summary>
    /// Fixes the row number column at width 34 each time the cell prints.
    /// </summary>
    private void xrTableCellRowNumber_BeforePrint(object sender, CancelEventArgs e)
    {
      if (sender is XRTableCell tableCell)
        tableCell.Width = 34;
    }

    private void xrTableCellImage_BeforePrint(object sender, CancelEventArgs e)
    {
      if (sender is XRTableCell tableCell)
        tableCell.Width = 54;
    }

    /// <summary>
    /// Enforces a minimum description width of 140. Wider cells are left as they are.
    /// </summary>
    private void xrTableCellDescription_BeforePrint(object sender, CancelEventArgs e)
    {
      if (sender is XRTableCell tableCell && tableCell.Width < 140)
          tableCell.Width = 140;
    }

    /// <summary>
    /// Shared handler that stretches a rich text control to the width of its parent table cell. It
    /// assumes the parent is a table cell.
    /// </summary>
    private void rt_BeforePrint(object sender, CancelEventArgs e)
    {
      var record = GetCurrentRow() as PickOrderDataSourceItemRow;
      if (sender is not XRRichText control || record == null)
        return;

      XRTableCell tableCell = control.Parent as XRTableCell;
      control.Width = tableCell.Width;
    }

    private void rtDescription_BeforePrint(object sender, CancelEventArgs e)
    {
      var record = GetCurrentRow() as PickOrderDataSourceItemRow;

      if (record == null)
        return;

      XRRichText control = sender as XRRichText;

      XRTableCell tableCell = control.Parent as XRTableCell;

      control.Width = tableCell.Width;

      // The description block is hidden only when both the item description and the notes are
      // empty.
      control.Visible = !string.IsNullOrEmpty(record.ItemDescription) || !string.IsNullOrEmpty(record.Notes);
    }

    /// <summary>
    /// Sizes the barcode to its cell and picks a finer module for narrow cells. For example, a cell
    /// width of 150 gives 1.1 and 151 gives 1.25.
    /// </summary>
    private void bcItemBarcode_BeforePrint(object sender, CancelEventArgs e)
    {
      var record = GetCurrentRow() as PickOrderDataSourceItemRow;
      if (record == null)
        return;

      if (sender is not XRBarCode control)
        return;

      XRTableCell tableCell = control.Parent as XRTableCell;
      control.Width = tableCell.Width;

      if (tableCell.Width <= 150)
        control.Module = 1.1f;
      else
        control.Module = 1.25f;

      // Header rows and items without a barcode get a zero-height, hidden barcode, so they take no
      // vertical space.
      if (string.IsNullOrEmpty(record.ItemBarcode) || record.IsHeader)
      {
        control.Visible = false;
        control.Height = 0;
      }
      else
      {
        control.Visible = true;
        control.Height = 30;
      }

      control.Text = record.ItemBarcode;

      // The barcode sits lower, at y 23, when a description is present, presumably below it, and
      // at y 10 otherwise.
      if (string.IsNullOrEmpty(record.ItemDescription))
      {
        control.Location = new Point(0, 10);
      }
      else
      {
        control.Location = new Point(0, 23);
      }
    }

    /// <summary>
    /// Matches the routes text width to its cell. Unlike rt_BeforePrint, it does not require a
    /// current record.
    /// </summary>
    private void rtRoutes_BeforePrint(object sender, CancelEventArgs e)
    {
      if (sender is not XRRichText richText)
        return;

      XRTableCell tableCell = richText.Parent as XRTableCell;

      richText.Width = tableCell.Width;
    }

    /// <summary>
    /// Binds each field to the control of the same name, obtained from a ReportInitializer built
    /// for this report and its .vsrepx name. Every handler above relies on these fields being set.
    /// </summary>
    private void InitializeComponent()
    {
      var initializer = new ReportInitializer(this, "OMS.Reports.PickOrder.PickOrderLandscapeItemsSubReport.vsrepx");

      this.topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
      this.detailBand1 = initializer.GetControl<DetailBand>("detailBand1");
      this.bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
      this.GroupHeader1 = initializer.GetControl<GroupHeaderBand>("GroupHeader1");

      this.xrMainTable = initializer.GetControl<XRTable>("xrMainTable");
      this.trHeader = initializer.GetControl<XRTableRow>("trHeader");
      this.trValues = initializer.GetControl<XRTableRow>("trValues");
      this.tcHeaderNumber = initializer.GetControl<XRTableCell>("tcHeaderNumber");
      this.tcHeaderImage = initializer.GetControl<XRTableCell>("tcHeaderImage");
      this.rtHeaderDescription = initializer.GetControl<XRTableCell>("rtHeaderDescription");
      this.richText1 = initializer.GetControl<XRRichText>("richText1");
      this.xrTableCellRowNumber = initializer.GetControl<XRTableCell>("xrTableCellRowNumber");
      this.xrTableCellImage = initializer.GetControl<XRTableCell>("xrTableCellImage");
      this.xrTableCellItemName = initializer.GetControl<XRTableCell>("xrTableCellItemName");
      this.xrTableCellBrand = initializer.GetControl<XRTableCell>("xrTableCellBrand");
      this.xrTableCellManufacturerPartNumber = initializer.GetControl<XRTableCell>("xrTableCellManufacturerPartNumber");
      this.xrTableCellDescription = initializer.GetControl<XRTableCell>("xrTableCellDescription");
      this.xrTableCellLocation = initializer.GetControl<XRTableCell>("xrTableCellLocation");
      this.xrTableCellDefaultPickLocation = initializer.GetControl<XRTableCell>("xrTableCellDefaultPickLocation");
      this.xrTableCellLotNumber = initializer.GetControl<XRTableCell>("xrTableCellLotNumber");
      this.xrTableCellShoStatus = initializer.GetControl<XRTableCell>("xrTableCellShoStatus");
      this.xrTableCellPurchaseOrderNumber = initializer.GetControl<XRTableCell>("xrTableCellPurchaseOrderNumber");
      this.xrTableCellOrderQty = initializer.GetControl<XRTableCell>("xrTableCellOrderQty");
      this.xrTableCellPickOrderQty = initializer.GetControl<XRTableCell>("xrTableCellPickOrderQty");
      this.xrTableCellUom = initializer.GetControl<XRTableCell>("xrTableCellUom");
      this.xrTableCellAvailQty = initializer.GetControl<XRTableCell>("xrTableCellAvailQty");
      this.xrTableCellRouteNumber = initializer.GetControl<XRTableCell>("xrTableCellRouteNumber");
      this.xrTableCellUnitsPerCase = initializer.GetControl<XRTableCell>("xrTableCellUnitsPerCase");
      this.xrTableCellCases = initializer.GetControl<XRTableCell>("xrTableCellCases");
      this.xrTableCellCasePerPallet = initializer.GetControl<XRTableCell>("xrTableCellCasePerPallet");
      this.xrTableCellNumberOfPallets = initializer.GetControl<XRTableCell>("xrTableCellNumberOfPallets");
      this.xrTableCellPickedQty = initializer.GetControl<XRTableCell>("xrTableCellPickedQty");
      this.xrTableCellBoxes = initializer.GetControl<XRTableCell>("xrTableCellBoxes");
      this.xrTableCellPallet = initializer.GetControl<XRTableCell>("xrTableCellPallet");
      this.pbItemImage = initializer.GetControl<XRPictureBox>("pbItemImage");
      this.bcItemBarcode = initializer.GetControl<XRBarCode>("bcItemBarcode");
      this.rtDescription = initializer.GetControl<XRRichText>("rtDescription");
      this.rtLots = initializer.GetControl<XRRichText>("rtLots");
      this.rtPickOrderQty = initializer.GetControl<XRRichText>("rtPickOrderQty");
      this.rtRoutes = initializer.GetControl<XRRichText>("rtRoutes");

      this.xrHeaderTable = initializer.GetControl<XRTable>("xrHeaderTable");
      this.trTitles = initializer.GetControl<XRTableRow>("trTitles");
      this.xrTableCellRowNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellRowNumberTitle");
      this.xrTableCellImageTitle = initializer.GetControl<XRTableCell>("xrTableCellImageTitle");
      this.xrTableCellItemNameTitle = initializer.GetControl<XRTableCell>("xrTableCellItemNameTitle");
      this.xrTableCellBrandTitle = initializer.GetControl<XRTableCell>("xrTableCellBrandTitle");
      this.xrTableCellManufacturerPartNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellManufacturerPartNumberTitle");
      this.xrTableCellDescriptionTitle = initializer.GetControl<XRTableCell>("xrTableCellDescriptionTitle");
      this.xrTableCellLocationTitle = initializer.GetControl<XRTableCell>("xrTableCellLocationTitle");
      this.xrTableCellDefaultPickLocationTitle = initializer.GetControl<XRTableCell>("xrTableCellDefaultPickLocationTitle");
      this.xrTableCellLotNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellLotNumberTitle");
      this.xrTableCellShoStatusTitle = initializer.GetControl<XRTableCell>("xrTableCellShoStatusTitle");
      this.xrTableCellPurchaseOrderNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellPurchaseOrderNumberTitle");
      this.xrTableCellOrderQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellOrderQtyTitle");
      this.xrTableCellPickOrderQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellPickOrderQtyTitle");
      this.xrTableCellUomTitle = initializer.GetControl<XRTableCell>("xrTableCellUomTitle");
      this.xrTableCellAvailQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellAvailQtyTitle");
      this.xrTableCellRouteNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellRouteNumberTitle");
      this.xrTableCellUnitsPerCaseTitle = initializer.GetControl<XRTableCell>("xrTableCellUnitsPerCaseTitle");
      this.xrTableCellCasesTitle = initializer.GetControl<XRTableCell>("xrTableCellCasesTitle");
      this.xrTableCellCasePerPalletTitle = initializer.GetControl<XRTableCell>("xrTableCellCasePerPalletTitle");
      this.xrTableCellNumberOfPalletsTitle = initializer.GetControl<XRTableCell>("xrTableCellNumberOfPalletsTitle");
      this.xrTableCellPickedQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellPickedQtyTitle");
      this.xrTableCellBoxesTitle = initializer.GetControl<XRTableCell>("xrTableCellBoxesTitle");
      this.xrTableCellPalletTitle = initializer.GetControl<XRTableCell>("xrTableCellPalletTitle");
      this.xrTableCellExpirationDateTitle = initializer.GetControl<XRTableCell>("xrTableCellExpirationDateTitle");
      this.xrTableCellExpirationDate = initializer.GetControl<XRTableCell>("xrTableCellExpirationDate");
    }
  }
