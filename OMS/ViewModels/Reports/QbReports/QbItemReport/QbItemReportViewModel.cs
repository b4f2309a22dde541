/*
 * List view model for the QuickBooks item sync report. ApplySearchParams copies the search
 * picker's chosen item and the type, not-synced and need-resync toggles into Filter. Each result
 * DTO is wrapped in a row that links back here, and row selection recomputes SelectAll and the
 * command states. ReSync asks for admin verification before sending the selected rows that have an
 * Id. Export asks for a file path, then writes out the report stream built from Filter. The
 * log-exception panel is initialized before base initialization and destroyed at teardown.
 */
using System.IO;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.Win32;
using OMS.Core.Managers;
using OMS.Models.Shared.QuickBooks;
using OMS.Models.Shared.Filter.Reports.QuickBooks;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Item;
using OMS.ViewModels.Reports.QbReports.DetailedPanels;
using OMS.Utils.Helpers;

namespace OMS.ViewModels.Reports.QbReports.QbItemReport;

public partial class QbItemReportViewModel : ListViewModel<QbItemReportListDto, QbItemReportFilter, QbItemReportItemViewModel>
{
    private readonly ReportDataSourceService _reportService;
    private readonly DialogHelper _dialogHelper;
    private readonly SyncEntityManager _syncEntityManager;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    /// <summary>
    /// Derived flag with no public setter. SelectionChanged recomputes it and ClearFilter resets
    /// it.
    /// </summary>
    private bool _selectAll;
    private bool _viewNotSynced;
    private ItemType? _itemType;
    private bool _showNeedReSync;

    public QbItemReportViewModel(ViewParams viewParams, ReportDataSourceService service, NavigationManager navigationManager,
        Utils.Helpers.Messenger.Messenger messenger, ColumnSelectorViewModel columnSelector,
        SearchItemViewModel searchItemViewModel, ReportDataSourceService reportService, DialogHelper dialogHelper,
        SyncEntityManager syncEntityManager, ITransactionNavigationHelper transactionNavigationHelper,
        QbLogExceptionDetailedPanelViewModel qbLogExceptionDetailedPanelViewModel,
        ICheckAdminVerificationManager checkAdminVerificationManager)
        : base(viewParams, service, navigationManager, messenger)
    {
        ColumnSelector = columnSelector;
        _reportService = reportService;
        _dialogHelper = dialogHelper;
        _syncEntityManager = syncEntityManager;
        _transactionNavigationHelper = transactionNavigationHelper;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        // Starts true, so the first search includes the not-synced filter. ClearFilter later sets
        // it to false instead.
        _viewNotSynced = true;
        SearchItemViewModel = searchItemViewModel;
        // The picker reports back to this view model, and its selected item becomes Filter.ItemId
        // in ApplySearchParams.
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.SearchInactiveItem = true;
        QbLogExceptionDetailedPanel = qbLogExceptionDetailedPanelViewModel;
    }

    public SimpleAsyncDelegateCommand ExportExcelCommand =>
        GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    public DelegateCommand ReSyncCommand => GetCommand(() => ReSyncCommand, ReSync, CanReSync);
    
