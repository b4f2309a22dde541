/*
 * Full assembly order as sent to clients: header dates, status, bucket, total, audit fields, line
 * items, picking state, warehouse and notes. It takes part in the warehouse and notes contracts
 * through IContainsWarehouse and ITargetNotes.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.AssemblyOrder
{
    public class AssemblyOrderDto : BaseDto, IContainsWarehouse, ITargetNotes
    {
        /// <summary>
        /// Sets AssemblyOrderItems to an empty list, so a new order can be filled without a null
        /// check. Notes is not set here and starts as null.
        /// </summary>
        public AssemblyOrderDto()
        {
            AssemblyOrderItems = new List<AssemblyOrderItemDto>();
        }

        public string Number { get; set; }

        public DateTime? AssemblyOrderDate { get; set; }

        public DateTime? DueDate { get; set; }

        public AssemblyOrderStatus Status { get; set; }

        public AssemblyOrderBucket Bucket { get; set; }

        public bool IsCustomWorkOrder { get; set; }

        public decimal Total { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime? LastModifiedDate { get; set; }

        public string CreatedByUser { get; set; }

        public string LastModifiedByUser { get; set; }

        public IList<AssemblyOrderItemDto> AssemblyOrderItems { get; set; }

        public PickedStatus PickedStatus { get; set; }

        /// <summary>
        /// WarehouseId is left out of JSON, and the warehouse travels as the NameDto in Warehouse.
        /// </summary>
        [JsonIgnore]
        public long? WarehouseId { get; set; }
        public NameDto Warehouse { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }
    }
}
