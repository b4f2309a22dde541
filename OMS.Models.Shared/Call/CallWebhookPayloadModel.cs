/*
 * Call data as a phone provider reports it: the provider's own call id, direction, status, caller
 * and called numbers, extension, start, answer and end times, duration, and free-form string
 * metadata.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Call;

namespace OMS.Models.Shared.Call;

public class CallWebhookPayloadModel
{
    public string? ExternalCallId { get; set; }
    public string? Provider { get; set; }
    public CallDirection Direction { get; set; }
    public CallStatus Status { get; set; }
    public string? CallerNumber { get; set; }
    public string? CalledNumber { get; set; }
    public string? Extension { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime? AnswerDate { get; set; }
    public DateTime? EndDate { get; set; }
    public int? DurationSeconds { get; set; }
    public IDictionary<string, string>? Metadata { get; set; }
}
