/*
 * Edits one custom setting of a unit-of-measure set item: a measure picked from a supplied list, a
 * From–To range and a step size. Map must run first, because it installs the model and the measure
 * list that every property reads. The chosen measure is kept in a field and its id is copied into
 * the model. The other values are read and written directly on the model, and validation
 * attributes tie each rule to IsEmpty and the step's upper bound to the range.
 */
using OMS.Attributes;
using OMS.Shared.Common;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Validation;
using ViewParams = MireDex.Client.Utils.ViewParams;

namespace OMS.ViewModels.Item.UomSelector;

public class CustomSettingItemViewModel : EditViewModel<UnitOfMeasureSetMeasureItemCustomSettingDto>
{
    private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasureMeasures;
    private UnitOfMeasureDto _selectedMeasure;
    
    public CustomSettingItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        Core.Navigation.NavigationManager navigationManager,
        Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger) { }

    /// <summary>
    /// Held through a weak-reference wrapper; the getter returns null until a parent is assigned.
    /// </summary>
    private WeakReferenceEx<ItemEditViewModel> _parentViewModel;
    public ItemEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ItemEditViewModel>(value);
    }
    
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
    [NumericRangeRule(Order = 1, MaxValueOppositeProperty = nameof(StepSizeMaxValue), MinValue = 0.001, ErrorMessagePattern = "Increment should be in the range of {0} to {1}.")]
    public decimal? StepSize { get => Model.StepSize; set => SetProperty(() => StepSize, () => Model.StepSize, Model, value); }

    /// <summary>
    /// Upper bound for StepSize. A positive, increasing range gives its width, e.g. From 2, To 10
    /// gives 8. Otherwise a positive To alone is the bound, e.g. To 5 gives 5, even when From is
    /// 10. With no positive To, decimal.MaxValue leaves the step unbounded above.
    /// </summary>
    public decimal StepSizeMaxValue
    {
        get
        {
            if (From.HasValue && To.HasValue && From.Value > 0 && To.Value > 0 && To.Value > From.Value)
            {
                return To.Value - From.Value;
            }

            if (To.HasValue && To.Value > 0)
            {
                return To.Value;
            }
            
            return decimal.MaxValue;
        }
    }
    
    #region PriceRange

    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.",
        IsDisableValidationProperty = nameof(IsEmpty))]
    public decimal? From { get => Model.From; set => SetProperty(() => From, () => Model.From, Model, value); }
    
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = nameof(IsEmpty))]
    [GreaterOrEqualsThanValueNumericRule(Order = 2, OppositeProperty = nameof(From), ComparisonType = ComparisonType.GreaterOrEqual)]
    public decimal? To { get => Model.To; set => SetProperty(() => To, () => Model.To, Model, value); }
    
    #endregion

    /// <summary>
    /// Setting null stores id 0 in the model, so a cleared selection is saved as 0 rather than
    /// keeping the previous id.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
    public UnitOfMeasureDto SelectedMeasure { get => _selectedMeasure; set { SetProperty(() => SelectedMeasure, ref _selectedMeasure, value); Model.UnitOfMeasureSetMeasureId = value?.Id ?? 0; } }

    /// <summary>
    /// True only when all four inputs are null; the validation rules above name it as their
    /// disabling property.
    /// </summary>
    public bool IsEmpty => SelectedMeasure == null && StepSize == null &&
                           From == null && To == null;

    public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasureMeasure => _unitOfMeasureMeasures;
    
    public void Map(UnitOfMeasureSetMeasureItemCustomSettingDto model, IList<UnitOfMeasureDto> list)
    {
        Model = model;
        _unitOfMeasureMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(list);
        RaisePropertyChanged(() => UnitOfMeasureMeasure);
        // Assigns the field directly, bypassing the setter, so the model's stored id is not
        // rewritten; when no entry matches, including when the model is null, the selection is
        // null.
        _selectedMeasure = UnitOfMeasureMeasure.FirstOrDefault(c => c.Id == Model?.UnitOfMeasureSetMeasureId);
        RaisePropertyChanged(() => SelectedMeasure);
    }
}
