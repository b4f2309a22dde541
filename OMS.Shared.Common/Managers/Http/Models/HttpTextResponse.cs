/*
 * Immutable status code and text body; IsSuccess covers 200 to 299 inclusive, so 204 counts and
 * 304 doesn't.
 */
namespace OMS.Shared.Common.Managers.Http.Models;

public class HttpTextResponse
{
    public HttpTextResponse(int statusCode, string body)
    {
        StatusCode = statusCode;
        Body = body;
    }

    public int StatusCode { get; }

    public string Body { get; }

    public bool IsSuccess => StatusCode >= 200 && StatusCode <= 299;
}
