/*
 * Wraps one AssemblyJobListDto as a row in the assembly job list, passing through its id, name,
 * description and task text. It keeps a selected flag that is set through the selection interface,
 * and it holds its list view model weakly as its parent.
 */
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.WorkOrder.AssemblyJob;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.WorkOrder.AssemblyJob;

public class AssemblyJobListItemViewModel : NotificationObject<AssemblyJobListDto>,
    IBaseListItemModel, ISelectableItemViewModel
{
    private bool _selected;
    /// <summary>
    /// The list view model is held in a WeakReferenceEx and read back through Target.
    /// </summary>
    private WeakReferenceEx<AssemblyJobListViewModel> _parentViewModel;

    public AssemblyJobListItemViewModel(AssemblyJobListDto model, AssemblyJobListViewModel parentViewModel)
    {
        Model = model;
        ParentViewModel = parentViewModel;
    }

    public AssemblyJobListViewModel ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        set { _parentViewModel = new WeakReferenceEx<AssemblyJobListViewModel>(value); }
    }

    public bool Selected => _selected;
    /// <summary>
    /// The public Selected is read-only; setting it through the interface goes through
    /// SelectInternal so a change notification is raised.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set => SelectInternal(value); }

    public long? Id
    {
        get => Model.Id;
        set => Model.Id = value;
    }

    public string Name => Model.Name;

    public string Description => Model.Description;

    public string Tasks => Model.Tasks;

    /// <summary>
    /// Raises Selected on every call, even when the value is unchanged.
    /// </summary>
    public void SelectInternal(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }
}
