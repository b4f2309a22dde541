/*
 * Save input for an assembly order header with its lines, notes and actions. It implements
 * ITargetNotes and IContainsWarehouseContract and takes the warehouse by id only.
 */
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.AssemblyOrder.Save
{
    public class AssemblyOrderSaveContract : ITargetNotes, IContainsWarehouseContract
    {
        public long? Id { get; set; }
        public long? WarehouseId { get; set; }

        /// <summary>
        /// The header fields from Number through PickedStatus are virtual, so a derived contract
        /// can override them. Id, WarehouseId, Notes, OrderItems and Actions are not virtual.
        /// </summary>
        public virtual string Number { get; set; }

        public virtual DateTime? AssemblyOrderDate { get; set; }

        public virtual DateTime? DueDate { get; set; }

        public virtual AssemblyOrderStatus Status { get; set; }

        public virtual AssemblyOrderBucket Bucket { get; set; }

        public virtual decimal Total { get; set; }

        public virtual PickedStatus PickedStatus { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        public IList<AssemblyOrderItemSaveContract> OrderItems { get; set; }

        public List<ActionModel> Actions { get; set; }
    }
}
