/*
 * Immutable record carrying one marketplace suborder's identifiers, SKU, size and dispatch
 * details.
 */
namespace Oms.Domain;

public sealed record MarketplaceOrderSnapshot(
    string SuborderId,
    string OrderId,
    string Sku,
    string Size,
    string DispatchText,
    string SlaStatus,
    DateOnly? DispatchDate,
    DateTimeOffset? OrderPlacedAt);
