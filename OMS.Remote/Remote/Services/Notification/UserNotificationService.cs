/*
 * Wraps the server's UserNotification actions: search, unread count, marking selected or all
 * notifications read, and archiving. Id-based calls wrap the ids through the IdsModel constructor
 * and return the server's bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Notification;

namespace OMS.Remote.Services.Notification;

public class UserNotificationService
{
    private readonly HttpApiClient _httpClient;

    public UserNotificationService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;

        _httpClient.SetRootSegments("UserNotification");
    }

    public async Task<IList<UserNotificationDto>> SearchAsync(UserNotificationFilter filter)
    {
        // The List from the response is returned as is, without the copy that other list calls
        // here make.
        return (await _httpClient.PostList<UserNotificationFilter, UserNotificationDto>("Search", filter)).List;
    }

    public async Task<int> GetUnreadCountAsync()
    {
        return await _httpClient.Get<int>("GetUnreadCount");
    }

    public async Task<bool> MarkAsReadAsync(IList<long> ids)
    {
        return await _httpClient.Post<IdsModel, bool>("MarkAsRead", new IdsModel(ids));
    }

    public async Task<bool> MarkAllAsReadAsync()
    {
        // This posts with no body, so the action takes no ids.
        return await _httpClient.Post<bool>("MarkAllAsRead");
    }

    public async Task<bool> ArchiveAsync(IList<long> ids)
    {
        return await _httpClient.Post<IdsModel, bool>("Archive", new IdsModel(ids));
    }
}
