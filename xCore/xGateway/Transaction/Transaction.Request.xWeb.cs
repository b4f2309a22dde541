using System.Threading.Tasks;

namespace xCore.xGateway.Transaction;

public partial class Request
{
    /// <summary>
    /// What ProcessAsync posts the gateway request through. A field, so it is not listed among the
    /// request's properties that are sent.
    /// </summary>
    private readonly RequestWebClient xWeb = new RequestWebClient();
}

/// <summary>
/// Posts a request's fields to the gateway with xWeb.PostAsync.
/// </summary>
public class RequestWebClient
{
    public Task<solvodexDictionary> PostAsync(solvodexDictionary args, string url, int timeout)
    {
        return global::xCore.xWeb.PostAsync(args, url, timeout);
    }
}
