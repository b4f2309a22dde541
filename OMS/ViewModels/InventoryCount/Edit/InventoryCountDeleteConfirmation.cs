/*
 * Holds the four texts of the order delete dialog, filled by
 * InventoryCountConfirmationBuilder.Delete.
 */
namespace OMS.ViewModels.InventoryCount.Edit
{
  public class InventoryCountDeleteConfirmation
  {
    public string Title { get; set; }
    public string Headline { get; set; }
    public string Message { get; set; }
    public string ConfirmText { get; set; }
  }
}