    public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);
    
    public DelegateCommand ShowLogExceptionDetailedPanelCommand =>
        GetCommand(() => ShowLogExceptionDetailedPanelCommand, ShowLogExceptionDetailedPanel, CanShowLogExceptionDetailedPanel);
    
    public SearchItemViewModel SearchItemViewModel { get; }
    
    public QbLogExceptionDetailedPanelViewModel QbLogExceptionDetailedPanel { get; set; }

    public bool SelectAll => _selectAll;

    public ItemType? ItemType { get => _itemType; set { _itemType = value; RaisePropertyChanged(() => ItemType); } }

    public bool ViewNotSynced { get => _viewNotSynced; set { _viewNotSynced = value; RaisePropertyChanged(() => ViewNotSynced); } }
    
    public bool ShowNeedReSync { get => _showNeedReSync; set { _showNeedReSync = value; RaisePropertyChanged(() => ShowNeedReSync); } }
    /// <summary>
    /// Overridden to false, so the base class does not load the list automatically on
    /// initialization.
    /// </summary>
    public override bool AutoLoadOnInit => false;
    
    public void SelectionChanged()
    {
        // All returns true on an empty list, so with no rows SelectAll is true. With three rows
        // and two selected it is false.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll, false, true);
        // Re-evaluates CanReSync and the other CanExecute checks after the selection changes.
        RaiseCanExecuteChanged();
    }

    public override object GetHashId(ViewParams viewParams)
    {
        // A new Guid on every call means no two instances ever share a hash id, even with
        // identical ViewParams.
        return Guid.NewGuid();
    }
    
    protected override async Task<bool> InitializeInternal()
    {
        await QbLogExceptionDetailedPanel.Initialize();
        return await base.InitializeInternal();
    }
    
    protected override async Task<bool> InitColumnPicker()
    {
        // Six columns, in the order added, each resolved fresh from the container. The selector is
        // initialized under the key "QbItemReportColumns".
        var columns = new List<ColumnSelectorItemViewModel>();

        var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Item Name");
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Item Type");
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Item Description");
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Update Date");
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Sync Status");
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("NeedReSync");
        columns.Add(column);

        return await ColumnSelector.Init(columns, "QbItemReportColumns");
    }
    
    protected override void ApplySearchParams()
    {
        // When nothing is picked, ItemId is null.
        Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
        // Reads the backing fields directly; they hold the same values the public properties
        // expose.
        Filter.ItemType = _itemType;
        Filter.ViewNotSynced = _viewNotSynced;
        Filter.ShowNeedReSync = _showNeedReSync;
    }

    protected override Task ClearFilter()
    {
        ItemType = null;
        // Unlike the constructor, clearing leaves ViewNotSynced off.
        ViewNotSynced = false;
        ShowNeedReSync = false;
        SearchItemViewModel.Clear();
        // Resets only the flag; rows that are already selected keep their selection.
        _selectAll = false;
        
        RaisePropertyChanged(()=>SelectAll, false, true);
        
        return Task.CompletedTask;
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        // The column selector and panel are torn down after base teardown. The panel reference is
        // then set to null.
        ColumnSelector?.Destroy();
        
        if (QbLogExceptionDetailedPanel != null)
        {
            QbLogExceptionDetailedPanel.Destroy();
            QbLogExceptionDetailedPanel = null;
        }
    }
    protected override IEnumerable<QbItemReportItemViewModel> MapSearchResultToItems(IEnumerable<QbItemReportListDto> items)
    {
        // Select is lazy, so rows are resolved only when the result is enumerated, and each
        // enumeration creates new instances.
        return items.Select(x =>
        {
            var model = DependencyLocatorBase.DependencyContainer.Resolve<QbItemReportItemViewModel>();
            model.ParentViewModel = this;
            model.Model = x;
            return model;
        });
    }
    
    private async Task ExportExcel()
    {
        var dialog = new SaveFileDialog
        {
            FileName = "ItemReport",
            DefaultExt = ".xlsx",
            Filter = "Excel Files (*.xlsx)|*.xlsx"
        };

        var result = dialog.ShowDialog();

        // ShowDialog returns bool?. Only an explicit false aborts with a notification; a null
        // result continues to the export.
        if (result == false)
        {
            _dialogHelper.ShowNotification(OmsResources.SaveExcelFileDialogText);
            return;
        }
        
        // Uses Filter exactly as it stands, because this method does not call ApplySearchParams
        // itself.
        await using var stream = await _reportService.BuildQbItemReport(Filter);

        // A null stream ends the export quietly and no file is written.
        if (stream == null)
        {
            return;
        }

        // FileMode.Create replaces any existing file. Both streams are disposed when the method
        // returns.
        await using var fileStream = new FileStream(dialog.FileName, FileMode.Create);
        await stream.CopyToAsync(fileStream); 
    }

    private async void ReSync()
    {
        // If verification is refused, nothing is sent to the sync manager.
        var verified = await _checkAdminVerificationManager.RequestVerificationForAdmin();
        
        if (!verified)
        {
            return;
        }
        
        // Selected rows without an Id are skipped. For example, three selected rows where one has
        // a null Id send two models, each cast to ISyncEntityModel.
        await _syncEntityManager.ReSync(Items.Where(x => x.Selected).Where(x => x.Id.HasValue).Select(x => (OMS.Shared.Common.Models.QuickBooks.ISyncEntityModel)x.Model).ToList());
    }

    private bool CanReSync()
    {
        // Enabled by any selected row, including rows whose Id is null that ReSync will later
        // skip.
        return Items.Any(x => x.Selected);
    }

    private void OpenSelectedItem()
    {
        if(SelectedModel == null)
        {
            return;
        }
        
        // Opens the entry using the row's Type and Id, with null for the two remaining arguments.
        _transactionNavigationHelper.OpenTransaction(SelectedModel.Model.Type, SelectedModel.Model.Id, null, null);
    }

    private void ShowLogExceptionDetailedPanel()
    {
        // Depends on the command's CanExecute, CanShowLogExceptionDetailedPanel, having confirmed
        // that SelectedModel is not null.
        QbLogExceptionDetailedPanel.Show(SelectedModel.Model.Id);
    }

    private bool CanShowLogExceptionDetailedPanel()
    {
        return SelectedModel != null;
    }
}
