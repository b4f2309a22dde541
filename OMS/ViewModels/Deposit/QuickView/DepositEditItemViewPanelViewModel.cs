/*
 * Backs one row of a deposit's quick-view editor. It exposes the row's DepositItemModel fields
 * read-only, keeps a selection flag, and offers commands that open the linked document or the
 * vendor, or remove the row. The row reaches its owning DepositEditViewPanelViewModel through a
 * weak reference that the parent sets when it builds its rows. Removing a row edits the parent's
 * Items, recomputes the parent's total and refreshes the parent's commands, so ParentViewModel
 * must be set before the remove command runs or is checked.
 */
using OMS.Domain.Models.Deposit;
using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Remote.Services.ChartOfAccount;
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.Deposit.QuickView;
public class DepositEditItemViewPanelViewModel : EditViewModel<DepositItemModel>, ISelectableItemViewModel
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    /// <summary>
    /// Held weakly so a row does not keep its panel alive; once the panel is collected, Target and
    /// therefore ParentViewModel yield null.
    /// </summary>
    private WeakReferenceEx<DepositEditViewPanelViewModel> _parentViewModel;
    private bool _selected;

    public DepositEditItemViewPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    #region commands

    public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
    public DelegateCommand OpenVendorEditFromListCommand => GetCommand<DelegateCommand, NameDto>(() => OpenVendorEditFromListCommand, OpenVendorEdit);
    public DelegateCommand RemoveItemCommand => GetCommand(() => RemoveItemCommand, RemoveItem, CanRemoveItem);

    #endregion

    #region collections

    public DepositEditViewPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<DepositEditViewPanelViewModel>(value);
    }

    #endregion

    #region properties

    public DateTime Date => Model.Date;
    public string CustomerName => Model.CustomerName;
    public string VendorName => Model.VendorName;
    public string ChartOfAccountFromName => Model.ChartOfAccountFromName;
    public string DocumentName => Model.DocumentName;
    public decimal? Amount => Model.Amount;
    public bool Selected { get => _selected; set => SetSelection(value); }

    /// <summary>
    /// The explicit interface member goes through SetSelection, so a change made through
    /// ISelectableItemViewModel raises the same Selected notification.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

    #endregion

    #region methods

    /// <summary>
    /// Raises the notification on every call, even when the value is unchanged.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    #endregion

    #region privates

    private void OpenLinkedDocument(INameModel model)
    {
        // A missing model or id makes the command do nothing instead of opening an editor with no
        // target.
        if (model?.Id == null)
            return;
        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }
    
    private void OpenVendorEdit(NameDto model)
    {
        // The row's own vendor opens where no vendor is handed: a deposit line carries its vendor's id only.
        var vendorId = model?.Id ?? Model?.VendorId;
        if (vendorId == null)
            return;
        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Vendor, vendorId);
    }

    /// <summary>
    /// The steps run in order: the row leaves Items first so UpdateTotalAmount sums only the
    /// remaining rows, and then the parent's commands are re-queried. The parent's Model.Items
    /// keeps this row's model until Save rebuilds that list from Items.
    /// </summary>
    private void RemoveItem()
    {
        ParentViewModel.Items.Remove(this);
        ParentViewModel.UpdateTotalAmount();
        ParentViewModel.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Removal is blocked once the parent deposit is marked deleted.
    /// </summary>
    private bool CanRemoveItem()
        => !ParentViewModel.IsDeleted;

    #endregion
}
