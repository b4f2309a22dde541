/*
 * Shows the documents related to a set of bills and lets the user open one of them. RefreshData
 * asks the bill service for the related transactions of the given ids and stores the result as the
 * edit model. It then rebuilds the RelatedDocuments list and raises a change notice so bindings
 * see the new collection. Opening a transaction needs the parent panel, which is attached through
 * ParentViewModel and released in DestroyInternal.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.RecentTransaction;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common;
using OMS.Remote.Services.Orders.Bill;

namespace OMS.ViewModels.TransactionPanel;

public class TransactionBillsInfoViewModel : EditViewModel<RelatedTransactionInfoModel>
{
    private readonly BillService _billService;
    private readonly ITransactionNavigationHelper _transactionPanelNavigationHelper;

    private decimal _total;

    private ObservableRangeCollection<RecentTransactionItemModel> _relatedDocuments;
    private ObservableRangeCollection<RecentTransactionGroupModel> _relatedDocumentsGroups;

    private WeakReferenceEx<TransactionPanelViewModel> _parentViewModel;

    public TransactionBillsInfoViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        BillService billService,
        ITransactionNavigationHelper transactionPanelNavigationHelper)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _billService = billService;
        _transactionPanelNavigationHelper = transactionPanelNavigationHelper;
    }

    #region Properties

    #region Commands

    /// <summary>
    /// ParentViewModel.VendorId is read when the command runs, so the parent must be attached
    /// before it fires; without a parent this throws.
    /// </summary>
    public DelegateCommand OpenTransactionCommand =>
        GetCommand<RecentTransactionItemModel>(() => OpenTransactionCommand,
            x => _transactionPanelNavigationHelper.OpenTransaction(x, true,
                ParentViewModel.VendorId));

    #endregion

    /// <summary>
    /// Kept in a WeakReferenceEx wrapper rather than a direct field; the getter yields null if no
    /// parent was ever set.
    /// </summary>
    public TransactionPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<TransactionPanelViewModel>(value);
    }

    public decimal Total
    {
        get => _total;
        set
        {
            _total = value;
            RaisePropertyChanged("Total");
        }
    }

    public ObservableRangeCollection<RecentTransactionGroupModel> RelatedDocumentsGroups => _relatedDocumentsGroups;

    public ObservableRangeCollection<RecentTransactionItemModel> RelatedDocuments => _relatedDocuments;

    #endregion

    #region Public Methods

    public async Task RefreshData(IList<long> parentIds)
    {
        // With no ids the service is not called and Model keeps its previous value; only the list
        // is emptied.
        if (parentIds.Count > 0)
        {
            var result = await _billService.LoadBillRecentTransactionsGroupByBills(parentIds.ToArray());
            Model = result;
            _relatedDocuments = new(result.RelatedDocuments);
        }
        else
        {
            _relatedDocuments = new();
        }

        // RelatedDocuments has no setter and its field was just replaced with a new collection, so
        // this notice is what makes bindings pick it up.
        RaisePropertyChanged(() => RelatedDocuments);
    }

    #endregion

    #region Protected Methods

    protected override void DestroyInternal()
    {
        // The parent wrapper is replaced before base teardown so this view model no longer refers
        // to the panel.
        ParentViewModel = null;

        base.DestroyInternal();
    }
    #endregion
}
