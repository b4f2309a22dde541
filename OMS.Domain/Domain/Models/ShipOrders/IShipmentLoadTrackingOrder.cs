/*
 * Exposes an order's id and business object type, read-only, with a settable list of named
 * shipment entries.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Domain.Models.ShipOrders
{
    public interface IShipmentLoadTrackingOrder
    {
        long? OrderId { get; }

        BusinessObjectType BusinessObjectType { get; }

        IList<NameDto> SltOrders { get; set; }
    }
}
