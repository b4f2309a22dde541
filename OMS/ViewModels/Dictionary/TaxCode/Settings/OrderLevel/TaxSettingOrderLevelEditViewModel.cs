/*
 * Edits the order-level tax settings as a grid of row view models kept in one collection and shown
 * through a filtered collection view. Initialization loads the warehouses and the stored settings,
 * wraps each setting in a row, then appends 50 blank rows for new entries. The view's filter
 * always passes blank rows and narrows filled rows by warehouse, zip codes and tax item.
 * Selection, delete and the duplicate-zip check act on filled rows, and Items exposes every filled
 * row whatever the filter shows. Import rebuilds the collection from parsed rows plus stored
 * settings that no parsed row matches. Command-state changes are forwarded to the parent editor,
 * which must be set before they occur.
 */
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using MoreLinq;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Tax;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Locators;
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

namespace OMS.ViewModels.Dictionary.TaxCode.Settings.OrderLevel
{
    public class TaxSettingOrderLevelEditViewModel : EditViewModel
    {
        private readonly TaxCodeSettingService _taxCodeSettingService;
        private readonly TaxItemService _taxItemService;
        private readonly WarehouseService _warehouseService;
        private readonly MessageDialog _messageDialog;
        private readonly IExcelHelper _excelHelper;

        /// <summary>
        /// Held weakly so this child does not keep the parent editor alive. The getter yields null
        /// once the parent is collected or if it was never set.
        /// </summary>
        private WeakReferenceEx<TaxCodeSettingsEditViewModel> _parentViewModel;
        private bool _selectedAll = false;
        private ObservableRangeCollection<TaxSettingOrderLevelViewModel> _settings;
        private ICollectionView _settingsView;
        private ObservableRangeCollection<TaxItemDto> _taxItems;
        private List<WarehouseDto> _warehouses;

        private TaxItemDto _selectedTaxItem;
        private string _zipCodeFrom;
        private string _zipCodeTo;
        /// <summary>
        /// Starts as an empty list, which SettingsFilter treats as "every warehouse".
        /// </summary>
        private List<WarehouseDto> _selectedWarehouses = new List<WarehouseDto>();

        /// <summary>
        /// While true, RaiseCanExecuteChanged returns at once, so neither this view model nor its
        /// parent re-queries commands. InitializeInternal keeps it true while it builds rows.
        /// </summary>
        private bool _suppressRaiseCanExecute = false;

        public TaxSettingOrderLevelEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, 
            Messenger messenger, TaxItemService taxItemService, TaxCodeSettingService taxCodeSettingService,
            WarehouseService warehouseService, MessageDialog messageDialog, IExcelHelper excelHelper) 
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _taxItemService = taxItemService;
            _taxCodeSettingService = taxCodeSettingService;
            _warehouseService = warehouseService;
            _messageDialog = messageDialog;
            _excelHelper = excelHelper;

