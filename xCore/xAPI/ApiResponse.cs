using System;

namespace xCore.xAPI
{
    /// <summary>
    /// Answer of an API call: the result data, or the error that stopped the call.
    /// </summary>
    public class ApiResponse<T>
    {
        public string xError = "";
        public T xResultData;

        public ApiResponse()
        {
        }

        public ApiResponse(Exception ex)
        {
            xError = ex.Message;
        }
    }
}
