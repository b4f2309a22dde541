/*
 * Lists consignment-report bills for one item, optionally narrowed to the bill types in Types. The
 * filter is built with the item id and Types. Each search first applies the base parameters, then
 * re-applies the item id, the parent's date range and Types. UpdateTotal then loads Total and
 * TotalQty with that filter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter.ConsignmentReport;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums.Bill;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Item.ConsignmentReport;

public class ConsignmentReportBillsViewModel : ConsignmentReportListViewModel<ConsignmentReportBillsFilter>
{
    private readonly ItemConsignmentReportService _consignmentReportService;

    public ConsignmentReportBillsViewModel(ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, ItemConsignmentReportService consignmentReportService,
        ITransactionNavigationHelper transactionNavigationHelper)
        : base(viewParams, navigationManager, messenger, consignmentReportService, transactionNavigationHelper)
    {
        _consignmentReportService = consignmentReportService;
    }

    /// <summary>
    /// Copied into the filter both when it is built and on each search, so a change takes effect at
    /// the next search. A null list is passed through as it is.
    /// </summary>
    public List<BillType> Types { get; set; }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.Ids = new List<long> { ParentViewModel.ItemId };
        Filter.CreatedFrom = ParentViewModel.DateFrom;
        Filter.CreatedTo = ParentViewModel.DateTo;
        Filter.Types = Types;
    }

    protected override void InitFilterParams()
    {
        base.InitFilterParams();
        // Dates are left unset here; ApplySearchParams fills them from the parent before each
        // search.
        Filter = new ConsignmentReportBillsFilter
        {
            Ids = new List<long> { ParentViewModel.ItemId },
            Types = Types,
        };
    }

    protected override async Task UpdateTotal()
    {
        var totalsModel = await _consignmentReportService.LoadTotals(Filter);
        Total = totalsModel.Total;
        TotalQty = totalsModel.TotalQty;
    }
}
