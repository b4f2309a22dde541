/*
 * Declares access to chart-of-accounts records. Its name searches and LoadByName are synchronous
 * and return ChartOfAccountShortInfoDto rather than entities. Saving, remote-id lookup and
 * clearing are asynchronous.
 */
using OMS.Client.Data.Entities;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.ChartOfAccount;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Client.Data.Repositories.Interfaces
{
	public interface IChartOfAccountRepository
	{
		Task<object> SaveInTransaction(ChartOfAccountEntity entity);

		IList<ChartOfAccountShortInfoDto> SearchByName(NameFilter filter);

		ChartOfAccountShortInfoDto LoadByName(string name);

		/// <summary>
		/// SearchByNameWithType and SearchByNameWithoutType take the same ChartOfAccountFilter.
		/// </summary>
		IList<ChartOfAccountShortInfoDto> SearchByNameWithType(
			ChartOfAccountFilter filter);

		IList<ChartOfAccountShortInfoDto> SearchByNameWithoutType(
			ChartOfAccountFilter filter);

		Task<IList<ChartOfAccountEntity>> GetByRemoteIds(IList<long> ids);

		Task<bool> DeleteAllData();
	}
}
