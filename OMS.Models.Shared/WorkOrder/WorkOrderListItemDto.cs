/*
 * One row of the work order list: status, request, item, template, source orders, customers,
 * ordered and received quantities, unit of measure, total and landed cost. Map builds the nested
 * Template from the flat template id and name, so those must be filled before it runs.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderListItemDto : NumberDto, IBaseListItemModel, IUnitOfMeasured
    {
        public WorkOrderStatus Status {get;set;}

        public Int64? RequestId { get; set; }
        public string? RequestNumber { get; set; }
        public Int64? ItemId {get;set;}
        public string? ItemName {get;set;}
        public String? ItemDescription { get; set; }

        /// <summary>
        /// Json.NET skips the flat template fields; they exist only to feed Map, which turns them
        /// into the serialized Template.
        /// </summary>
        [JsonIgnore]
        public Int64? TemplateId {get;set;}
        [JsonIgnore]
        public String? TemplateName { get; set; }
        public NameDto? Template {get;set;}
        /// <summary>
        /// Both lists start empty rather than null, so rows without source orders or customers need
        /// no null check.
        /// </summary>
        public IList<NameDto> SourceOrders { get; set; } = new List<NameDto>();

        public IList<NameDto> Customers {get;set;} = new List<NameDto>();

        public Decimal OrderedQty {get;set;}
        public Decimal ReceivedQty {get;set;}

        [JsonIgnore]
        public Int64? UnitOfMeasureId {get;set;}
        public UnitOfMeasureDto? UnitOfMeasure {get;set;}

        public Decimal TotalCost {get;set;}

        public Decimal LandedCostAmount {get;set;}

        /// <summary>
        /// Leaves Template untouched when TemplateId is null; otherwise replaces it with a
        /// WorkOrderTemplate NameDto, e.g. id 5 and name "Box" become Template {Id 5, Name "Box"}.
        /// </summary>
        public void Map()
        {
            if (this.TemplateId != null)
            {
                this.Template = new NameDto
                {
                    Id = this.TemplateId,
                    BusinessObjectType = BusinessObjectType.WorkOrderTemplate,
                    Name = this.TemplateName
                };
            }
        }
    }
}
