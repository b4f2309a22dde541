/*
 * One work order ticket: its station, assigned user, order, quantity, current and original status,
 * due date, tasks, progress and item receipts. It also carries flags for whether the ticket may be
 * completed or have its status changed.
 */
using System;
using System.Collections.Generic;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.WorkOrder.Logs;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Domain.Models.WorkOrder
{
	public class WorkOrderTicketModel : IdModel
	{
		public Guid UniqueIdentifier { get; set; }
		public long? WorkOrderId { get; set; }
		public UserListItemModel AssignedUser { get; set; }
		public NameDescriptionDto WorkOrderStation { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public int Order { get; set; }
		public decimal? Qty { get; set; }
		public WorkOrderTicketStatus? Status { get; set; }
		public WorkOrderTicketStatus? OriginalStatus { get; set; }
		public bool CanCompleteTicket { get; set; }
		public DateTime? DueDate { get; set; }
		public string LeftTimeMessage { get; set; }
		public bool CanChangeStatus { get; set; }
		public string PrinterName { get; set; }
		public IList<WorkOrderTaskModel> Tasks { get; set; }
		public WorkOrderTicketProgressInfo ProgressInfo { get; set; }
		public IList<NameDto> ItemReceipts { get; set; }

		/// <summary>
		/// Tasks starts as an empty list; ItemReceipts and the other reference properties start
		/// null.
		/// </summary>
		public WorkOrderTicketModel()
		{
			Tasks = new List<WorkOrderTaskModel>();
		}

		public override string ToString() => Name;
	}
}
