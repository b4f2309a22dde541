// Stand-in for Flurl.Http.Newtonsoft's UseNewtonsoft extension (package not served by NuGet): makes every
// client of a Flurl.Http 4 client cache serialize with NewtonsoftJsonSerializer.
using Flurl.Http.Configuration;
using Newtonsoft.Json;

namespace Flurl.Http.Newtonsoft
{
    public static class ExtensionMethods
    {
        public static IFlurlClientCache UseNewtonsoft(this IFlurlClientCache cache, JsonSerializerSettings settings = null)
        {
            return cache.WithDefaults(builder => builder.Settings.JsonSerializer = new NewtonsoftJsonSerializer(settings));
        }
    }
}
