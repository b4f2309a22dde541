/*
 * Three read-only queries go through a client whose root segments are set to "QBNotification". Two
 * return a DateTime and one returns a SyncerStatus, each taken directly from a single Get call
 * with no arguments.
 */
using OMS.Core.Base;
using OMS.Shared.Common.Enums;
using System;
using System.Threading.Tasks;

namespace OMS.Remote.Services
{
    public class QBNotificationService
    {
        private readonly HttpApiClient _httpClient;


        public QBNotificationService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("QBNotification");
        }

        public async Task<DateTime> GetLastQBConnection()
        {
            return await _httpClient.Get<DateTime>("GetLastQBConnection");
        }

        public async Task<SyncerStatus> GetQBNotificationInfo()
        {
            return await _httpClient.Get<SyncerStatus>("GetQBNotificationInfo");
        }

        public async Task<DateTime> GetQBClosingDate()
        {
            return await _httpClient.Get<DateTime>("GetQBClosingDate");
        }
    }
}
