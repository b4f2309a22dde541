/*
 * Wraps a new-production list model as a selectable row that reaches its parent list through
 * WeakReferenceEx, so ParentViewModel is null when unset or when Target is gone. The public
 * Selected setter stores the flag and asks the parent to refresh its commands. SetSelection only
 * stores the flag and raises its change.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Schedule.Production;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using System.Linq.Expressions;

namespace OMS.Schedule.Production.ViewModels.NewProduction;

public class NewProductionListItemViewModel : NotificationObject<NewProductionListItemModel>, IBaseListItemModel, ISelectableItemViewModel
{
    #region private properties
    private WeakReferenceEx<NewProductionListViewModel> _parentViewModel;

    private bool _selected;
    #endregion

    #region public properties
    public NewProductionListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<NewProductionListViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        set => Model.Id = value;
    }

    public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.RaiseCanExecuteChanged(); } }
    /// <summary>
    /// The interface setter routes through the public Selected, so selection through
    /// ISelectableItemViewModel also refreshes the parent's commands.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set => Selected = value; }

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }
    #endregion
}
