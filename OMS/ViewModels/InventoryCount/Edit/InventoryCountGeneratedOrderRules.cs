/*
 * Reports whether any non-null row has a nonzero GeneratedByProgram value; a null or empty
 * sequence gives false.
 */
using OMS.Models.Shared.InventoryCount.Edit;

namespace OMS.ViewModels.InventoryCount.Edit
{
  public class InventoryCountGeneratedOrderRules
  {
    public bool IsProgramGenerated(IEnumerable<InventoryCountOrderItemDto> rows)
    {
      return rows?.Any(x => x != null && x.GeneratedByProgram is not 0) == true;
    }
  }
}
