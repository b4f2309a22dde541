/*
 * A sale order related to a work order, with its number, date, user and shipping address; ToString
 * gives Number.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.WorkOrder
{
	public class WorkOrderRelatedSaleOrderInfoModel : IdModel
	{
		public string Number { get; set; }
		public DateTime? SoDate { get; set; }
		public string UserName { get; set; }
		public string CustomerShippingAddress { get; set; }

		public override string ToString() => Number;
	}
}
