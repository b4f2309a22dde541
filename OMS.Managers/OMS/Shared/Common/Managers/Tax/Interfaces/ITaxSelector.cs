/*
 * Contract for recalculating tax either for given taxable order items or at order level.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Domain.Models;

namespace OMS.Shared.Common.Managers.Tax.Interfaces
{
	public interface ITaxSelector
	{
		Task RecalculateItemLevel(IEnumerable<ITaxableOrderItem> items);

		Task RecalculateOrderLevel();
	}
}
