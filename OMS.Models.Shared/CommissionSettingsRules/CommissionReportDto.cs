/*
 * Two-sided commission report in which each side has its own item list and its own decimal total.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.CommissionSettingsRules
{
	public class CommissionReportDto
	{
		public decimal LeftTotal { get; set; }

		public decimal RightTotal { get; set; }

		public IList<CommissionReportItemDto> LeftItems { get; set; }

		public IList<CommissionReportItemDto> RightItems { get; set; }
	}
}
