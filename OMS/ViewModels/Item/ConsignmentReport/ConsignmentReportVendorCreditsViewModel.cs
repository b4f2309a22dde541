/*
 * Vendor credits tab of the item consignment report. It lists rows through a
 * ConsignmentReportVendorCreditsFilter and asks ItemConsignmentReportService for the matching
 * Total and TotalQty. The parent's item id goes into the filter when it is created, and the date
 * range is added before each search.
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

public class ConsignmentReportVendorCreditsViewModel
    : ConsignmentReportListViewModel<ConsignmentReportVendorCreditsFilter>
{
    /// <summary>
    /// Concrete service reference, needed for LoadTotals. It is the same object that the base class
    /// uses for searching.
    /// </summary>
    private readonly ItemConsignmentReportService _consignmentReportService;

    public ConsignmentReportVendorCreditsViewModel(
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

        // A new filter replaces the one from the base step. It carries only the item id, and the
        // created-date bounds come later from ApplySearchParams.
        Filter = new ConsignmentReportVendorCreditsFilter
        {
            Ids = new List<long> { ParentViewModel.ItemId }
        };
    }

    protected override async Task UpdateTotal()
    {
        // The totals request reuses the filter of the last search, so the totals match the listed
        // item and dates.
        var totals = await _consignmentReportService.LoadTotals(Filter);
        Total = totals.Total;
        TotalQty = totals.TotalQty;
    }
}
