/*
 * One production flow step of a work order: its position, short name, quantities with case and
 * pallet packing, produced quantity and status. It also holds the machine type and sub-type,
 * tickets, machines, a note and a scheduled date.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.WorkOrder;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Domain.Models.WorkOrder.ProductionLine
{
	public class WorkOrderProductionFlowModel : NameDto
	{
		public int? Index { get; set; }
		public string ShortName { get; set; }
		public decimal? Qty { get; set; }
		public decimal? UnitsPerCase { get; set; }
		public int? CasePerPallet { get; set; }
		/// <summary>
		/// Non-nullable, so it reads 0 until set, while Qty can be null.
		/// </summary>
		public decimal ProducedQty { get; set; }
		public WorkOrderProductionFlowStatus Status { get; set; }
		public DynamicDictionaryItemDto MachineType { get; set; }
		public DynamicDictionaryItemDto MachineSubType { get; set; }
		public IList<WorkOrderTicketDto> Tickets { get; set; }
		public IList<NameDto> Machines { get; set; }
		public bool AllowPrintCompleteLabel { get; set; }
		public string Note { get; set; }
		public DateTime? ScheduledDate { get; set; }
	}
}
