/*
 * A request to move a set of commission keys to a new status with a comment, and a result that
 * counts how many were updated and how many were skipped.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.CommissionSettingsRules
{
	public class ChangeCommissionStatusModel
	{
		public IList<CommissionOrderKey> Items { get; set; }
		public CommissionStatus NewStatus { get; set; }
		public string Comment { get; set; }
	}

	public class ChangeCommissionStatusResult
	{
		public int UpdatedCount { get; set; }
		public int SkippedCount { get; set; }
	}
}
