/*
 * Exposes merchant settings rows; GetAll reads the whole table in one unfiltered, unordered
 * QueryOver through the DataProvider and returns every row.
 */
namespace OMS.Client.Data.Repositories
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Core;
    using Entities;
    using Interfaces;

    public class MerchantSettingsRepository : RepositoryBase<MerchantSettingsEntity>, IMerchantSettingsRepository
    {
        /// <inheritdoc />
        public MerchantSettingsRepository(DataProvider dataProvider)
            : base(dataProvider)
        {
        }

        public Task<IList<MerchantSettingsEntity>> GetAll()
        {
            return DataProvider.QueryOver<MerchantSettingsEntity>()
                .ListAsync();
        }
    }
}
