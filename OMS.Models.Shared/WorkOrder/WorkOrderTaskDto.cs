/*
 * One task on a work order ticket that can point at an item-group item, a selling item or a manual
 * task, with unit of measure, quantities, description, status, checked state and links to a sale
 * order item, production request and allocation type.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ManualTask;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.UnitOfMeasure.Models;
using Newtonsoft.Json;
using System;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderTaskDto : BaseDto, IUnitOfMeasured
    {
        public Int64? WorkOrderTicketId {get;set;}

        /// <summary>
        /// Json.NET skips every raw id marked JsonIgnore; only the nested objects are serialized,
        /// and AssemblyOrderItemId has no nested counterpart.
        /// </summary>
        [JsonIgnore]
        public Int64? ItemGroupItemId {get;set;}
        public ItemShortListItemDto? ItemGroupItem {get;set;}

        [JsonIgnore]
        public Int64? ItemId {get;set;}
        public SellingItemModel? Item {get;set;}

        [JsonIgnore]
        public Int64? ManualTaskId {get;set;}
        public ManualTaskDto? ManualTask {get;set;}

        [JsonIgnore]
        public Int64? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto? UnitOfMeasure { get; set; }

        [JsonIgnore]
        public Int64? AssemblyOrderItemId { get; set; }

        public Boolean IsBillOfMaterials {get;set;}
        public Boolean IsOtherItem {get;set;}
        public WorkOrderTaskStatus Status {get;set;}
        public Decimal? Qty {get;set;}
        public Decimal? AvailableQty {get;set;}

        public Decimal BillOfMaterialQty {get;set;}
        public String? Description {get;set;}
        public Boolean Checked {get;set;}

        public Int64? SaleOrderItemId { get; set; }
        public Int64? ProductionRequestId { get; set; }
        public AllocationType AllocationType { get; set; }

        /// <summary>
        /// Prefers the item name, then the manual task name, falling back to the base text when
        /// neither is set; ItemGroupItem plays no part here.
        /// </summary>
        public override string ToString()
        {
            if (this.Item is not null)
                return this.Item.Name!;
            if (this.ManualTask is not null)
                return this.ManualTask.Name!;
            
            return base.ToString();
        }
    }
}
