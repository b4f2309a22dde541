using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.SaleOrder;

namespace OMS.Remote.Services
{
    /// <summary>
    /// Records order activities (such as a point-of-sale cart being cleared) through the
    /// "LogActivity" API segment.
    /// </summary>
    public class LogActivityService
    {
        private readonly HttpApiClient _httpClient;

        public LogActivityService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("LogActivity");
        }

        public async Task<bool> SaveLogActivity(CreateLogActivityDto model) =>
            await _httpClient.Post<CreateLogActivityDto, bool>(nameof(SaveLogActivity), model);
    }
}
