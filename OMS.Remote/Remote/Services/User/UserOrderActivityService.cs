/*
 * Records, removes and queries which users have an order open, through the "UserOrderActivity"
 * root segment set on the client in the constructor. Single-order calls wrap the order type and id
 * in a UserOrderActivityDto and post it. The batch call posts a whole list, and ClearByUserId
 * posts an empty body.
 */
using OMS.Core.Base;
using OMS.Models.Shared;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Remote.Services.User;

public class UserOrderActivityService
{
    private readonly HttpApiClient _httpClient;

    public UserOrderActivityService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("UserOrderActivity");
    }

    public async Task<bool> SaveUserOrderActivity(BusinessObjectType orderType, long orderId)
    {
        return await _httpClient.Post<UserOrderActivityDto, bool>("SaveUserOrderActivity",
            new UserOrderActivityDto { OrderType = orderType, OrderId = orderId });
    }
    
    public async Task<bool> DeleteUserOrderActivity(BusinessObjectType orderType, long orderId)
    {
        return await _httpClient.Post<UserOrderActivityDto, bool>("DeleteUserOrderActivity",
            new UserOrderActivityDto { OrderType = orderType, OrderId = orderId });
    }
    
    public async Task<IList<string>> GetUsersViewingOrder(BusinessObjectType orderType, long orderId)
    {
        var response = await _httpClient.PostList<UserOrderActivityDto, string>("GetUsersViewingOrder",
            new UserOrderActivityDto { OrderType = orderType, OrderId = orderId });

        return response.List.ToList();
    }

    /// <summary>
    /// Posts all order pairs in one request, and the reply's items are returned as a new list.
    /// </summary>
    public async Task<IList<UserOrderActivityListDto>> GetUsersViewingOrders(IList<UserOrderActivityDto> models)
    {
        var response = await _httpClient.PostList<IList<UserOrderActivityDto>, UserOrderActivityListDto>("GetUsersViewingOrders", models);

        return response.List.ToList();
    }

    /// <summary>
    /// No user id is sent, only an empty object, so the caller does not pick whose activity is
    /// cleared.
    /// </summary>
    public async Task<bool> ClearByUserId()
    {
        return await _httpClient.Post<object, bool>("ClearByUser", new { });
    }
}
