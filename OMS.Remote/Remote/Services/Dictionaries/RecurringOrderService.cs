/*
 * Client for the server's recurring-order endpoints: listing, loading by Guid or by the order it
 * was based on, saving, bulk state changes and reading the action log. Save first maps the UI
 * model to a SaveRecurringOrderDto, flattening customer and vendor to their ids and clearing the
 * Kind of each date. Log entries are mapped back through the injected RecentTransactionMapper.
 * Delete, Activate and Stop each wrap a list of Guids in one UIdIdsModel, so several orders change
 * in one request.
 */
using OMS.Core.Base;
using OMS.Domain.Models.ActionLog;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.RecurringOrder;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Dictionaries;

public class RecurringOrderService : ISearchService<RecurringOrderListModel, RecurringOrderFilter>
{
    private readonly HttpApiClient _httpClient;
    private readonly RecentTransactionMapper _recentTransactionMapper;

    public RecurringOrderService(HttpApiClient httpClient, RecentTransactionMapper recentTransactionMapper)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "RecurringOrder");
        _recentTransactionMapper = recentTransactionMapper;
    }

    public async Task<IList<RecurringOrderListModel>> Search(RecurringOrderFilter filter)
    {
        var result = await _httpClient.PostList<RecurringOrderFilter, RecurringOrderListModel>("Search", filter);
        return result.List;
    }

    public async Task<RecurringOrderModel> Load(Guid id)
    {
        return await _httpClient.Get<object, RecurringOrderModel>("Load", new { id });
    }

    public async Task<RecurringOrderModel> LoadByBaseOrder(long baseOrderId, BusinessObjectType baseOrderType)
    {
        // Both the base order id and its BusinessObjectType are sent, so the lookup is by the pair
        // rather than by the id alone.
        return await _httpClient.Get<object, RecurringOrderModel>("LoadByBaseOrder", new { baseOrderId, baseOrderType });
    }

    public async Task<Guid> Save(RecurringOrderModel model)
    {
        var dto = MapToSaveDto(model);
        return await _httpClient.Post<SaveRecurringOrderDto, Guid>("Save", dto);
    }

    public async Task<bool> Delete(IList<Guid> ids)
    {
        return await _httpClient.Post<UIdIdsModel, bool>("Delete", new UIdIdsModel(ids));
    }

    public async Task<bool> IsDeleted(Guid id)
    {
        return await _httpClient.Get<object, bool>("IsDeleted", new { id });
    }

    public async Task<bool> Activate(IList<Guid> ids)
    {
        return await _httpClient.Post<UIdIdsModel, bool>("Activate", new UIdIdsModel(ids));
    }

    public async Task<bool> Stop(IList<Guid> ids)
    {
        return await _httpClient.Post<UIdIdsModel, bool>("Stop", new UIdIdsModel(ids));
    }

    public async Task<IList<ActionLogModel>> LoadLogs(Guid id)
    {
        var logs = await _httpClient.GetList<object, ActionLogDto>("LoadLogs", new { id });
        // Each ActionLogDto is converted by the mapper's MapLog, and ToList materializes the
        // result before it is returned.
        return logs.List.Select(_recentTransactionMapper.MapLog).ToList();
    }

    private static SaveRecurringOrderDto? MapToSaveDto(RecurringOrderModel? model)
    {
        // A null model yields a null DTO rather than an exception.
        if (model == null) return null;

        // Customer and Vendor collapse to their ids, or to null when absent. Each date keeps its
        // clock value but gets DateTimeKind.Unspecified, so a 09:00 UTC start stays 09:00 with no
        // UTC or local marker. A null date stays null.
        return new SaveRecurringOrderDto
        {
            Id = model.Id,
            BaseOrderId = model.BaseOrderId,
            BaseOrderNumber = model.BaseOrderNumber,
            BaseOrderType = model.BaseOrderType,
            CustomerId = model.Customer?.Id,
            VendorId = model.Vendor?.Id,
            Name = model.Name,
            Frequency = model.Frequency,
            DaysOfWeek = model.DaysOfWeek,
            MonthDayType = model.MonthDayType,
            MonthDay = model.MonthDay,
            StartDate = model.StartDate == null ? null : DateTime.SpecifyKind(model.StartDate.Value, DateTimeKind.Unspecified),
            NextRunDate = model.NextRunDate == null ? null : DateTime.SpecifyKind(model.NextRunDate.Value, DateTimeKind.Unspecified),
            StopDate = model.StopDate == null ? null : DateTime.SpecifyKind(model.StopDate.Value, DateTimeKind.Unspecified),
            TimeOfDay = model.TimeOfDay,
            IsActive = model.IsActive,
            Behavior = model.Behavior
        };
    }
}
