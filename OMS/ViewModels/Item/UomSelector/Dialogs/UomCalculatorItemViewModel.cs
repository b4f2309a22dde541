/*
 * Edits one row of the unit-of-measure calculator: a name, a count and a unit chosen from
 * AvailableUoms. Each successful change made through the expression-based SetProperty asks the
 * parent calculator to recompute its evaluated value, so the parent must be assigned before these
 * properties are set. On initialization, a row that has a base unit id picks the matching unit
 * from AvailableUoms, so that list has to be filled first.
 */
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Microsoft.VisualStudio.Threading;
using ViewParams = MireDex.Client.Utils.ViewParams;

namespace OMS.ViewModels.Item.UomSelector.Dialogs;

public class UomCalculatorItemViewModel : EditViewModel<UnitOfMeasureCalculatorItemDto>
{
    private ObservableCollection<UnitOfMeasureSetMeasureDto> _availableUoms;
    
    public UomCalculatorItemViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }
    
    private WeakReferenceEx<UomCalculatorViewModel> _parentViewModel;

    public UomCalculatorViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<UomCalculatorViewModel>(value);
    }

    public string Name { get => Model.Name; set => SetProperty(() => Name, () => Model.Name, Model, value); }
    
    [RequiredRule]
    public decimal? Count { get => Model.Count; set => SetProperty(() => Count, () => Model.Count, Model, value); }
    
    [RequiredRule]
    public UnitOfMeasureSetMeasureDto SelectedUom { get => Model.UnitOfMeasure; set => SetProperty(() => SelectedUom, () => Model.UnitOfMeasure, Model, value); }

    /// <summary>
    /// Uses the ref-based SetProperty overload, which this class does not override, so replacing
    /// the list does not trigger a parent recalculation.
    /// </summary>
    public ObservableCollection<UnitOfMeasureSetMeasureDto> AvailableUoms { get => _availableUoms; set => SetProperty(() => AvailableUoms, ref _availableUoms, value); }

    protected override bool SetProperty(
            Expression<Func<object>> firstExpression,
            Expression<Func<object>> secondExpression,
            object obj,
            object value,
            bool skipPropertyRaise = false,
            bool skipCanExecuteRaise = false)
    {
        var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

        if (result)
        {
            // The update task is not awaited, so the setter returns before the parent finishes
            // recomputing.
            ParentViewModel.UpdateEvaluatedValue(skipCanExecuteRaise).Forget();
        }

        return result;
    }

    protected override Task<bool> InitializeInternal()
    {
        // The base task is returned unawaited, so the unit lookup below runs as soon as the base
        // call hands back its task.
        var result = base.InitializeInternal();

        if (Model.BaseUnitOfMeasureId.HasValue)
        {
            if (AvailableUoms?.Count > 0)
            {
                // Written straight to the model, bypassing SetProperty, so the parent is not asked
                // to recompute; an id with no match leaves the unit null.
                Model.UnitOfMeasure = AvailableUoms.FirstOrDefault(x => x.Id == Model.BaseUnitOfMeasureId);
                RaisePropertyChanged(() => SelectedUom);
            }
        }
        
        return result;
    }
}
