using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Orders;

/// <summary>
/// Client for polling and cancelling long-running bulk order actions, keyed by the action's Guid.
/// </summary>
public class OrderBulkActionStatusService
{
    private readonly HttpApiClient _httpClient;

    /// <summary>
    /// Progress entries that screens hand over to each other on this client, by action.
    /// </summary>
    private readonly List<BulkActionProgressModel> _orderBulkActionStatuses = new();

    public OrderBulkActionStatusService(HttpApiClient httpApiClient)
    {
        _httpClient = httpApiClient;
        // All endpoint names below resolve under this root.
        _httpClient.SetRootSegments("OrderBulkActionStatus");
    }

    public async Task<IList<BulkActionProgressModel>> GetBulkActionStatus(Guid identifier)
    {
        return (await _httpClient.PostList<Guid, BulkActionProgressModel>("GetBulkActionStatus", identifier, false)).List;
    }

    public async Task<IList<BulkActionProgressModel>> GetBulkActionStatusByModel(BulkActionStatusKeyModel model)
    {
        return (await _httpClient.PostList<BulkActionStatusKeyModel, BulkActionProgressModel>("GetBulkActionStatusByModel", model, false)).List;
    }

    public async Task<IList<BulkActionProgressModel>> GetBulkActionProgressModels(IList<Guid> identifiers)
    {
        return (await _httpClient.PostList<IList<Guid>, BulkActionProgressModel>("GetBulkActionProgressModels", identifiers, false)).List;
    }

    /// <summary>
    /// Cancelling returns the action's progress entries, so callers can show the state right after
    /// the cancel.
    /// </summary>
    /// <summary>
    /// Registers a bulk action before it runs, so its progress can be followed by its identifier;
    /// a refusal comes back with the server's reason.
    /// </summary>
    public async Task<(bool success, string actionMessage)> CreateBulkActionStatus(BulkActionStatusModel model)
    {
        var result = await _httpClient.Post<BulkActionStatusModel, ActionResult>("CreateBulkActionStatus", model, false);
        return (result?.IsSuccess == true, result?.ErrorMessage);
    }

    /// <summary>
    /// Keeps the entries on this client, so the form that follows can read them by their action.
    /// </summary>
    public void AddOrderBulkActionStatuses(IEnumerable<BulkActionProgressModel> statuses)
    {
        lock (_orderBulkActionStatuses)
        {
            _orderBulkActionStatuses.AddRange(statuses);
        }
    }

    /// <summary>
    /// The entries kept on this client for the action.
    /// </summary>
    public IList<BulkActionProgressModel> GetOrderBulkActionStatuses(Guid identifier)
    {
        lock (_orderBulkActionStatuses)
        {
            return _orderBulkActionStatuses.Where(x => x.ActionIdentifier == identifier).ToList();
        }
    }

    /// <summary>
    /// Runs a bulk action of the given type over the model on the server; the answer's Result tells
    /// whether it went through.
    /// </summary>
    public async Task<ActionResult<bool>> ProccessOrderBulkAction<TModel>(TModel model, BulkBackgroundActionType type, CancellationToken cancellationToken)
    {
        return await _httpClient.Post<object, ActionResult<bool>>(nameof(ProccessOrderBulkAction), new { Type = type, Model = model }, false, cancellationToken);
    }

    public async Task<IList<BulkActionProgressModel>> CancelAction(Guid identifier)
    {
        return (await _httpClient.PostList<Guid, BulkActionProgressModel>("CancelAction", identifier, false)).List;
    }
}
