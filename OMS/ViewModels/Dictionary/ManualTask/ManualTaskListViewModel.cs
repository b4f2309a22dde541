/*
 * Lists manual tasks filtered by a name search. Initialization builds a fresh filter, subscribes
 * to ManualTaskChanged and starts loading without waiting, so the method returns before data
 * arrives. Delete refuses tasks the server reports as in use, asks for confirmation, deletes on
 * the server and removes the row locally only on success.
 */
using OMS.Models.Shared.ManualTask;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Core.Navigation;
using OMS.Navigation;
using OMS.ViewModels.Core.Helpers;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Dictionary.ManualTask;

public class ManualTaskListViewModel : ListViewModel<ManualTaskDto, SearchFilterModel, OMS.Models.Shared.ManualTask.ManualTaskDto>
{
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly ManualTaskService _manualTaskService;

    public ManualTaskListViewModel(ViewParams viewParams, ManualTaskService manualTaskService,
        NavigationExplorer navigationExplorer, MessageDialog messageDialog, Messenger messenger,
        NavigationManager navigationManager) : base(viewParams, manualTaskService, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _manualTaskService = manualTaskService;
    }

    #region NotSave Fields & Properties
    private string _name;
    public string Name { get => _name; set => SetProperty(ref _name, value); }

    #endregion

    protected override Task<bool> InitializeInternal()
    {
        AttachEvents();

        CanLoad = true;
        Filter = new SearchFilterModel();

        InitFilterParams();
        // Any added or changed task reloads the whole list instead of inserting the sent item.
        Messenger.Register<ManualTaskDto>(EventMessageTypes.ManualTaskChanged, AddedNewModel, this);

        RefreshData().Forget();

        return Task.FromResult(true);
    }



    protected void AddedNewModel(ManualTaskDto value)
    {
        RefreshData().Forget();
    }

    public override string NoItemsMessage => Resources.Dictionary.l_manualTasksNotFound;
    

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        // Base parameters are applied first, then the typed name becomes the search text.
        Filter.Search = Name;
    }

    protected override IEnumerable<ManualTaskDto> MapSearchResultToItems(IEnumerable<ManualTaskDto> items)
    {
        // Results are shown as returned, with no wrapping row view model.
        return items;
    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowManualTaskEdit();
    }

    protected override Task ClearFilter()
    {
        // The name is cleared before reloading so the reload searches without it.
        Name = null;
        RefreshData().Forget();

        return Task.CompletedTask;
    }
    protected override async Task Delete()
    {
        if (SelectedModel?.Id == null) return;

        // An in-use task is only reported; nothing is deleted.
        if (await _manualTaskService.IsInUse(SelectedModel.Id.Value))
        {
            _messageDialog.Show(Resources.Dictionary.m_ManualTaskIsUsed, MessageType.Info);
            return;
        }

        var response = _messageDialog.Show(Resources.Dictionary.m_ShureWantToDelete, System.Windows.MessageBoxButton.YesNo);
        // Only an explicit No cancels.
        if (response == System.Windows.MessageBoxResult.No) return;

        // The local row is removed only when the server confirms the delete; base.Delete runs
        // either way.
        if (await _manualTaskService.DeleteById(SelectedModel.Id.Value))
        {
            Items.Remove(SelectedModel);
        }

        await base.Delete();
    }
}
