/*
 * Hub message pairing a user id with a call event.
 */
using OMS.Models.Shared.Call;

namespace OMS.Models.Shared.Hubs;

public class CallHubModel
{
	public long UserId { get; set; }

	public CallEventDto Call { get; set; }
}
