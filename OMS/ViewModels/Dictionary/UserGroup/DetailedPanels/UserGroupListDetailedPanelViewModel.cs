/*
 * Lets the user tick user groups in an embedded user-group list shown in select mode. On save, the
 * ticked groups are added to the parent view model's UserGroups. InitData creates the inner list
 * only once but runs a search on every call. Clearing the panel resets the inner list's filter,
 * and destroying the panel tears the inner list down first. The parent is held by a weak
 * reference.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dictionary.UserGroup.Interfaces;
using System.Linq;
using System.Threading.Tasks;
using OMS.Shared.Common;

namespace OMS.ViewModels.Dictionary.UserGroup.DetailedPanels;

public class UserGroupListDetailedPanelViewModel : DetailedPanelViewModel
{
    #region Private fields

    private WeakReferenceEx<IHaveUserGroupsViewModel> _parentViewModel;
    private UserGroupListViewModel _viewModel;

    #endregion

    public IHaveUserGroupsViewModel ParentViewModel
    {
        // Null when no parent was set or the parent has been collected.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IHaveUserGroupsViewModel>(value);
    }

    public UserGroupListViewModel ViewModel { get => _viewModel; set => SetProperty(() => ViewModel, ref _viewModel, value); }

    public UserGroupListDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
    }
    #region Protected methods

    /// <summary>
    /// Очистить данные
    /// </summary>
    protected override void ClearDataInternal()
    {
        ViewModel?.ExternalClearFilter();
    }

    protected override async Task InitData(object param)
    {
        if (ViewModel == null)
        {
            // Created on the first InitData call and reused after that.
            ViewModel = DependencyLocatorBase.Initialize<UserGroupListViewModel>();
            ViewModel.ViewMode = Core.Base.Enums.ViewMode.SelectMode;
        }

        await ViewModel.Search();
    }

    protected override async Task Save()
    {
        if (ParentViewModel?.UserGroups != null)
        {
            // Takes only ticked rows that have an Id.
            var selectedItems = ViewModel.Items?.Where(x => x.Id.HasValue && x.Selected).Select(x => x.Model).ToList();

            // Skips groups the parent already has by Id. For example, if the parent has 1 and 2
            // and the user ticks 2 and 3, only 3 is added.
            var items = selectedItems?.Where(s => ParentViewModel.UserGroups.All(x => x.Id != s.Id)).ToList();
            if (items?.Count > 0)
            {
                ParentViewModel.UserGroups.AddRange(items);
                // The list was changed in place, so the change is raised by hand.
                ParentViewModel.RaisePropertyChanged(() => ParentViewModel.UserGroups);
            }
        }

        // Runs even when there is no parent or nothing new was added.
        await base.Save();
    }

    protected override void DestroyInternal()
    {
        ViewModel?.Destroy();
        base.DestroyInternal();
    }

    #endregion
}
