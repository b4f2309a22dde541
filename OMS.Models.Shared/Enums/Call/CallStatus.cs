/*
 * States of a phone call, from Ringing (0) to Failed (5).
 */
namespace OMS.Models.Shared.Enums.Call;

public enum CallStatus
{
    Ringing,
    Active,
    Ended,
    Missed,
    Declined,
    Failed
}
