/*
 * Backs one editable row of order-level tax code settings, wrapping a TaxCodeSetting model that
 * holds a zip code range, a tax item and a warehouse list. Property setters write through to the
 * model, recompute whether the row is empty and ask the parent edit view model to recheck zip
 * duplication and command state. Two async search commands fill the TaxItems and Warehouses lists
 * used for lookups. Validation attributes make each zip field required only once the other has
 * text, and apply a shared range check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Tax;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.TaxCode.Settings.OrderLevel
{
    public class TaxSettingOrderLevelViewModel : EditViewModel<TaxCodeSetting>, ISelectableItemViewModel
    {
        private readonly TaxItemService               _taxItemService;
        private readonly WarehouseService             _warehouseService;
        /// <summary>
        /// The parent is reached through WeakReferenceEx, and ParentViewModel yields null while
        /// this field has never been assigned.
        /// </summary>
        private WeakReferenceEx<TaxSettingOrderLevelEditViewModel> _parentViewModel;
        
        private bool                                            _isEmpty;
        private bool                                            _selected;
        private ObservableRangeCollection<TaxItemDto>           _taxItems;
        private ObservableRangeCollection<WarehouseDto>         _warehouses;

        /// <summary>
        /// Starts true and changes only through the ZipCodeUnique setter. The ServerUniqueRule
        /// attributes on both zip fields read it through IsUniqueProperty.
        /// </summary>
        private bool   _zipCodeUnique;
        private const string ZipCodeUniqueMessage = "Zip code is not unique";

        public TaxSettingOrderLevelViewModel(IValidationManager  validationManager,
                                            ViewParams           viewParams,
                                            NavigationManager    navigationManager,
                                            Messenger            messenger,
                                            TaxItemService       taxItemService,
                                            WarehouseService     warehouseService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _taxItemService = taxItemService;
            _warehouseService = warehouseService;
            // A new row starts empty, which disables the RequiredRule on TaxItem until something
            // is entered.
            _isEmpty = true;
            // Gives each row an identity apart from its values, since MatchZipCode compares by
            // value and two rows can match.
            UniqueId = Guid.NewGuid();
            _zipCodeUnique = true;

        }

        public AsyncDelegateCommand<SearchFilterModel> SearchTaxItemsByNameCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTaxItemsByNameCommand, SearchTaxItemsByName); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses); }
        }

        public TaxSettingOrderLevelEditViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<TaxSettingOrderLevelEditViewModel>(value); }
        }
        
        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get { return _warehouses; }
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }
        
        public ObservableRangeCollection<TaxItemDto> TaxItems
        {
            get { return _taxItems; }
            set
            {
                _taxItems = value;
                RaisePropertyChanged(() => TaxItems);
            }
        }

        public bool Selected
        {
            get { return _selected; }
            // Only this setter notifies the parent; setting Selected through
            // ISelectableItemViewModel calls SetSelection alone and skips the parent's
            // CheckSelection.
            set { SetSelection(value); ParentViewModel?.CheckSelection(); ParentViewModel?.RaiseCanExecuteChanged(); }
        }

        public Guid UniqueId { get; }

        /// <summary>
        /// Each zip field is required only while the other has text, so a row with both fields
        /// blank passes both RequiredRules.
        /// </summary>
        public bool ZipCodeFromValidationEnabled => !string.IsNullOrEmpty(ZipCodeTo);

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(ZipCodeFromValidationEnabled))]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(ZipCodeUnique), ErrorMessage = ZipCodeUniqueMessage)]
        [ActionRule(Order = 2, Action = nameof(ValidateZipRange), ErrorMessage = "Zip Code To can't be less than Zip Code From")]
        public string ZipCodeFrom
        {
            get { return Model.ZipCodeFrom; }
            // The model is updated first so that CheckEmpty and the parent's duplication check see
            // the new value. CheckZipCodeDuplication dereferences ParentViewModel without a null
            // check, so the parent must be assigned before this setter runs.
            set { SetProperty(() => ZipCodeFrom, () => Model.ZipCodeFrom, Model, value); CheckEmpty(); CheckZipCodeDuplication(); }
        }

        public bool ZipCodeToValidationEnabled => !string.IsNullOrEmpty(ZipCodeFrom);

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(ZipCodeToValidationEnabled))]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(ZipCodeUnique), ErrorMessage = ZipCodeUniqueMessage)]
        [ActionRule(Order = 2, Action = nameof(ValidateZipRange), ErrorMessage = "Zip Code To can't be less than Zip Code From")]
        public string ZipCodeTo
        {
            get { return Model.ZipCodeTo; }
            set { SetProperty(() => ZipCodeTo, () => Model.ZipCodeTo, Model, value); CheckEmpty(); CheckZipCodeDuplication(); }
        }

        /// <summary>
        /// True while Zip Code From fails one of its rules (the model is validated when it is set).
        /// </summary>
        public bool HasZipCodeFromError => !IsValid(() => ZipCodeFrom);

        /// <summary>
        /// True while Zip Code To fails one of its rules.
        /// </summary>
        public bool HasZipCodeToError => !IsValid(() => ZipCodeTo);

        public bool ZipCodeUnique { get => _zipCodeUnique; set => _zipCodeUnique = value; }
        
        /// <summary>
        /// Disabled while IsEmpty is true, so a blank row does not demand a tax item.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
        public TaxItemDto TaxItem
        {
            get { return Model.TaxItem; }
            set { SetProperty(() => TaxItem, () => Model.TaxItem, Model, value); CheckEmpty(); }
        }

        public WarehouseDto Warehouse
        {
            // The model keeps a list. With zero or more than one warehouse this returns null, and
            // with exactly one it returns that warehouse.
            get { return Model.Warehouses.Count > 1 ? null : Model.Warehouses.FirstOrDefault(); }
            set
            {
                if (value == null)
                {
                    // Clearing stores an empty list rather than null, so the getter's Count and
                    // FirstOrDefault keep working.
                    Model.Warehouses = new List<WarehouseDto>();
                }
                else
                  Model.Warehouses = new List<WarehouseDto>{value};
                
                RaisePropertyChanged(() => Warehouse);
                RaiseCanExecuteChanged();

                // Validates first, then raises the error change, so bound error displays read the
                // fresh result.
                Validate(() => Warehouse);
                OnErrorChanged(nameof(Warehouse));
                
                CheckEmpty();
                CheckZipCodeDuplication();
                ((NotificationObject)ParentViewModel).RaiseCanExecuteChanged();
            }
        }

        public bool IsEmpty
        {
            get { return _isEmpty; }
            set
            {
                _isEmpty = value;
                RaisePropertyChanged(() => IsEmpty);
            }
        }

        public bool MatchZipCode(TaxSettingOrderLevelViewModel input)
        {
            // Because of the ?. operators, two rows without a single warehouse compare equal on
            // that part. For example, two such rows with From "100" and To "200" match. Zip
            // strings must match exactly, so "0100" and "100" differ.
            return Warehouse?.Id == input.Warehouse?.Id && ZipCodeFrom == input.ZipCodeFrom && ZipCodeTo == input.ZipCodeTo;
        }

        public void CheckZipCodeDuplication()
        {
            ParentViewModel.CheckZipCodeDuplication();
        }
        
        private async Task<bool> SearchTaxItemsByName(SearchFilterModel filter)
        {
            // Only the first page is served. A later page returns false without calling the
            // service.
            if (filter.Skip != 0)
                return false;

            // Limits results to active tax items at the Order level whose name matches the typed
            // search text.
            var taxItems = await _taxItemService.Search(new TaxItemFilter()
            {
                Name = filter.Search,
                ActiveState = ActiveState.Active,
                TaxLevels = new List<TaxLevel>{TaxLevel.Order},
                Skip = filter.Skip,
                Take = filter.Take
            });

            // Each search replaces the whole list rather than appending to it.
            TaxItems = new ObservableRangeCollection<TaxItemDto>(taxItems);

            return true;
        }
        
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(()=>Selected);
        }

        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

        private void CheckEmpty()
        {
            // The row counts as empty only when all four values are blank. Warehouse also reads
            // null when the model holds two or more warehouses, so such a row with no other values
            // counts as empty.
            IsEmpty = string.IsNullOrEmpty(ZipCodeFrom) && string.IsNullOrEmpty(ZipCodeTo) && (TaxItem == null) && (Warehouse == null);
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var query = await _warehouseService.Search(filter.GetNameFilter());
            var warehouses = query.ToArray();
            // Skip 0 starts a fresh list, and later pages append to the existing one. A first page
            // must therefore have been loaded so that Warehouses is not null.
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            }
            else
            {
                Warehouses.AddRange(warehouses);
            }
            // Same as Any(): true when this page returned at least one warehouse.
            return warehouses.Any(x => true);
        }

        private bool ValidateZipRange()
        {
            // Both zip fields use this action rule, so editing either one re-checks the same
            // From/To pair.
            bool isValid = ZipCodeHelper.IsValidRange(new ZipCodeRange(ZipCodeFrom, ZipCodeTo));
            return isValid;
        }
    }
}
