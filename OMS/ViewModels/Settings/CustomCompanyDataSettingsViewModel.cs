/*
 * Manages a list of company info setting rows for one BusinessObjectType, each row a
 * CompanyInfoSettingItemViewModel wrapping a CompanyInfoSettingDto. Initialization loads the
 * stored company document infos through CompanySettingsProvider, keeps those matching
 * BusinessObjectType and selects the first row. The add command creates a row tagged with the same
 * type, up to a limit of 30. The delete command removes the selected row after a yes/no
 * confirmation. The parent reads the edited DTOs back with GetModels and checks the rows through
 * Validate or HasValidationErrors; BusinessObjectType must be set before initialization runs,
 * since it drives the filter.
 */
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base;
using OMS.Core.Providers;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using Dictionary = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Settings
{
    using Dictionary = OMS.Resources.Dictionary;
    public class CustomCompanyDataSettingsViewModel : ValidationViewModel 
    {
        #region private fields
        /// <summary>
        /// Held through WeakReferenceEx; RaiseCanExecuteChanged forwards command refreshes to it.
        /// </summary>
        private WeakReferenceEx<IBaseViewModel> _parentViewModel;
        private readonly MessageDialog _messageDialog;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private ObservableRangeCollection<CompanyInfoSettingItemViewModel> _items;
        private CompanyInfoSettingItemViewModel _selectedItem;
        private NameDto _selectedCustomerShippingMethod;
        private ObservableRangeCollection<NameDto> _shippingMethods;

        #endregion

        public CustomCompanyDataSettingsViewModel(IValidationManager validationManager, NavigationManager navigationManager,
            Messenger messenger, ViewParams viewParams, MessageDialog messageDialog, CompanySettingsProvider companySettingsProvider) :
            base(validationManager, navigationManager, messenger, viewParams)
        {
            _messageDialog = messageDialog;
            _companySettingsProvider = companySettingsProvider;
            // Starts as an empty collection so Items can be used before InitCompanyInfos replaces
            // it.
            _items = new ObservableRangeCollection<CompanyInfoSettingItemViewModel>();
        }

        #region Commands

        public DelegateCommand AddNewCommand
        {
            get { return GetCommand(() => AddNewCommand, AddNew); }
        }

        public DelegateCommand DeleteCommand
        {
            get { return GetCommand(() => DeleteCommand, Delete); }
        }

        #endregion Commands

        #region Properties
        /// <summary>
        /// Selects which loaded settings belong to this list and is stamped on every new row; it
        /// must be set before InitializeInternal runs.
        /// </summary>
        public BusinessObjectType BusinessObjectType { get; set; }
        public IBaseViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<IBaseViewModel>(value); }
        }
        public NameDto SelectedCustomerShippingMethod => _selectedCustomerShippingMethod;
        public ObservableRangeCollection<NameDto> ShippingMethods => _shippingMethods;

        public ObservableRangeCollection<CompanyInfoSettingItemViewModel> Items { get => _items; private set => SetProperty(() => Items, ref _items, value); }
            
        public CompanyInfoSettingItemViewModel SelectedItem { get => _selectedItem; set => SetProperty(() => SelectedItem, ref _selectedItem, value); }

        #endregion Properties

        #region Methods

        private void AddNew()
        {
            // The check is an exact match on 30: with 30 rows a message formatted with the limit
            // is shown and nothing is added.
            var maxElementCount = 30;
            if (Items.Count == maxElementCount)
            {
                _messageDialog.Show(string.Format(Dictionary.m_YouCannotAddMoreThanNSettings,maxElementCount));
                return;
            }
            // Rows are resolved from the container, then given a fresh DTO, this view model as
            // parent, and started; Forget lets Initialize run without being awaited, so the row is
            // added and selected before it finishes.
            var item = DependencyLocatorBase.DependencyContainer.Resolve<CompanyInfoSettingItemViewModel>();
            item.Model = new CompanyInfoSettingDto()
            {
                BusinessObjectType =  BusinessObjectType
            };
            item.ParentViewModel = this;
            item.Initialize().Forget();
            Items.Add(item);
            SelectedItem = item;
        }
        
        private void Delete()
        {
            var result = _messageDialog.Show(Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }
            // IndexOf returns -1 when nothing is selected or the selection is not in Items, and
            // then the confirmed delete does nothing.
            var index = Items.IndexOf(SelectedItem);
            if (index == -1)
            {
                return;
            }
            Items.RemoveAt(index);
            // Selection moves to the first remaining row, or to null when the list is now empty.
            SelectedItem = Items.FirstOrDefault();
        }

        private async Task<bool> InitCompanyInfos()
        {
            var models =  await  _companySettingsProvider.LoadCompanyDocumentInfo();
            var items = new List<CompanyInfoSettingItemViewModel>();
            // Only settings with this view model's BusinessObjectType are wrapped; all others are
            // ignored.
            foreach (var model in models.Where(x=>x.BusinessObjectType == this.BusinessObjectType))
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<CompanyInfoSettingItemViewModel>();
                item.Model = model;
                item.ParentViewModel = this;
                item.Initialize().Forget();
                items.Add(item);
            }
            // Items is replaced as a whole through its private setter rather than filled in place,
            // and the first row becomes the selection.
            Items = new ObservableRangeCollection<CompanyInfoSettingItemViewModel>(items);
            SelectedItem = Items.FirstOrDefault();
            return true;
        }
        
        #endregion Methods

        #region Protected functions

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Rows are loaded only after the base initialization has completed.
            await InitCompanyInfos();
            return true;
        }

        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            ParentViewModel.RaiseCanExecuteChanged();
        }
        
        #endregion

        #region Public functions

        /// <summary>
        /// Returns a new list of each row's Model, in the current row order.
        /// </summary>
        public IList<CompanyInfoSettingDto> GetModels()
        {
            return Items.Select((x)=>x.Model).ToList();
        }

        /// <summary>
        /// Looks only at the rows' HasErrors, not at this view model's own validation state.
        /// </summary>
        public bool HasValidationErrors()
        {
            return Items.Any((x) => x.HasErrors);
        }

        public override ValidationResult Validate()
        {
            // The non-short-circuit | makes the row check run even when base validation fails,
            // though All itself stops at the first row that fails.
            if (base.Validate() != ValidationResult.Successful | 
                !Items.All((x) => x.Validate() == ValidationResult.Successful))
            {
                return ValidationResult.Fail;
            }
            return ValidationResult.Successful;
            
        }

        #endregion
    }
}
