/*
 * Tracks error log entry status from New at 0 through Deleted at 5.
 */
namespace OMS.Shared.Common.Enums;

public enum ApplicationErrorLogStatus
{
    New,
    InProcess,
    Resolved,
    Stuck,
    Closed,
    Deleted
}
