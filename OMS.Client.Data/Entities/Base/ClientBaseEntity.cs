/*
 * Base for cached client records. It holds RemoteId, Name and a Json copy of a T. SetJson
 * serializes with Json.NET, and JsonObject returns null when Json is empty.
 */
using Newtonsoft.Json;

namespace OMS.Client.Data.Entities.Base;

public class ClientBaseEntity<T> : EntityBase, IClientBaseEntity where T : class
{
    public virtual long? RemoteId { get; set; }
    public virtual string Name { get; set; }

    public virtual string Json { get; set; }

    public virtual void SetJson(object obj)
    {
        Json = JsonConvert.SerializeObject(obj);
    }

    public virtual T JsonObject()
    {
        if (string.IsNullOrEmpty(Json))
            return default;

        return JsonConvert.DeserializeObject<T>(Json);
    }
}
