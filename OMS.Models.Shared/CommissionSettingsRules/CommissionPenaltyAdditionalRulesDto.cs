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
			// The same instance returns true early, without comparing contents.
			if (ReferenceEquals(obj, this))
				return true;

			// Otherwise falls back to list contents and Include.
			return obj is CommissionPenaltyAdditionalRulesDto item && this.Equals(item);
		}

		public override int GetHashCode()
		{
			// Uses only Include, so two copies with the same list contents hash alike.
			return this.Include.GetHashCode();
		}

		/// <summary>
		/// ContentEqual compares by element; the hash does not depend on the lists.
		/// </summary>
		protected bool Equals(CommissionPenaltyAdditionalRulesDto other)
		{
			return this.ExcludeCustomers.ContentEqual(other.ExcludeCustomers)
					&& this.ExcludeCustomerTypes.ContentEqual(other.ExcludeCustomerTypes)
					&& this.Include == other.Include;
		}
	}
}
