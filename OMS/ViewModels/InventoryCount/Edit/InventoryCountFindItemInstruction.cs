using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.InventoryCount.Edit
{
  /// <summary>
  /// Texts of a generated row that is a task to find the item rather than an ordinary count row.
  /// </summary>
  public class InventoryCountFindItemInstruction
  {
    public bool IsSearchTask(InventoryCountGeneratedRowType rowType)
    {
      return rowType == InventoryCountGeneratedRowType.ZeroStockFindItem
          || rowType == InventoryCountGeneratedRowType.UnknownLocationFindItem;
    }

    public string Label(InventoryCountGeneratedRowType rowType)
    {
      if (!IsSearchTask(rowType))
        return null;
      return rowType.GetEnumName();
    }

    public string Line(InventoryCountGeneratedRowType rowType, string searchScopeSummary)
    {
      if (!IsSearchTask(rowType))
        return null;
      var description = rowType.GetEnumDescription();
      if (string.IsNullOrWhiteSpace(searchScopeSummary))
        return description;
      return description + " " + searchScopeSummary;
    }
  }
}
