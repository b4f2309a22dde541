/*
 * Loads the sale rows for one item of a bill when its group is expanded. The group list sets
 * BillId and BillItemId before calling Initialize and Search. ApplySearchParams copies them into
 * the filter, MapSearchResultToItems keeps only the rows of that item and records the server
 * total, and ActionAfterLoad derives HasMoreRows from that total.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Bill.RelatedDocuments;
using OMS.Remote.Services.Interfaces;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Bill.Edit.CustomerSales;

public class BillCustomerSaleRowListViewModel : ListViewModel<BillInventorySourcedCustomerSaleItemRowDto, BillInventorySourcedCustomerSaleFilter, BillCustomerSaleRowItemViewModel>
{
    private bool _hasMoreRows;
    /// <summary>
    /// Total row count taken from the last kept DTO; it is 0 when no DTO was kept.
    /// </summary>
    private long _serverRowCount;

    public BillCustomerSaleRowListViewModel(ViewParams viewParams,
                                            ISearchService<BillInventorySourcedCustomerSaleItemRowDto, BillInventorySourcedCustomerSaleFilter> service,
                                            NavigationManager navigationManager,
                                            Messenger messenger) : base(viewParams, service, navigationManager, messenger)
    {
    }

    public override bool AutoLoadOnInit => false;

    public bool HasMoreRows { get => _hasMoreRows; set => SetProperty(() => HasMoreRows, ref _hasMoreRows, value); }

    public long BillId { get; set; }

    public long? BillItemId { get; set; }

    /// <summary>
    /// Cancels the row search that is in progress; rows already loaded are kept.
    /// </summary>
    public void CancelPendingSearch()
    {
        RefreshSearch = false;
        Filter?.GetSearchCancellationToken()?.Cancel();
    }

    protected override void ApplySearchParams()
    {
        Filter.BillId = BillId;
        Filter.BillItemId = BillItemId;
    }

    protected override IEnumerable<BillCustomerSaleRowItemViewModel> MapSearchResultToItems(IEnumerable<BillInventorySourcedCustomerSaleItemRowDto> items)
    {
        List<BillCustomerSaleRowItemViewModel> result = new List<BillCustomerSaleRowItemViewModel>();
        _serverRowCount = 0;
        foreach (BillInventorySourcedCustomerSaleItemRowDto dto in items)
        {
            // Rows for a different item are dropped even when the server returns them; with a null
            // BillItemId every row is kept.
            if (BillItemId.HasValue && dto.BillItemId != BillItemId.Value)
            {
                continue;
            }

            _serverRowCount = dto.TotalCount;
            BillCustomerSaleRowItemViewModel viewModel = DependencyLocatorBase.DependencyContainer.Resolve<BillCustomerSaleRowItemViewModel>();
            viewModel.SetModel(dto);
            result.Add(viewModel);
        }

        return result;
    }

    protected override async Task ActionAfterLoad(bool concat, IEnumerable<BillCustomerSaleRowItemViewModel> concatItems)
    {
        await base.ActionAfterLoad(concat, concatItems);
        // With 10 rows kept and a total of 25, HasMoreRows is true. If every DTO was filtered out,
        // the total stays 0 and HasMoreRows is false.
        HasMoreRows = Items.Count < _serverRowCount;
    }
}
