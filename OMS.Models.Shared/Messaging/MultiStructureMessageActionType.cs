/*
 * Names the action a message reports, mostly order lifecycle events; values are implicit, so
 * inserting a member renumbers every member after it.
 */
namespace OMS.Models.Shared.Messaging
{
    public enum MultiStructureMessageActionType
    {
        None,
        OrderCreated,
        OrderUpdated,
        OrderDeleted,
        OrderShipped,
        ItemSaved,
        CostUpdateRequested,
        SaveTrackingNumber,
        OrderClosed,
        OrderVoided,
        OrderConvertedToDraft
    }
}
