/*
 * Brand overview figures for the CRM, with two values derived from the stored ones.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Crm.Brand
{
	public class CrmBrandOverviewInfoDto : BaseDto
	{
		public decimal? MinimumOrderAmount { get; set; }
		public decimal? MinimumOrderQty { get; set; }
		public string OrderLimits { get; set; }
		public DateTime? NextOrderDate { get; set; }
		public DateTime? PoArrival { get; set; }
		public decimal? Potential { get; set; }
		public decimal? NewSales { get; set; }
		/// <summary>
		/// Goal is null when either Potential or NewSales is null.
		/// </summary>
		public decimal? Goal => Potential - NewSales;
		/// <summary>
		/// The whole-day count is truncated toward zero: 2.7 days ahead gives 2, past dates go
		/// negative, and a null NextOrderDate gives null.
		/// </summary>
		public int? NextPo => (int?)(NextOrderDate - DateTime.Now)?.TotalDays;
	}
}
