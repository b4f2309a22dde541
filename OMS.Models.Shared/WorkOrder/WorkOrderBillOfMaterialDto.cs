/*
 * One bill-of-material line of a work order: item, current, original, per-unit, allocated, scanned
 * and in-stock quantities, unit of measure, production flow, allocation type, status, total cost
 * and pick order visibility.
 */
using System;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Shared.Common.Interfaces;
using Newtonsoft.Json;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderBillOfMaterialDto : BaseDto, IUnitOfMeasured
    {
        /// <summary>
        /// Json.NET skips the raw ids marked JsonIgnore, so only the nested Item, UnitOfMeasure and
        /// ProductionFlow objects are serialized.
        /// </summary>
        [JsonIgnore]
        public Int64? ItemId {get;set;}
        public SellingItemModel? Item {get;set;}
        public Decimal? Qty {get;set;}
        public Decimal? OriginalQty {get;set;}
        public Decimal? UnitsPerQty {get;set;}
        public Decimal AllocatedQty {get;set;}
        public Decimal ScannedQty {get;set;}
        [JsonIgnore]
        public Int64? UnitOfMeasureId {get;set;}
        public UnitOfMeasureDto? UnitOfMeasure {get;set;}
        [JsonIgnore]
        public Int64? WorkOrderProductionFlowId {get;set;}
        public WorkOrderProductionFlowDto? ProductionFlow {get;set;}
        public AllocationType AllocationType {get;set;}
        public WorkOrderBillOfMaterialStatus Status {get;set;}
        public Decimal? InStockQty {get;set;}
        public Decimal? TotalCost {get;set;}
        public bool ShowOnPickOrder { get; set; }
    }
}
