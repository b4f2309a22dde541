/*
 * Describes one bill-of-material line for picking: the item, the assembly order items it serves,
 * needed, in-stock and allocated quantities, availability, customers, orders, categories and pick
 * status.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Schedule.Common
{
    public class ScheduleItemBOMPickInfoDto
    {
        public long ItemId { get; set; }

        public IList<long> AssemblyOrderItemIds { get; set; }

        /// <summary>
        /// These start as null; the ! only suppresses nullable-reference warnings, so the strings
        /// and lists stay null until assigned.
        /// </summary>
        public string ItemName { get; set; } = null!;
        public string ItemDescription { get; set; } = null!;
        public decimal Qty { get; set; }
        public decimal InStock { get; set; }
        public decimal AllocatedQty { get; set; }
        public InventoryAvailabilityType InventoryAvailability { get; set; }
        public IList<NameDto> Customers { get; set; } = null!;
        public IList<NameDto> Orders { get; set; } = null!;
        public IList<NameDescriptionDto> Categories { get; set; } = null!;
        public PickedStatus PickedStatus { get; set; }
    }
}
