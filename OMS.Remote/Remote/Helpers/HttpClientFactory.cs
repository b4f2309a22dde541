using System.Collections.Concurrent;
using System.Net.Http;

namespace OMS.Remote;

/// <summary>
/// Hands out one long-lived HttpClient per client type, so repeated downloads (e.g. the product
/// images the barcode lookup returns) reuse the same connections.
/// </summary>
public class HttpClientFactory
{
    private readonly ConcurrentDictionary<Type, HttpClient> _clients = new();

    public T GetClient<T>() where T : HttpClient, new()
    {
        return (T)_clients.GetOrAdd(typeof(T), _ => new T());
    }
}

/// <summary>
/// The plain HTTP client the OMS client uses for requests outside the OMS API, such as loading a
/// picture by its URL.
/// </summary>
public class OmsRemoteClient : HttpClient
{
}
