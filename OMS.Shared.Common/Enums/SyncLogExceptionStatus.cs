/*
 * States of a sync log exception; Deleted is 100, far from the rest.
 */
namespace OMS.Shared.Common.Enums
{
    public enum SyncLogExceptionStatus
    {
        None = 0,
        New,
        InProcess,
        Resolved,
        Stuck,
        Closed,
        ReadyToSend = 6,
        Deleted = 100
    }
}
