/*
 * Serves the deposit screens through two HttpApiClient instances: one rooted at
 * Dictionaries/ChartOfAccount for undeposited fund transactions and the payments that can go into
 * a deposit, and one rooted at Dictionaries/Deposit for listing, totals, saving, deleting, resync
 * and reports. It implements search for two list types, choosing the endpoint by filter type.
 * DepositMapper converts between the server's DepositDto and the client's list and edit models,
 * both on search results and on save and load.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Deposit;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Deposit;
using OMS.Models.Shared;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using System.IO;
using OMS.Domain.Models.Deposit;

namespace OMS.Remote.Services.ChartOfAccount;

public class DepositService : ISearchService<DepositListItemModel, DepositFilterModel>,
    ISearchService<AccountTransactionListItemDto, DepositFilter>
{
    private readonly HttpApiClient _coaHttpClient;
    private readonly HttpApiClient _depositHttpClient;
    private readonly DepositMapper _depositMapper;


    /// <summary>
    /// Each client must be a separate instance, since each call to SetRootSegments fixes the base
    /// path for every request that client makes.
    /// </summary>
    public DepositService(HttpApiClient coaHttpClient, HttpApiClient depositHttpClient, DepositMapper depositMapper)
    {
        _depositMapper = depositMapper;

        _coaHttpClient = coaHttpClient;
        _coaHttpClient.SetRootSegments("Dictionaries", "ChartOfAccount");

        _depositHttpClient = depositHttpClient;
        _depositHttpClient.SetRootSegments("Dictionaries", "Deposit");
    }

    /// <summary>
    /// Undeposited fund transactions come from the chart-of-account endpoint, not the deposit one.
    /// </summary>
    public async Task<IList<AccountTransactionListItemDto>> Search(DepositFilter filter)
    {
        return (await _coaHttpClient.PostList<DepositFilter, AccountTransactionListItemDto>(
            "LoadUndepositedFundAccountingTransactions", filter)).List;
    }

    public async Task<IList<DepositListItemModel>> Search(DepositFilterModel filter)
    {
        // Each returned DepositDto is mapped to a list row model before the call returns.
        IList<DepositDto> items = (await _depositHttpClient.PostList<DepositFilterModel, DepositDto>("Search", filter))
            .List;
        return items.Select(_depositMapper.Map).ToList();
    }

    public async Task<decimal> LoadDepositListTotal(DepositFilterModel filter)
    {
        // Like the counter loads elsewhere, the total uses the filter's counter cancellation token
        // when present.
        return await _depositHttpClient.Post<DepositFilterModel, decimal>("LoadDepositListTotal", filter, false,
            filter.GetCounterCancellationToken()?.Token ?? default);
    }

    /// <summary>
    /// Bundles the target account, chosen transactions, extra deposit lines and date into one
    /// MakeDeposit request.
    /// </summary>
    public async Task<bool> MakeDepositAsync(long toChartOfAccountId, AccountTransactionCustomerDto[] accountingTransactions, DepositItemDto[] depositList,
        DateTime? depositDate)
    {
        var model = new MakeDepositDto
        {
            ToChartOfAccountId = toChartOfAccountId,
            AccountingTransactions = accountingTransactions,
            DepositList = depositList,
            DepositDate = depositDate
        };

        return await _depositHttpClient.Post<MakeDepositDto, bool>("MakeDeposit", model);
    }

    /// <summary>
    /// The check payments and deposits of the account that can go into a deposit, narrowed by
    /// customer, date, amount and document number; each comes back as its id and name.
    /// </summary>
    public async Task<IList<NameDescriptionDto>> GetCheckPaymentsAndDepositsForDeposit(OMS.Domain.Models.Filter.SearchFilterModel filter, long accountId,
        long? customerId, DateTime? dateFrom, DateTime? dateTo, decimal? amountTo, decimal? amountFrom, string documentNumber)
    {
        // Paging and search text come from the shared filter, and the narrowing values are sent
        // beside them in one anonymous body.
        return (await _coaHttpClient.PostList<object, NameDescriptionDto>("GetCheckPaymentsAndDepositsForDeposit", new
        {
            filter.Search,
            filter.Skip,
            filter.Take,
            AccountId = accountId,
            CustomerId = customerId,
            DateFrom = dateFrom,
            DateTo = dateTo,
            AmountTo = amountTo,
            AmountFrom = amountFrom,
            DocumentNumber = documentNumber
        })).List;
    }

    public async Task<DepositDto> Get(long id)
    {
        return await _depositHttpClient.Get<object, DepositDto>("Get", new { id });
    }

    public async Task<bool> Delete(long id)
    {
        var model = new IdModel
        {
            Id = id
        };
        return await _depositHttpClient.Post<IdModel, bool>("Delete", model);
    }

    public async Task<bool> DeleteMany(List<long> ids)
    {
        // Each id is wrapped in its own IdModel, so the body is a list of objects rather than bare
        // numbers.
        var model = ids.Select(i => new IdModel { Id = i }).ToList();
        return await _depositHttpClient.Post<List<IdModel>, bool>("DeleteMany", model);
    }

    /// <summary>
    /// Deletes the deposits in one batch; ErrorMessage is set when the server did not delete them.
    /// </summary>
    public async Task<ActionResult> Delete(List<long> ids)
    {
        var deleted = await DeleteMany(ids);
        return new ActionResult { IsSuccess = deleted, ErrorMessage = deleted ? null : "The selected deposits were not deleted." };
    }

    /// <summary>
    /// Sends the deposits to sync again; the answer lists the errors of those that failed.
    /// </summary>
    public async Task<ReSyncBatchResultDto> ReSyncBatch(List<long> ids)
    {
        var model = ids.Select(i => new IdModel { Id = i }).ToList();
        return await _depositHttpClient.Post<List<IdModel>, ReSyncBatchResultDto>("ReSyncBatch", model);
    }

    public async Task<Stream> CreateDepositsListExcelReport(DepositReportFilter filter)
    {
        return await _depositHttpClient.PostStream("CreateDepositsListExcelReport", filter);
    }

    public async Task<bool> Save(DepositModel model)
    {
        // The edit model is converted to a DepositDto before posting.
        return await _depositHttpClient.Post<DepositDto, bool>(
            "Save",
            _depositMapper.MapToDto(model));
    }

    /// <summary>
    /// Calls the same Get endpoint as Get but returns the mapped edit model.
    /// </summary>
    public async Task<DepositModel> LoadDepositModel(long id)
    {
        var model = await _depositHttpClient.Get<object, DepositDto>(
            "Get", new { id });
        return _depositMapper.MapModel(model);
    }

    public async Task<bool> NumberUnique(long? id, string number)
    {
        // Both the id and the number are sent, so the check can tell which deposit the number
        // belongs to.
        return await _depositHttpClient.Get<object, bool>("NumberUnique", new { id, number });
    }
}
