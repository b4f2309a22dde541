/*
 * Builds the title, headline, message and confirm-button texts for two dialogs from localized
 * resource strings: deleting an inventory count order and marking items as not found. Delete picks
 * one of three wordings: an ordinary order, a generated batch with at most one order number, or a
 * generated batch of several. LongDate supplies the date for the generated wordings.
 */
using System.Globalization;
using OMS.Models.Shared.InventoryCount.Edit;
using OMS.Resources;

namespace OMS.ViewModels.InventoryCount.Edit
{
  public class InventoryCountConfirmationBuilder
  {
    public InventoryCountDeleteConfirmation Delete(InventoryCountOrderDeletePlanDto plan)
    {
      // A null order-number list is treated as empty, so count is 0 and the single-order wording
      // gets a null order number.
      var orderNumbers = plan.OrderNumbers ?? [];
      var count = orderNumbers.Count;

      if (!plan.IsGeneratedBatch)
      {
        return new InventoryCountDeleteConfirmation
        {
          Title = OMS.Resources.Dictionary.t_inventoryCountDelete,
          Headline = OMS.Resources.Dictionary.l_inventoryCountDeleteCount,
          Message = OMS.Resources.Dictionary.m_inventoryCountOrderDeleteConfirm,
          ConfirmText = OMS.Resources.Dictionary.l_inventoryCountDeleteCount
        };
      }

      if (count <= 1)
      {
        var orderNumber = orderNumbers.FirstOrDefault();

        return new InventoryCountDeleteConfirmation
        {
          Title = OMS.Resources.Dictionary.t_inventoryCountDeleteGenerated,
          Headline = OMS.Resources.Dictionary.t_inventoryCountDeleteGenerated,
          Message = plan.TargetCountDate.HasValue
            ? string.Format(OMS.Resources.Dictionary.m_inventoryCountGeneratedDeleteConfirmWithDate, orderNumber, LongDate(plan))
            : string.Format(OMS.Resources.Dictionary.m_inventoryCountGeneratedDeleteConfirm, orderNumber),
          ConfirmText = OMS.Resources.Dictionary.l_inventoryCountDeleteCount
        };
      }

      // Two numbers get their own wording with both listed; three or more use the count and a
      // comma-joined list, e.g. 3 and "A, B, C".
      var message = count == 2
        ? string.Format(OMS.Resources.Dictionary.m_inventoryCountBatchDeleteConfirmTwo, orderNumbers[0], orderNumbers[1])
        : string.Format(OMS.Resources.Dictionary.m_inventoryCountBatchDeleteConfirm, count, string.Join(", ", orderNumbers));

      // The date sentence is appended after a space only when the plan has a target count date.
      if (plan.TargetCountDate.HasValue)
        message += " " + string.Format(OMS.Resources.Dictionary.m_inventoryCountBatchDeleteFreesDate, LongDate(plan));

      return new InventoryCountDeleteConfirmation
      {
        Title = OMS.Resources.Dictionary.t_inventoryCountDelete,
        Headline = OMS.Resources.Dictionary.l_inventoryCountDeleteEntireBatch,
        Message = message,
        ConfirmText = OMS.Resources.Dictionary.l_inventoryCountDeleteEntireBatch
      };
    }

    public InventoryCountNotFoundConfirmation NotFound(IEnumerable<string> itemNames)
    {
      // Blank names become the unnamed-item label and others are trimmed, so every entry shows in
      // the message, one per line.
      var names = (itemNames ?? []).Select(name => string.IsNullOrWhiteSpace(name) ? OMS.Resources.Dictionary.l_inventoryCountUnnamedItem : name.Trim()).ToList();

      // Exactly one name uses the single-item wording with that name; zero or several use the
      // count, so empty input reads as 0 items.
      return new InventoryCountNotFoundConfirmation
      {
        Title = OMS.Resources.Dictionary.t_inventoryCountMarkNotFound,
        Headline = names.Count == 1 ? string.Format(OMS.Resources.Dictionary.m_inventoryCountMarkNotFoundOne, names[0]) : string.Format(OMS.Resources.Dictionary.m_inventoryCountMarkNotFoundMany, names.Count),
        Message = string.Format(OMS.Resources.Dictionary.m_inventoryCountMarkNotFoundMessage, string.Join("\n", names)),
        ConfirmText = names.Count == 1 ? OMS.Resources.Dictionary.t_inventoryCountMarkNotFound : string.Format(OMS.Resources.Dictionary.l_inventoryCountMarkAllNotFound, names.Count)
      };
    }

    private string LongDate(InventoryCountOrderDeletePlanDto plan)
    {
      // Reached only after TargetCountDate.HasValue was checked; "D" is the current culture's long
      // date pattern.
      return plan.TargetCountDate.Value.ToString("D", CultureInfo.CurrentCulture);
    }
  }
}
