/*
 * Reads and saves payment merchant settings through the "MerchantSettings" root segment of the
 * injected HTTP client. Several reads check the offline manager first. When offline, they answer
 * from local repositories or from LoadAvailable's local list instead of the server.
 * LoadByProviderType, LoadAccessSettings and GetDefaultAccessSetting build on LoadAvailable, so
 * they share its offline data. Saving serializes the provider-specific models to JSON strings. It
 * then posts them with the merchant id and the ACH flag.
 */
using System;
using OMS.Client.Data.Entities.Base;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Banquest;
using OMS.Models.Shared.Payment.Merchant.Cardknox;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Extensions;
using OMS.Models.Shared.Payment.Merchant.SequelPay;
using OMS.Models.Shared.Payment.Merchant.Settings;
using OMS.Models.Shared.Payment.Merchant.USAePay;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services
{
    public class MerchantSettingsService
    {
        private readonly HttpApiClient _httpClient;
        private readonly IOfflineManager _offlineManager;
        private readonly IRepositoryFactory _repositoryFactory;

        public MerchantSettingsService(HttpApiClient httpClient, IOfflineManager offlineManager, IRepositoryFactory repositoryFactory)
        {
            _httpClient = httpClient;
            // Every request names only its action, so the root segment must be set here before any
            // call.
            _httpClient.SetRootSegments("MerchantSettings");
            _offlineManager = offlineManager;
            _repositoryFactory = repositoryFactory;
        }

        /// <summary>
        /// Offline, loadSettings is ignored and every locally stored provider row is returned, each
        /// turned into its model by JsonObject.
        /// </summary>
        public async Task<IList<MerchantSettingModel>> LoadAvailable(bool loadSettings = false)
        {
            if (_offlineManager.IsOffline)
            {
                // The factory result is disposed at the end of the block, so the rows are fetched
                // and materialized with ToList inside it; returning the lazy Select would convert
                // the rows only after disposal.
                using (var factoryResult = _repositoryFactory.CreateInstance<IMerchantProviderSettingsRepository>())
                {
                    var merchants = await factoryResult.Instance.GetAll();
                    return merchants.Select(x => x.JsonObject()).ToList();
                }
            }

            // Online, the flag travels as the only field of an anonymous object alongside the
            // action name.
            return (await _httpClient.GetList<object, MerchantSettingModel>(nameof(LoadAvailable),
                new { loadSettings })).List.ToList();
        }

        public async Task<T> Load<T>(long id)
        {
            var model = await _httpClient.Get<object, MerchantSettingModel>(nameof(Load), new { id });
            // The settings JSON is deserialized according to the returned provider type and then
            // cast to T through object; if T does not match that provider's settings type, the
            // cast throws InvalidCastException.
            return (T)(object)model.SettingsModelJson.DeserializeMerchantSettings(model.ProviderType);
        }

        public async Task<MerchantSettingModel> LoadByProviderType(PaymentProviderType providerType)
        {
            // Offline, the match comes from the local list of LoadAvailable; with no row for the
            // provider the result is null.
            if (_offlineManager.IsOffline)
            {
                var settings = await LoadAvailable();
                return settings.FirstOrDefault(x => x.ProviderType == providerType);
            }
            
            return await _httpClient.Get<object, MerchantSettingModel>(nameof(LoadByProviderType),
                new { providerType });
        }

        /// <summary>
        /// Both models are serialized to JSON strings, so a null additionalModel is stored as the
        /// JSON text null rather than left empty.
        /// </summary>
        public async Task<bool> Save<T, TAdditional>(long id, T model, bool supportAch, TAdditional additionalModel = null) where TAdditional : class
        {
            var settingModel = new MerchantSettingModel
            {
                Id = id,
                SettingsModelJson = JsonConvert.SerializeObject(model),
                AdditionalSettingModelJson = JsonConvert.SerializeObject(additionalModel),
                SupportAch = supportAch
            };

            return await _httpClient.Post<MerchantSettingModel, bool>(nameof(Save), settingModel);
        }

        /// <summary>
        /// Saves the provider's access settings (and its additional settings) on the merchant; a
        /// rejected save comes back as an error.
        /// </summary>
        public async Task<MerchantSaveResult> SaveMerchant<TModel>(MerchantSettingModel merchant, PaymentProviderType providerType,
            IEnumerable<TModel> accessSettings, object additionalModel)
        {
            // The null-forgiving operator only silences the compiler: a merchant without an id
            // throws InvalidOperationException at Value before anything is posted. The access
            // settings are copied into a list, so Save serializes them as a JSON array.
            var saved = await Save(merchant.Id!.Value, accessSettings.ToList(), merchant.SupportAch, additionalModel);

            // A false reply becomes Error = true with a message naming the provider; a true reply
            // leaves ErrorText null.
            return new MerchantSaveResult
            {
                Error = !saved,
                ErrorText = saved ? null : $"The {providerType} settings were not saved."
            };
        }

        /// <summary>
        /// Replaces the access settings of the provider's merchant.
        /// </summary>
        public async Task<bool> UpdateApiAccessSettings<TModel>(PaymentProviderType providerType, IEnumerable<TModel> accessSettings)
        {
            // The settings are serialized to a JSON array string inside the body, so the server
            // receives them as text next to the provider type.
            return await _httpClient.Post<object, bool>(nameof(UpdateApiAccessSettings), new
            {
                providerType,
                settingsModelJson = JsonConvert.SerializeObject(accessSettings.ToList())
            });
        }

        public async Task<bool> UpdateGeneralSettings(GeneralMerchantSettings settings)
        {
            return await _httpClient.Post<GeneralMerchantSettings, bool>(nameof(UpdateGeneralSettings), settings);
        }

        /// <summary>
        /// The merchant with the given id, or null when no id is given.
        /// </summary>
        public async Task<NameDto> GetNameSettingOrDefault(long? id)
        {
            return id.HasValue ? await GetById(id.Value) : null;
        }

        public async Task<IList<NameDto>> Search(NameFilter filter)
        {
            return (await _httpClient.PostList<NameFilter, NameDto>(nameof(Search), filter)).List.ToList();
        }

        public async Task<NameDto> GetById(long id)
        {
            return await _httpClient.Get<object, NameDto>(nameof(GetById), new { id });
        }

        public async Task<IList<MerchantAccessSettingShortModel>> LoadAccessSettings(PaymentProviderType providerType)
        {
            if (_offlineManager.IsOffline)
            {
                // Offline, a provider with no stored row yields null, while the online branch
                // yields a list; callers must handle both.
                var setting = (await LoadAvailable()).FirstOrDefault(x => x.ProviderType == providerType);
                if (setting == null)
                {
                    return null;
                }

                // The stored JSON is read as a list of the provider's own settings type and each
                // element is cast to the short model. For example, a Cardknox row is read as
                // CardknoxApiAccessSettings items and then cast.
                switch (providerType)
                {
                    case PaymentProviderType.Cardknox:
                        return JsonConvert.DeserializeObject<IList<CardknoxApiAccessSettings>>(setting.SettingsModelJson)
                            .Cast<MerchantAccessSettingShortModel>().ToList();
                    case PaymentProviderType.USAePay:
                        return JsonConvert.DeserializeObject<IList<USAePayApiAccessSettings>>(setting.SettingsModelJson)
                            .Cast<MerchantAccessSettingShortModel>().ToList();
                    case PaymentProviderType.SequelPay:
                        return JsonConvert.DeserializeObject<IList<SequelPayApiAccessSettings>>(setting.SettingsModelJson)
                            .Cast<MerchantAccessSettingShortModel>().ToList();
                    case PaymentProviderType.Banquest:
                        return JsonConvert.DeserializeObject<IList<BanquestApiAccessSettings>>(setting.SettingsModelJson)
                            .Cast<MerchantAccessSettingShortModel>().ToList();
                    // Any provider without a case here throws, including None. The message uses
                    // the row's provider type, which equals providerType because of the match
                    // above.
                    default:
                        throw new InvalidOperationException($"Incorrect PaymentProviderType {setting.ProviderType}");
                }
            }

            return (await _httpClient.GetList<object, MerchantAccessSettingShortModel>(nameof(LoadAccessSettings),
                new { providerType })).List.ToList();
        }

        public async Task<GeneralMerchantSettings> GetGeneralSettings()
        {
            if (_offlineManager.IsOffline)
            {
                using (var factoryResult = _repositoryFactory.CreateInstance<IMerchantSettingsRepository>())
                {
                    var settings = await factoryResult.Instance.GetAll();
                    // Only the first stored row is used; an empty table gives null.
                    return settings.FirstOrDefault()?.JsonObject();
                }
            }

            return await _httpClient.Get<GeneralMerchantSettings>(nameof(GetGeneralSettings));
        }

        public async Task<IList<StoreMerchantSettingModel>> LoadStoreSettings()
        {
            return (await _httpClient.GetList<StoreMerchantSettingModel>(nameof(LoadStoreSettings))).List.ToList();
        }

        public async Task<bool> SaveStoreSettings(IList<Models.Shared.Payment.Merchant.Settings.Save.StoreMerchantSettingSaveContract> models)
        {
            return await _httpClient.Post<IList<Models.Shared.Payment.Merchant.Settings.Save.StoreMerchantSettingSaveContract>, bool>(
                nameof(SaveStoreSettings), models);
        }
        
        public async Task<DefaultMerchantAccessSettingModel> GetDefaultAccessSetting(long? warehouseId)
        {
            // Offline, warehouseId plays no part; the default comes from the first provider in the
            // local list.
            if (_offlineManager.IsOffline)
            {
                var settings = await LoadAvailable();
                    
                // Rows of type None are skipped. For example, with a stored list of [None,
                // Cardknox], Cardknox is chosen.
                var setting = settings.FirstOrDefault(x => (x.ProviderType != PaymentProviderType.None));
                if (setting == null)
                {
                    return null;
                }
                    
                // This call takes the offline branch too and finds the same row, so its list is
                // the chosen provider's settings. The first entry's id becomes the default, or
                // null when the list is empty.
                var allAccessSettings = await LoadAccessSettings(setting.ProviderType);
                return new DefaultMerchantAccessSettingModel()
                {
                    AccessSettingId = allAccessSettings.FirstOrDefault()?.Id,
                    ProviderType = setting.ProviderType,
                    AvailableAccessSetting = allAccessSettings
                };
            }

            return await _httpClient.Get<object, DefaultMerchantAccessSettingModel>(nameof(GetDefaultAccessSetting), new { warehouseId });
        }

        public async Task<AccessSettingImpactCountsDto> GetAccessSettingImpactCounts(
            PaymentProviderType providerType,
            string accessSettingId)
        {
            // Both values go as fields of one anonymous object; the access setting id is passed as
            // a string.
            return await _httpClient.Get<object, AccessSettingImpactCountsDto>(
                nameof(GetAccessSettingImpactCounts),
                new { providerType, accessSettingId });
        }

        public async Task<bool> InvalidateAccessSettingRegistrations(
            PaymentProviderType providerType,
            string accessSettingId)
        {
        // Posts the same provider and access setting pair as the impact count query and returns
        // the server's boolean reply.
        return await _httpClient.Post<object, bool>(
            nameof(InvalidateAccessSettingRegistrations),
            new { providerType, accessSettingId });
        }
    }
}
