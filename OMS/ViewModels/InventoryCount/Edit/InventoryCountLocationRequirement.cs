using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.ViewModels.InventoryCount.Edit
{
  /// <summary>
  /// Decides whether the stock location is not required yet for a unit of work.
  /// </summary>
  public class InventoryCountLocationRequirement
  {
    readonly InventoryCountFindItemInstruction _findItemInstruction;

    public InventoryCountLocationRequirement(InventoryCountFindItemInstruction findItemInstruction)
    {
      _findItemInstruction = findItemInstruction;
    }

    /// <summary>
    /// Only search-task rows can defer the location; a row in Error never needs one, and other
    /// search rows need it once a quantity is counted or counting has finished.
    /// </summary>
    public bool NotRequiredYet(InventoryCountGeneratedRowType rowType, InventoryCountItemStatus status, decimal? countedQty, bool countingFinished)
    {
      if (!_findItemInstruction.IsSearchTask(rowType))
        return false;

      if (status is InventoryCountItemStatus.Error)
        return true;

      return countedQty is null && !countingFinished;
    }
  }
}
