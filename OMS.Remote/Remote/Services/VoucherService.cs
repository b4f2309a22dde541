/*
 * Covers voucher search, saving, lookup, number handling and conversion to sale orders over the
 * client, whose root segment is set to "Voucher". Number generation, uniqueness checks and turning
 * voucher ids into sale orders are all requested from the server.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Vouchers;
using OMS.Remote.Services.Interfaces;
using OMS.Models.Shared;
using System.Collections.Generic;

namespace OMS.Remote.Services;

public class VoucherService : ISearchService<VoucherListItemDto, VoucherFilter>
{
    private readonly HttpApiClient _httpClient;

    public VoucherService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Voucher");
    }

    public async Task<IList<VoucherListItemDto>> Search(VoucherFilter filter)
    {
        var response = await _httpClient.PostList<VoucherFilter, VoucherListItemDto>("Search", filter);
        return response.List;
    }

    /// <summary>
    /// params lets callers pass one or more vouchers. The array is sent as an IList, and a call
    /// with no arguments posts an empty list. The returned ids come back in a new list.
    /// </summary>
    public async Task<IList<long>> Save(params VoucherDto[] models)
    {
        var response = await _httpClient.PostList<IList<VoucherDto>, long>("Save", models);
        return response.List.ToList();
    }

    public async Task<VoucherDto> Get(long? id)
    {
        return await _httpClient.Get<object, VoucherDto>("Get", new { id });
    }

    public async Task<bool> NumberUnique(string number, long? id)
    {
        return await _httpClient.Post<object, bool>("NumberUnique", new NumberDto { Id = id, Number = number });
    }

    public async Task<string> GenerateNumber()
    {
        return await _httpClient.Get<string>("GenerateNumber");
    }

    public async Task<IList<string>> GenerateMultipleNumbers(int qty)
    {
        var response = await _httpClient.GetList<object, string>("GenerateMultipleNumbers",
            new { qty });
        return response.List.ToList();
    }

    public async Task<VoucherDto> GetByNumber(string number)
    {
        return await _httpClient.Get<object, VoucherDto>("GetByNumber", new { number });
    }
    public async Task<IList<long>> CreateSaleOrderByVouchers(IList<long> voucherIds)
    {
        var response = await _httpClient.PostList<IdsModel, long>("CreateSaleOrderByVouchers", new IdsModel { Ids = voucherIds });
        // The null-conditional operators return null when the response or its List is null,
        // instead of throwing as Save and Search would.
        return response?.List?.ToList();
    }
    
    public async Task<IList<IsVoucherOrderDto>> LoadIsVoucherOrder(IList<IdEntityTypeDto> orders)
    {
        var response = await _httpClient.PostList<IList<IdEntityTypeDto>, IsVoucherOrderDto>("LoadIsVoucherOrder", orders);
        // Uses the same null handling as CreateSaleOrderByVouchers, so a missing response or list
        // gives null, not an empty list.
        return response?.List?.ToList();
    }
}
