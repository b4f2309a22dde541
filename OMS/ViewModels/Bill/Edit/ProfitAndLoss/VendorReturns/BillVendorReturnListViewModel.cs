/*
 * Lists the vendor credits that returned quantities of one bill item, for use inside the vendor
 * return panel. The panel sets BillItemId and then runs the search, since automatic loading is
 * off; ApplySearchParams sends that id in the filter, and ClearRows clears it along with the
 * selection and rows. Each result is wrapped in a row view model, and a command opens the chosen
 * row's vendor credit. The picker offers three columns saved under their own key.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Bill.ProfitAndLoss;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Navigation;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;
namespace OMS.ViewModels.Bill.Edit.ProfitAndLoss.VendorReturns;

public class BillVendorReturnListViewModel : ListViewModel<BillItemVendorReturnDto, BillItemVendorReturnFilter, BillVendorReturnItemViewModel>
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    public BillVendorReturnListViewModel(ViewParams viewParams, ISearchService<BillItemVendorReturnDto, BillItemVendorReturnFilter> service, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper, ColumnSelectorViewModel columnSelector)
        : base(viewParams, service, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
        ColumnSelector = columnSelector;
    }

    public override bool AutoLoadOnInit => false;

    public AsyncDelegateCommand<BillVendorReturnItemViewModel?> OpenVendorCreditCommand => GetAsyncCommand<AsyncDelegateCommand<BillVendorReturnItemViewModel?>, BillVendorReturnItemViewModel?>(() => OpenVendorCreditCommand, OpenVendorCredit!);

    public long? BillItemId { get; set; }

    /// <summary>
    /// Clears the refresh flag together with the item id and the selection so the panel is left
    /// with an empty list.
    /// </summary>
    public void ClearRows()
    {
        RefreshSearch = false;
        BillItemId = null;
        SelectedModel = null;
        Items?.Clear();
    }

    protected override async Task<bool> InitColumnPicker()
    {
        var definitions = new List<ColumnSelectorItemViewModel>();
        foreach (var header in new[] { "Returned Quantity", "Return Amount", "Return Amount / Piece" })
        {
            var columnViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnViewModel.Map(header);
            definitions.Add(columnViewModel);
        }

        return await ColumnSelector.Init(definitions, "BillVendorReturnColumns", true);
    }

    protected override void ApplySearchParams()
    {
        // A null BillItemId is sent as 0 rather than left empty.
        Filter!.BillItemId = BillItemId.GetValueOrDefault();
    }

    protected override IEnumerable<BillVendorReturnItemViewModel> MapSearchResultToItems(IEnumerable<BillItemVendorReturnDto> searchResult)
    {
        var results = new List<BillVendorReturnItemViewModel>();

        foreach (var item in searchResult)
        {
            var viewModel = DependencyContainer.Resolve<BillVendorReturnItemViewModel>();
            // Rows receive their data through SetModel and keep no reference back to this list.
            viewModel.SetModel(item);
            results.Add(viewModel);
        }

        return results;
    }

    /// <summary>
    /// Uses the command parameter or else the selection; a VendorCreditId of 0 is treated as no
    /// credit and returns false without navigating.
    /// </summary>
    private async Task<bool> OpenVendorCredit(BillVendorReturnItemViewModel? row)
    {
        var selected = row ?? SelectedModel;
        if (selected == null || selected.VendorCreditId == 0)
        {
            return false;
        }

        await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorCredit, selected.VendorCreditId);
        return true;
    }
}
