using OMS.Shared.Common.Enums;
namespace OMS.ViewModels.Reports.QbReports.QbItemReport;

using MireDex.Client.ViewModels;
using Models.Shared.Reports.QuickBooks;
using Shared.Common;
using Shared.Common.Enums.Item;
using Shared.Common.Models;

/// <summary>
/// Represents a view model item for QuickBooks item reports.
/// </summary>
public class QbItemReportItemViewModel : NotificationObject<QbItemReportListDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    private WeakReferenceEx<QbItemReportViewModel>? _parentViewModel;
    private bool _selected;

    /// <summary>
    /// Gets or sets the parent view model of the current entity.
    /// </summary>
    public QbItemReportViewModel? ParentViewModel
    {
        // The parent is held weakly, so a row does not keep its report alive; this returns null
        // once the report has been collected.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<QbItemReportViewModel>(value);
    }

    /// <summary>
    /// Gets or sets the ID of the item.
    /// </summary>
    public long? Id
    {
        get => Model.Id;
        // Writes go into the wrapped model's Id through SetProperty, so the model and the view
        // stay in step.
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    /// <summary>
    /// Gets the name of the item.
    /// </summary>
    public string? ItemName => Model.Name;

    /// <summary>
    /// Gets the description of the item.
    /// </summary>
    public string? ItemDescription => Model.Description;

    /// <summary>
    /// Gets the type of the item.
    /// </summary>
    public ItemType ItemType => Model.ItemType;

    /// <summary>
    /// Gets the synchronization status of the item.
    /// </summary>
    public EntitySyncStatus Status => Model.Status;

    /// <summary>
    /// Gets the date of the last synchronization of the item.
    /// </summary>
    public DateTime? LastSyncDate => Model.LastSyncDate;

    /// <summary>
    /// Gets the update date of the item.
    /// </summary>
    public DateTime? UpdateDate => Model.UpdateDate;

    /// <summary>
    /// Indicates if the item needs to be re-synchronized.
    /// </summary>
    public bool? NeedReSync => Model.NeedReSync;

    /// <summary>
    /// Indicates whether the item is selected.
    /// </summary>
    public bool Selected => _selected;

    /// <summary>
    /// Sets the selection status of the item.
    /// </summary>
    /// <param name="value">The value indicating whether to select or deselect the item.</param>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
}
