/*
 * Immutable records carry a portal account's orders URL and last-sync state, and one order row's
 * fields.
 */
namespace Oms.Domain;

public sealed record PortalConnection(
    string AccountId,
    string OrdersUrl,
    DateTimeOffset? LastSync,
    string LastMessage,
    bool Enabled);

public sealed record PortalOrderRow(
    string Identity,
    string OrderId,
    string Sku,
    int Quantity,
    string Courier,
    string Status);
