/*
 * Thin layer over the chart-of-account service: name searches go straight to it with a fixed false
 * flag, and billability is decided by a helper from the account type alone.
 */
using OMS.Models.Shared.ChartOfAccount;
using OMS.Domain.Models.Filter;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Shared.Common.Helpers;

namespace OMS.Core.Providers;

public class ChartOfAccountProvider
{
    private readonly ChartOfAccountService _service;

    public ChartOfAccountProvider(ChartOfAccountService service)
    {
        _service = service;
    }

    public async Task<IEnumerable<ChartOfAccountShortInfoDto>> SearchByName(SearchFilterModel filter)
    {
        return await _service.SearchByName(filter, false);
    }

    public bool IsBillable(ChartOfAccountShortInfoDto chartOfAccount)
    {
        // A null account passes a null account type to the helper instead of throwing.
        return BillableChartOfAccountHelper.IsBillable(chartOfAccount?.AccountType);
    }
}
