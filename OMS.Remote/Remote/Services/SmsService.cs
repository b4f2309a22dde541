/*
 * Sends SMS requests to the server under the "Sms" root segments. Two methods post a list to the
 * BulkSaveSms action, and one posts a single message to SendSms.
 */
using Flurl.Http;
using OMS.Core.Base;
using OMS.Models.Shared;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Remote.Services
{
    public class SmsService
    {
        private readonly HttpApiClient _httpClient;

        public SmsService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("Sms");
        }

        /// <summary>
        /// The bool reply is awaited and then dropped. Callers that need it should use BulkCreate,
        /// which posts to the same action.
        /// </summary>
        public async Task BulkSaveSms(IList<SmsModel> models)
        {
            await _httpClient.Post<IList<SmsModel>, bool>("BulkSaveSms", models);
        }
        /// <summary>
        /// Saves the messages for sending, as BulkSaveSms does, and answers whether the server took
        /// them.
        /// </summary>
        public async Task<bool> BulkCreate(IList<SmsModel> models)
        {
            return await _httpClient.Post<IList<SmsModel>, bool>("BulkSaveSms", models);
        }

        public async Task<bool> SendSms(SmsModel model)
        {
            return await _httpClient.Post<SmsModel, bool>("SendSms", model);
        }
    }
}
