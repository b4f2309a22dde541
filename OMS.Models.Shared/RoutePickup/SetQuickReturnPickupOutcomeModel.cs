/*
 * Records for one customer credit whether the quick-return pickup happened.
 */
namespace OMS.Models.Shared.RoutePickup;

public class SetQuickReturnPickupOutcomeModel
{
    public long CustomerCreditId { get; set; }
    public bool PickedUp { get; set; }
}
