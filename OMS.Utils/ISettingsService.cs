/*
 * Declares asynchronous settings operations: reading and saving company and main settings, and
 * looking up company information for a vendor, or for a customer and sales representative. It also
 * covers preset day and time lists, form-builder and journal-entry settings, action logs, a
 * time-zone update and an inventory go-live date. Save, set and update methods return Task<bool>;
 * the other reads return DTOs, lists or flags.
 */
using OMS.Domain.Models.ActionLog;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared;

namespace OMS.Utils
{
    public interface ISettingsService
    {
        Task<CompanySettingsDto> Get();
        Task<MainSettingsDto> GetMainSettings();
        Task<CompanyInfoSettingDto> LoadCompanyDataByVendor(long? vendorId, BusinessObjectType entityType);
        Task<CompanyInfoSettingDto> LoadCompanyDataByCustomer(long? customerId, long? salesRepresentativeId, BusinessObjectType entityType);
        Task<bool> Save(CompanySettingsDto settings);
        Task<IList<PresetDaySettingDto>> GetFilteredPresetDaysSettings();
        Task<IList<PresetTimeSettingDto>> GetPresetTimesSettings();
        Task<IList<CompanyInfoSettingDto>> LoadCompanyDocumentInfo(BusinessObjectType? businessObjectType = null);
        Task<bool> SystemHasNegativeInventories();
        Task<IList<NameDto>> SearchCompanyInfos(CompanyInfoFilter filter);
        Task<bool> SystemHasUsedTaxItems();
        Task<FormBuilderSettingsModel> GetFormBuilderSettings();
        Task<bool> SaveFormBuilderSettings(FormBuilderSettingsModel model);
        Task<IList<ActionLogModel>> LoadLogs();
        Task<bool> UpdateTimeZoneOffset(int offset, string timeZoneId);
        Task<bool> SetJournalEntrySettings(JournalEntrySettingsDto model);
        Task<JournalEntrySettingsDto> GetJournalEntrySettings();
        /// <summary>
        /// Returns a nullable date. It is the only member here that accepts a CancellationToken,
        /// which defaults to none.
        /// </summary>
        Task<DateTime?> GetInventoryGoLiveFloor(CancellationToken cancellationToken = default);
    }
}
