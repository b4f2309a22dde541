/*
 * Input for commission calculation on one order entry. The inherited id and type name the entry,
 * and the other properties carry the rep, item, customer, amounts, terms and recalculation flags.
 * Both MapFromList overloads build these models from key lists and fill only the identity, plus
 * the rep for commission keys.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.CommissionSettingsRules
{
	public sealed class CalculateCommissionModel : IdEntityTypeDto
	{
		public CalculateCommissionModel() { }


		/// <summary>
		/// Copies only Id and BusinessObjectType from the argument, and a null argument throws
		/// here.
		/// </summary>
		public CalculateCommissionModel(IdEntityTypeDto orderItemId)
		{
			this.Id = orderItemId.Id;
			this.BusinessObjectType = orderItemId.BusinessObjectType;
		}

		public IList<long> CategoryIds { get; set; }
		public long SalesRepId { get; set; }
		public long ItemId { get; set; }
		public int? DaysToPay { get; set; }
		public long CustomerId { get; set; }
		public decimal ItemAmount { get; set; }
		public decimal? GrossMargin { get; set; }
		public decimal Qty { get; set; }
		public string UniqueId { get; set; }
		public bool ForceRecalculate { get; set; }
		public bool HasAltSalesRep { get; set; }
		public bool IsAltSalesRep { get; set; }

		/// <summary>
		/// Select is deferred, so the models are created when the result is enumerated, not at this
		/// call.
		/// </summary>
		public static IEnumerable<CalculateCommissionModel> MapFromList(IList<IdEntityTypeDto> orderItemIds)
		{
			return orderItemIds.Select(x => new CalculateCommissionModel(x));
		}

		public static IEnumerable<CalculateCommissionModel> MapFromList(IList<CommissionOrderKey> orderItemIds)
		{
			// Keys without a SalesRepId are skipped.
			return orderItemIds
					.Where(x => x.SalesRepId.HasValue)
					.Select(x => new CalculateCommissionModel
					{
						Id = x.Id,
						BusinessObjectType = x.BusinessObjectType,
						SalesRepId = x.SalesRepId.Value
					});
		}
	}
}
