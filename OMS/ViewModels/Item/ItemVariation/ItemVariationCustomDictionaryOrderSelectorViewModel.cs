/*
 * Lets the user pick one value from a custom dictionary for an item variation, and reports that
 * value and any additional charges tied to dictionary items. The selected value and the required
 * flag are read from and written to the wrapped model through SetProperty. Dictionary items are
 * loaded page by page through the search command, which queries the service for items of the
 * model's dictionary and either replaces or extends DictionaryValues. The custom-field members of
 * the shared selector interface are inert here, so callers can treat dictionary and custom-field
 * selectors alike and tell them apart by SelectorType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.AdditionalCharge;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Filter.CustomDictionary;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Interfaces;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.ItemVariation
{
    [PropertyChanged]
    public class ItemVariationCustomDictionaryOrderSelectorViewModel : EditViewModel<CustomDictionaryItemVariationModel>, IContainCustomValueSelectorViewModel
    {
        /// <summary>
        /// Holds the items loaded so far; the constructor starts it empty, and a first-page search
        /// swaps in a new instance.
        /// </summary>
        private ObservableRangeCollection<CustomDictionaryItemDto> _dictionaryValues;
        private readonly CustomDictionaryService _customDictionaryService;
        /// <summary>
        /// Held weakly so this selector does not keep its parent alive.
        /// </summary>
        private WeakReferenceEx<IBaseViewModel> _parentViewModel;
        public ItemVariationCustomDictionaryOrderSelectorViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, CustomDictionaryService customDictionaryService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customDictionaryService = customDictionaryService;
            DictionaryValues = new ObservableRangeCollection<CustomDictionaryItemDto>();
        }
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(() => SearchItemsByNameCommand, SearchDictionaryItemsByName);
        
        public IBaseViewModel ParentViewModel
        {
            // Returns null when no parent was set or the parent has been collected.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IBaseViewModel>(value);
        }
        public string CustomSelectorName => Model.Dictionary.Name;
        public int Index => Model.Index;
        public ItemVariationCustomSelectorType SelectorType => ItemVariationCustomSelectorType.CustomDictionary;
        /// <summary>
        /// Required only while NeedValidation is true, so an empty selection is flagged only when
        /// validation is switched on.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(NeedValidation))]
        public CustomDictionaryItemDto DictionaryValue { get => Model.Value; set => SetProperty(() => DictionaryValue, () => Model.Value, Model, value); }
        public ObservableRangeCollection<CustomDictionaryItemDto> DictionaryValues
        {
            get => _dictionaryValues;
            set => _dictionaryValues = value;
        }

        /// <summary>
        /// Counts charges whose cost is set and non-zero, for example costs null, 0, 5 and -2 give
        /// 2; a null charge list gives 0.
        /// </summary>
        public int AdditionalChargesCount => Model.AdditionalCharges?.Count(x => x.Cost.HasValue && x.Cost != 0) ?? 0;
        public decimal? SelectedAdditionalChargeCost
        {
            // Takes the cost of the first charge whose dictionary item id equals the selected
            // value's id; with no selection, a charge without an item also matches because both
            // ids are null.
            get => AdditionalCharges?
                .FirstOrDefault(x => x.CustomDictionaryItem?.Id == DictionaryValue?.Id)?.Cost;
        }
        public bool IsRequired { get => Model.IsRequired; set => SetProperty(() => IsRequired, () => Model.IsRequired, Model, value); }
        public bool NeedValidation { get; set; }
        public IList<AdditionalChargeDto> AdditionalCharges => Model.AdditionalCharges;
        public string CustomFieldValue
        {
            // This selector holds no free-text value, so reads give null and writes are dropped.
            get => null;
            set { }
        }

        private async Task<bool> SearchDictionaryItemsByName(SearchFilterModel filter)
        {
            // Model.Dictionary.Id must be set, since .Value on a null id throws before any search
            // is sent.
            var searchFilter = new CustomDictionaryItemFilter
            {
                ParentId = Model.Dictionary.Id.Value,
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                Skip = filter.Skip,
                Take = filter.Take
            };

            var items = await _customDictionaryService.Search(searchFilter);

            // Skip of 0 means a new search, so the list is rebuilt from this page and the new
            // instance is announced; any later page is appended to the items already shown.
            if (filter.Skip == 0)
            {
                DictionaryValues = new ObservableRangeCollection<CustomDictionaryItemDto>(items);
                RaisePropertyChanged(() => DictionaryValues);
            }
            else
            {
                DictionaryValues.AddRange(items);
            }

            // Reports whether this page had any items, so an empty page returns false.
            return items.Any();
        }


        #region [ Explicit Impelementations ]

        /// <summary>
        /// Exposes the base Id through the interface.
        /// </summary>
        long? IContainCustomValueSelectorViewModel.Id => Id;

        void IContainCustomValueSelectorViewModel.RaisePropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property, bool skipCanExecuteRaise, bool forceImmediateExecute)
        {
            // Forwards to the base notification so code holding only the interface can refresh a
            // bound property.
            base.RaisePropertyChanged(property, skipCanExecuteRaise, forceImmediateExecute);
        }

        #endregion
    }
}
