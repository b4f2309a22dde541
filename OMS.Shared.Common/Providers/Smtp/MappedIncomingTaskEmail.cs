/*
 * Result of IncomingTaskEmailMapper.Map: the task name, description and assignee derived from a
 * forwarded email, plus subject, bodies, addresses, the serialized .eml with its file name, and
 * the attachments as byte arrays.
 */
using OMS.Shared.Common.Enums.Storage;

namespace OMS.Shared.Common.Providers.Smtp;

public class MappedIncomingTaskEmail
{
    public string? TaskName { get; set; }
    public string? Description { get; set; }
    public long AssignedToId { get; set; }
    public bool ForwarderMatched { get; set; }
    public string? Subject { get; set; }
    public string? TextBody { get; set; }
    public string? HtmlBody { get; set; }
    public string? To { get; set; }
    public string? SourceFrom { get; set; }
    public string? UniqueMessageId { get; set; }
    public string? EmlFileName { get; set; }
    public byte[]? EmlContent { get; set; }
    public IReadOnlyList<MappedIncomingTaskEmailAttachment>? Attachments { get; set; }
}
