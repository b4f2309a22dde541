/*
 * Holds the list of location movement history rows and lets the user select, print, export or open
 * them. A new filter passed to Search is stored and the inherited search started, and each result
 * DTO is wrapped in an item view model resolved from the dependency container and linked back to
 * this list. Row checkboxes report to SelectionChanged, which keeps the SelectAll flag current and
 * refreshes command states. Print and export collect the Ids of every selected row and ask the
 * movement service for a report data source or an export stream. Busy-state requests go to the
 * parent tab view model, which is held through a weak reference.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Managers.Reports;
using OMS.Models.Shared.Filter.LocationMovement;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.LocationMovement;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Remote.Services;
using OMS.Reports.DataSources.Movements;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using OMS.Shared.Common;

namespace OMS.ViewModels.Dictionary.LocationMovement
{
    public class LocationMovementHistoryListViewModel : ListViewModel<LocationMovementHistoryListItemDto, LocationMovementHistoryFilter, LocationMovementHistoryListItemViewModel>
    {
        #region Fields

        /// <summary>
        /// The same service instance handed to the base class, kept here for the report calls.
        /// </summary>
        private readonly MovementService _movementService;
        private readonly DialogHelper _dialogHelper;
        private readonly ReportStreamManager _reportStreamManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

        /// <summary>
        /// The getter yields null when no parent was ever assigned, so Wait becomes a no-op in that
        /// case.
        /// </summary>
        private WeakReferenceEx<LocationMovementTabListViewModel> _parentViewModel;

        /// <summary>
        /// Cached result of the last SelectionChanged call; nothing else updates it.
        /// </summary>
        private bool _selectAll;

        #endregion Fields

        #region Constructor

        public LocationMovementHistoryListViewModel(
            ViewParams viewParams,
            MovementService service,
            NavigationManager navigationManager,
            Messenger messenger,
            DialogHelper dialogHelper,
            ReportStreamManager reportStreamManager,
            ITransactionNavigationHelper transactionNavigationHelper,
            IFormBuilderSettingsManager formBuilderSettingsManager
        ) : base(viewParams, service, navigationManager, messenger)
        {
            _movementService = service;
            _dialogHelper = dialogHelper;
            _reportStreamManager = reportStreamManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _formBuilderSettingsManager = formBuilderSettingsManager;
        }

        /// <summary>
        /// Each column is shown only when that field's selected display options include
        /// DisplayInFilter. A null anywhere in the settings chain yields false. Both flags are set
        /// before the base initialization runs.
        /// </summary>
        protected override Task<bool> InitializeInternal()
        {
            ShowUnitPerCaseColumn = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.DisplayInFilter) ?? false;
            ShowNumberOfCasesColumn = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.DisplayInFilter) ?? false;

            return base.InitializeInternal();
        }

        #endregion Constructor

        #region Commands

        /// <summary>
        /// Passes the chosen export type to PrintReportAsync.
        /// </summary>
        public AsyncDelegateCommand<ReportExportType> PrintReportCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<ReportExportType>, ReportExportType>
                (
                    () => PrintReportCommand,
                    execute: PrintReportAsync
                );
            }
        }

        /// <summary>
        /// Passes the chosen export type to ExportReportAsync, which asks for a target file first.
        /// </summary>
        public AsyncDelegateCommand<ReportExportType> ExportReportCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<ReportExportType>, ReportExportType>
                (
                    () => ExportReportCommand,
                    execute: ExportReportAsync
                );
            }
        }

        public DelegateCommand OpenItemCommand
        {
            get
            {
                return GetCommand<DelegateCommand>
                (
                    () => OpenItemCommand,
                    execute: () =>
                    {
                        // Runs only when a row is selected and its ItemId holds a long value;
                        // otherwise the command does nothing.
                        if (SelectedModel?.Model.ItemId is long itemId)
                            _transactionNavigationHelper.OpenTransaction(
                                BusinessObjectType.Item,
                                businessObjectId: itemId);
                    }
                );
            }
        }

        #endregion Commands

        #region Properties

        public LocationMovementTabListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<LocationMovementTabListViewModel>(value);
        }

        public bool SelectAll => _selectAll;

        public bool ShowUnitPerCaseColumn { get; set; }
        public bool ShowNumberOfCasesColumn { get; set; }

        #endregion Properties

        #region UI Methods

        /// <summary>
        /// All returns true on an empty list, so SelectAll becomes true when there are no rows.
        /// RaiseCanExecuteChanged lets commands re-check their state after the selection changes.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        public void Search(LocationMovementHistoryFilter filter)
        {
            // Filter is assigned before the search starts. Forget discards the returned task, so
            // this method returns without waiting for results.
            Filter = filter;
            Search(true).Forget();
        }

        #endregion UI Methods

        #region Implementation

        public override void Wait(bool state) => ParentViewModel?.Wait(state);

        protected override IEnumerable<LocationMovementHistoryListItemViewModel> MapSearchResultToItems(IEnumerable<LocationMovementHistoryListItemDto> items)
        {
            // Select is lazy, so every enumeration of the result resolves fresh view models. Each
            // one gets this list as its parent and the DTO as its model.
            return items.Select(x =>
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<LocationMovementHistoryListItemViewModel>();

                vm.ParentViewModel = this;
                vm.Model = x;

                return vm;
            });
        }

        private async Task<bool> PrintReportAsync(ReportExportType reportType)
        {
            // One row can carry several Ids. For example, two selected rows with 3 and 2 Ids send
            // 5 Ids to the service.
            var ids = Items.Where(x => x.Selected).SelectMany(x => x.Model.Ids);

            MovementsHistoryDataSourceRow dataSource = await _movementService.GetHistoryReportDataSourceAsync(ids);

            // The data source fetched for the selected Ids is handed to the report manager with
            // the chosen type.
            await _reportStreamManager.GenerateReport(dataSource, reportType, true);

            return true;
        }

        private async Task<bool> ExportReportAsync(ReportExportType reportType)
        {
            var saveFileDialog = new SaveFileDialog();

            // Only PDF and Excel are supported here. Any other type throws before the dialog is
            // shown.
            switch (reportType)
            {
                case ReportExportType.PDF:
                    saveFileDialog.Filter = OMS.Resources.Dictionary.FileFilterPdf;
                    break;

                case ReportExportType.Excel:
                    saveFileDialog.Filter = OMS.Resources.Dictionary.FileFilterXls;
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(reportType), reportType, null);
            }

            // ShowDialog returns a nullable bool, so cancelling or closing the dialog skips the
            // export. The method still returns true.
            if (saveFileDialog.ShowDialog() == true)
            {
                var ids = Items.Where(x => x.Selected).SelectMany(x => x.Model.Ids);

                // Both using declarations dispose their objects at the end of the if block.
                // File.Create overwrites an existing file at the chosen path.
                using var stream = await _movementService.GetHistoryReportExportStreamAsync(ids, reportType);

                using var file = File.Create(saveFileDialog.FileName);

                await stream.CopyToAsync(file);
            }

            return true;
        }

        #endregion Implementation
    }
}
