/*
 * Wraps one linked-document model as a read-only display row: it exposes its fields, opens the
 * linked order through the transaction navigation helper, and keeps a selection flag. Selection
 * changes go through SetSelection. SetSelection raises the change notice for Selected and asks the
 * grandparent panel, reached through the parent group, to re-check its commands. The public
 * Selected has no setter, so outside code changes selection only through the
 * ISelectableItemViewModel interface or SetSelection.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.LandedCost;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Linq.Expressions;

namespace OMS.ViewModels.LandedCost.DetailedPanels;

public class SourceOrderLandedCostLinkedDetailedPanelGroupItemViewModel : EditViewModel<LandedCostOrderLinkedDocumentModel>, ISelectableItemViewModel
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    /// <summary>
    /// Assigned by the owning group; the ParentViewModel getter returns null until a value has been
    /// set.
    /// </summary>
    private WeakReferenceEx<SourceOrderLandedCostLinkedDetailedPanelGroupViewModel> _parentViewModel;
    private bool _selected;

    public SourceOrderLandedCostLinkedDetailedPanelGroupItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public DelegateCommand OpenOrderCommand => GetCommand(() => OpenOrderCommand, OpenOrder);

    public SourceOrderLandedCostLinkedDetailedPanelGroupViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SourceOrderLandedCostLinkedDetailedPanelGroupViewModel>(value);
    }

    public bool Selected => _selected;
    /// <summary>
    /// Explicit interface member: writes through the interface go to SetSelection, so they raise
    /// the same notifications as a direct call.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

    public long? OrderId => Model.LinkedToOrderId;
    public string OrderNumber => Model.LinkedToOrderNumber;
    public string OwnerName => Model.LinkedToOrderVendorName;
    public string ItemName => Model.LinkedToOrderItemName;
    public string Description => Model.LinkedToOrderItemDescription;
    public decimal LandedCost => Model.LandedCostAmount;
    public string LinkedToOrderItemUnitOfMeasureAbbreviation => Model.LinkedToOrderItemUnitOfMeasureAbbreviation;
    public decimal LinkedToOrderItemQty => Model.LinkedToOrderItemQty;
    public DateTime? LinkedToOrderItemCreateDate => Model.LinkedToOrderItemCreateDate;
    public string LinkedToOrderItemCreatedBy => Model.LinkedToOrderItemCreatedBy;

    private void OpenOrder()
    {
        // Passes the linked order's type and id as they are, including a null id.
        _transactionNavigationHelper.OpenTransaction(Model.LinkedToOrderType, Model.LinkedToOrderId);
    }

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
        // Both links are null-conditional, so a detached item, or one whose group has no panel,
        // only updates its own flag.
        ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged();
    }
}
