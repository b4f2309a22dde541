/*
 * Creates or edits one performer. An existing PerformerDto arrives through ViewParams under the
 * key "Id", which PerformerListViewModel.EditModel fills; without it, the name is seeded from the
 * "AddNewSearch" parameter. Each name change asks PerformerService whether the name is unique, and
 * the answer is stored in IsNameUnique, which the ServerUniqueRule on Name reads. Machine types
 * are searched page by page through SearchMachineTypeByNameCommand. Saving stores the performer
 * and asks NavigationManager to reload data.
 */
using OMS.Attributes;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Performer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dictionary.Performer
{
    public class PerformerEditViewModel : EditViewModel<PerformerDto>
    {
        private readonly PerformerService _performerService;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        /// <summary>
        /// Holds the DTO received from ViewParams; InitializeInternal makes it the Model.
        /// </summary>
        private PerformerDto _inputModel;
        private bool _isNameUnique;
        private ObservableRangeCollection<DynamicDictionaryItemDto> _machineTypes;

        public PerformerEditViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            PerformerService performerService,
            DynamicDictionaryService dynamicDictionaryService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _performerService = performerService;
            _dynamicDictionaryService = dynamicDictionaryService;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchMachineTypeByNameCommand => GetAsyncCommand(() => SearchMachineTypeByNameCommand, SearchMachineTypeByName);

        /// <summary>
        /// Read by the ServerUniqueRule on Name. Validate has to run after this changes for the
        /// rule to use the new value.
        /// </summary>
        public bool IsNameUnique
        {
            get => _isNameUnique;
            set
            {
                _isNameUnique = value;
                RaisePropertyChanged(() => IsNameUnique);
            }
        }

        [RequiredRule(Order = 0)]
        public PerformerType SelectedPerformerType
        {
            get => Model.Type;
            set => SetProperty(() => SelectedPerformerType, () => Model.Type, Model, value);
        }

        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
        [StringLengthRule(50, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                // SetProperty runs first so that ValidateNameUnique reads the new name. That check
                // is async void, so the setter returns before the server answers.
                SetProperty(() => Name, () => Model.Name, Model, value);
                ValidateNameUnique();
            }
        }

        [RequiredRule(Order = 0)]
        [NotNegativeRule(Order = 1)]
        public decimal? Capacity
        {
            get => Model.Capacity;
            set => SetProperty(() => Capacity, () => Model.Capacity, Model, value);
        }

        public ObservableRangeCollection<DynamicDictionaryItemDto> MachineTypes
        {
            get => _machineTypes;
            set
            {
                _machineTypes = value;
                RaisePropertyChanged(() => MachineTypes);
            }
        }

        public DynamicDictionaryItemDto MachineType
        {
            get => Model.MachineType;
            set
            {
                Model.MachineType = value;
                RaisePropertyChanged(() => MachineType);
            }
        }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<PerformerDto>(nameof(Id)))
            {
                _inputModel = ViewParams.Get<PerformerDto>(nameof(Id));
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Starts as unique so the ServerUniqueRule reports no error before the first server
            // answer arrives.
            IsNameUnique = true;
            if (_inputModel != null)
            {
                Model = _inputModel;
            }
            else
            {
                Name = ViewParams.Get<string>("AddNewSearch");
            }

            ValidateNameUnique();
            return true;
        }

        /// <summary>
        /// Stores the performer and copies its new id onto the model, which the window closes with.
        /// </summary>
        protected override async Task<bool> SaveModelAsync(BaseChildControl window)
        {
            Model.Id = (await _performerService.Save(Model)).Id;
            NavigationManager.ReloadData(this);

            return true;
        }

        /// <summary>
        /// An empty name skips the server call and counts as unique, leaving the required rule to
        /// report it. Otherwise the service is asked with the model id and the name. Validate then
        /// re-runs the Name rules against the new flag, and RaiseCanExecuteChanged updates which
        /// commands are available.
        /// </summary>
        private async void ValidateNameUnique()
        {
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true;
                Validate(() => Name);
                RaiseCanExecuteChanged();
                return;
            }

            IsNameUnique = await _performerService.NameUnique(Model.Id, Name);
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Skip 0 starts a new search and replaces MachineTypes, while any other Skip appends the
        /// page. For example, Skip 0 with Take 20 fills the list, and Skip 20 adds whatever the
        /// server returns for the next page. Returns whether the page had any items.
        /// </summary>
        private async Task<bool> SearchMachineTypeByName(SearchFilterModel filter)
        {
            var filterModel = new DynamicDictionaryItemFilter
            {
                DictionaryType = DynamicDictionaryType.MachineType,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
            };
            var result = await _dynamicDictionaryService.SearchItems(filterModel);
            if (filter.Skip == 0)
            {
                MachineTypes = new ObservableRangeCollection<DynamicDictionaryItemDto>(result);
            }
            else
            {
                MachineTypes.AddRange(result);
            }

            return result.Any();
        }
    }
}
