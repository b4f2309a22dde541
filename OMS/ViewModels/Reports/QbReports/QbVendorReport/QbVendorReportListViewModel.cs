/*
 * Drives a QuickBooks vendor sync report: a list of vendor rows filtered by vendor, not-synced
 * view and re-sync flag, with commands to re-sync selected rows, open a row, show its logged sync
 * errors and export the report to Excel. ApplySearchParams copies the filter fields into Filter,
 * which the Excel export also sends. Rows call SelectionChanged through weak parent references,
 * which recomputes SelectAll and command states. Initialization readies the error panel before the
 * base, and DestroyInternal tears down the column picker and that panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Core.Native;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using Nest;
using NLog;
using OMS.Core.Managers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter.Reports.QuickBooks;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports.QbReports.DetailedPanels;

namespace OMS.ViewModels.Reports.QbReports.QbVendorReport;

public partial class QbVendorReportListViewModel : ListViewModel<QbVendorListDto, QbVendorReportFilter,
   QbVendorReportItemViewModel>
{
   private readonly VendorService? _vendorService;
   private readonly ReportDataSourceService _reportService;
   private readonly DialogHelper _dialogHelper;
   private readonly SyncEntityManager _syncEntityManager;
   private readonly ITransactionNavigationHelper _transactionNavigationHelper;
   private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;


   private bool _selectAll;

   private bool _viewNotSynced;

   private ObservableRangeCollection<VendorListDto>? _vendors;

   private VendorListDto? _selectedVendor;

   private bool _showNeedReSync;

   public QbLogExceptionDetailedPanelViewModel? QbLogExceptionDetailedPanel { get; set; }

   public QbVendorReportListViewModel(ViewParams viewParams, ReportDataSourceService service,
      NavigationManager navigationManager, Messenger messenger, ReportDataSourceService reportService,
      DialogHelper dialogHelper, SyncEntityManager syncEntityManager,
      ITransactionNavigationHelper transactionNavigationHelper,
      QbLogExceptionDetailedPanelViewModel qbLogExceptionDetailedPanelViewModel,
      ColumnSelectorViewModel columnSelector,
      VendorService vendorService, ICheckAdminVerificationManager checkAdminVerificationManager
   ) : base(viewParams, service, navigationManager, messenger)
   {
      _reportService = reportService;
      _dialogHelper = dialogHelper;
      _syncEntityManager = syncEntityManager;
      _transactionNavigationHelper = transactionNavigationHelper;
      _checkAdminVerificationManager = checkAdminVerificationManager;
      // The not-synced view starts on, but ClearFilter turns it off, so a cleared filter is not
      // the same as the initial one.
      _viewNotSynced = true;
      ColumnSelector = columnSelector;
      QbLogExceptionDetailedPanel = qbLogExceptionDetailedPanelViewModel;
      _vendorService = vendorService;
   }

   public DelegateCommand ReSyncCommand
      => GetCommand(() => ReSyncCommand, ReSync, CanReSync);

   public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand
      => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

   public DelegateCommand OpenCommand
      => GetCommand(() => OpenCommand, OpenSelectedItem);


   public DelegateCommand ShowLogExceptionDetailedPanelCommand
      => GetCommand(() => ShowLogExceptionDetailedPanelCommand, ShowLogExceptionDetailedPanel,
         CanShowLogExceptionDetailedPanel);


   public SimpleAsyncDelegateCommand ExportExcelCommand
      => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

   public override bool AutoLoadOnInit => false;

   public bool SelectAll => _selectAll;

   public bool ViewNotSynced { get => _viewNotSynced; set { _viewNotSynced = value; RaisePropertyChanged(() => ViewNotSynced); } }

   public bool ShowNeedReSync { get => _showNeedReSync; set { _showNeedReSync = value; RaisePropertyChanged(() => ShowNeedReSync); } }

   public VendorListDto? SelectedVendor { get => _selectedVendor; set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); } }

   public ObservableRangeCollection<VendorListDto>? Vendors => _vendors;


   public void SelectionChanged()
   {
      // All returns true for an empty sequence, so SelectAll reads true when the list has no rows.
      _selectAll = Items.All(x => x.Selected);
      RaisePropertyChanged(() => SelectAll, false, true);
      // Refreshes CanReSync, which depends on whether any row is selected.
      RaiseCanExecuteChanged();
   }


   /// <summary>
   /// Returns a new random value on each call, so no two calls give equal ids.
   /// </summary>
   public override object GetHashId(ViewParams viewParams) => Guid.NewGuid();

   protected override async Task<bool> InitializeInternal()
   {
      // The error panel is initialized first; if that throws, the base initialization does not
      // run.
      await QbLogExceptionDetailedPanel.Initialize();
      return await base.InitializeInternal();
   }


   protected override async Task<bool> InitColumnPicker()
   {
      // Five columns are built, each resolved separately and mapped with true, and handed to the
      // selector under the key "QbVendorReportColumns".
      var allColumns = new List<ColumnSelectorItemViewModel>();
      var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
      column.Map("Name", true);
      allColumns.Add(column);
      column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
      column.Map("Open Balance", true);
      allColumns.Add(column);
      column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
      column.Map("Update Date", true);
      allColumns.Add(column);
      column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
      column.Map("Sync Status", true);
      allColumns.Add(column);
      column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
      column.Map("NeedReSync", true);
      allColumns.Add(column);
      return await ColumnSelector.Init(allColumns, "QbVendorReportColumns", true);
   }

   protected override IEnumerable<QbVendorReportItemViewModel> MapSearchResultToItems(
      IEnumerable<QbVendorListDto> items)
   {
      // Select is deferred, so each enumeration of the returned sequence resolves fresh item view
      // models for every DTO.
      return items.Select(x =>
      {
         var item = DependencyLocatorBase.DependencyContainer.Resolve<QbVendorReportItemViewModel>();
         // The parent is set so the item can report selection changes back through
         // SelectionChanged.
         item.ParentViewModel = this;
         item.Model = x;
         return item;
      });
   }
   protected override void DestroyInternal()
   {
      // Setting the panel to null afterwards means a second DestroyInternal skips the panel
      // instead of destroying it again.
      base.DestroyInternal();
      ColumnSelector?.Destroy();
      if (QbLogExceptionDetailedPanel != null)
      {
         QbLogExceptionDetailedPanel.Destroy();
         QbLogExceptionDetailedPanel = null;
      }
   }

   protected override void ApplySearchParams()
   {
      // With no vendor chosen, VendorId is null.
      Filter.VendorId = SelectedVendor?.Id;
      Filter.ViewNotSynced = ViewNotSynced;
      Filter.ShowNeedReSync = ShowNeedReSync;
   }

   protected override Task ClearFilter()
   {
      ViewNotSynced = false;
      ShowNeedReSync = false;
      SelectedVendor = null;
      // Only the select-all flag is reset here; the rows' own Selected flags are left as they
      // were.
      _selectAll = false;
      RaisePropertyChanged(nameof(SelectAll), false, true);
      return Task.CompletedTask;
   }


   private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
   {
      var vendors = await _vendorService!.SearchVendors(
         VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.All));
      // Skip of 0 means a first page, which replaces the vendor list and raises a change for the
      // new collection; later pages are appended to the existing one.
      if (filter.Skip == 0)
      {
         _vendors = new ObservableRangeCollection<VendorListDto>(vendors);
         RaisePropertyChanged(() => Vendors);
      }
      else
         Vendors.AddRange(vendors);
      // True when this page returned at least one vendor.
      return vendors.Any();
   }


   private void OpenSelectedItem()
   {
      // Does nothing when no row is selected; otherwise opens the row by its model's type and id.
      if (SelectedModel == null)
         return;
      _transactionNavigationHelper.OpenTransaction(SelectedModel.Model.Type, SelectedModel.Model.Id);
   }


   private void ShowLogExceptionDetailedPanel()
   {
      // Relies on CanShowLogExceptionDetailedPanel having required a selected row.
      QbLogExceptionDetailedPanel.Show(SelectedModel.Model.Id);
   }

   private bool CanShowLogExceptionDetailedPanel()
   {
      return SelectedModel != null;
   }


   private async void ReSync()
   {
      // The noun follows the selected count: exactly 1 gives "record", while 0 or 3 give
      // "records".
      var confirm = await _dialogHelper.ShowConfirmDialog("Confirmation",$"You are about to re-synchronize the selected {((Items.Count(x => x.Selected)) == 1 ? "record" : "records")} with QuickBooks, which may take a while.", "Proceed", "Cancel");
      if (!confirm)
         return;
      // Selected rows without an Id are skipped, so three selected rows with one null Id send two
      // ids.
      var transactionIdsToResync = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id!.Value).ToArray();
      _syncEntityManager.TransactionSync(transactionIdsToResync);
   }

   /// <summary>
   /// The namespace the report's rows are declared in.
   /// </summary>
   private static string Assembly => typeof(QbVendorListDto).Namespace;

   /// <summary>
   /// The server controller the report's calls go to.
   /// </summary>
   private static ReportColumnDefinitions GetColumnDefinitions() => new ReportColumnDefinitions("QbVendorReport");

   /// <summary>
   /// Shows the screen as busy while a long action runs.
   /// </summary>
   private void ShowLoadingAnimation()
   {
      Wait(true);
   }

   private void HideLoadingAnimation()
   {
      Wait(false);
   }

   private bool CanReSync()
   {
      // Re-sync is available only while at least one row is selected.
      return Items.Any(x => x.Selected);
   }


   private async Task ExportExcel()
   {
      var dialog = new SaveFileDialog();
      // The suggested file name is ReflectionHelper.GetName applied to the namespace-qualified
      // type name, with ".xlsx" appended.
      dialog.FileName = ReflectionHelper.GetName(Assembly + "." + typeof(QbVendorListDto).Name) + ".xlsx";
      dialog.Filter = "Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*";
      dialog.DefaultExt = ".xlsx";

      // ShowDialog returns a nullable bool; only an explicit true continues, so cancelling makes
      // no server call.
      if (dialog.ShowDialog() == true)
      {
         this.ShowLoadingAnimation();
         try
         {
#pragma warning disable FURB131
#pragma warning disable CA2007
            
            // Sends Filter as it stands, holding the values last copied by ApplySearchParams
            // rather than any unapplied edits in the filter fields.
            var openStream = await _reportService.CallController<Stream>("exportxlsx",
                            $"{GetColumnDefinitions().GetControllerName()}", Filter);
            // FileMode.Create overwrites an existing file at the chosen path.
            await using (var destinationStream = new FileStream(dialog.FileName, FileMode.Create,
                            FileAccess.Write))
               await openStream.CopyToAsync(destinationStream);
#pragma warning restore CA2007
#pragma warning restore FURB131

         }
         catch (Exception e)
         {
            // A failure in either the request or the file write is logged and reported as a toast;
            // the finally block still clears the busy state.
            LogManager.GetCurrentClassLogger().Error("Error!", e);
            _dialogHelper.ShowToastNotification("Saving to excel failed.");
         }
         finally
         {
            this.HideLoadingAnimation();
         }
      }
   }
}
