/*
 * Links a category to a work order, optionally scoped to one production flow.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.UnitOfMeasure.Models;
using Newtonsoft.Json;
using System;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderCategoryDto : BaseDto
    {
        /// <summary>
        /// Json.NET skips these ids; only nested Category and ProductionFlow are serialized.
        /// </summary>
        [JsonIgnore]
        public Int64 CategoryId {get;set;}
        public CategoryDto? Category {get;set;}

        public Int64 WorkOrderId {get;set;}

        [JsonIgnore]
        public Int64? WorkOrderProductionFlowId {get;set;}
        public WorkOrderProductionFlowDto? ProductionFlow {get;set;}
    }
}
