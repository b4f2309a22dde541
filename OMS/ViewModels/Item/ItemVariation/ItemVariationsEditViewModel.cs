/*
 * Edits an item's variation: its question, a list of option rows, and an ordered list of custom
 * field and custom dictionary selectors, each carrying its own additional charges.
 * InitializeInternal loads the contract or builds an empty one, wraps options and selectors in
 * child view models, and subscribes to the parent's charge panel Saved event, which
 * DestroyInternal unsubscribes. Search commands fill the pick lists, ApplyCharacteristics appends
 * the picked field or dictionary, and EditAdditionalCharges opens the shared charge panel.
 * GetModel writes the children back into the contract with fresh indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Item;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Server.Core.DataContracts;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Interfaces;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.ItemVariation.DetailedPanels;
using OMS.ViewModels.Item.ItemVariation.DetailedPanels.Models;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Filter.CustomDictionary;
using OMS.Models.Shared.Filter.CustomField;

namespace OMS.ViewModels.Item.ItemVariation
{
    public class ItemVariationsEditViewModel : EditViewModel<ItemVariationContract>
    {
        /// <summary>
        /// The question is read from and written to the contract itself, limited to 500 characters.
        /// </summary>
        [StringLengthRule(500, Order = 0)]
        public string Question { get => Model.Question; set => SetProperty(() => Question, () => Model.Question, Model, value); }

        public bool Required => Model.Required;

        private ObservableRangeCollection<ItemVariationOptionEditViewModel> _options;
        private readonly ItemService _itemService;
        private readonly CustomFieldService _customFieldService;
        private readonly CustomDictionaryService _customDictionaryService;

        public ObservableRangeCollection<ItemVariationOptionEditViewModel> Options => _options;

        /// <summary>
        /// Custom field and dictionary selectors share one list, and its order decides the Index
        /// each one gets in GetModel.
        /// </summary>
        private ObservableRangeCollection<IContainCustomValueSelectorViewModel> _selectedCustomSelectors;

        public ObservableRangeCollection<IContainCustomValueSelectorViewModel> SelectedCustomSelectors =>
            _selectedCustomSelectors;

        private ObservableRangeCollection<CustomFieldListItemDto> _customFields;

        public ObservableRangeCollection<CustomFieldListItemDto> CustomFields
        {
            get => _customFields;
            set
            {
                _customFields = value;
                RaisePropertyChanged(() => CustomFields);
            }
        }

        private ObservableRangeCollection<CustomDictionaryParentListItemDto> _customDictionaries;

        public ObservableRangeCollection<CustomDictionaryParentListItemDto> CustomDictionaries
        {
            get => _customDictionaries;
            set
            {
                _customDictionaries = value;
                RaisePropertyChanged(() => CustomDictionaries);
            }
        }

        private CustomFieldListItemDto _selectedCustomField;

        public CustomFieldListItemDto SelectedCustomField
        {
            get => _selectedCustomField;
            set
            {
                _selectedCustomField = value;
                RaisePropertyChanged(() => SelectedCustomField);
            }
        }

        private CustomDictionaryParentListItemDto _selectedCustomDictionary;

        public CustomDictionaryParentListItemDto SelectedCustomDictionary
        {
            get => _selectedCustomDictionary;
            set
            {
                _selectedCustomDictionary = value;
                RaisePropertyChanged(() => SelectedCustomDictionary);
            }
        }

        private WeakReferenceEx<ItemViewModel> _parentViewModel;

        public ItemViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemViewModel>(value);
        }

        public DelegateCommand AddOptionCommand =>
            GetCommand<DelegateCommand>(() => AddOptionCommand, AddOption);

        /// <summary>
        /// The option row to remove arrives as the command parameter.
        /// </summary>
        public DelegateCommand RemoveOptionCommand => GetCommand<DelegateCommand, ItemVariationOptionEditViewModel>(
            () => RemoveOptionCommand, RemoveOption);

        public DelegateCommand RemoveCustomSelectorCommand => GetCommand<DelegateCommand, IContainCustomValueSelectorViewModel>(
        () => RemoveCustomSelectorCommand, RemoveCustomSelector);

        /// <summary>
        /// Enabled only while a custom field or a custom dictionary is picked.
        /// </summary>
        public DelegateCommand ApplyCharacteristicsCommand =>
            GetCommand<DelegateCommand>(() => ApplyCharacteristicsCommand, ApplyCharacteristics, CanApplyCharacteristics);

        /// <summary>
        /// Both search commands page through results by name; each handler returns false when a
        /// page comes back empty.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomFieldByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() =>
            SearchCustomFieldByNameCommand, SearchCustomFieldByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomDictionaryByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() =>
            SearchCustomDictionaryByNameCommand, SearchCustomDictionaryByName);

        public DelegateCommand EditAdditionalChargesCommand => GetCommand<DelegateCommand, IContainCustomValueSelectorViewModel>(() =>
            EditAdditionalChargesCommand, EditAdditionalCharges);

        public ItemVariationsEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
            ItemService itemService, Messenger messenger, CustomFieldService customFieldService,
            CustomDictionaryService customDictionaryService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
            _customFieldService = customFieldService;
            _customDictionaryService = customDictionaryService;
            _options = new ObservableRangeCollection<ItemVariationOptionEditViewModel>();
            _selectedCustomSelectors = new ObservableRangeCollection<IContainCustomValueSelectorViewModel>();
        }

        /// <summary>
        /// Rebuilds the contract's option, field and dictionary collections from the child view
        /// models instead of editing them in place. Removed rows therefore drop out, and the
        /// on-screen order becomes the saved order.
        /// </summary>
        public ItemVariationContract GetModel()
        {
            Model.Options = _options.Select(x => x.Model).ToArray();

            // One counter runs across both kinds. With selectors dictionary A, field B, dictionary
            // C, A gets 0, B gets 1 and C gets 2. The combined order survives being split into two
            // lists, and the writes land on the selectors' own model objects.
            var i = 0;
            var selectedCustomFields = new List<CustomFieldValueModel>();
            var selectedCustomDictionaries = new List<CustomDictionaryItemVariationModel>();
            foreach (var item in SelectedCustomSelectors)
            {
                if (item is ItemVariationCustomFieldOrderSelectorViewModel customField)
                {
                    var model = customField.Model;
                    model.Index = i++;

                    selectedCustomFields.Add(model);
                }
                else if (item is ItemVariationCustomDictionaryOrderSelectorViewModel customDictionary)
                {
                    var model = customDictionary.Model;
                    model.Index = i++;
                    selectedCustomDictionaries.Add(model);
                }
            }

            Model.CustomFields = selectedCustomFields;
            Model.CustomDictionaries = selectedCustomDictionaries;

            return Model;
        }

        /// <summary>
        /// Validation is set up only after the data has loaded. It is then switched to the default
        /// mode, and the parent is asked to re-check its status so it reflects this newly loaded
        /// child.
        /// </summary>
        public override async Task Initialize()
        {
            await InitializeInternal();
            this.InitValidationManager(forceEnable: false);
            ValidationManager.Enabled = DefaultValidationMode;
            ParentViewModel?.CheckValidationStatus();
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The item's question is loaded by the item's id; a new item starts from an empty one.
            var itemId = ParentViewModel?.Id;
            Model = itemId.HasValue
                ? await _itemService.GetVariationByItemId(itemId.Value)
                : new ItemVariationContract { Options = new ItemVariationOptionContract[] { }, CustomFields = new List<CustomFieldValueModel>(), CustomDictionaries = new List<CustomDictionaryItemVariationModel>() };

            // Each option contract is wrapped in its own row view model, in contract order.
            _options = Model.Options.Select(MapOption).ToObservableRangeCollection();

            // Dictionaries and fields are stored in separate lists, so merging them and sorting by
            // stored Index restores the order GetModel saved. OrderBy is stable, so equal indexes
            // keep dictionaries ahead of fields.
            _selectedCustomSelectors = Model.CustomDictionaries.Select(MapCustomDictionary)
                .Concat<IContainCustomValueSelectorViewModel>(Model.CustomFields.Select(MapCustomField))
                .OrderBy(x => x.Index)
                .ToObservableRangeCollection();

            _customFields = new ObservableRangeCollection<CustomFieldListItemDto>();
            _customDictionaries = new ObservableRangeCollection<CustomDictionaryParentListItemDto>();
            // The handler refreshes selector charge counts after the charge panel saves;
            // DestroyInternal removes it again.
            ParentViewModel.AdditionalChargePanelViewModel.Saved += AdditionalChargePanelViewModel_OnSaved;
            // Options, selectors and pick lists were assigned to backing fields without
            // notification, so one bulk notification refreshes the view.
            RaisePropertiesChanged();

            return await base.InitializeInternal();
        }

        protected override void DestroyInternal()
        {
            ParentViewModel.AdditionalChargePanelViewModel.Saved -=
                AdditionalChargePanelViewModel_OnSaved;
            base.DestroyInternal();
        }

        /// <summary>
        /// Checks run cheapest first: unhandled errors, then each option's own IsValid, stopping at
        /// the first failure. Only then does full validation of this view model run.
        /// </summary>
        public bool IsValid()
        {
            if (HasUnhandledErrors)
            {
                return false;
            }

            foreach (var option in Options)
            {
                if (!option.IsValid())
                {
                    return false;
                }
            }

            return ValidationManager.Validate(this) == ValidationResult.Successful;
        }

        private void AddOption()
        {
            // New rows are appended, so they appear after every loaded option.
            _options.Add(InitializeNewOption());
            RaisePropertiesChanged();
        }

        private void RemoveOption(ItemVariationOptionEditViewModel vm)
        {
            Options.Remove(vm);
        }
        
        private void RemoveCustomSelector(IContainCustomValueSelectorViewModel vm)
        {
            SelectedCustomSelectors.Remove(vm);
        }

        private bool CanApplyCharacteristics()
        {
            return SelectedCustomField != null || SelectedCustomDictionary != null;
        }

        /// <summary>
        /// A picked custom field takes precedence over a picked dictionary, so each call adds at
        /// most one selector. The method is async void, so the command cannot await the service
        /// calls.
        /// </summary>
        private async void ApplyCharacteristics()
        {
            if (SelectedCustomField is { } customField)
            {
                // A field already in the list is matched by id and not added twice; the call then
                // returns without fetching charges.
                var isInList = SelectedCustomSelectors.Any(x =>
                    x is ItemVariationCustomFieldOrderSelectorViewModel cv && cv.Model.Id == SelectedCustomField.Id);

                if (isInList)
                {
                    return;
                }

                // The field's charges are fetched before the selector is built. Index is the
                // current count, which places the new selector last; GetModel renumbers all
                // selectors anyway.
                var additionalCharges = await _itemService.SearchCustomFields(customField.Id!.Value);
                var model = new CustomFieldValueModel
                {
                    CustomField = customField,
                    Index = SelectedCustomSelectors.Count,
                    AdditionalCharges = additionalCharges,
                };
                SelectedCustomSelectors.Add(MapCustomField(model));
            }
            else if (SelectedCustomDictionary is { } customDict)
            {
                // Dictionaries are matched on the id of the wrapped dictionary, not on the
                // selector's own model.
                var isInList = SelectedCustomSelectors.Any(x =>
                    x is ItemVariationCustomDictionaryOrderSelectorViewModel cv && cv.Model.Dictionary.Id == SelectedCustomDictionary.Id);

                if (isInList)
                {
                    return;
                }

                // Same flow as for fields: charges are fetched first, and the new selector goes at
                // the end of the list.
                var additionalCharges = await _itemService.SearchCustomDictionaries(customDict.Id!.Value);
                var model = new CustomDictionaryItemVariationModel
                {
                    Dictionary = customDict,
                    Index = SelectedCustomSelectors.Count,
                    AdditionalCharges = additionalCharges,
                };
                SelectedCustomSelectors.Add(MapCustomDictionary(model));
            }
        }

        private async Task<bool> SearchCustomFieldByName(SearchFilterModel filter)
        {
            var result = await _customFieldService.Search(CustomFieldFilter.Map(filter.GetNameFilter()));

            // A Skip of 0 starts a new search, so the list is replaced; later pages are appended
            // to it. With Skip 20 and five results, the list grows by five.
            if (filter.Skip == 0)
            {
                CustomFields = result.ToObservableRangeCollection();
            }
            else
            {
                CustomFields.AddRange(result);
            }

            return result.Any();
        }
        
        private async Task<bool> SearchCustomDictionaryByName(SearchFilterModel filter)
        {
            // Mirrors the custom field search, but uses the dictionary filter and list.
            var result = await _customDictionaryService.Search(CustomDictionaryFilter.Map(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                CustomDictionaries = result.ToObservableRangeCollection();
            }
            else
            {
                CustomDictionaries.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// A new option row gets this view model as its parent before Initialize runs, with no
        /// model assigned here.
        /// </summary>
        private ItemVariationOptionEditViewModel InitializeNewOption()
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<ItemVariationOptionEditViewModel>();
            vm.ParentViewModel = this;
            vm.Initialize();
            return vm;
        }

        private ItemVariationOptionEditViewModel MapOption(ItemVariationOptionContract itemOptionModel)
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<ItemVariationOptionEditViewModel>();
            vm.ParentViewModel = this;
            vm.Initialize();
            // Model is assigned after Initialize, so the row ends up holding the loaded contract.
            // GetModel later reads that same object back.
            vm.Model = itemOptionModel;
            return vm;
        }

        private ItemVariationCustomFieldOrderSelectorViewModel MapCustomField(CustomFieldValueModel model)
        {
            // The selector wraps the given model directly, with no copy made. Later Index writes
            // and charge edits therefore reach the contract's own objects.
            var vm = DependencyLocatorBase.Initialize<ItemVariationCustomFieldOrderSelectorViewModel>();
            vm.Model = model;
            return vm;
        }

        private ItemVariationCustomDictionaryOrderSelectorViewModel MapCustomDictionary(
            CustomDictionaryItemVariationModel model)
        {
            var vm =
                DependencyLocatorBase.Initialize<ItemVariationCustomDictionaryOrderSelectorViewModel>();
            vm.Model = model;
            return vm;
        }

        private void EditAdditionalCharges(IContainCustomValueSelectorViewModel vm)
        {
            // Selectors without a charge list are ignored, and nothing opens.
            if (vm?.AdditionalCharges == null)
            {
                return;
            }

            // The panel receives the selector's own charge list. Costs saved there are written
            // into these same DTOs, so no copying back is needed here.
            ParentViewModel?.AdditionalChargePanelViewModel?.Show(
                new ItemVariationsAdditionalChargeDetailedPanelModel
                {
                    Charges = vm.AdditionalCharges,
                    DictionaryName = vm.CustomSelectorName
                });
        }

        private void AdditionalChargePanelViewModel_OnSaved(object sender, EventArgs e)
        {
            // After the panel saves, every selector re-raises AdditionalChargesCount so the
            // displayed counts pick up the saved charges.
            SelectedCustomSelectors?.ForEach(x =>
            {
                x.RaisePropertyChanged(() => x.AdditionalChargesCount, false, true);
            });
        }
    }
}
