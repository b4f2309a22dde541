/*
 * Builds a Flurl client for a base URL that serializes JSON with Newtonsoft in place of the
 * client's default serializer.
 */
using Flurl.Http;
using Flurl.Http.Newtonsoft;

namespace OMS.Merchant.Settings.Flurl
{
    public static class FlurlHttpClientHelper
    {
        public static FlurlClient CreateClient(string url)
        {
            var client = new FlurlClient(url);

            client.Settings.JsonSerializer = new NewtonsoftJsonSerializer();

            return client;
        }
    }
}
