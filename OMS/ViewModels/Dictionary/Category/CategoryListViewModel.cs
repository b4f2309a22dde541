/*
 * Lists categories, filtered by name and by an excluded-only flag, and maps each result to a row
 * view model that points back at this list. The list registers for AddedNewModel during
 * initialization, so each category saved by the edit view triggers a full reload. Delete first
 * asks the service whether the selected category is in use and picks the confirmation text to
 * match. After the user confirms, the row is removed only if the service reports success.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.Core.Helpers;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.Category;

public class CategoryListViewModel : ListViewModel<CategoryDto, CategoriesFilter, CategoryListItemViewModel>
{
    private string _name;
    private bool _selectAll;
    private bool _onlyExcluded;

    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly CategoryService _categoryService;

    public CategoryListViewModel(ViewParams viewParams, CategoryService categoryService, NavigationExplorer navigationExplorer, MessageDialog messageDialog, Messenger messenger, NavigationManager navigationManager) : base(viewParams, categoryService, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _categoryService = categoryService;
    }

    /// <summary>
    /// Read-only; recalculated by CheckSelectAll whenever a row's Selected is set.
    /// </summary>
    public bool SelectAll => _selectAll;

    public string Name { get => _name; set => SetProperty(() => Name, ref _name, value); }

    public bool OnlyExcluded { get => _onlyExcluded; set => SetProperty(() => OnlyExcluded, ref _onlyExcluded, value); }

    public void ExternalClearFilter()
    {
        Name = null;
    }

    public void CheckSelectAll()
    {
        // True only when every row is selected; an empty list also gives true, because All holds
        // for no items.
        _selectAll = Items.All(x => x.Selected);

        RaisePropertyChanged(() => SelectAll, false);
    }

    protected override void InitFilterParams()
    {
        // The view parameter overrides the flag only when present, and the field is written
        // directly. The change is raised either way, so the bound control picks up the value.
        if (ViewParams.HasValue<bool>("ShowOnlyExcluded"))
        {
            _onlyExcluded = ViewParams.Get<bool>("ShowOnlyExcluded");
        }

        RaisePropertyChanged(() => OnlyExcluded, false);
    }

    protected override Task<bool> InitializeInternal()
    {
        // Registered with this list as owner before base initialization loads data.
        Messenger.Register<CategoryDto>(EventMessageTypes.AddedNewModel, AddedNewModel, this);

        return base.InitializeInternal();
    }

    protected void AddedNewModel(CategoryDto value)
    {
        // The message value is ignored; the whole list is reloaded instead of inserting the new
        // category.
        RefreshData().Forget();
    }

    public override string NoItemsMessage => OMS.Resources.Dictionary.l_categoriesNotFound;

    protected override void ApplySearchParams()
    {
        // Base parameters are applied first, then the name and flag are copied onto the filter.
        base.ApplySearchParams();
        Filter.Name = Name;
        Filter.OnlyExcluded = OnlyExcluded;
    }

    protected override IEnumerable<CategoryListItemViewModel> MapSearchResultToItems(IEnumerable<CategoryDto> items)
    {


        foreach (var category in items)
        {
            // Each row is resolved from the container and gets its parent before its model.
            var vm  = DependencyLocatorBase.Resolve<CategoryListItemViewModel>();
            vm.ParentViewModel = this;
            vm.Model = category;
            yield return vm;
        }

    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowCategoryEdit();
    }

    protected override Task ClearFilter()
    {
        Name = null;
        OnlyExcluded = false;

        // The reload is started but not awaited, so the returned task completes before the data
        // arrives.
        RefreshData().Forget();

        return Task.CompletedTask;
    }
    protected override async Task Delete()
    {
        // Without a selected row that has an id, nothing happens.
        var id = SelectedModel?.Id;

        if (id == null)
        {

            return;
        }

        // An in-use category gets its own warning. In both branches, the row is removed only when
        // DeleteByIds succeeds, base.Delete runs after OK even if deletion failed, and Cancel does
        // nothing.
        if (await _categoryService.AreInUse( new List<long> { SelectedModel.Id.Value }))
        {
            var result = _messageDialog.Show(OMS.Resources.Dictionary.m_CategoryUsedDeletionConfirm, MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK)
            {
                if (await _categoryService.DeleteByIds(new List<long> { SelectedModel.Id.Value }))
                {
                    Items.Remove(SelectedModel);
                }

                await base.Delete();
            }

            return;
        }

        var deleteResult = _messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, MessageBoxButton.OKCancel);

        if (deleteResult == MessageBoxResult.OK)
        {
            if (await _categoryService.DeleteByIds(new List<long> { SelectedModel.Id.Value }))
            {
                Items.Remove(SelectedModel);
            }

            await base.Delete();
        }
    }
}
