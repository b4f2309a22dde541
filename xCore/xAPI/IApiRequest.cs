namespace xCore.xAPI
{
    /// <summary>
    /// A request that an ApiHttpClient sends as the JSON body of a call.
    /// </summary>
    public interface IApiRequest
    {
    }
}
