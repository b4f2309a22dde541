/*
 * Edit row for one preselected measure of a unit-of-measure set: a name, a coefficient (Value maps
 * to Model.Coef) and a parent unit picked from UnitOfMeasureSets. Map builds the candidate list,
 * assigns the DTO and restores the selection from Model.ParentId. Any edit of Name, Value or
 * SelectedSet revalidates the fields and calls RaiseCanExecuteChanged on the grandparent editor,
 * so ParentViewModel and its own parent must be set first. The calculator command opens a dialog,
 * and an accepted result writes the coefficient and calculator items back into the DTO.
 */
namespace OMS.ViewModels.Item
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using MireDex.Client.Commands;
    using MireDex.Client.Utils;
    using OMS.Attributes;
    using OMS.Navigation;
    using OMS.UnitOfMeasure.Models;
    using OMS.Utils;
    using OMS.Utils.Helpers.Messenger;
    using OMS.View.Core.Models;
    using OMS.ViewModels.Core.Attributes;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;
    using OMS.ViewModels.Item.UomSelector.Dialogs;
    using OMS.Shared.Common;

    public class PreselectedValueItemViewModel : EditViewModel<UnitOfMeasureSetMeasureDto>
    {
        /// <summary>
        /// Kept only so OpenCalculator can show the calculator dialog.
        /// </summary>
        private readonly NavigationExplorer _navigationExplorer;
        private UnitOfMeasureDto _selectedSet;
        private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasureSets;
        private WeakReferenceEx<ItemEditViewModel> _parentViewModel;

        public PreselectedValueItemViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, NavigationExplorer navigationExplorer, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
        }

        /// <summary>
        /// No can-execute delegate is given, so the command is always enabled.
        /// </summary>
        public DelegateCommand OpenCalculatorCommand =>
            GetCommand((() => OpenCalculatorCommand),
            OpenCalculator,
            null);

        public ItemEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemEditViewModel>(value);
        }

        public long? Id => Model.Id;


        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
        [StringLengthRule(255, null, Order = 1)]
        public string Name { get => Model.Name; set { SetProperty(() => Name, () => Model.Name, Model, value); UpdateByValue(Value); } }
        public string Description => Model.Description;

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
        [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = nameof(IsEmpty))]
        public decimal? Value { get => Model.Coef; set { SetProperty(() => Value, () => Model.Coef, Model, value); UpdateByValue(value); } }
        public bool IsDefault => Model.IsDefault;
        public bool IsCased => Model.IsCased;
        public bool IsUsed => Model.IsUsed;

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
        public UnitOfMeasureDto SelectedSet { get => _selectedSet; set { SetProperty(() => SelectedSet, ref _selectedSet, value); UpdateBySelectedSet(value); } }
        /// <summary>
        /// A whitespace-only name counts as empty here.
        /// </summary>
        public bool IsEmpty => string.IsNullOrWhiteSpace(Name) && Value == null && SelectedSet == null;
        public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasureSets { get => _unitOfMeasureSets; set => SetProperty(() => UnitOfMeasureSets, ref _unitOfMeasureSets, value); }

        public void Map(IList<UnitOfMeasureDto> list, UnitOfMeasureSetMeasureDto model)
        {
            // The model's own id is removed so it cannot become its own parent. For example, list
            // ids 1, 2, 3 with model Id 2 give candidates 1 and 3, while a new model without an Id
            // keeps all three.
            if (model?.Id != null)
            {
                UnitOfMeasureSets = new ObservableRangeCollection<UnitOfMeasureDto>( list.Where(x => x.Id != model.Id).ToList() );
            }
            else
            {
                UnitOfMeasureSets = new ObservableRangeCollection<UnitOfMeasureDto>(list);
            }
            
            Model = model;

            // The backing field is written directly, so the setter logic does not run twice. If
            // ParentId matches no candidate, the selection is null and the next call clears the
            // DTO's ParentId and Abbreviation.
            _selectedSet = UnitOfMeasureSets.FirstOrDefault(c => c.Id == Model?.ParentId);

            UpdateBySelectedSet(_selectedSet);

            // Needed because the field was assigned without the setter, which would otherwise
            // raise the notification.
            RaisePropertyChanged(() => SelectedSet);
        }

        private void OpenCalculator()
        {
            // The current unit and any earlier calculator items reach the dialog through these
            // shared ViewParams keys.
            ViewParams["InitUnitOfMeasureModel"] = SelectedSet;

            // InputParameter is written only when earlier items exist; with null or empty items
            // the key is left as it was.
            if (Model.CalculatorItems?.Count > 0)
            {
                ViewParams["InputParameter"] = Model.CalculatorItems;
            }

            var result = _navigationExplorer.ShowUomCalculator();

            // A null or false dialog result, or a missing UomCalculatorResult, leaves the model
            // untouched.
            if (result.Result.HasValue)
            {
                if (result.Result.Value && result.HasOutputResult<UomCalculatorResult>())
                {
                    var output = result.GetOutputResult<UomCalculatorResult>();

                    // Coef is written to the DTO directly, so the validation step and the Value
                    // notification are performed here by hand.
                    Model.Coef = output.Value;

                    UpdateByValue(Model.Coef);

                    RaisePropertyChanged(() => Value);

                    // The returned items are stored so the next opening of the calculator starts
                    // from them.
                    Model.CalculatorItems = output.Items;
                }
            }
        }

        /// <summary>
        /// The argument is unused. All three fields are revalidated together because each one's
        /// rules depend on IsEmpty, which reads all three.
        /// </summary>
        private void UpdateByValue(decimal? value)
        {
            Validate(() => Name);
            Validate(() => Value);
            Validate(() => SelectedSet);

            ParentViewModel.ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// With no Model yet, for example when SelectedSet is set before Map, nothing is written or
        /// validated.
        /// </summary>
        private void UpdateBySelectedSet(UnitOfMeasureDto value)
        {
            if (Model != null)
            {
                Model.Abbreviation = value?.Abbreviation;
                Model.ParentId = value?.Id;

                Validate(() => Name);
                Validate(() => Value);

                ParentViewModel.ParentViewModel.RaiseCanExecuteChanged();
            }
        }
    }
}
