/*
 * Caller number, called number and extension for simulating an inbound call.
 */
namespace OMS.Models.Shared.Call;

public class SimulateInboundCallModel
{
    public string? CallerNumber { get; set; }
    public string? CalledNumber { get; set; }
    public string? Extension { get; set; }
}
