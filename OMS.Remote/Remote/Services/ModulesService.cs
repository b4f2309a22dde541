/*
 * Loads module settings. When the offline manager reports offline, it reads them from the local
 * repository. Otherwise it requests them from the "modules" root segment of the injected HTTP
 * client.
 */
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Models.Shared.Modules;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services
{
    public class ModulesService
    {
        private readonly HttpApiClient _httpClient;
        private readonly IOfflineManager _offlineManager;
        private readonly IRepositoryFactory _repositoryFactory;

        public ModulesService(HttpApiClient httpClient, IOfflineManager offlineManager, IRepositoryFactory repositoryFactory)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("modules");
            _repositoryFactory = repositoryFactory;
            _offlineManager = offlineManager;
        }

        public async Task<IList<ModuleSettingDto>> LoadModulesSettingsAsync()
        {
            if (_offlineManager.IsOffline)
            {
                // The rows are converted and copied with ToList inside the using block, before the
                // factory result is disposed.
                using (var factoryResult = _repositoryFactory.CreateInstance<IModuleSettingsRepository>())
                {
                    var modules = await factoryResult.Instance.GetAll();
                    return modules.Select(x => x.JsonObject()).ToList();
                }
            }

            // The action is a literal rather than nameof, because the method name carries an Async
            // suffix that the action string lacks.
            return (await _httpClient.GetList<ModuleSettingDto>("LoadModulesSettings")).List.ToList();
        }
    }
}
