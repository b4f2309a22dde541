/*
 * Backs a dialog that collects a completed quantity for a job task and lets the user drop items
 * from the task's item list. Init must be called first to copy the task's ids, name and items into
 * the view model. The commands then act on the dialog passed to them, and save and cancel end it
 * through its container's SetResult.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.WorkOrder.Simple.Dialogs;

/// <summary>
/// Records the completed quantity of a job task. The result is a SimpleJobTaskDialogResult with the
/// quantity and the items still linked, or null for cancel.
/// </summary>
public class SimpleJobTaskDialogViewModel : ValidationViewModel
{
    private decimal? _qty;
    /// <summary>
    /// Starts empty, so Items is never null before Init runs.
    /// </summary>
    private ObservableCollection<SimpleWorkOrderItemDto> _items = [];

    public SimpleJobTaskDialogViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
    }

    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
    public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);
    public DelegateCommand UnlinkItemCommand => GetCommand<DelegateCommand, SimpleWorkOrderItemDto>(() => UnlinkItemCommand, UnlinkItem);

    public long ManualTaskId { get; private set; }

    public string ManualTaskName { get; private set; }

    public long WorkOrderStationId { get; private set; }

    [RequiredRule]
    public decimal? Qty
    {
        get => _qty;
        set => SetProperty(() => Qty, ref _qty, value);
    }

    public ObservableCollection<SimpleWorkOrderItemDto> Items
    {
        get => _items;
        set => SetProperty(() => Items, ref _items, value);
    }

    /// <summary>
    /// Takes the task's values; Items is a copy, so unlinking here does not touch the task's list.
    /// </summary>
    public void Init(SimpleJobTaskDialogParameters parameters)
    {
        ManualTaskId = parameters.ManualTaskId;
        ManualTaskName = parameters.ManualTaskName;
        WorkOrderStationId = parameters.WorkOrderStationId;
        // A null or empty list from the caller gives a new empty collection rather than null.
        Items = parameters.Items?.Count > 0 ? new ObservableCollection<SimpleWorkOrderItemDto>(parameters.Items) : [];
        // One notification covers all properties, since the private setters above raise none
        // themselves.
        RaisePropertiesChanged();
    }

    private void CancelDialog(BaseDialogContent dialog)
    {
        // A null result is how the caller tells cancel from save.
        dialog?.DialogContainer.SetResult(null);
    }

    private bool CanSaveDialog(BaseDialogContent dialog)
    {
        return !HasErrors;
    }

    private void SaveDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(new SimpleJobTaskDialogResult
        {
            Qty = Qty,
            Items = Items.ToList(),
        });
    }

    private void UnlinkItem(SimpleWorkOrderItemDto item)
    {
        // Only this dialog's copy loses the item; removing one that is not in the list does
        // nothing.
        Items.Remove(item);
    }
}
