/*
 * Client for Dictionaries/VendorExpense. The read, search, delete, name and usage calls send the
 * id or filter directly, while SaveAsync posts a flattened SaveVendorExpenseDto.
 * LoadByChartOfAccountAsync is built on Search and narrows the filter to one chart of account.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.VendorExpense;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries;

public class VendorExpenseService : ISearchService<VendorExpenseDto, VendorExpenseFilter>
{
    private readonly HttpApiClient _httpClient;

    public VendorExpenseService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "VendorExpense");
    }

    public async Task<VendorExpenseDto> GetAsync(long id)
    {
        return await _httpClient.Get<object, VendorExpenseDto>("Get", new { id });
    }

    public async Task<VendorExpenseDto> SaveAsync(VendorExpenseDto dto)
    {
        // Only Id, Name, CreateBill and the chart of account's id are sent; ChartOfAccountId is
        // null when dto.ChartOfAccount is null.
        var request = new SaveVendorExpenseDto
        {
            Id = dto.Id,
            Name = dto.Name,
            CreateBill = dto.CreateBill,
            ChartOfAccountId = dto.ChartOfAccount?.Id
        };

        return await _httpClient.Post<SaveVendorExpenseDto, VendorExpenseDto>("Save", request);
    }

    public async Task<IList<VendorExpenseDto>> Search(VendorExpenseFilter filter)
    {
        var result = await _httpClient.PostList<VendorExpenseFilter, VendorExpenseDto>("Search", filter);
        return result.List;
    }

    public async Task<IList<VendorExpenseDto>> LoadByChartOfAccountAsync(long chartOfAccountId)
    {
        // Skip 0 with Take int.MaxValue asks for every matching row in a single page instead of
        // paging.
        var filter = new VendorExpenseFilter
        {
            Skip = 0,
            Take = int.MaxValue,
            ChartOfAccountId = chartOfAccountId
        };

        // Goes through Search, so it uses the same "Search" action; ToList copies the result into
        // a new list.
        return (await Search(filter)).ToList();
    }

    public async Task<bool> DeleteByIdAsync(long id)
    {
        return await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel {Id = id});
    }

    public async Task<bool> NameUniqueAsync(long? id, string name)
    {
        return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
    }

    public async Task<bool> IsInUseAsync(long id)
    {
        return await _httpClient.Get<object, bool>("IsInUse", new {id});
    }
}
