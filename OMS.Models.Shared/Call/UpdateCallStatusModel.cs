/*
 * Request that sets the status of the call with the given CallId.
 */
using OMS.Models.Shared.Enums.Call;

namespace OMS.Models.Shared.Call;

public class UpdateCallStatusModel
{
    public long CallId { get; set; }
    public CallStatus Status { get; set; }
}
