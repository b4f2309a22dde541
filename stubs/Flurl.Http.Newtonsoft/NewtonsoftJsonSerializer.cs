// Stand-in for Flurl.Http.Newtonsoft's NewtonsoftJsonSerializer (package not served by NuGet):
// Flurl.Http 4's ISerializer handing JSON bodies on to Newtonsoft.Json.
using System.IO;
using Flurl.Http.Configuration;
using Newtonsoft.Json;

namespace Flurl.Http.Newtonsoft
{
    public class NewtonsoftJsonSerializer : ISerializer
    {
        private readonly JsonSerializerSettings _settings;

        public NewtonsoftJsonSerializer(JsonSerializerSettings settings = null)
        {
            _settings = settings;
        }

        public string Serialize(object obj) => JsonConvert.SerializeObject(obj, _settings);

        public T Deserialize<T>(string s) => JsonConvert.DeserializeObject<T>(s, _settings);

        public T Deserialize<T>(Stream stream)
        {
            using var reader = new StreamReader(stream);
            using var jsonReader = new JsonTextReader(reader);
            return JsonSerializer.CreateDefault(_settings).Deserialize<T>(jsonReader);
        }
    }
}
