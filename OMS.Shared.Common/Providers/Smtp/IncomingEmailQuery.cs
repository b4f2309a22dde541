/*
 * Describes a mail fetch filter: unread mail only or all mail, delivered after a given time; both
 * factories always set that bound.
 */
namespace OMS.Shared.Common.Providers.Smtp;

public class IncomingEmailQuery
{
    public bool UnreadOnly { get; set; }
    public DateTimeOffset? DeliveredAfterUtc { get; set; }

    public static IncomingEmailQuery UnreadSince(DateTimeOffset deliveredAfterUtc) =>
        new() { UnreadOnly = true, DeliveredAfterUtc = deliveredAfterUtc };

    public static IncomingEmailQuery AllSince(DateTimeOffset deliveredAfterUtc) =>
        new() { UnreadOnly = false, DeliveredAfterUtc = deliveredAfterUtc };
}
