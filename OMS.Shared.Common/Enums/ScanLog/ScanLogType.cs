/*
 * Tells whether a scan log entry is a log or an exception.
 */
namespace OMS.Shared.Common.Enums.ScanLog;

public enum ScanLogType
{
    Log = 0,
    Exception = 1
}
