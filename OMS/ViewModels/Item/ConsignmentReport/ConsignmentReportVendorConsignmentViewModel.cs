/*
 * Vendor consignment tab of the item consignment report. It searches with a
 * ConsignmentReportVendorConsignmentFilter and reads its totals from
 * ItemConsignmentReportService.LoadTotals with that same filter. The filter is first created
 * holding only the parent's item id. The date range is added each time search parameters are
 * applied.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Models.Shared.Filter.ConsignmentReport;
using OMS.Models.Shared.Item.Item.ConsignmentReport;
using OMS.Shared.Common.Models;
using OMS.Remote.Services.Item;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common.Enums;
using MireDex.Client.Extensions;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Item.ConsignmentReport;

public class ConsignmentReportVendorConsignmentViewModel
    : ConsignmentReportListViewModel<ConsignmentReportVendorConsignmentFilter>
{
    /// <summary>
    /// Kept as the concrete service type because LoadTotals is called on it. The base class
    /// receives the same instance as its search service.
    /// </summary>
    private readonly ItemConsignmentReportService _consignmentReportService;

    public ConsignmentReportVendorConsignmentViewModel(
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemConsignmentReportService consignmentReportService,
        ITransactionNavigationHelper transactionNavigationHelper
    ) : base(
        viewParams, 
        navigationManager, 
        messenger,
        consignmentReportService, 
        transactionNavigationHelper
         ) 
    {
        _consignmentReportService = consignmentReportService;
    }
   
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.Ids = new List<long> { ParentViewModel.ItemId };
        Filter.CreatedFrom = ParentViewModel.DateFrom;
        Filter.CreatedTo = ParentViewModel.DateTo;
    }

    protected override void InitFilterParams()
    {
        base.InitFilterParams();

        // Whatever Filter base.InitFilterParams set is replaced here. Only Ids is filled;
        // CreatedFrom and CreatedTo stay unset until ApplySearchParams runs.
        Filter = new ConsignmentReportVendorConsignmentFilter
        {
            Ids = new List<long> { ParentViewModel.ItemId }
        };
    }

    /// <summary>
    /// Total and TotalQty raise their change, so the bound view shows the totals once they load.
    /// </summary>
    protected override async Task UpdateTotal()
    {
        // Both totals come from one LoadTotals call on the current filter, separate from the row
        // search.
        var totals = await _consignmentReportService.LoadTotals(Filter);
        Total = totals.Total;
        TotalQty = totals.TotalQty;
    }
}
