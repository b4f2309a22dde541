/*
 * Extends the typed reply with a follow-up action of any type.
 */
namespace OMS.Server.ApiResponse.Shared.Models;

public class ApiActionResponseModel<TResult, TResponseAction> : ApiResponseModel<TResult>
{
    public TResponseAction ResponseAction { get; set; }
}
