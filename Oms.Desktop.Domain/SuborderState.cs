/*
 * Immutable records: a suborder's observed order data and step timestamps, a saved product photo,
 * and a label print and export summary.
 */
namespace Oms.Domain;

public sealed record SuborderState(
    string SuborderId,
    string OrderId,
    string Sku,
    string Size,
    string DispatchText,
    string SlaStatus,
    DateOnly? DispatchDate,
    DateTimeOffset? OrderPlacedAt,
    DateTimeOffset FirstSeenAt,
    DateTimeOffset LastSeenAt,
    DateTimeOffset? ReadyObservedAt,
    DateTimeOffset? AcceptedAt,
    string? AcceptedBatchId,
    DateTimeOffset? LabelDownloadedAt,
    DateTimeOffset? PrintSubmittedAt,
    int PrintSubmissions,
    DateTimeOffset? PdfExportedAt);

public sealed record StoredProductPhoto(byte[] Png, string SourceUrl, DateTimeOffset SavedAt);

/// <summary>
/// Holds the same three print and export fields that SuborderState carries.
/// </summary>
public sealed record LabelOutputState(
    DateTimeOffset? PrintSubmittedAt,
    int PrintSubmissions,
    DateTimeOffset? PdfExportedAt);
