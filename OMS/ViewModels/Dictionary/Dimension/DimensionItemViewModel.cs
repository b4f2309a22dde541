/*
 * Backs one editable value row of a dimension by wrapping a DimensionValueDto, with most setters
 * writing straight into Model through SetProperty. Model must be set before binding, because most
 * getters read Model without a null check. Value, ShortValue and SelectedUnitOfMeasure carry
 * validation rules, and each rule is switched off by a flag built from the parent's state and from
 * whether the row is empty. The parent DimensionViewModel is reached through a weak reference.
 * Edits that leave the row non-empty call back into the parent, and command refreshes go to the
 * parent as well. Two search commands fill the department choices and a paged unit-of-measure
 * list.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dictionary.Dimension
{
    public partial class DimensionItemViewModel : ValidationViewModel, ISelectableItemViewModel
    {
        private readonly UnitOfMeasureService _unitOfMeasureService;
        private readonly DepartmentService _departmentService;
        private bool _selected;

        /// <summary>
        /// The getter gives null both when no parent was ever assigned and when Target is null, so
        /// every use below goes through ?. or checks for null.
        /// </summary>
        private WeakReferenceEx<DimensionViewModel> _parentViewModel;
        private DimensionValueDto _model;

        /// <summary>
        /// Stays null until the first search; SearchUnitOfMeasure replaces it on page zero and
        /// appends to it on later pages.
        /// </summary>
        private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;
        private ObservableCollection<NameDto> _departments;

        public DimensionItemViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            MireDex.Client.Utils.ViewParams viewParams,
            UnitOfMeasureService unitOfMeasureService,
            DepartmentService departmentService)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _unitOfMeasureService = unitOfMeasureService;
            _departmentService = departmentService;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchUnitOfMeasureCommand =>
            GetAsyncCommand(() => SearchUnitOfMeasureCommand, SearchUnitOfMeasure);

        public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsByNameCommand =>
            GetAsyncCommand(() => SearchDepartmentsByNameCommand, SearchDepartmentsByName);

        /// <summary>
        /// The public setter and the explicit interface setter both go through
        /// SetSelectionInternal, so either path stores the flag and raises the change.
        /// </summary>
        public bool Selected { get => _selected; set => SetSelectionInternal(value); }
        bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelectionInternal(value); }

        public DimensionViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<DimensionViewModel>(value);
        }

        public DimensionValueDto Model
        {
            get => _model;
            set => SetProperty(() => Model, ref _model, value);
        }

        [RegularExpressionRule("^[0-9]*$", ErrorMessageCode = "v_onlyNumbersMessage")]
        public int? PriorityNumber => Model.PriorityNumber;

        public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures => _unitOfMeasures;

        public List<NameDescriptionDto> SelectedCategories => Model.Categories;

        public List<OMS.Models.Shared.Dictionaries.Brand.BrandDto> SelectedBrands => Model.Brands;

        public List<NameDescriptionDto> SelectedItemClasses => Model?.ItemClasses;

        public ObservableCollection<NameDto> Departments
        {
            get => _departments;
            set
            {
                _departments = value;
                RaisePropertyChanged(() => Departments);
            }
        }
        public NameDto SelectedDepartment { get => Model.Department; set => SetProperty(() => SelectedDepartment, () => Model.Department, Model, value); }

        /// <summary>
        /// Validation is off for drop-down dimension types and for empty rows. Typing "5" into an
        /// empty row makes IsEmpty false, so the parent's CheckEmptyItem runs. Clearing Value while
        /// ShortValue is also blank skips that call.
        /// </summary>
        [RegularExpressionRule("^[0-9]*$", ErrorMessageCode = "v_onlyNumbersMessage", IsDisableValidationProperty = "DisableValueValidation")]
        public string Value { get => Model.Value; set { SetProperty(() => Value, () => Model.Value, Model, value); if (!IsEmpty) ParentViewModel?.CheckEmptyItem(); } }

        /// <summary>
        /// Required only while the row is not empty, and the length rule runs after the required
        /// rule because of its Order.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = "IsEmpty")]
        [StringLengthRule(10, null, Order = 1)]

        public string ShortValue { get => Model.ShortValue; set { SetProperty(() => ShortValue, () => Model.ShortValue, Model, value); if (!IsEmpty) ParentViewModel?.CheckEmptyItem(); } }

        /// <summary>
        /// The unit is demanded only when the parent has a unit-of-measure set selected and the row
        /// has a value.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = "DisableUnitOfMeasureValidation")]
        public UnitOfMeasureDto SelectedUnitOfMeasure
        {
            get => Model.UnitOfMeasure;
            set => SetProperty(() => SelectedUnitOfMeasure, () => Model.UnitOfMeasure, Model, value);
        }

        public string Name => Model.Name;
        public bool OverrideName => Model.OverrideName;

        public string Description => Model.Description;
        public bool OverrideDescription => Model.OverrideDescription;

        public string ManufactureNumber => Model.ManufactureNumber;
        public bool Inactive
        {
            get => Model.Inactive;
            set => SetProperty(() => Inactive, () => Model.Inactive, Model, value);
        }

        public bool OverrideManufactureNumber => Model.OverrideManufactureNumber;

        /// <summary>
        /// Also true when there is no parent, because ?. yields null and the "is null" test then
        /// passes.
        /// </summary>
        public bool DisableUnitOfMeasureValidation => ParentViewModel?.SelectedUnitOfMeasureSet is null || IsEmpty;

        /// <summary>
        /// With no parent, the comparison of null to DropDown is false, so only IsEmpty decides.
        /// </summary>
        public bool DisableValueValidation => ParentViewModel?.SelectedType?.DimensionType == DimensionType.DropDown || IsEmpty;

        /// <summary>
        /// Is Dimension Value Model empty
        /// </summary>
        public bool IsEmpty => string.IsNullOrWhiteSpace(Value)
                               && string.IsNullOrWhiteSpace(ShortValue);

        public void SetSelectionInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected, false);
        }

        /// <summary>
        /// The parent is notified first so its commands re-check their state whenever this row
        /// changes.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            ParentViewModel?.RaiseCanExecuteChanged();
            base.RaiseCanExecuteChanged();
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            return true;
        }

        /// <summary>
        /// Never overwrites a unit that is already chosen, and does nothing without a parent to
        /// supply the default.
        /// </summary>
        private async Task TrySetBaseUom()
        {
            if (SelectedUnitOfMeasure is not null || ParentViewModel is null)
            {
                return;
            }

            SelectedUnitOfMeasure = await ParentViewModel.GetDefaultUnitOfMeasure();
        }

        /// <summary>
        /// Only the first page is served; a call with Skip 20 returns false without querying. The
        /// new filter copies only Search, so the whole match list comes back in one call and
        /// replaces Departments through its notifying setter.
        /// </summary>
        private async Task<bool> SearchDepartmentsByName(SearchFilterModel filter)
        {
            if (filter.Skip != 0)
            {
                return false;
            }
            var req = new SearchFilterModel
            {
                Search = filter.Search,
            };
            var result = await _departmentService.Search(req);
            Departments = new ObservableRangeCollection<NameDto>(result);
            return true;
        }

        /// <summary>
        /// Offers the units of the unit of measure set chosen on the parent dimension. Skip 0 starts
        /// a new list; later pages are appended, and an empty page ends the paging.
        /// </summary>
        private async Task<bool> SearchUnitOfMeasure(SearchFilterModel filter)
        {
            // The set id comes from the parent and is null when there is no parent or no set. For
            // example, Skip 0 and Take 20 with 20 hits builds a new list of 20 and returns true.
            // Skip 20 with no hits leaves the list as it was and returns false.
            var model = await _unitOfMeasureService.SearchBySetId(new OMS.Models.Shared.Filter.UnitOfMeasureFilter
            {
                UnitOfMeasureSetId = ParentViewModel?.SelectedUnitOfMeasureSet?.Id,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                _unitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(model);
            }
            else
            {
                _unitOfMeasures.AddRange(model);
            }

            // The field is assigned directly rather than through a property, so the change has to
            // be raised here by hand.
            RaisePropertyChanged(() => UnitOfMeasures);
            return model.Any();
        }
    }
}
