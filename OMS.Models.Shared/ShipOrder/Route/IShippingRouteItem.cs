/*
 * A route item points to a ship order or to an additional order of a given business object type,
 * with its shipping address.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.ShipOrder.Route;

public interface IShippingRouteItem
{
    long? Id { get; }

    long? ShipOrderId { get; set; }

    long? AdditionalOrderId { get; set; }

    BusinessObjectType AdditionalOrderType { get; set; }

    OrderAddressDto? ShippingAddress { get; set; }
}

/// <summary>
/// Adds the stop's position, manual grouping and address change settings.
/// </summary>
public interface IStopAddressChangeItem : IShippingRouteItem
{
    decimal Index { get; set; }

    string ManualStopGroupKey { get; set; }

    int? ManualStopGroupOrder { get; set; }

    /// <summary>
    /// The only get-only member here; the mode is read but not assigned through this interface.
    /// </summary>
    StopAddressChangeMode AddressChangeMode { get; }

    bool StopAddressOnly { get; set; }
}
