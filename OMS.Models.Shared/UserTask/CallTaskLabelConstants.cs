/*
 * Fixed label text for incoming and missed call tasks.
 */
namespace OMS.Models.Shared.UserTask;

public static class CallTaskLabelConstants
{
    public const string IncomingCall = "Incoming Call";
    public const string MissedCall = "Missed Call";
}
