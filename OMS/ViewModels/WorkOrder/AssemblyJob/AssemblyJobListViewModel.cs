/*
 * Backs the assembly job list screen. Name and ManualTask are filter inputs that ApplySearchParams
 * copies into Filter before a search. A paged manual-task lookup fills ManualTasks. Rows are
 * wrapped in AssemblyJobListItemViewModel objects that point back to this list. Delete asks for
 * confirmation, calls the service and defers to the base delete only when the server accepts the
 * deletion. CheckSelectAll recomputes the select-all flag from the rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.WorkOrder.AssemblyJob;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Resources;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Helpers;
using OMS.Models.Shared.ManualTask;
using OMS.Navigation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.WorkOrder.AssemblyJob;
using Dictionary = OMS.Resources.Dictionary;

public class AssemblyJobListViewModel : ListViewModel<AssemblyJobListDto, AssemblyJobFilter, AssemblyJobListItemViewModel>
{
    private readonly AssemblyJobService _service;
    private readonly ManualTaskService _manualTaskService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;

    private bool _selectAll;
    private string _name;
    private ManualTaskDto _manualTask;
    private ObservableRangeCollection<ManualTaskDto> _manualTasks;

    public AssemblyJobListViewModel(ViewParams viewParams, AssemblyJobService service, NavigationManager navigationManager,
        Messenger messenger, ManualTaskService manualTaskService, NavigationExplorer navigationExplorer,
        MessageDialog messageDialog) : base(viewParams, service, navigationManager, messenger)
    {
        _service = service;
        _manualTaskService = manualTaskService;
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
    }

    #region Commands

    #region Async Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchManualTasksCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchManualTasksCommand,
            SearchManualTasks);

    public SimpleAsyncDelegateCommand SearchCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(
        () => SearchCommand, Search);

    #endregion

    #endregion

    #region Properties

    public bool SelectAll => _selectAll;

    public string Name { get => _name; set => SetProperty(() => Name, ref _name, value); }

    public ManualTaskDto ManualTask { get => _manualTask; set => SetProperty(() => ManualTask, ref _manualTask, value); }

    public ObservableRangeCollection<ManualTaskDto> ManualTasks { get => _manualTasks; set => SetProperty(() => ManualTasks, ref _manualTasks, value); }

    #endregion

    #region Methods

    public void CheckSelectAll()
    {
        // True only when every row is selected; an empty Items list also gives true.
        _selectAll = Items.All(x => x.Selected);

        RaisePropertyChanged(() => SelectAll);
    }

    /// <summary>
    /// New and edit dialogs are opened through the navigation explorer.
    /// </summary>
    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowAssemblyJobEdit();
    }

    protected override IEnumerable<AssemblyJobListItemViewModel> MapSearchResultToItems(
        IEnumerable<AssemblyJobListDto> items)
    {
        // A null result passes through as null instead of an empty sequence.
        if (items == null)
        {
            return null;
        }

        // Each row gets this list as its parent.
        return items.Select(x => new AssemblyJobListItemViewModel(x, this));
    }

    protected override void ApplySearchParams()
    {
        // A null ManualTask leaves ManualTaskId null.
        Filter.Name = Name;
        Filter.ManualTaskId = ManualTask?.Id;
    }

    protected override async Task ClearFilter()
    {
        Name = null;
        ManualTask = null;
        // The backing field is set directly, so SelectAll is raised by hand.
        _selectAll = false;

        RaisePropertyChanged("SelectAll");

        await RefreshData();
    }

    protected override async Task Delete()
    {
        // Anything other than Yes cancels the delete with no server call.
        if (_messageDialog.Show(Dictionary.m_areYouSure, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        {
            return;
        }

        // A false result from the service shows the in-use message and leaves the list unchanged;
        // base.Delete runs only after the server deletion succeeds.
        bool result = await _service.Delete(SelectedModel.Id.Value);
        if (!result)
        {
            _messageDialog.Show(Dictionary.m_DeleteInUse);
            return;
        }

        await base.Delete();
    }

    private async Task<bool> SearchManualTasks(SearchFilterModel filter)
    {
        var manualTasks = await _manualTaskService.Search(filter);

        // Skip 0 replaces ManualTasks; later pages are appended.
        if (filter.Skip == 0)
        {
            ManualTasks = new ObservableRangeCollection<ManualTaskDto>(manualTasks);
        }
        else
        {
            ManualTasks.AddRange(manualTasks);
        }

        return manualTasks.Any();
    }

    #endregion
}
