/*
 * Presents a vendor summary from a Model that TransactionPanelViewModel assigns. Its command opens
 * a recent transaction through the navigation helper, passing the item's own CanView and the
 * panel's VendorId.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.RecentTransaction;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.TransactionPanel;

public class VendorSummaryInfoViewModel : EditViewModel<VendorSummaryTransactionModel>
{
    private readonly ITransactionNavigationHelper _transactionPanelNavigationHelper;
    private WeakReferenceEx<TransactionPanelViewModel> _parentViewModel;
    
    public VendorSummaryInfoViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionPanelNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionPanelNavigationHelper = transactionPanelNavigationHelper;
    }

    /// <summary>
    /// The item's own CanView decides whether viewing is allowed. ParentViewModel must be linked,
    /// since VendorId is read from it when the command runs.
    /// </summary>
    public DelegateCommand OpenTransactionCommand => GetCommand<DelegateCommand, RecentTransactionItemModel>(() => OpenTransactionCommand, x => _transactionPanelNavigationHelper.OpenTransaction(x, x.CanView, ParentViewModel.VendorId));

    public TransactionPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<TransactionPanelViewModel>(value);
    }
    
    public string AccountNumber => Model?.AccountNumber;
    public string PaymentTerm => Model?.PaymentTerm;
    /// <summary>
    /// The work phone wins, and the mobile phone is used when the work phone is null or empty. With
    /// no Model, both reads give null.
    /// </summary>
    public string PhoneNumber => string.IsNullOrEmpty(Model?.WorkPhone) ? Model?.MobilePhone : Model.WorkPhone;
    public string Note => Model?.Note;
    public IList<RecentTransactionItemModel> ResentTransations => Model?.ResentTransations;

    /// <summary>
    /// Only the parent link is cleared before the base teardown.
    /// </summary>
    protected override void DestroyInternal()
    {
        ParentViewModel = null;
            
        base.DestroyInternal();
    }
}
