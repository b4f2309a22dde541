/*
 * Declares the data row types that DevExpress reports bind to for three item-receipt layouts: a
 * detailed receipt, a receipt list and a simplified receipt. Each report-level row carries header
 * values plus an Items collection of per-line rows. The detailed receipt also carries a
 * FormBuilderFields object that pairs each column with a name string and a show flag, and a
 * CustomColumns list. Types and most properties are tagged with the DevExpress HighlightedClass
 * and HighlightedMember attributes so they stand out in the data source wizard.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Shared.Common.Enums.Settings;
using System;
using System.Collections.Generic;
using System.IO;

namespace OMS.Reports.DataSources.ItemReceiptReport;

#region Item Receipt
#region Inner classes
/// <summary>
/// One line of a detailed receipt; the same type also serves header rows, group headers and group
/// children, told apart by the IsHeader, IsGroupHeader and IsGroupChild flags rather than by
/// separate types.
/// </summary>
[HighlightedClass]
public class ItemReceiptDataSourceItemRow: IItemImage, IAreaHeader
{
  [HighlightedMember]
  public long Id { get; set; }

  /// <summary>
  /// Holds both an open image Stream and the image file id; the row has no dispose logic, so
  /// whoever sets the stream owns closing it.
  /// </summary>
  [HighlightedMember]
  public Stream ImageStream { get; set; }

  [HighlightedMember]
  public long? ItemImageFileId { get; set; }

  [HighlightedMember]
  public string ItemName { get; set; }

  [HighlightedMember]
  public string ItemDescription { get; set; }

  [HighlightedMember]
  public string Location { get; set; }

  [HighlightedMember]
  public decimal? Qty { get; set; }

  /// <summary>
  /// Qty and OriginalQty are both nullable and HideQty is a separate flag, so whether a quantity
  /// prints is not decided by its value alone.
  /// </summary>
  [HighlightedMember]
  public decimal? OriginalQty { get; set; }

  [HighlightedMember]
  public bool HideQty { get; set; }

  [HighlightedMember]
  public decimal? UnitsPerCase { get; set; }

  [HighlightedMember]
  public decimal? NumOfCases { get; set; }

  [HighlightedMember]
  public string UnitOfMeasureName { get; set; }

  [HighlightedMember]
  public int? ShowGroupsItemMode { get; set; }

  [HighlightedMember]
  public string OrderNote { get; set; }

  [HighlightedMember]
  public bool IsHeader { get; set; }

  /// <summary>
  /// Both numbers are nullable, leaving a row unnumbered when they are not set.
  /// </summary>
  [HighlightedMember]
  public int? RowNumber { get; set; }

  [HighlightedMember]
  public int? RowRangeNumber { get; set; }

  [HighlightedMember]
  public decimal? DamagedQty { get; set; }

  [HighlightedMember]
  public bool IsGroupHeader { get; set; }

  [HighlightedMember]
  public bool IsGroupChild { get; set; }

  [HighlightedMember]
  public string ManufacturerPartNumber { get; set; }

  [HighlightedMember]
  public string PalletName { get; set; }

  /// <summary>
  /// Plain strings with no key, so nothing in these types links each value to an entry of the
  /// receipt's CustomColumns; any pairing is up to the code that fills both.
  /// </summary>
  [HighlightedMember]
  public IList<string> CustomColumnValues { get; set; }

  [HighlightedMember]
  public bool HasSubtotal { get; set; }

  [HighlightedMember]
  public string SubtotalDescription { get; set; }

  [HighlightedMember]
  public decimal? SubtotalAmount { get; set; }

  [HighlightedMember]
  public decimal? TotalAmount { get; set; }

  [HighlightedMember]
  public long? AreaId { get; set; }

  [HighlightedMember]
  public string AreaName { get; set; }
  
  [HighlightedMember]
  public string LotNumber { get; set; }
}
#endregion

/// <summary>
/// Header values for one receipt, with its lines in Items and its notes in OrderNotes.
/// </summary>
[HighlightedClass]
public class ItemReceiptDataSourceRow: BaseReportRow
{
  [HighlightedMember]
  public DateTime? Date { get; set; }

  [HighlightedMember]
  public string Number { get; set; }

  [HighlightedMember]
  public string ReferenceNumber { get; set; }

  [HighlightedMember]
  public string PaymentTerms { get; set; }

  [HighlightedMember]
  public string Barcode { get; set; }

  [HighlightedMember]
  public string CreatedBy { get; set; }

  [HighlightedMember]
  public string VendorName { get; set; }

  [HighlightedMember]
  public string VendorAddress { get; set; }

  [HighlightedMember]
  public decimal? TotalQty { get; set; }

  [HighlightedMember]
  public ItemNameDisplayMode ItemNameDisplayMode { get; set; }

  [HighlightedMember]
  public string Brands { get; set; }

  [HighlightedMember]
  public string Categories { get; set; }

  [HighlightedMember]
  public OrderNoteReportRow[] OrderNotes { get; set; }

  [HighlightedMember]
  public ItemReceiptDataSourceItemRow[] Items { get; set; }

  [HighlightedMember]
  public string TermsAndConditions { get; set; }

  [HighlightedMember]
  public ItemReceiptStatus Status { get; set; }

  [HighlightedMember]
  public ItemReceiptType Type { get; set; }

  [HighlightedMember]
  public string TruckingInfo { get; set; }

  /// <summary>
  /// DeliveryDate is text here, unlike the DateTime? DeliveryDate of list lines, so any date
  /// formatting happens before it is set.
  /// </summary>
  [HighlightedMember]
  public string DeliveryDate { get; set; }

  /// <summary>
  /// Names and show flags for the receipt columns; part of them come from the base class
  /// ItemPackagingFormBuilderDataSourceRow.
  /// </summary>
  [HighlightedMember]
  public ItemReceiptFormBuilderDataSourceRow FormBuilderFields { get; set; }

  [HighlightedMember]
  public IList<NameDto> CustomColumns { get; set; }

  [HighlightedMember]
  public string CustomDictionaries { get; set; }

  [HighlightedMember]
  public string CustomFields { get; set; }

  /// <summary>
  /// Returns Number, so the row reads as its receipt number wherever it is turned into text, and as
  /// null when Number is unset.
  /// </summary>
  public override string ToString()
  {
    return Number;
  }
}

/// <summary>
/// Pairs each receipt column with a string and a Show…Column flag; unlike the other row types, its
/// own properties carry no HighlightedMember attribute.
/// </summary>
[HighlightedClass]
public class ItemReceiptFormBuilderDataSourceRow : ItemPackagingFormBuilderDataSourceRow
{
  public string LineNumberName { get; set; }

  public bool ShowLineNumberColumn { get; set; }

  public string ItemImageName { get; set; }

  public bool ShowItemImageColumn { get; set; }

  public string ItemName { get; set; }

  public bool ShowItemColumn { get; set; }

  public string ManufacturePartNumberName { get; set; }

  public bool ShowManufacturePartNumberColumn { get; set; }

  public string DescriptionName { get; set; }

  public bool ShowDescriptionColumn { get; set; }
  
  public string LocationName { get; set; }

  public bool ShowLocationColumn { get; set; }

  public string UomName { get; set; }

  public bool ShowUomColumn { get; set; }

  public string OrderedQtyName { get; set; }

  public bool ShowOrderedQtyColumn { get; set; }

  public string ReceivedQtyName { get; set; }

  public bool ShowReceivedQtyColumn { get; set; }

  public string DamagedQtyName { get; set; }

  public bool ShowDamagedQtyColumn { get; set; }

  public string LotNumberName { get; set; }

  public bool ShowLotNumberColumn { get; set; }
}
#endregion

#region Item Receipt List
#region Inner classes
/// <summary>
/// Receipt-level fields such as Number, VendorName and Status sit on the same row as the item
/// fields, so the list is one flat collection with no nested lines.
/// </summary>
[HighlightedClass]
public class ItemReceiptListDataSourceItemRow
{
  [HighlightedMember]
  public string Number { get; set; }

  [HighlightedMember]
  public string VendorName { get; set; }

  [HighlightedMember]
  public string ReferenceNumber { get; set; }

  [HighlightedMember]
  public string ContainerNumber { get; set; }

  [HighlightedMember]
  public DateTime? Date { get; set; }

  [HighlightedMember]
  public DateTime? DeliveryDate { get; set; }

  [HighlightedMember]
  public string ItemName { get; set; }

  [HighlightedMember]
  public string ItemDescription { get; set; }

  [HighlightedMember]
  public decimal? ItemOrderedQty { get; set; }

  [HighlightedMember]
  public decimal? ItemReceivedQty { get; set; }

  [HighlightedMember]
  public string ItemLocation { get; set; }

  [HighlightedMember]
  public decimal? ItemCost { get; set; }

  [HighlightedMember]
  public decimal? ItemAmount { get; set; }

  [HighlightedMember]
  public bool ItemIsHeader { get; set; }

  [HighlightedMember]
  public string TruckingInfo { get; set; }

  [HighlightedMember]
  public string WarehouseName { get; set; }

  [HighlightedMember]
  public string Status { get; set; }
  
  [HighlightedMember]
  public decimal? Total { get; set; }

  [HighlightedMember]
  public string Brand { get; set; }

  [HighlightedMember]
  public string Category { get; set; }
  
  [HighlightedMember]
  public string PurchaseOrderNumber { get; set; }

  [HighlightedMember]
  public string VendorPoNumber { get; set; }

  [HighlightedMember]
  public string ShipOrderNumber { get; set; }
}
#endregion

/// <summary>
/// Wraps the list lines with the CurrentDate to print, a ShowItems switch, and VisibleColumns,
/// which holds column names as plain strings.
/// </summary>
[HighlightedClass]
public class ItemReceiptListDataSourceRow
{
  [HighlightedMember]
  public DateTime CurrentDate { get; set; }

  [HighlightedMember]
  public bool ShowItems { get; set; }

  [HighlightedMember]
  public IList<ItemReceiptListDataSourceItemRow> Items { get; set; }

  [HighlightedMember]
  public IList<string> VisibleColumns { get; set; }
}
#endregion

#region Simplified Receipt
#region Inner classes
[HighlightedClass]
public class SimplifiedReceiptItemDataSourceRow
{
  [HighlightedMember]
  public string ItemName { get; set; }

  [HighlightedMember]
  public string ItemDescription { get; set; }

  [HighlightedMember]
  public decimal? Qty { get; set; }
}
#endregion

/// <summary>
/// Reduced receipt with only name, description and quantity per line; TotalQty and TotalSku are
/// non-nullable, so they read as 0 when not set.
/// </summary>
[HighlightedClass]
public class SimplifiedReceiptDataSourceRow : BaseReportRow
{
  [HighlightedMember]
  public DateTime? Date { get; set; }

  [HighlightedMember]
  public string ReceiptNumber { get; set; }

  [HighlightedMember]
  public string VendorName { get; set; }

  [HighlightedMember]
  public string PurchaseOrderNumber { get; set; }

  [HighlightedMember]
  public decimal TotalQty { get; set; }

  [HighlightedMember]
  public decimal TotalSku { get; set; }

  [HighlightedMember]
  public SimplifiedReceiptItemDataSourceRow[] Items { get; set; }

  [HighlightedMember]
  public OrderNoteReportRow[] OrderNotes { get; set; }

  [HighlightedMember]
  public string CreatedBy { get; set; }

  /// <summary>
  /// Returns ReceiptNumber, so the row reads as its receipt number wherever it is turned into text.
  /// </summary>
  public override string ToString()
  {
    return ReceiptNumber;
  }
}
#endregion
