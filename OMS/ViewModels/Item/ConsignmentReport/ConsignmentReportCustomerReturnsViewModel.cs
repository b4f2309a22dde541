/*
 * Lists customer returns from the consignment report for one item. InitFilterParams starts a fresh
 * filter with only the parent view model's item id. On each search, ApplySearchParams lets the
 * base class apply its own parameters first, then re-sets the item id and copies the parent's date
 * range. UpdateTotal sends that same filter to the report service and shows the returned Total and
 * TotalQty.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter.ConsignmentReport;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Item.ConsignmentReport;

public class ConsignmentReportCustomerReturnsViewModel
    : ConsignmentReportListViewModel<ConsignmentReportCustomerReturnsFilter>
{
    private readonly ItemConsignmentReportService _consignmentReportService;

    public ConsignmentReportCustomerReturnsViewModel(ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, ItemConsignmentReportService consignmentReportService,
        ITransactionNavigationHelper transactionNavigationHelper)
        : base(viewParams, navigationManager, messenger, consignmentReportService, transactionNavigationHelper)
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
        // Dates stay unset until ApplySearchParams copies them from the parent before a search.
        Filter = new ConsignmentReportCustomerReturnsFilter { Ids = new List<long> { ParentViewModel.ItemId } };
    }

    protected override async Task UpdateTotal()
    {
        var totalsModel = await _consignmentReportService.LoadTotals(Filter);
        Total = totalsModel.Total;
        TotalQty = totalsModel.TotalQty;
    }
}
