/*
 * Gives access to merchant provider settings rows; GetAll loads every row through the
 * DataProvider's QueryOver with no filter or ordering, returning an empty list when the table has
 * none.
 */
namespace OMS.Client.Data.Repositories
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Core;
    using Entities;
    using Interfaces;

    public class MerchantProviderSettingsRepository : RepositoryBase<MerchantProviderSettingsEntity>, IMerchantProviderSettingsRepository
    {
        /// <inheritdoc />
        public MerchantProviderSettingsRepository(DataProvider dataProvider)
            : base(dataProvider)
        {
        }

        public Task<IList<MerchantProviderSettingsEntity>> GetAll()
        {
            return DataProvider.QueryOver<MerchantProviderSettingsEntity>()
                .ListAsync();
        }
    }
}
