/*
 * Resolve keeps selected, non-null rows that are not empty items; CanMark then allows marking only
 * when that set is non-empty and every row is persisted and not Done.
 */
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.ViewModels.InventoryCount.Edit
{
  public class InventoryCountNotFoundTargets
  {
    public IList<TRow> Resolve<TRow>(IEnumerable<TRow> rows) where TRow : class, IInventoryCountSelectableRow
    {
      return (rows ?? [])
        .Where(row => row is not null && row.Selected && !row.IsEmptyItem)
        .ToList();
    }

    public bool CanMark<TRow>(ICollection<TRow> targets) where TRow : class, IInventoryCountSelectableRow
    {
      if (targets is null or { Count: 0 })
        return false;

      return targets.All(row =>
        row.PersistedId is not null && row.Status is not InventoryCountItemStatus.Done);
    }
  }
}
