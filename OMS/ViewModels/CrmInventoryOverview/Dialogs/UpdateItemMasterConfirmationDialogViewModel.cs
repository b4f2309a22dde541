/*
 * Previews and confirms pushing catalog prices to the Item Master. The dialog reads an
 * UpdateItemMasterInput from the view params under "InputModel" and keeps its comparisons. For
 * each ticked field (rate, MSRP) it builds one preview row per comparison whose saved catalog
 * value is known and differs from the current master value. Each tick change rebuilds the rows and
 * summary. Apply sends an UpdateItemMasterResult with one update list per field as the dialog
 * result, and Cancel sends null.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Resources;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

public class UpdateItemMasterConfirmationDialogViewModel : BaseViewModel
{
    /// <summary>
    /// Never null: it is empty until input arrives, and a null Comparisons falls back to an empty
    /// list.
    /// </summary>
    private IList<RefreshLineComparison> _comparisons = new List<RefreshLineComparison>();
    private string? _summary;
    private ObservableCollection<UpdateItemMasterRowViewModel> _rows = new();
    /// <summary>
    /// Both fields start ticked, so the first preview includes rate and MSRP rows; each setter
    /// below reruns Recompute so rows and summary follow the ticks.
    /// </summary>
    private bool _rateSelected = true;
    private bool _msrpSelected = true;

    public UpdateItemMasterConfirmationDialogViewModel(
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams)
        : base(navigationManager, messenger, viewParams)
    {
    }

    public DelegateCommand ApplyCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => ApplyCommand, Apply, CanApply);
    public DelegateCommand CancelCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelCommand, Cancel);

    public ObservableCollection<UpdateItemMasterRowViewModel> Rows => _rows;
    public bool RateSelected { get => _rateSelected; set { SetProperty(() => RateSelected, ref _rateSelected, value); Recompute(); } }
    public bool MsrpSelected { get => _msrpSelected; set { SetProperty(() => MsrpSelected, ref _msrpSelected, value); Recompute(); } }
    public string? Summary => _summary;

    protected override void InitViewParamsInternal()
    {
        // Without input, the comparisons stay empty and Summary stays null until a tick is
        // changed.
        if (!ViewParams.HasValue<UpdateItemMasterInput>("InputModel"))
        {
            return;
        }

        var input = ViewParams.Get<UpdateItemMasterInput>("InputModel");
        // A null comparison list gives a summary of "0 line(s) will update the Item Master, 0
        // already match."
        _comparisons = input.Comparisons ?? new List<RefreshLineComparison>();
        Recompute();
    }

    private bool AnySelected => RateSelected || MsrpSelected;

    // Push a Catalog value only when it is known and differs from the Item Master.
    private bool ShouldPush(decimal? catalogValue, decimal? masterValue)
        => catalogValue != null && catalogValue != masterValue;

    /// <summary>
    /// Yields at most two rows per comparison, rate before MSRP, and only for ticked fields. For
    /// example, saved rate 10 with current 12 yields a rate row, while saved MSRP 20 with current
    /// 20, or a null saved MSRP, yields nothing. The iterator is lazy and builds new row objects on
    /// each enumeration.
    /// </summary>
    private IEnumerable<UpdateItemMasterRowViewModel> ChangedFields(RefreshLineComparison comparison)
    {
        if (RateSelected && ShouldPush(comparison.SavedRate, comparison.CurrentRate))
        {
            yield return new UpdateItemMasterRowViewModel
            {
                ItemName = comparison.ItemName,
                Field = "Price / Rate",
                CatalogValue = comparison.SavedRate,
                MasterValue = comparison.CurrentRate,
            };
        }

        if (MsrpSelected && ShouldPush(comparison.SavedMSRP, comparison.CurrentMSRP))
        {
            yield return new UpdateItemMasterRowViewModel
            {
                ItemName = comparison.ItemName,
                Field = "MSRP",
                CatalogValue = comparison.SavedMSRP,
                MasterValue = comparison.CurrentMSRP,
            };
        }
    }

    /// <summary>
    /// Rows and Summary are replaced here and their changes raised, so a tick shows its rows.
    /// </summary>
    private void Recompute()
    {
        // With no field ticked, the preview is emptied and Apply is disabled through CanApply.
        if (!AnySelected)
        {
            _rows = new ObservableCollection<UpdateItemMasterRowViewModel>();
            _summary = "Select at least one field to update.";
            RaisePropertyChanged(() => Rows);
            RaisePropertyChanged(() => Summary);
            return;
        }

        // A line with both rate and MSRP changes adds two rows but counts once as a changed line.
        // Lines with null saved values count as matching. For example, 5 comparisons of which 3
        // change (one in both fields) give 4 rows and "3 line(s) will update the Item Master, 2
        // already match."
        var rows = _comparisons.SelectMany(ChangedFields).ToList();
        var changedLines = _comparisons.Count(c => ChangedFields(c).Any());
        var alreadyMatch = _comparisons.Count - changedLines;

        _rows = new ObservableCollection<UpdateItemMasterRowViewModel>(rows);
        _summary = $"{changedLines} line(s) will update the Item Master, {alreadyMatch} already match.";
        RaisePropertyChanged(() => Rows);
        RaisePropertyChanged(() => Summary);
    }

    private bool CanApply(BaseDialogContent dialog) => AnySelected;

    /// <summary>
    /// The updates are filtered again from the comparisons rather than read from Rows, using the
    /// same ShouldPush rule, so they match the preview. An unticked field gives an empty list, not
    /// null, and each update pairs the item id with the saved catalog value, which ShouldPush
    /// guarantees is non-null.
    /// </summary>
    private void Apply(BaseDialogContent dialog)
    {
        var result = new UpdateItemMasterResult
        {
            RateUpdates = RateSelected
                ? _comparisons.Where(c => ShouldPush(c.SavedRate, c.CurrentRate))
                    .Select(c => new ItemMasterFieldUpdate { ItemId = c.ItemId, Value = c.SavedRate })
                    .ToList()
                : new List<ItemMasterFieldUpdate>(),
            MsrpUpdates = MsrpSelected
                ? _comparisons.Where(c => ShouldPush(c.SavedMSRP, c.CurrentMSRP))
                    .Select(c => new ItemMasterFieldUpdate { ItemId = c.ItemId, Value = c.SavedMSRP })
                    .ToList()
                : new List<ItemMasterFieldUpdate>(),
        };

        // With no dialog passed, no result is set.
        dialog?.DialogContainer.SetResult(result);
    }

    private void Cancel(BaseDialogContent dialog)
    {
        // A null result lets the caller tell Cancel apart from Apply, which always sets an
        // UpdateItemMasterResult.
        dialog?.DialogContainer.SetResult(null);
    }
}
