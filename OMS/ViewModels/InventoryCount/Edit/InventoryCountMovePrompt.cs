/*
 * Asks for a decision only when counting is finished with a location chosen, and then if the
 * loaded state was unfinished or location or quantity changed.
 */
namespace OMS.ViewModels.InventoryCount.Edit
{
  public class InventoryCountMovePrompt
  {
    public bool NeedsDecision(
      bool countingFinished,
      long? locationId,
      decimal? countedQty,
      bool loadedCountingFinished,
      long? loadedLocationId,
      decimal? loadedCountedQty)
    {
      if (!countingFinished || locationId is not { } selectedLocationId)
        return false;

      if (loadedCountingFinished is false)
        return true;

      return selectedLocationId != loadedLocationId || countedQty != loadedCountedQty;
    }
  }
}
