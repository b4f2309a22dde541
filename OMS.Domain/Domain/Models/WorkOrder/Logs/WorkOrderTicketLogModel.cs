/*
 * One log entry for a work order ticket: date, quantity, memo, and a duration held both as days,
 * hours and minutes and as a total in minutes, with nothing here keeping the two in step.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.WorkOrder.Logs
{
	public class WorkOrderTicketLogModel : BaseDto
	{
		public NameDto WorkOrderTicket { get; set; }
		public DateTime? Date { get; set; }
		public decimal? Qty { get; set; }
		public long? DurationDays { get; set; }
		public long? DurationHours { get; set; }
		public long? DurationMinutes { get; set; }
		public long? DurationInMinutes { get; set; }
		public string Memo { get; set; }
	}
}
