/*
 * Defines the plain row classes that a DevExpress report binds to for order allocation, in two
 * shapes: a flat row whose Items lists allocation lines directly, and a grouped row whose Items
 * are per-item groups that each hold their own lines. The HighlightedClass and HighlightedMember
 * attributes from DevExpress.DataAccess.ObjectBinding mark the types and properties for
 * highlighting in the DevExpress data source wizard. The classes hold only properties, so every
 * value, including Index and GroupIndex, is set by the code that fills them.
 */
using DevExpress.DataAccess.ObjectBinding;
using System;
using System.IO;

namespace OMS.Reports.DataSources.ItemAllocation;

#region Item Allocation
#region Inner classes
[HighlightedClass]
public class OrderAllocationInfoItemDataSourceRow
{
  [HighlightedMember]
  public int Index { get; set; }

  [HighlightedMember]
  public string ItemName { get; set; }

  [HighlightedMember]
  public string ItemDescription { get; set; }

  [HighlightedMember]
  public string Customer { get; set; }

  [HighlightedMember]
  public string Notes { get; set; }

  [HighlightedMember]
  public string Warehouse { get; set; }

  [HighlightedMember]
  public string UnitOfMeasure { get; set; }

  [HighlightedMember]
  public string Number { get; set; }

  /// <summary>
  /// Qty is a non-nullable decimal, so a line whose quantity is never set reads as 0 rather than
  /// empty.
  /// </summary>
  [HighlightedMember]
  public decimal Qty { get; set; }

  [HighlightedMember]
  public string LocationName { get; set; }
}

[HighlightedClass]
public class OrderAllocationInfoGroupDataSourceRow : IItemImage
{
  [HighlightedMember]
  public int GroupIndex { get; set; }

  [HighlightedMember]
  public string ItemName { get; set; }

  [HighlightedMember]
  public string ItemDescription { get; set; }

  /// <summary>
  /// Unlike Qty on the lines, the group's ordered and received quantities are nullable, so an unset
  /// total stays null and is distinct from zero.
  /// </summary>
  [HighlightedMember]
  public decimal? QtyOrdered { get; set; }

  [HighlightedMember]
  public decimal? QtyReceived { get; set; }

  [HighlightedMember]
  public string UnitOfMeasure { get; set; }

  [HighlightedMember]
  public string ManufacturerPartNumber { get; set; }

  /// <summary>
  /// Lines of this group; the grouped row nests this same line type under each group, while
  /// OrderAllocationInfoDataSourceRow lists it directly.
  /// </summary>
  [HighlightedMember]
  public OrderAllocationInfoItemDataSourceRow[] Items { get; set; }

  [HighlightedMember]
  public long? ItemImageFileId { get; set; }

  [HighlightedMember]
  public Stream ImageStream { get; set; }
}
#endregion

[HighlightedClass]
public class OrderAllocationInfoDataSourceRow: BaseReportRow
{
  [HighlightedMember]
  public OrderAllocationInfoItemDataSourceRow[] Items { get; set; }
}
#endregion

#region Grouping

[HighlightedClass]
public class OrderAllocationInfoItemGroupDataSourceRow: BaseReportRow
{
  [HighlightedMember]
  public OrderAllocationInfoGroupDataSourceRow[] Items { get; set; }

  [HighlightedMember]
  public string OrderLabel { get; set; }

  [HighlightedMember]
  public string OrderNumber { get; set; }

  [HighlightedMember]
  public string OrderBarcode { get; set; }
}

#endregion
