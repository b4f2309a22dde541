using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Shared.Common.Extensions;

namespace OMS.Models.Shared.CommissionSettingsRules
{
	/// <summary>
	/// Customer exclusions for one penalty rule. Both lists start out empty.
	/// </summary>
	public class CommissionPenaltyAdditionalRulesDto
	{
		public IList<NameDto> ExcludeCustomers { get; set; }
		public IList<CustomerTypeDto> ExcludeCustomerTypes { get; set; }
		public bool Include { get; set; }

		public CommissionPenaltyAdditionalRulesDto()
		{
			ExcludeCustomerTypes = new List<CustomerTypeDto>();
			ExcludeCustomers = new List<NameDto>();
		}

		public override bool Equals(object obj)
		{
			// Equal hashes return true early, without comparing contents.
			if (obj?.GetHashCode() == this.GetHashCode())
				return true;

			// Otherwise falls back to list contents and Include.
			return obj is CommissionPenaltyAdditionalRulesDto item && this.Equals(item);
		}

		public override int GetHashCode()
		{
			// Uses list reference hashes, so two copies with the same contents usually hash
			// differently. Multiplying by 397 mixes the fields.
			return (((this.ExcludeCustomers != null ? this.ExcludeCustomers.GetHashCode() : 0) * 397) ^
					(this.ExcludeCustomerTypes != null ? this.ExcludeCustomerTypes.GetHashCode() : 0)) * 397 ^
					this.Include.GetHashCode();
		}

		/// <summary>
		/// ContentEqual compares by element, unlike the reference-based hash.
		/// </summary>
		protected bool Equals(CommissionPenaltyAdditionalRulesDto other)
		{
			return this.ExcludeCustomers.ContentEqual(other.ExcludeCustomers)
					&& this.ExcludeCustomerTypes.ContentEqual(other.ExcludeCustomerTypes)
					&& this.Include == other.Include;
		}
	}
}
