/*
 * Drives a dialog that edits one work order task. InitByModel copies a given task into the edit
 * Model field by field and wraps its items in a separate observable list, while the bound
 * read-only properties read straight from Model. Two paged search commands fill the station and
 * user lookup lists. Saving writes the current item list back to Model and hands the task to the
 * dialog container, after persisting it through the order service unless SaveWithOrder is set.
 * Delete sets true after a Yes confirmation and cancel sets null, so callers must tell null, true
 * and a task apart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.User;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums.WorkOrder.Simple;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.WorkOrder.Simple.Dialogs;

public class SimpleWorkOrderTaskDialogViewModel : EditViewModel<SimpleWorkOrderTaskDto>
{
    private readonly WorkOrderStationService _workOrderStationService;
    private readonly UserService _userService;
    private readonly MessageDialog _messageDialog;
    private readonly SimpleWorkOrderService _simpleWorkOrderService;

    private ObservableRangeCollection<NameDescriptionDto> _workOrderStations;
    private ObservableRangeCollection<UserDto> _users;
        
    /// <summary>
    /// Held apart from Model.Items so unlinking edits only this list; Model.Items is assigned only
    /// in SaveDialog.
    /// </summary>
    private ObservableCollection<SimpleWorkOrderItemDto> _items;

    public SimpleWorkOrderTaskDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
        WorkOrderStationService workOrderStationService, UserService userService, MessageDialog messageDialog, SimpleWorkOrderService simpleWorkOrderService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _workOrderStationService = workOrderStationService;
        _userService = userService;
        _messageDialog = messageDialog;
        _simpleWorkOrderService = simpleWorkOrderService;
    }
    
    public AsyncDelegateCommand<SearchFilterModel> SearchWorkOrderStationsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWorkOrderStationsCommand, SearchWorkOrderStations);
    public AsyncDelegateCommand<SearchFilterModel> SearchUsersCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUsersCommand, SearchUsers);
    
    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
    public AsyncDelegateCommand<BaseDialogContent> SaveDialogCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);
    public DelegateCommand DeleteDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => DeleteDialogCommand, DeleteDialog);
    
    public DelegateCommand UnlinkItemCommand => GetCommand<DelegateCommand, SimpleWorkOrderItemDto>(() => UnlinkItemCommand, UnlinkItem);
    
    public string Name => Model.Name;
    public SimpleWorkOrderTaskStatus Status => Model.Status;
    public NameDescriptionDto WorkOrderStation => Model.WorkOrderStation;
    public ObservableRangeCollection<NameDescriptionDto> WorkOrderStations
    {
        get => _workOrderStations;
        set
        {
            _workOrderStations = value;
            RaisePropertyChanged(nameof(WorkOrderStations));
        }
    }
    public UserDto User => Model.User;
    public ObservableRangeCollection<UserDto> Users
    {
        get => _users;
        set
        {
            _users = value;
            RaisePropertyChanged(nameof(Users));
        }
    }
    public DateTime? DueDate => Model.DueDate;
    public decimal? Qty => Model.Qty;
    public decimal? CompleteQty => Model.CompleteQty;
    public string Note => Model.Note;
    
    public ObservableCollection<SimpleWorkOrderItemDto> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(nameof(Items));
        }
    }

    /// <summary>
    /// Items is set only through Map, so this must run before Save or Unlink are used.
    /// </summary>
    public void InitByModel(SimpleWorkOrderTaskDto model)
    {
        Map(model);
    }
    
    private void CancelDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(null);
    }

    /// <summary>
    /// Save stays enabled only while validation reports no errors.
    /// </summary>
    private bool CanSaveDialog(BaseDialogContent dialog)
    {
        return !HasErrors;
    }
    
    private async Task<bool> SaveDialog(BaseDialogContent dialog)
    {
        // Copied before the branch so both the returned and the persisted task carry any unlinked
        // removals.
        Model.Items = Items.ToList();

        // With SaveWithOrder the task is returned unsaved for the caller to store with its order.
        // Otherwise SetResult is reached only after SaveTask completes without throwing.
        if (Model.SaveWithOrder)
        {
            dialog?.DialogContainer.SetResult(Model);
        }
        else
        {
            await _simpleWorkOrderService.SaveTask(Model);    
            dialog?.DialogContainer.SetResult(Model);
        }
        
        return true;
    }
    
    private void DeleteDialog(BaseDialogContent dialog)
    {
        // Only an explicit Yes continues; any other answer leaves the dialog open with no result.
        if (_messageDialog.Show(OMS.Resources.Dictionary.m_areYouSure, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        {
            return;
        }
        
        dialog?.DialogContainer.SetResult(true);
    }
    
    private async Task<bool> SearchWorkOrderStations(SearchFilterModel filter)
    {
        var stations = await _workOrderStationService.Search(filter.GetNameFilter());
        
        // Skip above zero means a further page, which is appended; zero means a fresh search that
        // replaces the collection and raises the change. With Take 20, Skip 0 yields a new list of
        // 20 and Skip 20 grows it to 40. The return tells whether the page had any rows, so an
        // empty page returns false.
        if (filter.Skip > 0)
        {
            WorkOrderStations.AddRange(stations);
        }
        else
        {
            WorkOrderStations = new(stations);
        }
        
        return stations.Any();
    }

    private async Task<bool> SearchUsers(SearchFilterModel filter)
    {
        // The user search builds its own filter from the incoming fields, mapping Search to Name,
        // whereas the station search relies on GetNameFilter.
        var users = await _userService.SearchDto(new()
        {
            Name = filter.Search,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            UpdatedFrom = filter.UpdatedFrom,
            UpdatedTo = filter.UpdatedTo,
            Skip = filter.Skip,
            Take = filter.Take
        });
        
        if (filter.Skip > 0)
        {
            Users.AddRange(users);
        }
        else
        {
            Users = new(users);
        }
        
        return users.Any();
    }
    
    private void Map(SimpleWorkOrderTaskDto model)
    {
        Model.Id = model.Id;
        Model.Name = model.Name;
        Model.ManualTask = model.ManualTask;
        Model.Status = model.Status;
        Model.WorkOrderStation = model.WorkOrderStation;
        Model.DueDate = model.DueDate;
        Model.User = model.User;
        Model.Note = model.Note;
        Model.Qty = model.Qty;
        Model.CompleteQty = model.CompleteQty;
        Model.Template = model.Template;
        Model.SaveWithOrder = model.SaveWithOrder;

        // Null or empty item lists become a new empty collection, so Items is never null after
        // mapping. A non-empty list is copied into the new collection, so removals here leave
        // model.Items untouched.
        Items = model.Items?.Count > 0 ? new ObservableCollection<SimpleWorkOrderItemDto>(model.Items) : [];

        // The forwarding properties raise nothing themselves, so one bulk notification refreshes
        // every binding after the copy.
        RaisePropertiesChanged();
    }
    
    private void UnlinkItem(SimpleWorkOrderItemDto item)
    {
        // Removes the item only from the dialog's list; nothing reaches the model until save.
        Items.Remove(item);
    }
}
