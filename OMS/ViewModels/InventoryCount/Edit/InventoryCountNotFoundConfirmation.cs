/*
 * Holds the four texts of the mark-not-found dialog, filled by
 * InventoryCountConfirmationBuilder.NotFound.
 */
namespace OMS.ViewModels.InventoryCount.Edit
{
  public class InventoryCountNotFoundConfirmation
  {
    public string Title { get; set; }
    public string Headline { get; set; }
    public string Message { get; set; }
    public string ConfirmText { get; set; }
  }
}
