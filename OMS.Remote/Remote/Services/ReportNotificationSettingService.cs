/*
 * Saves and lists scheduled report notification settings on the server under the
 * "ReportNotificationSetting" root segments. Save turns each setting into a
 * SaveReportNotificationContract through Map and posts the whole list in one request. List returns
 * the settings the server sends as a new list.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ReportNotifications;
using OMS.Shared.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services
{
    public class ReportNotificationSettingService
    {
        private readonly HttpApiClient _httpClient;

        public ReportNotificationSettingService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("ReportNotificationSetting");
        }

        public async Task<bool> Save(IList<ReportNotificationSettingDto> settings)
        {
            // settings must not be null. An empty list posts an empty batch.
            var saveContracts = settings.Select(Map).ToList();
            var result = await _httpClient.Post<IList<SaveReportNotificationContract>, bool>("Save", saveContracts);
            return result;
        }

        public async Task<IList<ReportNotificationSettingDto>> List()
        {
            var result = await _httpClient.GetList<ReportNotificationSettingDto>("List");
            var aa = result.List.ToList();
            var bb = aa.Select(x =>
            {
                x.DateTime = x.DateTime;
                return x;
            });
            return bb.ToList() ;
        }

        /// <summary>
        /// Only the time of day is kept from setting.DateTime, and it is placed on today's local
        /// date, so a setting at 14:30 is sent as today at 14:30 whatever date it carried. The
        /// related customer, vendor and user become nullable ids, and the UTC offset from
        /// TimeZoneHelper at the moment of the call is attached.
        /// </summary>
        private SaveReportNotificationContract Map(ReportNotificationSettingDto setting)
        {
            return new SaveReportNotificationContract
            {
                Id = setting.Id,
                CustomerId = setting.Customer?.Id ,
                VendorId = setting.Vendor?.Id,
                UserId = setting.User?.Id,
                Day = setting.Day,
                IntervalType = setting.IntervalType,
                MonthIntervalType = setting.MonthIntervalType,
                Time = DateTime.Now.Date.Add(setting.DateTime.TimeOfDay),
                ReportType = setting.ReportType,
                CCEmails = setting.CCEmails,  
                UtcOffSet = TimeZoneHelper.UtcOffset
            };
        }
    }
}
