/*
 * Searches expense items and saves which ones are linked to a reference record, under the
 * "LinkedExpenses" root segment. Search results come back as ExpenseItemDto and are mapped to
 * ExpenseItemModel through the injected ItemMapper. Save goes the other way and builds
 * LinkedExpenseDto rows from those models.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Item;
using OMS.Models.Shared;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Filter.Bill;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.LinkedExpenses;
using OMS.Remote.Mappers;

namespace OMS.Remote.Services;

public class LinkedExpensesService
{
    private readonly ItemMapper _itemMapper;
    private readonly HttpApiClient _httpClient;

    public LinkedExpensesService(ItemMapper itemMapper, HttpApiClient httpClient)
    {
        _itemMapper = itemMapper;
        _httpClient = httpClient;
        _httpClient.SetRootSegments("LinkedExpenses");
    }

    public async Task<IList<ExpenseItemModel>> SearchExpenseItemsByNameAsync(string itemName, long? expenseReferenceId = null, LinkedExpensesTypes type = LinkedExpensesTypes.SalesOrder)
    {
        var result = await _httpClient.GetList<object, ExpenseItemDto>("SearchExpenseItemsByName", new { itemName, expenseReferenceId, type});
        // Each DTO goes through _itemMapper.Map. When no type is given, the search uses
        // LinkedExpensesTypes.SalesOrder.
        return result.List.ToList().Select(_itemMapper.Map).ToList();
    }

    public async Task<bool> Save(IList<ExpenseItemModel> expenses, long? expenseReferenceId, LinkedExpensesTypes type)
    {
        // x.Id and expenseReferenceId are read with .Value, so a null in either one throws
        // InvalidOperationException before any request is sent.
        var linkedExpenses = expenses.Select(x => new LinkedExpenseDto()
        {
            ItemId = x.Id.Value,
            ExpenseReferenceId = expenseReferenceId.Value,
            Type = type,
            IsSelected = x.IsSelected,
            Id = x.LinkedExpenseId
        }).ToArray();

        // The reference id is sent twice: in each row's ExpenseReferenceId and as the model's
        // BillItemId.
        return await _httpClient.Post<LinkedExpensesSaveModel, bool>("Save", new LinkedExpensesSaveModel{Expenses = linkedExpenses, BillItemId = expenseReferenceId.Value, Type = type});
    }
}
