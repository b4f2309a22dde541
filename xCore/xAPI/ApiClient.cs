namespace xCore.xAPI
{
    public abstract class ApiClient
    {
        /// <summary>
        /// Error response of the given type carrying the message, for calls that failed before an
        /// answer came back.
        /// </summary>
        public static TResponse InternalErrorResponse<TResult, TResponse>(string message) where TResponse : ApiResponse<TResult>, new()
        {
            return new TResponse { xError = message };
        }
    }
}
