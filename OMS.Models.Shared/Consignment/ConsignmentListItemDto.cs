/*
 * List row for consignments that shows the item, customer, sale order and quantities. RowsCount is
 * overridden only so it is left out of JSON.
 */
using System;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Consignment
{
	public class ConsignmentListItemDto : BaseDto
	{
		public decimal AllQty { get; set; }

		public decimal? Qty { get; set; }

		public DateTime? SalesOrderDate { get; set; }

		public string SaleOrderNumber { get; set; }

		public long? SaleOrderId { get; set; }

		public string ItemName { get; set; }

		public string CustomerName { get; set; }

		public string CustomerDisplayName { get; set; }

		public string Description { get; set; }

		public string UnitOfMeasureName { get; set; }

		[JsonIgnore]
		public override long RowsCount { get; set; }

		/// <summary>
		/// Returns ItemName alone, so the result is null when the name is unset.
		/// </summary>
		public override string ToString()
		{
			var result = ItemName;

			return result;
		}
	}
}
