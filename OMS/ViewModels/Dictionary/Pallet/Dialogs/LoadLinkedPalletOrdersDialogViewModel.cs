/*
 * Lets the user pick ship orders linked to pallets and returns the picked orders to the caller. It
 * reads customer ids, pallet ids to skip and a warehouse id from the view params. After base
 * initialization it loads matching orders through PalletService and wraps each order in an item
 * view model. Item selection drives SelectAll and whether the add command can run. Each order's
 * document can be opened through the transaction navigation helper.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.ShipOrder;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using Expr = System.Linq.Expressions.Expression;

namespace OMS.ViewModels.Dictionary.Pallet.Dialogs;

public class LoadLinkedPalletOrdersDialogViewModel : BaseViewModel
{
    private readonly PalletService _palletService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private IList<long> _customerIds = null!;
    private IList<long> _skippedPalletIds = null!;
    private long _warehouseId;
    private ObservableRangeCollection<LoadLinkedPalletOrdersItemViewModel> _shipOrders = null!;
    private bool _selectAll;

    public LoadLinkedPalletOrdersDialogViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
        ITransactionNavigationHelper transactionNavigationHelper, PalletService palletService)
        : base(navigationManager, messenger, viewParams)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
        _palletService = palletService;
    }

    #region [Commands]
    public DelegateCommand AddOrdersCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(() => AddOrdersCommand, AddOrders, CanAddOrders);

    public DelegateCommand CancelDialogCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

    public DelegateCommand OpenDocumentCommand =>
        GetCommand<DelegateCommand, INameModel>(() => OpenDocumentCommand, OpenDocument);
    #endregion

    public ObservableRangeCollection<LoadLinkedPalletOrdersItemViewModel> ShipOrders => _shipOrders;

    public bool SelectAll => _selectAll;

    /// <summary>
    /// SelectAll is true only when every item is selected, and also when the list is empty because
    /// All returns true there; RaiseCanExecuteChanged makes the add command re-check CanAddOrders
    /// after a selection change.
    /// </summary>
    public void CheckSelection()
    {
        _selectAll = ShipOrders.All(x => x.Selected);

        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Missing customer or pallet id lists become empty lists, so the service call always gets
    /// non-null collections.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        var customerId = ViewParams.Get<IList<long>>("CustomerId");
        _customerIds = customerId ?? new List<long>();

        var ids = ViewParams.Get<IList<long>>("Ids");
        _skippedPalletIds = ids ?? new List<long>();

        var warehouseId = ViewParams.Get<long>("WarehouseId");
        _warehouseId = warehouseId;
    }

    /// <summary>
    /// Orders load only when base initialization succeeds; otherwise the dialog reports failure and
    /// ShipOrders stays unset.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        if (!await base.InitializeInternal())
            return false;

        var orders = await _palletService.LoadLinkedShipOrders(_customerIds, _skippedPalletIds, _warehouseId);
        // Each item gets a back-reference to this dialog through ParentViewModel.
        var viewModels = orders.Select(x => new LoadLinkedPalletOrdersItemViewModel(x) { ParentViewModel = this });

        _shipOrders = new ObservableRangeCollection<LoadLinkedPalletOrdersItemViewModel>(viewModels);

        return true;
    }

    /// <summary>
    /// The result holds the underlying models of the selected items, in list order.
    /// </summary>
    private void AddOrders(BaseDialogContent? dialogContent)
    {
        var orders = ShipOrders.Where(x => x.Selected)
            .Select(x => x.Model)
            .ToList();

        dialogContent?.DialogContainer?.SetResult(orders);
    }

    /// <summary>
    /// The comparison with true treats a not-yet-loaded list as "nothing selected", so the command
    /// is disabled.
    /// </summary>
    private bool CanAddOrders(BaseDialogContent? dialogContent)
        => ShipOrders?.Any(x => x.Selected) == true;

    private void CancelDialog(BaseDialogContent? dialogContent) =>
            dialogContent?.DialogContainer?.SetResult(null);

    /// <summary>
    /// Entries without an id are ignored.
    /// </summary>
    private void OpenDocument(INameModel? model)
    {
        if (model?.Id == null)
            return;

        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id.Value);
    }
}
