/*
 * Backs one row of the item-level tax settings grid, wrapping a TaxCodeSetting. It exposes the
 * model's price range, zip range, tax code, tax item and warehouses as validated properties. Most
 * setters write through to the model and then recompute IsEmpty. IsEmpty turns off the price and
 * tax code rules, so blank rows show no errors, and the parent is notified. Selection changes go
 * to the parent, which recalculates its select-all flag and command states. The row also runs its
 * own searches for tax codes and active level-1 tax items.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Tax;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;

namespace OMS.ViewModels.Dictionary.TaxCode.Settings.ItemLevel
{
    public class TaxSettingItemLevelViewModel : EditViewModel<TaxCodeSetting>, ISelectableItemViewModel
    {
        #region Fields

        private readonly TaxCodeService _taxCodeService;
        private readonly TaxItemService _taxItemService;
        
        /// <summary>
        /// A weak reference to the owning grid; ParentViewModel is null until the grid assigns it.
        /// </summary>
        private WeakReferenceEx<TaxSettingItemLevelEditViewModel> _parentViewModel;
        
        private ObservableRangeCollection<TaxCodeDto> _taxCodes;
        private bool _isEmpty;
        private bool _selected;

        private ObservableRangeCollection<TaxItemDto> _taxItems;

        #endregion

        #region Constructors

        public TaxSettingItemLevelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger, 
            TaxCodeService taxCodeService,
            TaxItemService taxItemService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _taxCodeService = taxCodeService;
            _taxItemService = taxItemService;

            // Rows start out empty; the grid marks loaded and imported rows as filled itself.
            _isEmpty = true;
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

        #endregion

        #region Navigation

        public ObservableRangeCollection<TaxCodeDto> TaxCodes
        {
            get => _taxCodes;
            set { _taxCodes = value; RaisePropertyChanged(() => TaxCodes); }
        }

        public ObservableRangeCollection<TaxItemDto> TaxItems
        {
            get => _taxItems;
            set { _taxItems = value; RaisePropertyChanged(() => TaxItems); }
        }

        #endregion

        #region Data

        public TaxSettingItemLevelEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<TaxSettingItemLevelEditViewModel>(value);
        }

        /// <summary>
        /// The setter goes through SetSelection, so the parent is told about every change.
        /// </summary>
        public bool Selected { get => _selected; set => SetSelection(value); }

        /// <summary>
        /// Both price rules are off while the row is empty. Once a field is filled, MinPrice is
        /// required and is compared against MaxPrice, so a minimum of 10 with a maximum of 5 fails.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
        [LessThanOrEqualsNumericRule(Order = 1, IsDisableValidationProperty = nameof(IsEmpty), OppositeProperty = nameof(MaxPrice))]
        public decimal? MinPrice { get => Model.MinPrice; set { SetProperty(() => MinPrice, () => Model.MinPrice, Model, value); CheckEmpty(); } }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
        [GreaterOrEqualsThanValueNumericRule(Order = 1, IsDisableValidationProperty = nameof(IsEmpty), OppositeProperty = nameof(MinPrice))]
        public decimal? MaxPrice { get => Model.MaxPrice; set { SetProperty(() => MaxPrice, () => Model.MaxPrice, Model, value); CheckEmpty(); } }

        /// <summary>
        /// ZipCodeFrom is required only when ZipCodeTo has text, and the reverse holds for
        /// ZipCodeTo, so two empty zip fields pass on any row.
        /// </summary>
        public bool ZipCodeFromValidationEnabled => !string.IsNullOrEmpty(ZipCodeTo);

        /// <summary>
        /// Both zip fields share ValidateZipRange as their action rule, so either one reports an
        /// error for a bad range.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(ZipCodeFromValidationEnabled))]
        [ActionRule(Order = 1, Action = nameof(ValidateZipRange), ErrorMessage = "Zip Code To can't be less than Zip Code From")]
        public string ZipCodeFrom { get => Model.ZipCodeFrom; set { SetProperty(() => ZipCodeFrom, () => Model.ZipCodeFrom, Model, value); CheckEmpty(); } }

        public bool ZipCodeToValidationEnabled => !string.IsNullOrEmpty(ZipCodeFrom);

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(ZipCodeToValidationEnabled))]
        [ActionRule(Order = 1, Action = nameof(ValidateZipRange), ErrorMessage = "Zip Code To can't be less than Zip Code From")]

        public string ZipCodeTo { get => Model.ZipCodeTo; set { SetProperty(() => ZipCodeTo, () => Model.ZipCodeTo, Model, value); CheckEmpty(); } }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
        public TaxCodeDto TaxCode { get => Model.TaxCode; set { SetProperty(() => TaxCode, () => Model.TaxCode, Model, value); CheckEmpty(); } }

        /// <summary>
        /// This setter does not call CheckEmpty, and CheckEmpty ignores TaxItem, so choosing only a
        /// tax item leaves the row empty.
        /// </summary>
        public TaxItemDto TaxItem { get => Model.TaxItem; set => SetProperty(() => TaxItem, () => Model.TaxItem, Model, value); }

        /// <summary>
        /// The getter returns a new list on every read, or null when the model has no warehouses.
        /// </summary>
        public List<WarehouseDto> SelectedWarehouses
        {
            get
            {
                var warehouses = Model.Warehouses;
                return warehouses?.ToList();
            }
            set { SetProperty(() => SelectedWarehouses, () => Model.Warehouses, Model, value); CheckEmpty(); }
        }

        #endregion

        #region Appearance

        public bool IsEmpty
        {
            get => _isEmpty;
            set { _isEmpty = value; RaisePropertyChanged(() => IsEmpty); }
        }
        
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// The steps run in order: store the value, notify, have the parent recompute SelectedAll,
        /// then refresh command states such as the parent's Delete.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
            ParentViewModel?.CheckSelection();
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The interface member routes through the same SetSelection path as the public property.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
        
        #region Private

        /// <summary>
        /// Only the first page is searched; a request with a nonzero Skip returns false without
        /// calling the service.
        /// </summary>
        private async Task<bool> SearchTaxCodesByName(SearchFilterModel filter)
        {
            if (filter.Skip != 0)
            {
                return false;
            }
            
            var filterModel = new TaxCodeFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            };

            var result = await _taxCodeService.Search(filterModel);
            TaxCodes = new ObservableRangeCollection<TaxCodeDto>(result);

            return true;
        }

        /// <summary>
        /// The search is limited to active Level1 tax items. A nonzero Skip returns false without a
        /// request.
        /// </summary>
        private async Task<bool> SearchTaxItemsByName(SearchFilterModel filter)
        {
            if (filter.Skip != 0)
            {
                return false;
            }

            var filterModel = new TaxItemFilter
            {
                Name = filter.Search,
                ActiveState = ActiveState.Active,
                TaxLevels = new List<TaxLevel>
                {
                    TaxLevel.Level1
                },
                Skip = filter.Skip,
                Take = filter.Take
            };

            var result = await _taxItemService.Search(filterModel);
            TaxItems = new ObservableRangeCollection<TaxItemDto>(result);

            return true;
        }

        #endregion
        
        /// <summary>
        /// The row counts as empty only when every listed field is unset. For example, setting only
        /// ZipCodeFrom to "100" makes it filled. An empty warehouse list still counts as unset.
        /// </summary>
        private void CheckEmpty()
        {
            IsEmpty = MinPrice is null &&
                      MaxPrice is null &&
                      string.IsNullOrEmpty(ZipCodeFrom) &&
                      string.IsNullOrEmpty(ZipCodeTo) &&
                      TaxCode is null &&
                      !(SelectedWarehouses?.Count > 0);
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The From and To values are wrapped in a ZipCodeRange, and ZipCodeHelper.IsValidRange
        /// decides the result.
        /// </summary>
        private bool ValidateZipRange()
        {
            var range = new ZipCodeRange(ZipCodeFrom, ZipCodeTo);
            return ZipCodeHelper.IsValidRange(range);
        }

        #endregion
    }
}
