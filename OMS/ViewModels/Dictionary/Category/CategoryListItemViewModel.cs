/*
 * Wraps one category as a row in the category list. The row holds its parent list only through a
 * weak reference. Setting Selected reports back to the parent so its select-all flag stays in
 * step, while SelectInternal changes the flag without that callback.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Dictionary.Category;

public class CategoryListItemViewModel: NotificationObject<CategoryDto>, IBaseListItemModel
{
    /// <summary>
    /// Weak, so a row does not keep its list alive; ParentViewModel returns null once the list has
    /// been collected.
    /// </summary>
    private WeakReferenceEx<CategoryListViewModel> _parentViewModel;
    private bool _selected;
    public CategoryListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CategoryListViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public bool Selected { get => _selected; set { SelectInternal(value); ParentViewModel?.CheckSelectAll(); } }

    public string Name => Model.Name;

    public string Description => Model.Description;

    public int? Priority => Model.Priority;

    public int NestedLevel => Model.NestedLevel;

    public bool IsParent => Model.IsParent;

    /// <summary>
    /// Raises the change for Selected without notifying the parent list.
    /// </summary>
    public void SelectInternal(bool value)
    {
        _selected = value;

        RaisePropertyChanged(() => Selected, false);
    }
}
