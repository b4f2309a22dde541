/*
 * Loads and counts the user tasks of one task group, picked by Type and an optional TypeId, and
 * shows them as UserTaskListItemViewModel rows. Filter values arrive through
 * SetFilterParamsInternal and are kept in fields. ApplySearchParams copies them into Filter before
 * a search. RefreshCounters reads the group total for the same Filter, and DeleteTask removes
 * every task matching that Filter once the user confirms. The group and each of its rows hold the
 * list parent only through weak references.
 */
#nullable enable
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Remote.Services.User;
using OMS.Remote.Services.Interfaces;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.Core.Providers.UserTask;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Locators;
using OMS.Navigation;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.User;
using System;

namespace OMS.ViewModels.UserTask.List;
using Dictionary = OMS.Resources.Dictionary;

public class UserTaskGroupViewModel(
    ViewParams viewParams,
    UserTaskService service,
    NavigationManager navigationManager,
    Messenger messenger,
    UserTaskAlertProvider userTaskAlertProvider,
    UserTaskService userTaskService,
    MessageDialog messageDialog)
    : ListViewModel<UserTaskListItemModel, UserTaskFilter, UserTaskListItemViewModel>(viewParams, service,  navigationManager, messenger)
{
    private List<UserTaskStatus> _selectedStatuses;
    private string _globalSearchFilter;
    private DateRange _dueDateRange;
    private ObservableRangeCollection<UserDto> _assignedUsers;
    /// <summary>
    /// Held weakly so the group does not keep the parent alive; ParentViewModel returns null if it
    /// was never set or has been collected.
    /// </summary>
    private WeakReferenceEx<UserTaskListViewModel> _parentViewModel;
    private bool _isHidden;
    private long _count;
    private string _name;

    public DelegateCommand DeleteTaskCommand 
        => GetCommand<DelegateCommand, BaseChildControl>(() => DeleteTaskCommand, DeleteTask);
    
    public UserTaskListViewModel ParentViewModel { 
        get => _parentViewModel?.Target; 
        set => _parentViewModel = new WeakReferenceEx<UserTaskListViewModel>(value); 
    }

    public List<UserTaskStatus> SelectedStatuses => _selectedStatuses;

    public bool IsHidden { get => _isHidden; set { _isHidden = value; RaisePropertyChanged(nameof(IsHidden)); } }

    public long Count => _count;
    
    public string GlobalSearchFilter => _globalSearchFilter;

    public DateRange DueDateRange => _dueDateRange;

    public ObservableRangeCollection<UserDto> AssignedUsers => _assignedUsers;

    public UserTaskEntityType Type { get; set; }
    
    public long? TypeId { get; set; }
    
    public string Name { get => _name; set { _name = value; RaisePropertyChanged(nameof(Name)); } }
    
    public void SetFilterParamsInternal(IList<UserTaskStatus> statuses, string globalSearch, DateRange dueDateRange, ObservableRangeCollection<UserDto> assignedUsers)
    {
        // ToList copies the statuses, so later changes to the caller's list do not reach Filter; a
        // null list throws here. The assigned users collection is stored by reference, so later
        // edits to it show up at the next ApplySearchParams. Nothing here reloads the list.
        _selectedStatuses = statuses.ToList();
        _globalSearchFilter = globalSearch;
        _dueDateRange = dueDateRange;
        _assignedUsers = assignedUsers;
    
        RaisePropertyChanged(() => GlobalSearchFilter);
        RaisePropertyChanged(() => SelectedStatuses);
        RaisePropertyChanged(() => DueDateRange);
        RaisePropertyChanged(() => AssignedUsers);
    }
    
    protected override async Task RefreshCounters()
    {
        if (Filter == null)
        {
            return;
        }

        // The count is taken from the entry whose Id equals TypeId, and is 0 if there is no such
        // entry or the service returns null; e.g. types {Id 3, Count 7} and {Id 4, Count 2} with
        // TypeId 4 give 2.
        var availableTypes = await userTaskService.GetAvailableTypes(Filter);
        _count = availableTypes?
            .Where(x => x.Id == TypeId)
            .Select(x => x.Count)
            .FirstOrDefault() ?? 0;
        RaisePropertyChanged(() => Count);
    }
    
    protected override IEnumerable<UserTaskListItemViewModel> MapSearchResultToItems(IEnumerable<UserTaskListItemModel> items)
        => items.Select(MapItemModel);
    
    protected override Task ActionAfterLoad(bool concat)
    {
        // Runs after every load, both a fresh one and an appended page.
        userTaskAlertProvider.UserTasksViewed();
        return Task.CompletedTask;
    }
    
    protected override async Task<bool> InitializeInternal()
    {
        AttachEvents();

        CanLoad = true;
        
        // Filter is created once here and reused by every search, so initialization must finish
        // before ApplySearchParams writes into it.
        Filter = new UserTaskFilter();
        
        InitFilterParams();

        await InitColumnPicker();
        
        AfterInitAction();
        
        return true;
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.Statuses = SelectedStatuses;
        Filter.Types = [Type];
        // When TypeId is null, TypeIds is left as it was, so a value set by an earlier call stays
        // in the filter.
        if (TypeId != null)
        {
            Filter.TypeIds = [TypeId.Value];
        }

        Filter.GlobalSearch = GlobalSearchFilter;
        // Needs ParentViewModel to be set and still alive; a null target throws here.
        Filter.ViewAll = ParentViewModel.ViewAll;
        Filter.DueDateFrom = DueDateRange?.StartDate;
        Filter.DueDateTo = DueDateRange?.EndDate;
        // A user with a null Id stands for "unassigned": users with ids 5 and null give
        // AssignedUserIds [5] and FilterByUnassignedUser true. A null collection gives null ids
        // and false.
        Filter.AssignedUserIds = AssignedUsers?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
        Filter.FilterByUnassignedUser = AssignedUsers?.Any(x => x.Id == null) == true;

    }
    
    private UserTaskListItemViewModel MapItemModel(UserTaskListItemModel model)
    {
        var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<UserTaskListItemViewModel>();
        // Initialize is not awaited, so Model and ParentViewModel may be set before it completes.
        itemViewModel.Initialize().Forget();
        itemViewModel.Model = model;
        itemViewModel.ParentViewModel = ParentViewModel;

        return itemViewModel;
    }

    async void DeleteTask(BaseChildControl window)
    {
        var reschedule = messageDialog.Show(string.Format(Dictionary.m_deletAllTasksFor, Name), 
            MessageType.Question, System.Windows.MessageBoxButton.YesNo);
        if (reschedule != System.Windows.MessageBoxResult.Yes)
        {
            return;
        }
        
        // Deletes by the Filter as last applied, so the scope is whatever the latest search used.
        // The EntityModified message afterwards lets listeners refresh.
        await userTaskService.DeleteAllOnTypes(Filter);
        Messenger.Send(EventMessageTypes.EntityModified, true);
    }
}
