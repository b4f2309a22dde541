/*
 * Gives read access to company settings. GetAll runs an unfiltered QueryOver through the shared
 * DataProvider and returns every row asynchronously, without paging or ordering.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Client.Data.Repositories
{
    public class CompanySettingsRepository : RepositoryBase<CompanySettingsEntity>, ICompanySettingsRepository
    {
        public CompanySettingsRepository(DataProvider dataProvider)
            : base(dataProvider) { }

        public Task<IList<CompanySettingsEntity>> GetAll()
        {
            var query = DataProvider.QueryOver<CompanySettingsEntity>();
            return query.ListAsync();
        }
    }
}
