/*
 * Lets the user pick one item of a custom dictionary for an order through
 * ICustomDictionaryOrderSelectorViewModel. The model holds the dictionary definition and the
 * chosen item, and the value is required only when the dictionary's IsRequired flag is set.
 * Candidate items are fetched page by page from CustomDictionaryService: a first page replaces
 * Values and later pages are appended. Both SetValue and the interface's Value setter store the
 * item and revalidate it.
 */
namespace OMS.ViewModels.Dictionary.CustomDictionary
{
    #region << Using >>
    
    using MireDex.Client.Commands;
    using MireDex.Client.Utils;
    using OMS.Core.Base;
    using OMS.Domain.Models.Filter;
    using OMS.Models.Shared.Dictionaries.CustomDictionary;
    using OMS.Models.Shared.Filter.CustomDictionary;
    using OMS.Remote.Services.Dictionaries;
    using OMS.Shared.Common;
    using OMS.Utils;
    using OMS.Utils.Helpers.Messenger;
    using OMS.ViewModels.Core.Attributes;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.CustomDictionary;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;
    
    #endregion

    public class CustomDictionaryOrderSelectorViewModelViewModel : EditViewModel<CustomDictionaryOrderValueModel>, ICustomDictionaryOrderSelectorViewModel
    {
        private ObservableRangeCollection<CustomDictionaryItemDto> _values;
        private WeakReferenceEx<IBaseViewModel> _parentViewModel;
        private readonly CustomDictionaryService _customDictionaryService;

        #region << Constructors >>

        public CustomDictionaryOrderSelectorViewModelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, CustomDictionaryService customDictionaryService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customDictionaryService = customDictionaryService;
            // Starts with an empty collection so bindings and AddRange have a target before the
            // first search.
            Values = new ObservableRangeCollection<CustomDictionaryItemDto>();
        }
        
        #endregion

        #region << Public Properties >>
        
        public AsyncDelegateCommand<SearchFilterModel> SearchDictionaryItemsByNameCommand => GetAsyncCommand(() => SearchDictionaryItemsByNameCommand, SearchDictionaryItemsByName);
        
        #endregion

        #region event EventHandler<CustomDictionaryOrderValueModel> Selected;

        public event EventHandler<CustomDictionaryOrderValueModel> Selected;

        #endregion

        #region ICustomDictionaryOrderSelectorViewModel

        public void SetValue(CustomDictionaryItemDto value)
        {
            Model.Value = value;
            Validate(() => Value);
        }

        public System.Threading.Tasks.Task EditSelectedCustomDictionaryOrderItemCommand(CustomDictionaryOrderValueModel value)
        {
            // A null argument clears the chosen value.
            SetValue(value?.Value);
            return System.Threading.Tasks.Task.CompletedTask;
        }
        
        /// <summary>
        /// False when the model or its dictionary is missing, which switches off the required check
        /// on Value.
        /// </summary>
        public bool IsRequired => Model?.Dictionary?.IsRequired ?? false;

        public IBaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IBaseViewModel>(value);
        }

        public string CustomDictionaryName => Model.Dictionary?.Name;

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsRequired))]
        public CustomDictionaryItemDto Value => Model.Value;
        /// <summary>
        /// The public property is read-only; writes through the interface go to SetValue, so they
        /// are validated.
        /// </summary>
        CustomDictionaryItemDto ICustomDictionaryOrderSelectorViewModel.Value { get => Model.Value; set => SetValue(value); }

        public ObservableRangeCollection<CustomDictionaryItemDto> Values { get => _values; set { _values = value; RaisePropertyChanged(() => Values); } }
        
        #endregion
        
        #region << Commands >>

        private async Task<bool> SearchDictionaryItemsByName(SearchFilterModel filter)
        {
            // Model.Dictionary and its Id must be set, since the Id is read with .Value.
            CustomDictionaryItemFilter customDictionaryItemFilter = new CustomDictionaryItemFilter
            {
                ParentId = Model.Dictionary.Id.Value,
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                Skip = filter.Skip,
                Take = filter.Take
            };
            var result = await _customDictionaryService.Search(customDictionaryItemFilter);

            // Skip 0 marks a new search: with Take 20, the first call replaces Values with up to
            // 20 items and a call with Skip 20 appends the next ones.
            if (filter.Skip == 0)
            {
                // A new collection is assigned through the setter so bindings are notified of the
                // replacement.
                Values = new ObservableRangeCollection<CustomDictionaryItemDto>(result);
            }
            else
            {
                Values.AddRange(result);
            }
            
            // Returns whether this page brought any items; an empty page yields false.
            return result.Any();
        }
        #endregion
    }
}
