/*
 * One row of the export-column dialog, holding a column key, a display name and a ticked flag.
 * Setting Selected tells the owning dialog to recompute its select-all state, while SelectInternal
 * changes the flag without that call.
 */
using MireDex.Client.ViewModels;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

public class ExportFileConfiguratorItemViewModel : NotificationObject, ISelectableChildViewModel<ExportFileConfiguratorDialogViewModel>, ISelectableItemViewModel
{
    /// <summary>
    /// Held weakly, so a row does not keep its dialog alive. ParentViewModel yields null when it
    /// was never set or has been collected.
    /// </summary>
    private WeakReferenceEx<ExportFileConfiguratorDialogViewModel> _parentViewModel;
    private bool _selected;
    private string _columnName;
    private string _columnKey;

    public ExportFileConfiguratorDialogViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ExportFileConfiguratorDialogViewModel>(value);
    }

    public bool Selected
    {
        get => _selected;
        set
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
            ParentViewModel?.ChildSelectionChanged();
        }
    }

    public string ColumnName
    {
        get => _columnName;
        set
        {
            _columnName = value;
            RaisePropertyChanged(() => ColumnName);
        }
    }

    public string ColumnKey
    {
        get => _columnKey;
        set
        {
            _columnKey = value;
            RaisePropertyChanged(() => ColumnKey);
        }
    }

    /// <summary>
    /// Used by the parent's SelectAll setter, which would otherwise receive one
    /// ChildSelectionChanged call per row.
    /// </summary>
    public void SelectInternal(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }
}
