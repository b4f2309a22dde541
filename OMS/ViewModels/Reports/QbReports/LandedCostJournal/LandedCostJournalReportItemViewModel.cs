/*
 * Presents one `LandedCostJournalItemDto` as a bindable list row. Each property reads from the DTO
 * and writes back through `SetProperty`, which raises change notifications. The checkbox state is
 * kept apart from the model in `_selected` and is allowed only while `Status` is not `Synced`.
 * When selection is set through the `ISelectableItemViewModel` interface, the row also asks its
 * parent list to recompute its select-all state.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.Shared.Common.Models;
namespace OMS.ViewModels.Reports.QbReports.LandedCostJournal;

/// <summary>
/// ViewModel para un registro del reporte de Journal Entries de Diferencia de Landed Cost.
/// </summary>
public class LandedCostJournalReportItemViewModel : NotificationObject<LandedCostJournalItemDto>,
    IBaseListItemModel,
    IIdModel, ISelectableItemViewModel
{
    /// <summary>
    /// Reached only through `ParentViewModel`'s `Target`, so the getter yields null until a parent
    /// has been assigned.
    /// </summary>
    private WeakReferenceEx<LandedCostJournalReportListViewModel> _parentViewModel;
    private bool _selected;

    /// <summary>
    /// Parent view model.
    /// </summary>
    public LandedCostJournalReportListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<LandedCostJournalReportListViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public string Number
    {
        get => Model.Number;
        set => SetProperty(() => Number, () => Model.Number, Model, value);
    }

    public string DocumentType
    {
        get => Model.DocumentType;
        set => SetProperty(() => DocumentType, () => Model.DocumentType, Model, value);
    }

    public BusinessObjectType EntityType
    {
        get => Model.EntityType;
        set => SetProperty(() => EntityType, () => Model.EntityType, Model, value);
    }

    public DateTime? DocumentDate
    {
        get => Model.DocumentDate;
        set => SetProperty(() => DocumentDate, () => Model.DocumentDate, Model, value);
    }

    public LandedCostJournalStatus Status
    {
        get => Model.Status;
        set
        {
            // A status change can flip `IsSelectable`, so the checkbox binding is refreshed and a
            // row that just became `Synced` is unchecked; otherwise it would stay counted as
            // selected.
            SetProperty(() => Status, () => Model.Status, Model, value);
            RaisePropertyChanged(() => IsSelectable);
            if (!IsSelectable && _selected) SetSelection(false);
        }
    }

    public string QbId
    {
        get => Model.QbId;
        set => SetProperty(() => QbId, () => Model.QbId, Model, value);
    }

    public decimal Expected
    {
        get => Model.Expected;
        set => SetProperty(() => Expected, () => Model.Expected, Model, value);
    }

    public decimal Actual
    {
        get => Model.Actual;
        set => SetProperty(() => Actual, () => Model.Actual, Model, value);
    }

    public decimal Diff
    {
        get => Model.Diff;
        set => SetProperty(() => Diff, () => Model.Diff, Model, value);
    }

    public string MissingAccountReason
    {
        get => Model.MissingAccountReason;
        set => SetProperty(() => MissingAccountReason, () => Model.MissingAccountReason, Model, value);
    }


    // Checkbox
    public bool IsSelectable => Model.Status != LandedCostJournalStatus.Synced;

    public bool Selected => _selected;

    public void SetSelection(bool value)
    {
        // Checking a row that is not selectable is ignored silently, but unchecking is always
        // allowed.
        if (value && !IsSelectable) return;
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// Unlike a direct `SetSelection` call (as in the `Status` setter), a change through the
    /// interface also notifies the parent so its select-all flag and command states follow.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
}
