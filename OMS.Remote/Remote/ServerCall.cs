namespace OMS.Remote;

/// <summary>
/// A prepared server request that is sent when Execute is called.
/// </summary>
public class ServerCall<T>
{
    private readonly Func<Task<T>> _call;

    public ServerCall(Func<Task<T>> call)
    {
        _call = call;
    }

    /// <summary>
    /// Sends the request and gives back the server's answer.
    /// </summary>
    public Task<T> Execute() => _call();
}
