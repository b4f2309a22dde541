/*
 * One production flow of a work order: position index and short name, planned, produced and
 * scheduled quantities, status and tickets, machine type and subtype, whether a completion label
 * may be printed, units per case and cases per pallet, a note, and the scheduling fields.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Shared.Common.Enums.WorkOrder;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderProductionFlowDto : NameDto
    {
        public Int32 Index {get;set;}
        public String? ShortName {get;set;}
        public Decimal? Qty {get;set;}
        public Decimal ProducedQty {get;set;}
        public Decimal ScheduledQty {get;set;}
        public WorkOrderProductionFlowStatus Status {get;set;}
        public IList<WorkOrderTicketDto>? Tickets {get;set;}
        /// <summary>
        /// Json.NET skips the machine ids; only the nested MachineType and MachineSubType objects
        /// are serialized, so a client sees machine data only when those are filled.
        /// </summary>
        [JsonIgnore]
        public Int64? MachineTypeId {get;set;}
        public DynamicDictionaryItemDto? MachineType {get;set;}
        [JsonIgnore]
        public Int64? MachineSubTypeId {get;set;}
        public DynamicDictionaryItemDto? MachineSubType {get;set;}
        public Boolean AllowPrintCompleteLabel { get; set; }
        public Decimal? UnitsPerCase {get;set;}
        public Int32? CasePerPallet {get;set;}
        public String? Note {get;set;}

        // Read by the production line scheduling: the flow's stage order, the extra packing it
        // adds and the paper it uses.
        public Int32 Order {get;set;}
        public Decimal AdditionalPacking {get;set;}
        public DynamicDictionaryItemDto? Paper {get;set;}
    }
}
