/*
 * Walks the user through pallet reassignment one item at a time, with one item view model per
 * input item. The input model comes from ViewParams. Initialization builds the rows from it and
 * starts on the first one. Assign moves to the next item and, on the last one, closes the dialog
 * with results built from every item. Skip closes with a result flagged Skip, and Cancel closes
 * with a null result. Assign is only enabled while the current item passes validation.
 */
using Microsoft.VisualStudio.Threading;
using MireDex.Client;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.TransferOrder.Pallets;
using OMS.Reports.DataSources.Label;
using OMS.Reports.ReportDesigner;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Reports;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.TransferOrder.Edit.Dialogs.Models;
using OMS.View.Core.Controls.Dialog;
using System.Runtime.CompilerServices;

namespace OMS.ViewModels.TransferOrder.Edit.Dialogs;

public class TransferOrderPalletReassignmentDialogViewModel : EditViewModel
{
    private ObservableRangeCollection<TransferOrderPalletReassignmentDialogItemViewModel> _items;

    public DelegateCommand CancelDialogCommand => GetCommand(() => CancelDialogCommand,
        CancelDialog);

    public DelegateCommand SkipDialogCommand => GetCommand(() => SkipDialogCommand,
        SkipDialog);

    public DelegateCommand AssignDialogCommand => GetCommand(() => AssignDialogCommand,
        AssignDialog, CanAssignDialog);

    public ObservableRangeCollection<TransferOrderPalletReassignmentDialogItemViewModel> Items => _items;

    public TransferOrderPalletReassignmentDialogViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _items = new ObservableRangeCollection<TransferOrderPalletReassignmentDialogItemViewModel>();
    }


    protected override void InitViewParamsInternal()
    {
        // When "InputModel" is missing, _inputModel keeps its previous value, and
        // InitializeInternal reads its Items without a check.
        if (ViewParams.HasValue<TransferOrderPalletReassignmentDialogInputModel>("InputModel"))
        {
            _inputModel = ViewParams.Get<TransferOrderPalletReassignmentDialogInputModel>("InputModel");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Cleared first so that running initialization again does not duplicate rows.
        Items.Clear();

        foreach (var item in _inputModel.Items)
        {
            var rowViewModel = DependencyLocatorBase.Resolve<TransferOrderPalletReassignmentDialogItemViewModel>();
            // Initialize is not awaited, so SetData runs right after it starts, possibly before it
            // finishes.
            rowViewModel.Initialize().Forget();

            rowViewModel.SetData(item, _inputModel.WarehouseId, _inputModel.TransferOrderId);

            // The back-reference lets each row reach this dialog; it is set after SetData.
            rowViewModel.ParentViewModel = this;

            Items.Add(rowViewModel);
        }

        // The index and CurrentItem both restart at the first row; CurrentItem is null when there
        // are no items.
        _currentItemIndex = 0;
        CurrentItem = Items.FirstOrDefault();

        return await base.InitializeInternal();
    }

    private void CancelDialog(BaseDialogContent dialogContent)
    {
        // A null result is how the caller tells a cancel apart from a skip, which returns a result
        // with Skip set.
        dialogContent?.DialogContainer?.SetResult(null);
    }

    private void SkipDialog(BaseDialogContent dialogContent)
    {
        var result = new TransferOrderPalletReassignmentDialogResult()
        {
            Skip = true
        };

        dialogContent?.DialogContainer?.SetResult(result);
    }

    private void AssignDialog(BaseDialogContent dialogContent)
    {
        // With three items, the first two Assign presses only advance, and the third builds the
        // result; the comparison is by reference.
        if (CurrentItem != Items.LastOrDefault())
        {
            MoveNext();
            return;
        }

        var result = new TransferOrderPalletReassignmentDialogResult()
        {
            Items = Items.Select(x => x.BuildResult()).ToList()
        };

        dialogContent?.DialogContainer?.SetResult(result);
    }

    private bool CanAssignDialog(BaseDialogContent dialogContent)
    {
        // Short-circuiting means ValidateAssignedQty is only called once the item and all its rows
        // are free of errors.
        return CurrentItem != null
               && !CurrentItem.HasErrors
               && CurrentItem.Rows.All(r => !r.HasErrors)
               && CurrentItem.ValidateAssignedQty();
    }

    #region Private Members

    private int _currentItemIndex;
    private TransferOrderPalletReassignmentDialogItemViewModel _currentItem;

    private TransferOrderPalletReassignmentDialogInputModel _inputModel;

    private void MoveNext()
    {
        // The guard stops at the last row, so the index never runs past Items.
        if (_currentItemIndex >= Items.Count - 1)
            return;

        _currentItemIndex++;
        CurrentItem = Items[_currentItemIndex];
        // The command's enabled state depends on CurrentItem, so it is re-evaluated after the
        // move.
        RaiseCanExecuteChanged();
    }

    #endregion

    #region Properties

    public TransferOrderPalletReassignmentDialogItemViewModel CurrentItem
    {
        get { return _currentItem; }
        set
        {
            // The setter raises the change notice even when the same item is assigned again.
            _currentItem = value;
            RaisePropertyChanged(() => CurrentItem);
        }
    }

    #endregion
}
