/*
 * Captures an HTTP reply as plain data: its headers, body text, status code, and an Error slot
 * that the factory leaves empty.
 */
using Flurl.Http;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Models.Shared.Base
{
    public class RemoteResponseModel
    {
        public Dictionary<string, string> Headers { get; set; }
        public string Body { get; set; }
        public int ResultCode { get; set; }
        public string Error { get; set; }

        /// <summary>
        /// Merges repeated header names into one entry with their values joined by commas, so two
        /// Set-Cookie values a and b become "a,b". Names are grouped case-sensitively, and the
        /// whole body is read as a string.
        /// </summary>
        public static async Task<RemoteResponseModel> FromFlurlResponse(IFlurlResponse response)
        {
            var headers = response.Headers
                .GroupBy(h => h.Name)
                .ToDictionary(
                    g => g.Key,
                    g => string.Join(",", g.Select(h => h.Value?.ToString()))
                );
            var messageBody = await response.ResponseMessage.Content.ReadAsStringAsync();
            var response1 = response.StatusCode;
            return new RemoteResponseModel
            {
                Headers = headers,
                Body = messageBody,
                ResultCode = response1
            };
        }
    }
}
