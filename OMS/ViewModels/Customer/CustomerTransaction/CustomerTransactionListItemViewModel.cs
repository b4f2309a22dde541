/*
 * Wraps one customer transaction model as a list row: the row reads its display values from the
 * model and offers two commands that open the row's source document. Both commands run
 * OpenOrderEdit, which maps the row's source type to a business object type. It then either asks
 * the parent list to show a quick view or opens the full document through the transaction
 * navigation helper. The owning list assigns ParentViewModel, which supplies the customer-name
 * choice, the quick-view display and the customer id for sales orders. Sync status and last sync
 * date are kept on the row itself rather than on the model.
 */
using System;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Enums.Customer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Customer.CustomerTransaction;

public class CustomerTransactionListItemViewModel : EditViewModel<Domain.Models.Customer.CustomerTransactionModel>, IBaseListItemModel, IIdModel, ISyncEntityViewModel
{
    /// <summary>
    /// Opens full documents: it is given a business object type, the source id and, for sales
    /// orders, the customer id.
    /// </summary>
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private EntitySyncStatus _syncStatus;
    private DateTime? _lastSyncDate;
    private bool? _isVoucherOrder;

    public CustomerTransactionListItemViewModel(IValidationManager validationManager, ViewParams viewParams, Messenger messenger, NavigationManager navigationManager, ITransactionNavigationHelper transactionNavigationHelper) : base(
        validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }
    
    /// <summary>
    /// Hides the base ParentViewModel with the list's concrete type, so the row can call
    /// ShowQuickView and read CustomerId without casting.
    /// </summary>
    public new CustomerTransactionListViewModel ParentViewModel { get; set; }

    public MireDex.Client.Commands.SimpleAsyncDelegateCommand OpenOrderEditCommand =>
        GetAsyncCommand(() => OpenOrderEditCommand, () => OpenOrderEdit(false));

    public MireDex.Client.Commands.SimpleAsyncDelegateCommand OpenOrderQuickViewCommand => GetAsyncCommand(() => OpenOrderQuickViewCommand, () => OpenOrderEdit(true));
    /// <summary>
    /// The setter writes straight into Model.Id through SetProperty, so the model and the bound Id
    /// change together.
    /// </summary>
    public long? Id { get => Model.Id; set => SetProperty(() => Id, () => Model.Id, Model, value); }

    public Shared.Common.Enums.BusinessObjectType BusinessObjectType => Model.BusinessObjectType;


    public EntitySyncStatus SyncStatus { get => _syncStatus; set => SetProperty(() => SyncStatus, ref _syncStatus, value); }
    public DateTime? LastSyncDate { get => _lastSyncDate; set => SetProperty(() => LastSyncDate, ref _lastSyncDate, value); }
    /// <summary>
    /// Unlike the two sync properties above, this setter stores the value without raising a
    /// property-change notification.
    /// </summary>
    public bool? IsVoucherOrder { get => _isVoucherOrder; set => _isVoucherOrder = value; }

    #region Properties

    public string Type => Model.Type;

    /// <summary>
    /// Reads the grandparent's flag: when it is true the company name is shown; when it is false,
    /// or either parent is null, the customer name is shown.
    /// </summary>
    public string CustomerName => ParentViewModel?.ParentViewModel is
    {
        ShowCustomerDisplayName: true
    }
        ? Model.CompanyName
        : Model.CustomerName;

    public string Number => Model.Number;

    public DateTime Date => Model.Date;

    public string Account => Model.ChartOrAccountName;

    /// <summary>
    /// Setting the memo updates the row at once, for example after its order note was edited.
    /// </summary>
    public string Memo
    {
        get => Model.Memo;
        set
        {
            Model.Memo = value;
            RaisePropertyChanged(nameof(Memo));
        }
    }

    public decimal Amount => Model.Amount;

    public decimal OpenBalance => Model.OpenBalance;

    public decimal? DepositDue => Model.DepositDue;

