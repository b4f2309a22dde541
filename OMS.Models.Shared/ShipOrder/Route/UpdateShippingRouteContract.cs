/*
 * Request body for updating a shipping route: date, status, warehouse address, optional truck type
 * and driver, note, end point flag, the stop list Items and a separate ItemsToSplit list.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class UpdateShippingRouteContract : BaseDto
    {
        public UpdateShippingRouteContract()
        {
            Items = new List<UpdateShippingRouteOrderContract>();
        }

        public DateTime? RouteDate { get; set; }
        public ShippingRouteStatus Status { get; set; }
        public OrderAddressDto WarehouseAddress { get; set; }
        public long? TruckTypeId { get; set; }
        public long? TruckDriverId { get; set; }
        public string Note { get; set; }
        public bool EndPoint { get; set; }
        public IList<UpdateShippingRouteOrderContract> Items { get; set; }
        /// <summary>
        /// Unlike Items, which the constructor sets to an empty list, ItemsToSplit has no default
        /// and is null unless assigned.
        /// </summary>
        public IList<BulkSaveRouteItemContract> ItemsToSplit { get; set; }
    }
}
