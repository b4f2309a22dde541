/*
 * Lists consignment-report bills with linked expenses for one item. The only thing this view model
 * puts in the filter is the parent view model's item id. It sets that id when the filter is first
 * built and again on each search, after the base parameters are applied; no date range is copied.
 * UpdateTotal loads Total and TotalQty from the report service using that filter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter.ConsignmentReport;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Item.ConsignmentReport;

public class ConsignmentReportBillsLinkedExpensesViewModel
    : ConsignmentReportListViewModel<ConsignmentReportBillsLinkedExpenseFilter>
{
    private readonly ItemConsignmentReportService _consignmentReportService;

    public ConsignmentReportBillsLinkedExpensesViewModel(ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, ItemConsignmentReportService consignmentReportService,
        ITransactionNavigationHelper transactionNavigationHelper)
        : base(viewParams, navigationManager, messenger, consignmentReportService, transactionNavigationHelper)
    {
        // Used only by UpdateTotal to load the totals.
        _consignmentReportService = consignmentReportService;
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.Ids = new List<long> { ParentViewModel.ItemId };
    }

    protected override void InitFilterParams()
    {
        base.InitFilterParams();
        // Replaces whatever filter the base created, so the item id is the only preset value.
        Filter = new ConsignmentReportBillsLinkedExpenseFilter { Ids = new List<long> { ParentViewModel.ItemId } };
    }

    protected override async Task UpdateTotal()
    {
        var totalsModel = await _consignmentReportService.LoadTotals(Filter);
        Total = totalsModel.Total;
        TotalQty = totalsModel.TotalQty;
    }
}
