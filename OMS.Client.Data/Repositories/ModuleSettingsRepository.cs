/*
 * Serves module settings rows: GetAll runs a single unfiltered QueryOver through the DataProvider
 * and hands back all rows in whatever order the database returns.
 */
namespace OMS.Client.Data.Repositories
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Core;
    using Entities;
    using Interfaces;

    public class ModuleSettingsRepository : RepositoryBase<ModuleSettingsEntity>, IModuleSettingsRepository
    {
        /// <inheritdoc />
        public ModuleSettingsRepository(DataProvider dataProvider)
            : base(dataProvider)
        {
        }

        public Task<IList<ModuleSettingsEntity>> GetAll()
        {
            return DataProvider.QueryOver<ModuleSettingsEntity>()
                .ListAsync();
        }
    }
}
