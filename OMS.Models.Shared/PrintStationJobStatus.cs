/*
 * Print station job state: pending, or acknowledged as a success or a failure.
 */
namespace OMS.Models.Shared;

public enum PrintStationJobStatus
{
    Pending,
    AckedSuccess,
    AckedFailure,
}
