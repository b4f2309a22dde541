/*
 * Linked expenses tab of the item consignment report. It searches with a
 * ConsignmentReportVendorLinkedExpensesFilter and fills Total and TotalQty from
 * ItemConsignmentReportService.LoadTotals. The filter starts with the parent's item id only, and
 * every search refreshes the item and date range from the parent.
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

public class ConsignmentReportVendorLinkedExpensesViewModel
    : ConsignmentReportListViewModel<ConsignmentReportVendorLinkedExpensesFilter>
{
    /// <summary>
    /// The service is stored with its concrete type so that LoadTotals can be reached. The base
    /// class gets this same instance as its search service.
    /// </summary>
    private readonly ItemConsignmentReportService _consignmentReportService;

    public ConsignmentReportVendorLinkedExpensesViewModel(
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
        
        // This assignment overrides any filter created by the base. Ids holds the single parent
        // item id, and the dates wait for ApplySearchParams.
        Filter = new ConsignmentReportVendorLinkedExpensesFilter
        {
            Ids = new List<long> { ParentViewModel.ItemId }
        };
    }

    protected override async Task UpdateTotal()
    {
        // Totals are read in one call with the current filter, apart from the row search, and
        // assigned to the two bound properties.
        var totals = await _consignmentReportService.LoadTotals(Filter);
        Total = totals.Total;
        TotalQty = totals.TotalQty;
    }
}
