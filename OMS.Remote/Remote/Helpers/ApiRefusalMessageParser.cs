/*
 * Pulls the Message text out of a JSON response body by deserializing it into ApiResponseModel. A
 * blank body, a blank or missing Message, and a body that fails to deserialize all give null
 * rather than an exception.
 */
using Newtonsoft.Json;
using OMS.Server.ApiResponse.Shared.Models;
using System;

namespace OMS.Remote.Helpers
{
    /// <summary>
    /// Kendi backend'imizden gelen API response'unda yer alan Message değerini çıkarır.
    /// </summary>
    public class ApiRefusalMessageParser
    {
        public string Parse(string responseBody)
        {
            if (String.IsNullOrWhiteSpace(responseBody))
            {
                return null;
            }

            try
            {
                ApiResponseModel response = JsonConvert.DeserializeObject<ApiResponseModel>(responseBody);
                // A body that is the JSON literal null deserializes to a null model, and the
                // null-conditional turns that into a null result. Whitespace-only messages are
                // treated the same as missing ones.
                return String.IsNullOrWhiteSpace(response?.Message) ? null : response.Message;
            }
            catch (JsonException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