            // Gives _settings a value before InitializeInternal replaces it. Until then
            // SettingsView is null, so CurrentSettings returns an empty list.
            _settings = new ObservableRangeCollection<TaxSettingOrderLevelViewModel>();
        }

        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilter);
        public DelegateCommand AddSettingCommand => GetCommand(() => AddSettingCommand, AddSetting);
        public SimpleAsyncDelegateCommand SearchCommand => GetAsyncCommand(() => SearchCommand, Search);
        public DelegateCommand SelectAllCommand => GetCommand(() => SelectAllCommand, SelectAll);
        /// <summary>
        /// Enabled only while CanDelete finds at least one selected filled row in the current
        /// filtered view.
        /// </summary>
        public DelegateCommand DeleteCommand => GetCommand(() => DeleteCommand, Delete, CanDelete);

        /// <summary>
        /// Paged lookup for the tax item picker. Pages after the first are appended to TaxItems.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchTaxItemsByNameCommand => GetAsyncCommand(() => SearchTaxItemsByNameCommand, SearchTaxItemsByName);
        public SimpleAsyncDelegateCommand ImportCommand => GetAsyncCommand(() => ImportCommand, ImportAsync);

        public ObservableRangeCollection<TaxItemDto> TaxItems
        {
            get => _taxItems;
            set
            {
                _taxItems = value;
                RaisePropertyChanged(() => TaxItems);
            }
        }

        public TaxItemDto SelectedTaxItem
        {
            get => _selectedTaxItem;
            set
            {
                _selectedTaxItem = value;
                RaisePropertyChanged(() => SelectedTaxItem);
            }
        }

        public string ZipCodeFrom
        {
            get => _zipCodeFrom;
            set
            {
                _zipCodeFrom = value;
                RaisePropertyChanged(() => ZipCodeFrom);
            }
        }

        public string ZipCodeTo
        {
            get => _zipCodeTo;
            set
            {
                _zipCodeTo = value;
                RaisePropertyChanged(() => ZipCodeTo);
            }
        }

        public List<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set
            {
                _selectedWarehouses = value;
                RaisePropertyChanged(() => SelectedWarehouses);
            }
        }

        public List<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        public TaxCodeSettingsEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<TaxCodeSettingsEditViewModel>(value);
        }

        public bool SelectedAll
        {
            get => _selectedAll;
            // Pushes the value to every row in _settings, including blank rows and rows hidden by
            // the filter. CheckSelection, by contrast, reads only the visible filled rows.
            set
            {
                _selectedAll = value;
                RaisePropertyChanged(() => SelectedAll);
                _settings.ForEach(setting => setting.SetSelection(value));
                RaiseCanExecuteChanged();
            }
        }

        public ICollectionView SettingsView
        {
            get => _settingsView;
            set
            {
                _settingsView = value;
                RaisePropertyChanged(() => SettingsView);
            }
        }

        /// <summary>
        /// Checks every row, blank ones included. A null collection counts as valid.
        /// </summary>
        public bool IsValid => _settings?.All(x => !x.HasErrors) ?? true;

        /// <summary>
        /// Writes the backing field directly so that the SelectedAll setter does not push the
        /// selection back to the rows. With no visible filled rows, All returns true and the box
        /// shows as checked.
        /// </summary>
        public void CheckSelection()
        {
            _selectedAll = CurrentSettings().All(x => x.Selected);
            RaisePropertyChanged(() => SelectedAll);
        }

        /// <summary>
        /// Only visible filled rows count. Delete therefore never removes a selected row that the
        /// current filter hides.
        /// </summary>
        public IList<TaxSettingOrderLevelViewModel> SelectedSettings()
        {
            return CurrentSettings().Where(x => x.Selected).ToList();
        }

        /// <summary>
        /// Every filled row, whatever the filter shows; these are the rows that are saved.
        /// </summary>
        public IList<TaxSettingOrderLevelViewModel> Items => CurrentSettings(false);

        // filtered - Vrací prvky spadajici do aktualniho filtru, jinak vrací všechny. (kvůli ořezání o neúplně vyplněné řádky upozornění uživatele )
        public IList<TaxSettingOrderLevelViewModel> CurrentSettings(bool filtered = true)
        {
            if (SettingsView == null)
                return new List<TaxSettingOrderLevelViewModel>();

            if (filtered)
                return SettingsView.OfType<TaxSettingOrderLevelViewModel>().Where(x => !x.IsEmpty).ToList();
            else
                return _settings.Where(x => !x.IsEmpty).ToList();
        }

        /// <summary>
        /// The parent is notified before this view model re-queries its own commands. The parent
        /// must be set unless notifications are suppressed.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            if (_suppressRaiseCanExecute)
                return;

            ParentViewModel.RaiseCanExecuteChanged();
            base.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Marks each filled row as unique or not. Rows clash when they share a warehouse id (two
        /// rows with no warehouse also match) and share either ZipCodeFrom or ZipCodeTo. Example: A
        /// (warehouse 1, 100–199), B (warehouse 1, 100–299) and C (warehouse 2, 100–199). A and B
        /// share a warehouse and a from-code, so both become false. C has no partner and becomes
        /// true.
        /// </summary>
        public void CheckZipCodeDuplication()
        {
            var checkedIds = new List<Guid>();
            foreach (var setting in _settings.Where(x => !x.IsEmpty))
            {
                // A row already placed in a clashing group is not rechecked. Without this skip, a
                // later pass could not set it back to true anyway, but it would repeat the scan.
                if (checkedIds.Contains(setting.UniqueId)) continue;

                var equalSettings = _settings.Where(x => !x.IsEmpty
                        && x.UniqueId != setting.UniqueId
                        && x.Warehouse?.Id == setting.Warehouse?.Id
                        && (x.ZipCodeFrom == setting.ZipCodeFrom || x.ZipCodeTo == setting.ZipCodeTo)
                    ).ToList();

                if (equalSettings.Count > 0)
                {
                    setting.ZipCodeUnique = false;
                    checkedIds.Add(setting.UniqueId);
                    
                    foreach (var settingToChange in equalSettings)
                    {
                        settingToChange.ZipCodeUnique = false;
                        checkedIds.Add(settingToChange.UniqueId);
                    }
                }
                else
                {
                    setting.ZipCodeUnique = true;
                    checkedIds.Add(setting.UniqueId);
                }
            }
        }
        protected override async Task<bool> InitializeInternal()
        {
            _suppressRaiseCanExecute = true;

            await base.InitializeInternal();
            // Warehouses and stored settings are both loaded before any row is built, so each row
            // can resolve its warehouse against the loaded list.
            var warehouses = await _warehouseService.GetAll(true);
            var settings = await _taxCodeSettingService.Load(TaxSettingType.OrderLevel);

            var settingViewModels = new List<TaxSettingOrderLevelViewModel>();
            foreach (var setting in settings)
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<TaxSettingOrderLevelViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = setting;
                viewModel.IsEmpty = false;
                // Row initialization is started but not awaited. A row's derived state may
                // therefore settle after this method has returned.
                viewModel.Initialize().Forget();

                settingViewModels.Add(viewModel);
            }

            Warehouses = new List<WarehouseDto>(warehouses);
            // Replaces the collection the constructor created. SettingsView is built from this new
            // instance below, so the view tracks it.
            _settings = new ObservableRangeCollection<TaxSettingOrderLevelViewModel>(settingViewModels);

            var emptySettingViewModels = new List<TaxSettingOrderLevelViewModel>();
            // Blank rows get a model typed as order-level but have no IsEmpty assignment, unlike
            // the loaded rows above.
            for (int i = 0; i < 50; i++)
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<TaxSettingOrderLevelViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = new TaxCodeSetting { Type = TaxSettingType.OrderLevel };
                viewModel.Initialize().Forget();
                emptySettingViewModels.Add(viewModel);
            }

            _settings.AddRange(emptySettingViewModels);

            // GetDefaultView returns the shared default view of this collection. The filter set
            // next is applied again on every Refresh.
            SettingsView = CollectionViewSource.GetDefaultView(_settings);
            SettingsView.Filter = SettingsFilter;

            _suppressRaiseCanExecute = false;
            return true;
        }

        /// <summary>
        /// Zip filters are exact string matches, not range checks. With ZipCodeFrom "100", only
        /// rows whose from-code is exactly "100" remain. Any object that is not a row is hidden.
        /// </summary>
        private bool SettingsFilter(object obj)
        {
            var item = obj as TaxSettingOrderLevelViewModel;

            if (item != null)
            {
                if (item.IsEmpty) return true; // neměl by to skýpnout filter tzn. vždy pusti další záznam

                var selectedAll = _selectedWarehouses is null || _selectedWarehouses.Count == 0;
                IList<long> selected = new List<long>();

                if (!selectedAll)
                {
                    // Selected warehouses without an Id are ignored. If none of them has an Id,
                    // the list stays empty and only rows without a warehouse pass.
                    selected = _selectedWarehouses.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
                }

                // When warehouses are selected, rows with no warehouse still pass. Example: with
                // {3, 5} selected, a row on 5 passes, a row on 4 is hidden, and a row with no
                // warehouse passes.
                var warehouseFilter = (!selectedAll && (item.Warehouse?.Id == null || selected.Contains(item.Warehouse.Id.Value))) || selectedAll;
                var zipCodeFromFilter = string.IsNullOrEmpty(ZipCodeFrom) || item.ZipCodeFrom == ZipCodeFrom;
                var zipCodeToFilter = string.IsNullOrEmpty(ZipCodeTo) || item.ZipCodeTo == ZipCodeTo;
                var taxItem = _selectedTaxItem == null || item.TaxItem?.Id == _selectedTaxItem?.Id;


                return warehouseFilter && taxItem && zipCodeFromFilter && zipCodeToFilter;
            }

            return false;
        }

        private async Task<bool> SearchTaxItemsByName(SearchFilterModel filter)
        {
            // Only active tax items at order level are offered. The filter's paging and
            // update-date bounds are passed through unchanged.
            var data = await _taxItemService.Search(new TaxItemFilter
            {
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                UpdatedFrom = filter.UpdatedFrom,
                UpdatedTo = filter.UpdatedTo,
                ActiveState = ActiveState.Active,
                TaxLevels = new List<TaxLevel>() { TaxLevel.Order },
                Skip = filter.Skip,
                Take = filter.Take
            }, false);

            // Skip 0 marks a fresh search, so the list is replaced. Any later page is appended to
            // the existing list.
            if (filter.Skip == 0)
            {
                TaxItems = new ObservableRangeCollection<TaxItemDto>(data);
            }
            else
            {
                TaxItems.AddRange(data);
            }
            return true;
        }

        /// <summary>
        /// Shows the parent's wait state, refreshes the filtered view, then clears the wait state.
        /// ParentViewModel must be set.
        /// </summary>
        private async Task Search()
        {
            ParentViewModel.Wait(true);
            // FromCurrentSynchronizationContext runs the refresh on the calling UI context rather
            // than on a pool thread. It is captured when the line runs, so Search must start on
            // the UI thread.
            await Task.Delay(50).ContinueWith((_) =>
            {
                SettingsView?.Refresh();
            }, TaskScheduler.FromCurrentSynchronizationContext());

            ParentViewModel.Wait(false);
        }

        /// <summary>
        /// Fields are written directly, and each property then raises one change notification. The
        /// refresh is started without being awaited, so ClearFilter returns before the view
        /// updates.
        /// </summary>
        private void ClearFilter()
        {
            _zipCodeFrom = null;
            _zipCodeTo = null;
            _selectedTaxItem = null;
            _selectedWarehouses = new List<WarehouseDto>();

            RaisePropertyChanged(() => ZipCodeFrom);
            RaisePropertyChanged(() => ZipCodeTo);
            RaisePropertyChanged(() => SelectedTaxItem);
            RaisePropertyChanged(() => SelectedWarehouses);

            Search();
        }

        private void AddSetting()
        {
            var addedSetting = CreateNewSetting();
            addedSetting.Initialize().Forget();
            // The new row is added at the end, after the blank rows. Refresh applies the filter to
            // it at once.
            _settings.Add(addedSetting);
            SettingsView?.Refresh();
        }

        private TaxSettingOrderLevelViewModel CreateNewSetting()
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<TaxSettingOrderLevelViewModel>();
            viewModel.Model = new TaxCodeSetting();
            viewModel.ParentViewModel = this;

            return viewModel;
        }

        private TaxSettingOrderLevelViewModel GetFirstEmpty()
        {
            return _settings.FirstOrDefault(x => x.IsEmpty);
        }

        private void SelectAll()
        {
            SelectedAll = !SelectedAll;
        }

        private void Delete()
        {
            // Nothing is removed unless the user answers Yes.
            var result = _messageDialog.Show(OMS.Resources.Dictionary.m_AreYouSureWantToDeleteTaxSettings, MessageType.Question, MessageBoxButton.YesNo);
            if (result != MessageBoxResult.Yes) return;

            // Removal can leave a former partner row as the only one of its zip codes, so
            // uniqueness is recomputed right after.
            _settings.RemoveRange(SelectedSettings());
            CheckZipCodeDuplication();
            RaiseCanExecuteChanged();
        }

        private bool CanDelete() => SelectedSettings().Any();
        private async Task ImportAsync()
        {
            // The generic argument picks the Excel row shape, and the enum selects how the upload
            // is handled.
            var parseResult = await _excelHelper.UploadFile<TaxSettingsOrderLevelExcelDto>(ExcelUploadObjectType.TaxSettingOrderLevel);

            // Parse errors are reported by the upload, which hands back the rows that did parse
            // when the user keeps them, and null when the file is dropped.
            if (parseResult == null)
            {
                return;
            }

            var settings = parseResult.ParsedModels;
            var vms = new List<TaxSettingOrderLevelViewModel>();

            foreach (var setting in settings)
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<TaxSettingOrderLevelViewModel>();
                viewModel.ParentViewModel = this;
                // Only the two zip codes are copied from the file into the new model.
                viewModel.Model = new TaxCodeSetting
                {
                    ZipCodeFrom = setting.ZipCodeFrom,
                    ZipCodeTo = setting.ZipCodeTo
                };
                viewModel.IsEmpty = false;
                // Initialized as the loaded rows are, so their rules are mapped and checked below.
                viewModel.Initialize().Forget();

                vms.Add(viewModel);
            }

            // Iterates over a copy so rows can be removed from vms inside the loop. A row is
            // dropped when both zip codes fail validation, or when its from-code is a lone comma
            // or period.
            foreach (var item in vms.ToList())
            {
                if (item.HasZipCodeFromError && item.HasZipCodeToError)
                {
                    vms.Remove(item);
                }
                else if (item.Model.ZipCodeFrom == "," || item.Model.ZipCodeFrom == ".")
                {
                    vms.Remove(item);
                }
            }

            // Stored settings are reloaded here rather than taken from the grid. A stored setting
            // is kept unless some parsed row matches it on from-code, to-code, warehouse id and
            // tax item id; otherwise it becomes a new filled row.
            var taxCodeSettings = await _taxCodeSettingService.Load(TaxSettingType.OrderLevel);

            foreach (var taxCodeSetting in taxCodeSettings)
            {
                if (vms.Where(vm => vm.ZipCodeFrom == taxCodeSetting.ZipCodeFrom && vm.ZipCodeTo == taxCodeSetting.ZipCodeTo && vm.Warehouse?.Id == taxCodeSetting.Warehouse?.Id && vm.TaxItem?.Id == taxCodeSetting.TaxItem?.Id).Any())
                {
                    continue;
                }
                else
                {
                    var storedViewModel = DependencyLocatorBase.DependencyContainer.Resolve<TaxSettingOrderLevelViewModel>();
                    storedViewModel.ParentViewModel = this;
                    storedViewModel.Model = taxCodeSetting;
                    storedViewModel.IsEmpty = false;
                    storedViewModel.Initialize().Forget();
                    vms.Add(storedViewModel);
                }
            }

            // Clearing and refilling the same instance keeps SettingsView attached. Unsaved grid
            // edits and every blank row are discarded, so after an import the grid holds only
            // filled rows.
            _settings.Clear();
            _settings.AddRange(vms);
            // Uniqueness flags are recomputed over the merged set of imported and stored rows.
            CheckZipCodeDuplication();
        }
    }
}
