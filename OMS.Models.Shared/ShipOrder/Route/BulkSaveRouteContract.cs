/*
 * Request to save a batch of route items for one RouteDate, sharing a warehouse address, a note
 * and the Endpoint flag.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class BulkSaveRouteContract
    {
        public DateTime RouteDate { get; set; }
        public OrderAddressDto WarehouseAddress { get; set; }
        public string Note { get; set; }
        public bool Endpoint { get; set; }
        /// <summary>
        /// Each entry is one stop row with its own truck and driver choice.
        /// </summary>
        public IList<BulkSaveRouteItemContract> Items { get; set; }
    }
}
