/*
 * Whether a call is incoming or outgoing; Inbound is 0.
 */
namespace OMS.Models.Shared.Enums.Call;

public enum CallDirection
{
    Inbound,
    Outbound
}
