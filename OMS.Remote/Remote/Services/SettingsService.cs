/*
 * Company-wide settings access that works both online and offline. Get and GetMainSettings check
 * IOfflineManager first. When offline, company settings come from the local
 * ICompanySettingsRepository and main settings are built from them. When online, and for every
 * other method, a single request goes to the server under the "settings" root segments. Action
 * logs are converted with RecentTransactionMapper, while other replies are returned as the server
 * sends them, with list replies copied into new lists.
 */
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Domain.Models.ActionLog;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Remote.Mappers;
using OMS.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Client.Data.Entities.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Client.Data.Repositories;
using SimpleInjector;

namespace OMS.Remote.Services

{
    public class SettingsService: ISettingsService
    {
        private readonly HttpApiClient _httpClient;
        private readonly IOfflineManager _offlineManager;
        private readonly RecentTransactionMapper _recentTransactionMapper;
        private readonly IRepositoryFactory _repositoryFactory;

        public SettingsService(HttpApiClient httpClient, IOfflineManager offlineManager, IRepositoryFactory repositoryFactory, RecentTransactionMapper recentTransactionMapper)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("settings");
            _offlineManager = offlineManager;
            _repositoryFactory = repositoryFactory;
            _recentTransactionMapper = recentTransactionMapper;
        }

        public async Task<CompanySettingsDto> Get()
        {
            // The offline check runs on each call, so the same instance reads from a different
            // source as the connection state changes.
            if (_offlineManager.IsOffline)
            {
                // using var disposes the repository handle at the end of this block, after the
                // awaited query and the projection have finished.
                using var factoryResult = _repositoryFactory.CreateInstance<ICompanySettingsRepository>();

                // JsonObject turns each stored row into a CompanySettingsDto and the first one is
                // used. With no rows, FirstOrDefault yields the default value.
                return (await factoryResult.Instance.GetAll()).Select(x=>x.JsonObject()).FirstOrDefault();
            }
            else
            {
                return await _httpClient.Get<CompanySettingsDto>("GetCompanySettings");
            }
        }

        public async Task<CompanyInfoSettingDto> LoadCompanyDataByVendor(long? vendorId, BusinessObjectType entityType)
        {
            return await _httpClient.Get<object, CompanyInfoSettingDto>("LoadCompanyDataByVendor", new { vendorId, entityType });
        }

        public async Task<CompanyInfoSettingDto> LoadCompanyDataByCustomer(long? customerId, long? salesRepresentativeId, BusinessObjectType entityType)
        {
            return await _httpClient.Get<object, CompanyInfoSettingDto>("LoadCompanyDataByCustomer", new { customerId, salesRepresentativeId, entityType });
        }

        public async Task<bool> Save(CompanySettingsDto model)
        {
            bool result = await _httpClient.Post<CompanySettingsDto, bool>("SaveCompanySettings", model);
            return result;
        }

        public async Task<MainSettingsDto> GetMainSettings()
        {
            if (_offlineManager.IsOffline)
            {
                // When offline, only OverrideByVendorMarkup and SupportCashRegister are filled,
                // from the locally stored settings read through Get. Every other MainSettingsDto
                // member keeps its default.
                var settings = await Get();

                return new MainSettingsDto
                {
                    OverrideByVendorMarkup = settings.OverrideByVendorMarkup,
                    SupportCashRegister = settings.SupportCashRegister
                };
            }

            return await _httpClient.Get<MainSettingsDto>("GetMainSettings");
        }

        /// <summary>
        /// The filtered and the full preset-day requests differ only in the action name sent, and
        /// both replies are copied into new lists.
        /// </summary>
        public async Task<IList<PresetDaySettingDto>> GetFilteredPresetDaysSettings()
        {
            return (await _httpClient.GetList<PresetDaySettingDto>("GetFilteredPresetDaysSettings")).List.ToList();
        }

        public async Task<IList<PresetDaySettingDto>> GetPresetDaysSettings()
        {
            return (await _httpClient.GetList<PresetDaySettingDto>("GetPresetDaysSettings")).List.ToList();
        }

        public async Task<IList<PresetTimeSettingDto>> GetPresetTimesSettings()
        {
            return (await _httpClient.GetList<PresetTimeSettingDto>("GetPresetTimesSettings")).List.ToList();
        }

        public async Task<IList<CompanyInfoSettingDto>> LoadCompanyDocumentInfo(BusinessObjectType? businessObjectType = null)
        {
            // Called without an argument, the type is null and is still included in the query
            // object.
            var responce = await _httpClient.GetList<object, CompanyInfoSettingDto>("LoadCompanyDocumentInfo", new { businessObjectType });
            return responce.List.ToList();
        }

        public async Task<bool> SystemHasNegativeInventories()
        {
            // This check and SystemHasUsedTaxItems return the server's bool directly, and nothing
            // is cached here.
            return await _httpClient.Get<bool>("SystemHasNegativeInventories");
        }

        public async Task<IList<NameDto>> SearchCompanyInfos(CompanyInfoFilter filter)
        {
            var result = await _httpClient.PostList<CompanyInfoFilter, NameDto>("SearchCompanyInfos", filter);
            return result.List;
        }

        public async Task<bool> SystemHasUsedTaxItems()
        {
            return await _httpClient.Get<bool>("SystemHasUsedTaxItems");
        }

        public async Task<FormBuilderSettingsModel> GetFormBuilderSettings()
        {
            return await _httpClient.Get<FormBuilderSettingsModel>("GetFormBuilderSettings");
        }

        public async Task<bool> SaveFormBuilderSettings(FormBuilderSettingsModel model)
        {
            return await _httpClient.Post<FormBuilderSettingsModel, bool>("SaveFormBuilderSettings", model);
        }

        public async Task<IList<ActionLogModel>> LoadLogs()
        {
            var result = await _httpClient.GetList<ActionLogDto>("LoadLogs");
            // RecentTransactionMapper.MapLog converts each ActionLogDto into an ActionLogModel, in
            // reply order.
            return result.List.ToList().Select(_recentTransactionMapper.MapLog).ToList();
        }

        public async Task<bool> UpdateTimeZoneOffset(int offset, string timeZoneId)
        {
            // The offset and the time-zone id travel together in one UpdateTimeZoneOffsetModel,
            // although the request type parameter is given as dynamic.
            bool result = await _httpClient.Post<dynamic, bool>("UpdateTimeZoneOffset", new UpdateTimeZoneOffsetModel { Value = offset, TimeZoneId = timeZoneId });
            return result;
        }

        public async Task<bool> SetJournalEntrySettings(JournalEntrySettingsDto model)
        {
            return await _httpClient.Post<JournalEntrySettingsDto, bool>("SetJournalEntrySettings", model);
        }

        public async Task<JournalEntrySettingsDto> GetJournalEntrySettings()
        {
            return await _httpClient.Get<JournalEntrySettingsDto>("GetJournalEntrySettings");
        }

        public async Task<System.DateTime?> GetInventoryGoLiveFloor(System.Threading.CancellationToken cancellationToken = default)
        {
            // The result type is a nullable DateTime, so the server can answer with no date. The
            // caller's token is passed on to the request.
            return await _httpClient.Get<System.DateTime?>("GetInventoryGoLiveFloor", cancellationToken: cancellationToken);
        }
    }
}
