/*
 * Lists departments, filtered by name and an only-excluded flag, and deletes the selected
 * department after confirmation. InitializeInternal does its own setup without calling the base.
 * It attaches events, enables loading, creates a fresh filter, reads the ShowOnlyExcluded view
 * parameter, subscribes to AddedDepartment and awaits the first load. Before each search,
 * ApplySearchParams copies the two filter properties into the filter. A department in use gets a
 * different confirmation message but can still be deleted.
 */
using System.Threading.Tasks;
using System.Windows;

using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.Navigation;

using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using System.Collections.Generic;
using OMS.Remote.Services.Interfaces;

namespace OMS.ViewModels.Dictionary.Department;

public class DepartmentListViewModel : ListViewModel<DepartmentDto, DepartmentsFilter, DepartmentDto>
{

    #region [ Constructors ]

    public DepartmentListViewModel(ViewParams viewParams, DepartmentService departmentService,
    NavigationExplorer navigationExplorer,
    MessageDialog messageDialog, Messenger messenger, NavigationManager navigationManager)
    : base(viewParams, departmentService, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _departmentService = departmentService;
    }

    #endregion [ Constructors ]

    #region [ Fields ]

    private string _name;

    #endregion [ Fields ]

    #region [ Properties ]

    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly DepartmentService _departmentService;

    public string Name { get => _name; set => SetProperty(ref _name, value); }

    private bool _onlyExcluded;

    public bool OnlyExcluded { get => _onlyExcluded; set => SetProperty(ref _onlyExcluded, value); }

    #endregion [ Properties ]

    #region [ Methods ]

    protected override void InitFilterParams()
    {
        // The parameter is optional, so without it the flag keeps its current value. Writing the
        // field skips the setter's notification, which is raised explicitly below.
        if (ViewParams.HasValue<bool>("ShowOnlyExcluded"))
        {
            _onlyExcluded = ViewParams.Get<bool>("ShowOnlyExcluded");
        }

        RaisePropertyChanged(nameof(OnlyExcluded));
    }

    protected override async Task<bool> InitializeInternal()
    {
        AttachEvents();

        CanLoad = true;
        // A new filter object is created each time initialization runs, before InitFilterParams
        // and the first RefreshData.
        Filter = new DepartmentsFilter();
        InitFilterParams();
        Messenger.Register<DepartmentDto>(EventMessageTypes.AddedDepartment, AddedNewModel, this);
        await RefreshData();
        return true;
    }

    protected void AddedNewModel(DepartmentDto value)
    {
        RefreshData().Forget();
    }

    public override string NoItemsMessage => OMS.Resources.Dictionary.l_departmentsNotFound;

    /// <summary>
    /// Starts NewModel without awaiting it, so the caller does not wait for it to finish.
    /// </summary>
    public void New()
    {
        NewModel().Forget();
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.Name = Name;
        Filter.OnlyExcluded = OnlyExcluded;
    }

    protected override IEnumerable<DepartmentDto> MapSearchResultToItems(IEnumerable<DepartmentDto> items)
    {
        return items;
    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowDepartmentEdit();
    }
    /// <summary>
    /// Setting the properties raises their notifications. The reload is started but not awaited, so
    /// the returned task completes before the data arrives.
    /// </summary>
    protected override Task ClearFilter()
    {
        Name = null;
        OnlyExcluded = false;

        RefreshData().Forget();

        return Task.CompletedTask;
    }

    protected override async Task Delete()
    {
        if (SelectedModel?.Id is null)
        {
            return;
        }

        // The service takes a collection of ids; here it is a one-element collection expression.
        if (await _departmentService.AreInUse([SelectedModel.Id.Value]))
        {
            // A department in use gets its own confirmation text. In both branches, only Yes leads
            // to deletion.
            if (_messageDialog.Show(OMS.Resources.Dictionary.m_DepartmentUsedDeletionConfirm, MessageBoxButton.YesNo) ==
            MessageBoxResult.Yes)
            {
                if (await _departmentService.DeleteByIds([SelectedModel.Id.Value]))
                {
                    // The item is removed locally only when the service reports success, but the
                    // base Delete runs after any Yes.
                    Items.Remove(SelectedModel);
                }

                await base.Delete();
            }
        }
        else
        {
            if (_messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, MessageBoxButton.YesNo) ==
                MessageBoxResult.Yes)
            {
                if (await _departmentService.DeleteByIds([SelectedModel.Id.Value]))
                {
                    Items.Remove(SelectedModel);
                }
                await base.Delete();
            }
        }
    }
    #endregion [ Methods ]

}
