/*
 * Consignment record: a quantity of an item at a rate for a customer, linked to its ship and sale
 * orders, with a due date.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Consignment
{
	public class ConsignmentFullInfoDto : BaseDto
	{
		public decimal Qty { get; set; }

		public long CustomerId { get; set; }
		public long ShipOrderId { get; set; }
		public long SaleOrderId { get; set; }
		public long ItemId { get; set; }
		public decimal Rate { get; set; }

		public DateTime DueDate { get; set; }
	}
}
