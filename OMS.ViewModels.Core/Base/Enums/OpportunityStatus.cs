/*
 * Opportunity states, numbered 0 (Requested) to 3 (Closed) in declaration order.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum OpportunityStatus
    {
        Requested,
        Responsed,
        Sold,
        Closed
    }
}
