/*
 * Holds the invoice side of a transaction panel: the documents related to a set of invoices, plus
 * the Credit, Total, Due and refund figures shown beside them. RefreshData loads grouped recent
 * transactions from the invoice service for the given ids, stores the result as the edit model and
 * rebuilds RelatedDocuments. Two commands open a document: one is scoped to the parent panel's
 * customer, and the other uses only the document type and id. The parent panel is held through
 * ParentViewModel and dropped in DestroyInternal before base teardown.
 */
using OMS.ViewModels.Core.Base;
using MireDex.Client.Commands;
using OMS.Domain.Models.RecentTransaction;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common;
using OMS.Remote.Services.Invoice;
using OMS.Models.Shared.Base;

namespace OMS.ViewModels.TransactionPanel;

public class TransactionInvoicesInfoViewModel : EditViewModel<RelatedTransactionInfoModel>
{
    private readonly InvoiceService _invoiceService;
    private readonly ITransactionNavigationHelper _transactionPanelNavigationHelper;

    private decimal _credit;
    private decimal _total;
    private decimal _due;

    private ObservableRangeCollection<RecentTransactionItemModel> _relatedDocuments;
    private ObservableRangeCollection<RecentTransactionGroupModel> _relatedDocumentsGroups;

    private WeakReferenceEx<TransactionPanelViewModel> _parentViewModel;

    public TransactionInvoicesInfoViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        InvoiceService invoiceService,
        ITransactionNavigationHelper transactionPanelNavigationHelper)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _invoiceService = invoiceService;
        _transactionPanelNavigationHelper = transactionPanelNavigationHelper;
    }

    #region Properties

    #region Commands

    /// <summary>
    /// Passes the parent's customer id, or null when the parent has no customer; the parent itself
    /// must be attached or this throws.
    /// </summary>
    public DelegateCommand OpenTransactionCommand =>
        GetCommand<DelegateCommand, RecentTransactionItemModel>(() => OpenTransactionCommand,
            x => _transactionPanelNavigationHelper.OpenTransaction(x, true,
                ParentViewModel.Customer?.Id));

    /// <summary>
    /// Needs no parent, because the target is found only from the item's document type and id.
    /// </summary>
    public DelegateCommand OpenRelatedTransactionCommand =>
        GetCommand<DelegateCommand, RecentTransactionItemModel>(() => OpenRelatedTransactionCommand,
            x => _transactionPanelNavigationHelper.OpenTransaction(x.TransactionDocumentType, x.Id));

    #endregion

    public TransactionPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<TransactionPanelViewModel>(value);
    }

    public decimal Credit
    {
        get => _credit;
        set
        {
            _credit = value;
            RaisePropertyChanged("Credit");
        }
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

    public decimal Due
    {
        get => _due;
        set
        {
            _due = value;
            RaisePropertyChanged("Due");
        }
    }

    /// <summary>
    /// Computed on each read with no backing field. For example, a Total of 100 and a Credit of 30
    /// give 70; Due plays no part in it.
    /// </summary>
    public decimal OpenBalance => Total - Credit;

    public decimal? Refund { get; set; }

    public IList<NameAmountDto> CheckRefunds { get; set; }

    public ObservableRangeCollection<RecentTransactionGroupModel> RelatedDocumentsGroups => _relatedDocumentsGroups;

    public ObservableRangeCollection<RecentTransactionItemModel> RelatedDocuments => _relatedDocuments;

    #endregion

    #region Public Methods

    public async Task RefreshData(IList<long> parentIds)
    {
        // An empty id list skips the service call and leaves Model as it was, while the list shown
        // becomes empty.
        if (parentIds.Count > 0)
        {
            var result = await _invoiceService.LoadInvoiceRecentTransactionsGroupByInvoices(parentIds.ToArray());
            Model = result;
            _relatedDocuments = new(result.RelatedDocuments);
        }
        else
        {
            _relatedDocuments = new();
        }

        // Needed because the field is replaced directly, and the read-only property has no setter
        // to raise the change.
        RaisePropertyChanged(() => RelatedDocuments);
    }
    #endregion

    #region Protected Methods

    protected override void DestroyInternal()
    {
        ParentViewModel = null;

        base.DestroyInternal();
    }

    #endregion
}