    public decimal RunningBalance => Model.RunningBalance;

    public bool CanView => Model.CanView;

    public string Status => Model.Status;

    public DateTime? LastEmailDate => Model.LastEmailDate;

    public DateTime? EmailScheduleDate => Model.EmailScheduleDate;

    public bool IsFailedEmail => Model.IsFailedEmail;

    public bool IsAppliedToProforma => Model.IsAppliedToProforma;

    #endregion

    #region Commands

    /// <summary>
    /// isQuickView is true for OpenOrderQuickViewCommand and false for OpenOrderEditCommand.
    /// Several source types below ignore it and always take the same route.
    /// </summary>
    private async Task OpenOrderEdit(bool isQuickView)
    {
        // A null SourceType falls through to the same handling as the default case: the row's own
        // document type.
        if (Model.SourceType != null)
        {
            // SourceType is a nullable number cast to the search enum. For example, a
            // SubscriptionInvoice row with quick view calls ShowQuickView(Subscription, SourceId);
            // with edit it calls OpenTransaction(Subscription, SourceId, null, null).
            switch ((SearchCustomerTransactionType)Model.SourceType)
            {
                case SearchCustomerTransactionType.Quote:
                    if (isQuickView)
                        ParentViewModel?.ShowQuickView(BusinessObjectType.Quote, Model.SourceId);
                    else
                        await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Quote, Model.SourceId, null, null);

                    break;
                // Only the sales order edit path passes the parent's CustomerId; the quote and
                // subscription paths pass null.
                case SearchCustomerTransactionType.SaleOrder:
                    if (isQuickView)
                        ParentViewModel?.ShowQuickView(BusinessObjectType.SaleOrder, Model.SourceId);
                    else
                        await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, Model.SourceId, ParentViewModel.CustomerId, null);

                    break;
                // This case ignores isQuickView, so even the quick-view command opens the full
                // sales order editor.
                case SearchCustomerTransactionType.SalesOrderInvoice:
                    await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, Model.SourceId, ParentViewModel.CustomerId, null);

                    break;
                case SearchCustomerTransactionType.SubscriptionInvoice:
                    if (isQuickView)
                        ParentViewModel?.ShowQuickView(BusinessObjectType.Subscription, Model.SourceId);
                    else
                        await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Subscription, Model.SourceId, null, null);

                    break;
                // Credit memos and cash sales both open as an Invoice, and the quick-view command
                // gives the same result.
                case SearchCustomerTransactionType.InvoiceCreditMemo:
                case SearchCustomerTransactionType.CashSale:
                    await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, Model.SourceId, null, null);

                    break;
                // Purchase order rows do nothing for either command.
                case SearchCustomerTransactionType.PurchaseOrder:
                    break;
                // Cash payments open only as a CashDisbursement quick view, even from the edit
                // command.
                case SearchCustomerTransactionType.CashPayment:
                    ParentViewModel?.ShowQuickView(BusinessObjectType.CashDisbursement, Model.SourceId);

                    break;
                // Customer credits open as their own document type, with no preview.
                case SearchCustomerTransactionType.Credits:
                    await _transactionNavigationHelper.OpenTransaction(Model.BusinessObjectType, Model.SourceId, null, null);

                    break;
                default:
                {
                    if (isQuickView)
                        ParentViewModel?.ShowQuickView(Model.BusinessObjectType, Model.SourceId);
                    else
                        await _transactionNavigationHelper.OpenTransaction(Model.BusinessObjectType, Model.SourceId, null, null);


                    break;
                }
            }

            // Returning here keeps a handled source type from also reaching the null-source
            // fallback below.
            return;
        }

        if (isQuickView)
            ParentViewModel?.ShowQuickView(Model.BusinessObjectType, Model.SourceId);
        else
            await _transactionNavigationHelper.OpenTransaction(Model.BusinessObjectType, Model.SourceId, null, null);
    }

    #endregion
    
}
