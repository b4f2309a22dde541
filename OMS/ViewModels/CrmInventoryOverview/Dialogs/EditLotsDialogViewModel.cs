/*
 * Backs a dialog that edits the lot lines for one item. InitViewParamsInternal builds the editable
 * rows from the optional input model, and AddRow and RemoveRow then change that same collection.
 * Save checks only the rows that have content and hands the cleaned list to the dialog container,
 * while Cancel sets a null result.
 */
using MireDex.Client.Commands;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.Inventory;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

/// <summary>
/// Minimal Lot/{Qty, LotNumber, ExpirationDate} editor.  Returns
/// the final list (possibly empty) when the user clicks Save; returns null
/// when they cancel.
/// </summary>
public class EditLotsDialogViewModel : BaseViewModel
{
    private string _headerText;
    private bool _showValidation;

    /// <summary>
    /// Starts as an empty collection so Rows is never null. InitViewParamsInternal replaces the
    /// whole collection rather than adding to it.
    /// </summary>
    private ObservableCollection<EditLotRowViewModel> _rows = new();

    public EditLotsDialogViewModel(NavigationManager navigationManager, Messenger messenger, MireDex.Client.Utils.ViewParams viewParams)
        : base(navigationManager, messenger, viewParams)
    {
    }

    public DelegateCommand AddRowCommand => GetCommand(() => AddRowCommand, AddRow);
    public AsyncDelegateCommand<EditLotRowViewModel> RemoveRowCommand => GetAsyncCommand(() => RemoveRowCommand, RemoveRow);
    public DelegateCommand SaveCommand => GetCommand<BaseDialogContent>(() => SaveCommand, Save);
    public DelegateCommand CancelCommand => GetCommand<BaseDialogContent>(() => CancelCommand, Cancel);

    public string HeaderText => _headerText;
    public bool ShowValidation { get => _showValidation; set => SetProperty(() => ShowValidation, ref _showValidation, value); }

    public ObservableCollection<EditLotRowViewModel> Rows => _rows;

    protected override void InitViewParamsInternal()
    {
        // Defensively handle being opened without an InputModel — defaults to a
        // blank editor instead of throwing.
        string itemName = null;
        IList<LotLineDto> existing = null;

        if (ViewParams.HasValue<EditLotsInput>("InputModel"))
        {
            var input = ViewParams.Get<EditLotsInput>("InputModel");
            itemName = input.ItemName;
            existing = input.Existing;
        }

        // For an item name of "Widget" the header is "Enter Lots — Widget". A null or whitespace
        // name gives just "Enter Lots".
        _headerText = string.IsNullOrWhiteSpace(itemName) ? "Enter Lots" : "Enter Lots — " + itemName;

        // Null entries in the input are skipped. The lot's Name becomes LotNumber and its Date
        // becomes ExpirationDate.
        var rows = (existing ?? Enumerable.Empty<LotLineDto>())
            .Where(lot => lot != null)
            .Select(lot => new EditLotRowViewModel
            {
                Qty = lot.Qty,
                LotNumber = lot.Name,
                ExpirationDate = lot.Date,
            })
            .ToList();

        // Always show at least one row so the user has something to fill in.
        if (rows.Count == 0)
        {
            rows.Add(new EditLotRowViewModel());
        }

        _rows = new ObservableCollection<EditLotRowViewModel>(rows);
    }

    private void AddRow()
    {
        Rows.Add(new EditLotRowViewModel());
    }

    /// <summary>
    /// Completes at once with true because the async command signature requires a Task. A null row
    /// is ignored. Removing every row is allowed, and Save then returns an empty list.
    /// </summary>
    private Task<bool> RemoveRow(EditLotRowViewModel row)
    {
        if (row != null)
        {
            Rows.Remove(row);
        }

        return Task.FromResult(true);
    }

    private void Save(BaseDialogContent dialog)
    {
        // Reset previous errors
        foreach (var row in Rows)
        {
            // Clears every row, blank ones included, because blank rows are skipped by the checks
            // below and would otherwise keep an old message.
            row.Error = null;
        }

        // A row counts as having content if any one of its three fields is set. Fully blank rows
        // are dropped silently, so a dialog with only blank rows saves an empty list.
        var rowsWithContent = Rows
            .Where(r => r != null && (r.Qty.HasValue || !string.IsNullOrWhiteSpace(r.LotNumber) || r.ExpirationDate.HasValue))
            .ToList();

        var hasError = false;
        foreach (var row in rowsWithContent)
        {
            // The quantity is checked first, and continue stops further checks on that row, so
            // each row shows at most one message. For example, Qty 0 with no lot and no date shows
            // only the quantity error.
            if (!row.Qty.HasValue || row.Qty.Value <= 0m)
            {
                row.Error = "Quantity is required and must be greater than 0.";
                hasError = true;
                continue;
            }

            // A row needs a lot number, a date or both. Qty 5 with only a date passes.
            if (string.IsNullOrWhiteSpace(row.LotNumber) && !row.ExpirationDate.HasValue)
            {
                row.Error = "Enter a Lot number and/or an Expiration Date.";
                hasError = true;
            }
        }

        // Any error keeps the dialog open with no result set.
        if (hasError)
        {
            ShowValidation = true;
            return;
        }

        ShowValidation = false;

        // A whitespace-only lot number becomes null, and any other is trimmed, so "  A12 " becomes
        // "A12". Qty and Date are copied unchanged.
        var result = rowsWithContent.Select(r => new LotLineDto
        {
            Name = string.IsNullOrWhiteSpace(r.LotNumber) ? null : r.LotNumber.Trim(),
            Date = r.ExpirationDate,
            Qty = r.Qty,
        }).ToList();

        dialog?.DialogContainer.SetResult(result);
    }

    private void Cancel(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(null);
    }
}
