/*
 * Builds the QuickBooks area of the dashboard as five child block view models, created anew on
 * each initialization and given this block's parent dashboard. Initialization awaits the children
 * one after another, each under the loading indicator, then calls Refresh, and the wait state is
 * cleared in a finally block. A data refresh reruns the whole initialization, so the five blocks
 * are replaced rather than updated. The parent is kept in a WeakReferenceEx wrapper whose Target
 * is read on each get.
 */
using OMS.Models.Shared.QuickBooks;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.ViewModels;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Dashboard.Quickbooks;

/// <summary>
/// Dashboard block that groups the QB sync blocks for customers, vendors, items, others and journals.
/// </summary>
public class QuickbooksBlockViewModel : BaseViewModel
{
    #region Fields

    private readonly SyncerProcessesService _service;
    private readonly SyncerProcessMapper syncerProcessMapper;
    private WeakReferenceEx<DashboardViewModel> _parentViewModel;

    #endregion

    #region Ctor

    public QuickbooksBlockViewModel(
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        SyncerProcessesService service,
        SyncerProcessMapper syncerProcessMapper)
        : base(navigationManager, messenger, viewParams)
    {
        _service = service;
        this.syncerProcessMapper = syncerProcessMapper;
    }

    #endregion

    #region Bindables

    public QuickbooksDashboardBlockViewModel CustomerBlock { get; set; }

    public QuickbooksDashboardBlockViewModel VendorBlock { get; set; }

    public QuickbooksDashboardBlockViewModel ItemsBlock { get; set; }

    public QuickbooksDashboardBlockViewModel OthersBlock { get; set; }

    public QuickbooksDashboardBlockViewModel JournalsBlock { get; set; }

    #endregion

    /// <summary>
    /// Set this before initialization: each child copies the value when it is created, so a later
    /// assignment does not reach blocks that already exist.
    /// </summary>
    public DashboardViewModel ParentViewModel
    {
        // Yields null until a parent has been assigned, because _parentViewModel starts unset.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<DashboardViewModel>(value);
    }

    #region Protected

    /// <summary>
    /// The externalRefresh flag is not used; every refresh rebuilds all five blocks.
    /// </summary>
    protected override async Task RefreshDataInternal(bool externalRefresh = false)
    {
        await InitializeInternal();
    }
    public async Task Refresh()
    {
        await LoadBlocks();
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        CustomerBlock = new QuickbooksDashboardBlockViewModel(NavigationManager, Messenger, ViewParams) { ParentViewModel = ParentViewModel };
        VendorBlock = new QuickbooksDashboardBlockViewModel(NavigationManager, Messenger, ViewParams) { ParentViewModel = ParentViewModel };
        ItemsBlock = new QuickbooksDashboardBlockViewModel(NavigationManager, Messenger, ViewParams) { ParentViewModel = ParentViewModel };
        OthersBlock = new QuickbooksDashboardBlockViewModel(NavigationManager, Messenger, ViewParams) { ParentViewModel = ParentViewModel };
        JournalsBlock = new QuickbooksDashboardBlockViewModel(NavigationManager, Messenger, ViewParams) { ParentViewModel = ParentViewModel };

        // Clearing the wait in finally resets the loading state even when a child's Initialize
        // throws, while the exception still propagates to the caller.
        try
        {
            // The blocks start in order, customers first, so a failure here stops every later
            // block from initializing.
            await CustomerBlock.Initialize().ShowLoading(Wait);
            await VendorBlock.Initialize().ShowLoading(Wait);
            await ItemsBlock.Initialize().ShowLoading(Wait);
            await OthersBlock.Initialize().ShowLoading(Wait);
            await JournalsBlock.Initialize().ShowLoading(Wait);
            await Refresh();
        }
        finally
        {
            Wait(false);
        }
        return true;
    }
    private async Task LoadBlocks()
    {
    }


    #endregion
}
