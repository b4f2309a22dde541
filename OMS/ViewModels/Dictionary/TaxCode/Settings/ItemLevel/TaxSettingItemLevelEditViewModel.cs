/*
 * Edits item-level tax settings as a grid of row view models over one backing collection, shown
 * through a filtered collection view. Initialization loads warehouses and the saved ItemLevel
 * settings, wraps each setting in a filled row, appends 50 blank rows for new entries, and
 * attaches a filter keyed on the chosen tax code and tax item. Each row holds a weak reference
 * back here and reports edits and selection changes. Those reports refresh SelectedAll and forward
 * CanExecute changes to the parent settings view model, except while a flag blocks them during
 * initialization. Import, add and delete all change the same backing collection.
 */
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Tax;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Dictionary.TaxCode.Settings.ItemLevel
{
    public partial class TaxSettingItemLevelEditViewModel : EditViewModel
    {
        #region Fields

        private readonly TaxCodeService _taxCodeService;
        private readonly TaxItemService _taxItemService;
        private readonly TaxCodeSettingService _taxCodeSettingService;
        private readonly WarehouseService _warehouseService;

        private readonly MessageDialog _messageDialog;
        private readonly IExcelHelper _excelHelper;

        /// <summary>
        /// Holds both the filled rows and the blank rows; it is null until InitializeInternal
        /// finishes, which IsValid and CurrentItemSettings allow for.
        /// </summary>
        private ObservableRangeCollection<TaxSettingItemLevelViewModel> _itemSettings;
        private bool _selectedAll;
        /// <summary>
        /// Built over _itemSettings in InitializeInternal; until then CurrentItemSettings returns
        /// an empty list.
        /// </summary>
        private ICollectionView _itemSettingsView;

        private ObservableRangeCollection<TaxCodeDto> _taxCodes;
        private TaxCodeDto _selectedTaxCode;
        private ObservableRangeCollection<TaxItemDto> _taxItems;
        private TaxItemDto _selectedTaxItem;
        private List<WarehouseDto> _warehouses;

        /// <summary>
        /// While true, RaiseCanExecuteChanged does nothing; only InitializeInternal sets it.
        /// </summary>
        private bool _suppressRaiseCanExecute;

        #endregion

        #region Constructors

        public TaxSettingItemLevelEditViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            TaxCodeService taxCodeService,
            TaxItemService taxItemService,
            TaxCodeSettingService taxCodeSettingService,
            WarehouseService warehouseService,
            MessageDialog messageDialog, 
            IExcelHelper excelHelper
            ) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _taxCodeService = taxCodeService;
            _taxItemService = taxItemService;
            _taxCodeSettingService = taxCodeSettingService;
            _warehouseService = warehouseService;

            _messageDialog = messageDialog;
            _excelHelper = excelHelper;

            _suppressRaiseCanExecute = false;
        }

        #endregion

        #region Properties

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchTaxCodesByNameCommand
        {
            get
            {
                return GetAsyncCommand(() => SearchTaxCodesByNameCommand, SearchTaxCodesByName);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchTaxItemsByNameCommand
        {
            get
            {
                return GetAsyncCommand(() => SearchTaxItemsByNameCommand, SearchTaxItemsByName);
            }
        }

        public SimpleAsyncDelegateCommand SearchCommand
        {
            get
            {
                return GetAsyncCommand(() => SearchCommand, Search);
            }
        }

        public DelegateCommand ClearFilterCommand
        {
            get
            {
                return GetCommand(() => ClearFilterCommand, ClearFilter);
            }
        }

        public DelegateCommand AddSettingCommand
        {
            get
            {
                return GetCommand(() => AddSettingCommand, AddSetting);
            }
        }

        public SimpleAsyncDelegateCommand ImportCommand
        {
            get
            {
                return GetAsyncCommand(() => ImportCommand, ImportAsync);
            }
        }

        public DelegateCommand SelectAllCommand
        {
            get
            {
                return GetCommand(() => SelectAllCommand, SelectAll);
            }
        }

        public DelegateCommand DeleteCommand
        {
            get
            {
                return GetCommand(() => DeleteCommand, Delete, CanDelete);
            }
        }
        #endregion

        #region Navigation

        public ObservableRangeCollection<TaxCodeDto> TaxCodes
        {
            get => _taxCodes;
            set { _taxCodes = value; RaisePropertyChanged(() => TaxCodes); }
        }

        public TaxCodeDto SelectedTaxCode { get => _selectedTaxCode; set { _selectedTaxCode = value; RaisePropertyChanged(() => SelectedTaxCode); } }

        public ObservableRangeCollection<TaxItemDto> TaxItems
        {
            get => _taxItems;
            set { _taxItems = value; RaisePropertyChanged(() => TaxItems); }
        }

        public TaxItemDto SelectedTaxItem { get => _selectedTaxItem; set { _selectedTaxItem = value; RaisePropertyChanged(() => SelectedTaxItem); } }

        public List<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }

        #endregion

        #region Data

        /// <summary>
        /// A weak reference, so this child does not keep the parent alive; ParentViewModel returns
        /// null until a parent is assigned.
        /// </summary>
        private WeakReferenceEx<TaxCodeSettingsEditViewModel> _parentViewModel;

        public TaxCodeSettingsEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<TaxCodeSettingsEditViewModel>(value);
        }

        #endregion

        #region Appearance

        public ICollectionView ItemSettingsView
        {
            get => _itemSettingsView;
            set { _itemSettingsView = value; RaisePropertyChanged(() => ItemSettingsView); }
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// The setter only stores and notifies; CheckSelection updates the backing field directly
        /// instead of going through it.
        /// </summary>
        public bool SelectedAll
        {
            get => _selectedAll;
            set { _selectedAll = value; RaisePropertyChanged(() => SelectedAll); }
        }

        /// <summary>
        /// True before loading; after that, every row must be free of errors, including blank rows
        /// and rows the filter hides.
        /// </summary>
        public bool IsValid => _itemSettings == null || _itemSettings.All(x => !x.HasErrors);
        
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Called from each row's SetSelection. It looks only at visible filled rows: with three
        /// such rows and two selected it gives false. With no visible filled rows, All over an
        /// empty list gives true.
        /// </summary>
        public void CheckSelection()
        {
            _selectedAll = CurrentItemSettings().All(x => x.Selected);

            RaisePropertyChanged(() => SelectedAll);
        }

        /// <summary>
        /// With filtered true, it reads the rows the view's filter passes; with false, it reads the
        /// whole backing collection. Blank rows are dropped either way, and before initialization
        /// both forms return an empty list.
        /// </summary>
        public IList<TaxSettingItemLevelViewModel> CurrentItemSettings(bool filtered = true)
        {
            if (ItemSettingsView == null)
            {
                return new List<TaxSettingItemLevelViewModel>();
            }
            
            if (filtered)
            {
                return ItemSettingsView.OfType<TaxSettingItemLevelViewModel>().Where(x => !x.IsEmpty).ToList();
            }

            return _itemSettings.Where(x => !x.IsEmpty).ToList();
        }

        /// <summary>
        /// Delete and CanDelete both rely on this, so a selected row that the current filter hides
        /// is neither counted nor removed.
        /// </summary>
        public IList<TaxSettingItemLevelViewModel> SelectedSettings()
        {
            return CurrentItemSettings().Where(x => x.Selected).ToList();
        }

        /// <summary>
        /// Every filled row, whatever the filter shows; these are the rows that are saved.
        /// </summary>
        public IList<TaxSettingItemLevelViewModel> Items => CurrentItemSettings(false);

        #region Base

        protected override async Task<bool> InitializeInternal()
        {
            // Row setup below can raise CanExecute changes; the flag keeps them from reaching the
            // parent until every row exists, and is cleared on every exit path, exceptions
            // included.
            _suppressRaiseCanExecute = true;
            try
            {
            await base.InitializeInternal();

            var warehouses = await _warehouseService.GetAll(true);

            // Only ItemLevel settings are loaded. Rows start out empty from their constructor, so
            // each loaded row is marked filled explicitly.
            var settings = await _taxCodeSettingService.Load(Shared.Common.Enums.Dictionaries.TaxSettingType.ItemLevel);
            var models = new List<TaxSettingItemLevelViewModel>();
            foreach (var setting in settings)
            {
                var viewModel = DependencyContainer.Resolve<TaxSettingItemLevelViewModel>();
                // The parent is set before Initialize runs, so notifications from the row can
                // reach this view model.
                viewModel.ParentViewModel = this;
                viewModel.Model = setting;
                
                viewModel.IsEmpty = false;

                // Row initialization is not awaited; the row is added to the list while it is
                // still running.
                viewModel.Initialize().Forget();
                models.Add(viewModel);
            }

            Warehouses = new List<WarehouseDto>(warehouses);

            _itemSettings = new ObservableRangeCollection<TaxSettingItemLevelViewModel>(models);

            var emptyModels = new List<TaxSettingItemLevelViewModel>();
            // Fifty blank rows follow the saved ones and give room to type new settings. They stay
            // IsEmpty until a field is filled, so the filter always shows them and
            // CurrentItemSettings skips them.
            for (var i = 0; i < 50; i++)
            {
                var viewModel = DependencyContainer.Resolve<TaxSettingItemLevelViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = new TaxCodeSetting {Type = TaxSettingType.ItemLevel};

                viewModel.Initialize().Forget();
                emptyModels.Add(viewModel);
            }
            _itemSettings.AddRange(emptyModels);
            
            // The filter is attached only after every row is in place, so its first pass covers
            // both saved and blank rows.
            ItemSettingsView = CollectionViewSource.GetDefaultView(_itemSettings);
            ItemSettingsView.Filter = ItemSettingsFilter;

            return true;
            }
            finally
            {
                _suppressRaiseCanExecute = false;
            }
        }

        /// <summary>
        /// Forwards to the parent first and then to this view model's own commands. Row setters
        /// call CheckEmpty, which lands here, so during InitializeInternal the whole forwarding is
        /// skipped.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            if (!_suppressRaiseCanExecute)
            {
                ParentViewModel.RaiseCanExecuteChanged();
                base.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region Action

        /// <summary>
        /// The new row starts empty, so the filter keeps it visible, and the refresh puts it into
        /// the view.
        /// </summary>
        private void AddSetting()
        {
            var setting = CreateNewSetting();
            setting.Initialize().Forget();

            _itemSettings.Add(setting);
            ItemSettingsView?.Refresh();
        }
        
        private TaxSettingItemLevelViewModel CreateNewSetting()
        {
            var setting = DependencyContainer.Resolve<TaxSettingItemLevelViewModel>();
            setting.Model = new TaxCodeSetting();
            setting.ParentViewModel = this;

            return setting;
        }

        private TaxSettingItemLevelViewModel GetFirstEmpty()
        {
            return _itemSettings.FirstOrDefault(x => x.IsEmpty);
        }
        
        /// <summary>
        /// The continuation runs on the synchronization context captured at call time, so the view
        /// refresh happens on the calling UI thread. The parent's wait state is cleared afterward.
        /// </summary>
        private async Task Search()
        {
            ParentViewModel.Wait();

            await Task.Delay(50).ContinueWith(_ =>
            {
                ItemSettingsView?.Refresh();
            }, TaskScheduler.FromCurrentSynchronizationContext());

            ParentViewModel.Wait(false);
        }

        /// <summary>
        /// Clears the backing fields, raises both notifications, then re-filters through Search
        /// without awaiting it.
        /// </summary>
        private void ClearFilter()
        {
            _selectedTaxCode = null;
            _selectedTaxItem = null;

            RaisePropertyChanged(() => SelectedTaxCode);
            RaisePropertyChanged(() => SelectedTaxItem);
            
            Search();
        }

        /// <summary>
        /// There is no paging here. A request with a nonzero Skip returns false without calling the
        /// service, and the first page replaces TaxCodes.
        /// </summary>
        private async Task<bool> SearchTaxCodesByName(SearchFilterModel filter)
        {
            if (filter.Skip != 0)
            {
                return false;
            }
            
            var result = await _taxCodeService.Search(filter.Search);

            TaxCodes = new ObservableRangeCollection<TaxCodeDto>(result);
            return true;
        }

        /// <summary>
        /// This search pages and fetches only active tax items. For example, with Take 20, a Skip
        /// of 0 replaces the list with up to 20 items, and a Skip of 20 appends the next batch.
        /// </summary>
        private async Task<bool> SearchTaxItemsByName(SearchFilterModel filter)
        {
            var filterModel = new TaxItemFilter
            {
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                UpdatedFrom = filter.UpdatedFrom,
                UpdatedTo = filter.UpdatedTo,
                ActiveState = ActiveState.Active,
                Skip = filter.Skip,
                Take = filter.Take
            };

            var result = await _taxItemService.Search(filterModel, false);

            if (filter.Skip == 0)
            {
                TaxItems = new ObservableRangeCollection<TaxItemDto>(result);
            }
            else
            {
                // This branch relies on TaxItems having been created by an earlier call with a
                // Skip of 0.
                TaxItems.AddRange(result);
            }

            return true;
        }
        
        /// <summary>
        /// Only toggles the flag; no row's Selected value is changed here.
        /// </summary>
        private void SelectAll()
        {
            SelectedAll = !SelectedAll;
        }

        /// <summary>
        /// Blank rows always pass, so there is always a row for a new entry; a filled row passes
        /// when it has the chosen tax code and tax item (an unset choice matches every row).
        /// </summary>
        private bool ItemSettingsFilter(object obj)
        {
            if (obj is not TaxSettingItemLevelViewModel item)
            {
                return false;
            }

            if (item.IsEmpty)
            {
                return true;
            }

            // An unset choice matches every row. When a code is chosen, a row with no tax code
            // gives null for its Id and is hidden, and the tax item test works the same way.
            var taxCode = _selectedTaxCode == null || item.TaxCode?.Id == _selectedTaxCode.Id;
            var taxItem = _selectedTaxItem == null || item.TaxItem?.Id == _selectedTaxItem.Id;
            return taxCode && taxItem;
        }

        /// <summary>
        /// Reads the item-level rows of a spreadsheet; the server resolves their names into
        /// settings, which join the rows of the grid.
        /// </summary>
        private async Task ImportAsync()
        {
            // Nothing happens when the upload returns no result or an empty list.
            var parseResult = await _excelHelper.UploadFile<TaxSettingsItemLevelExcelDto>(ExcelUploadObjectType.TaxSettingItemLevel);
            if (parseResult?.Result == null || !parseResult.Result.Any())
            {
                return;
            }

            // The parsed rows are sent to the service, which returns settings; each becomes a
            // filled row, built the same way as the rows loaded during initialization.
            ParentViewModel.Wait();
            var settings = await _taxCodeSettingService.CreateItemLevelByInfoAsync(parseResult.Result);
            var viewModels = new List<TaxSettingItemLevelViewModel>();
            foreach (var setting in settings)
            {
                var viewModel = DependencyContainer.Resolve<TaxSettingItemLevelViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = setting;
                viewModel.IsEmpty = false;
                viewModel.Initialize().Forget();
                viewModels.Add(viewModel);
            }

            // Imported rows go to the end of the collection, after the blank rows. The refresh
            // runs them through the current filter.
            _itemSettings.AddRange(viewModels);
            ItemSettingsView?.Refresh();
            ParentViewModel.Wait(false);
        }

        private void Delete()
        {
            // Any answer other than Yes leaves every row in place.
            var result = _messageDialog.Show(OMS.Resources.Dictionary.m_AreYouSureWantToDeleteTaxSettings, MessageType.Question, MessageBoxButton.YesNo);
            if (result != MessageBoxResult.Yes) return;

            // Only the visible, filled, selected rows are removed.
            _itemSettings.RemoveRange(SelectedSettings());
        }
        
        /// <summary>
        /// Re-evaluated whenever a row's SetSelection or CheckEmpty raises CanExecute changes
        /// through this view model.
        /// </summary>
        private bool CanDelete()
        {
            return SelectedSettings().Any();
        }
        
        #endregion

        #endregion
    }
}
