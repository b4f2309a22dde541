/*
 * Client-side wrapper for the server's VendorLinkedExpenses endpoints. It saves which expense
 * items are linked to a vendor credit item or expense, and it searches expense items by name. Like
 * the other services, it fixes the HttpApiClient root in its constructor and maps the returned
 * DTOs through ItemMapper.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Item;
using OMS.Models.Shared;
using OMS.Models.Shared.LinkedExpenses;
using OMS.Remote.Mappers;

namespace OMS.Remote.Services;

public class VendorLinkedExpensesService
{
    private readonly ItemMapper _itemMapper;
    private readonly HttpApiClient _httpClient;

    public VendorLinkedExpensesService(ItemMapper itemMapper, HttpApiClient httpClient)
    {
        _itemMapper = itemMapper;
        _httpClient = httpClient;
        _httpClient.SetRootSegments("VendorLinkedExpenses");
    }

    public async Task<bool> Save(IList<ExpenseItemModel> expenses, long? vendorCreditItemId, long? vendorCreditExpenseId)
    {
        // Every expense must carry an Id, because Id!.Value throws InvalidOperationException on
        // null. Both vendor credit ids are copied onto each row and repeated on the envelope.
        // LinkedExpenseId becomes the row Id.
        var expensesDto = expenses.Select(x => new VendorLinkedExpenseDto
        {
            ItemId = x.Id!.Value,
            VendorCreditItemId = vendorCreditItemId,
            VendorCreditExpenseId = vendorCreditExpenseId,
            IsSelected = x.IsSelected,
            Id = x.LinkedExpenseId
        }).ToArray();

        return await _httpClient.Post<VendorLinkedExpenseSaveModel, bool>("Save", new VendorLinkedExpenseSaveModel
        {
            Expenses = expensesDto,
            VendorCreditItemId = vendorCreditItemId,
            VendorCreditExpenseId = vendorCreditExpenseId
        });
    }

    /// <summary>
    /// Both arguments may be null and are sent as GET parameters. Each returned expense DTO is
    /// mapped to an ExpenseItemModel.
    /// </summary>
    public async Task<IList<ExpenseItemModel>> SearchExpenseItemsByName(string? itemName, long? vendorCreditItemId)
    {
        var parameters = new { itemName, vendorCreditItemId };

        var response = await _httpClient.GetList<object, Models.Shared.Item.ExpenseItemDto>("SearchExpenseItemsByName", parameters);

        return response.List.Select(_itemMapper.Map).ToList();
    }
}
