/*
 * Drives a step-by-step item selection wizard and returns the user's choices as a save model when
 * the window closes. InitializeInternal loads the item sets. ApplyItemSet then either lists the
 * set's configurations or runs the configurator straight away, and ApplyItemConfiguration runs it
 * for a chosen configuration. RunConfigurator builds one step view model per configurator step,
 * and InitSteps publishes them as Steps. Next, Prev, Skip and NavigateToCurrentStep move
 * CurrentStep and keep the _navigation history in step. Save turns InitialSteps into grouped save
 * steps through GetSteps and GetValues.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using OMS.Measurements.Models.ItemSelector;
using OMS.Measurements.Models.Navigation;
using OMS.Measurements.Services;
using OMS.Measurements.ViewModels.Enums;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models.SaleOrders.Save;
using OMS.Models.Measurements.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.ItemSelector;
using OMS.Models.Shared.Enums.SaleOrder.CreateRequirements;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.RelatedItem;
using OMS.Models.Shared.Item.Item.SubstitutedItem;
using OMS.Models.Shared.SaleOrder.CreateRequirements;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Measurements;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using OMS.Core.Providers;

namespace OMS.Measurements.ViewModels;

public class ItemSelectorViewModel : EditViewModel
{
    private readonly MeasurementService _measurementService;
    private readonly ItemService _itemService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    /// <summary>
    /// Visible steps: InitialSteps minus simple steps that the configurator resolves on its own.
    /// </summary>
    private ObservableCollection<IItemStepViewModelBase> _steps;
    /// <summary>
    /// Unfiltered step list; GetSteps reads this one so that hidden auto-resolved steps still reach
    /// the save model.
    /// </summary>
    private IList<IItemStepViewModelBase> _initialSteps;
    private IItemStepViewModelBase _currentStep;
    private ItemSelectorNavigationModel _itemSelectorNavigationModel;
    private bool _useUppercaseForManualStyle;
    private ItemSelectorStepTypes _currentStepType;
    private List<ItemSetShortDto> _itemSets;
    private ItemSetShortDto _selectedItemSet;
    private IList<NameDto> _itemConfigurations;
    private NameDto _selectedItemConfiguration;
    /// <summary>
    /// History of visited steps, oldest first; Prev pops the last entry and returns to the one
    /// before it.
    /// </summary>
    private List<IItemStepViewModelBase> _navigation = new ();

    public ItemSelectorViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        MeasurementService measurementService,
        ItemService itemService,
        CompanySettingsProvider companySettingsProvider) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _measurementService = measurementService;
        _itemService = itemService;
        _companySettingsProvider = companySettingsProvider;
    }

    public DelegateCommand NavigateToCurrentStepCommand
    {
        get
        {
            // The step to jump to comes in as the command parameter; the command is enabled
            // whenever Steps has been built.
            return GetCommand<DelegateCommand, IItemStepViewModelBase>(() => NavigateToCurrentStepCommand, NavigateToCurrentStep,
                _ => Steps != null);
        }
    }

    public SimpleAsyncDelegateCommand ApplyItemSetCommand
    {
        get
        {
            return GetAsyncCommand(() => ApplyItemSetCommand, ApplyItemSet, CanApplyItemSet);
        }
    }

    public SimpleAsyncDelegateCommand ApplyItemConfigurationCommand
    {
        get
        {
            return GetAsyncCommand(() => ApplyItemConfigurationCommand, ApplyItemConfiguration, CanApplyItemConfiguration);
        }
    }

    public SimpleAsyncDelegateCommand NextCommand
    {
        get
        {
            return GetAsyncCommand(() => NextCommand, Next, CanNext);
        }
    }

    public DelegateCommand PrevCommand
    {
        get
        {
            return GetCommand(() => PrevCommand, Prev, CanPrev);
        }
    }

    public SimpleAsyncDelegateCommand SkipCommand
    {
        get
        {
            return GetAsyncCommand(() => SkipCommand, Skip, CanSkip);
        }
    }
    public ItemSelectorStepTypes CurrentStepType
    {
        get => _currentStepType;
        set => SetProperty(() => CurrentStepType, ref _currentStepType, value);
    }

    public ObservableCollection<IItemStepViewModelBase> Steps
    {
        get => _steps;
        set => SetProperty(() => Steps, ref _steps, value);
    }

    public IList<IItemStepViewModelBase> InitialSteps => _initialSteps;

    /// <summary>
    /// The setter appends to _navigation only on the first assignment or a forward move. Example
    /// with steps A, B, C: setting A gives [A], then setting C gives [A, C]. Setting B afterwards
    /// is a backward move, so nothing is appended.
    /// </summary>
    public IItemStepViewModelBase CurrentStep
    {
        get => _currentStep;
        set
        {
            if (_currentStep == null && value != null)
            {
                _navigation.Add(value);
            }

            if (_currentStep != null && value != null)
            {
                var currentIndex = Steps.IndexOf(_currentStep);
                var newStepIndex = Steps.IndexOf(value);

                if (currentIndex < newStepIndex)
                {
                    _navigation.Add(value);
                }
            }

            if (SetProperty(() => CurrentStep, ref _currentStep, value))
            {
                // The newly current step is told to re-raise IsLastItem so bindings on it refresh.
                CurrentStep?.RaisePropertyChanged<bool>(() => CurrentStep.IsLastItem);
            }
        }
    }

    public List<ItemSetShortDto> ItemSets
    {
        get => _itemSets;
        set => SetProperty(() => ItemSets, ref _itemSets, value);
    }

    public ItemSetShortDto SelectedItemSet
    {
        get => _selectedItemSet;
        set => SetProperty(() => SelectedItemSet, ref _selectedItemSet, value);
    }

    public IList<NameDto> ItemConfigurations
    {
        get => _itemConfigurations;
        set => SetProperty(() => ItemConfigurations, ref _itemConfigurations, value);
    }
    public NameDto SelectedItemConfiguration
    {
        get => _selectedItemConfiguration;
        set => SetProperty(() => SelectedItemConfiguration, ref _selectedItemConfiguration, value);
    }

    public IList<SetDimensionsModel> ValueSets { get; set; }

    public bool CanMultiSelectValues { get; set; }

    public SelectionMode SelectionMode { get; set; }

    public bool HasRequirements { get; set; }

    public bool UseUppercaseForManualStyle
    {
        get => _useUppercaseForManualStyle;
        set => SetProperty(() => UseUppercaseForManualStyle, ref _useUppercaseForManualStyle, value);
    }

    /// <summary>
    /// Clears selections in every later step that belongs to the same item set as the working step.
    /// Unless hasSelectedItems is set, each cleared step then re-checks its values with no previous
    /// steps. The method always returns true.
    /// </summary>
    public async Task<bool> Unselect(IItemStepViewModelBase selectedStep = null, bool hasSelectedItems = false)
    {
        var workingStep = selectedStep ?? CurrentStep;

        var workingStepIndex = Steps.IndexOf(workingStep);

        for (var i = workingStepIndex + 1; i < Steps.Count; i++)
        {
            if (Steps[i].SelectedItemSetId == workingStep.SelectedItemSetId)
            {
                Steps[i].UnselectAll();

                if (!hasSelectedItems)
                {
                    await Steps[i].CheckValues(null);
                }
            }
        }

        // Assigns the backing field directly, so _navigation is not touched and no change
        // notification is raised.
        if (workingStep != CurrentStep)
        {
            _currentStep = workingStep;
        }

        return true;
    }
    protected override void InitViewParamsInternal()
    {
        _itemSelectorNavigationModel = ViewParams.Get<ItemSelectorNavigationModel>("InputParameter");
    }

    /// <summary>
    /// Hides each SimpleItemStepViewModel whose AutoResolveStepBy is anything but NotResolved. All
    /// other steps stay visible in their original order.
    /// </summary>
    protected void InitSteps(IList<IItemStepViewModelBase> steps)
    {
        _initialSteps = steps;

        Steps = new ObservableCollection<IItemStepViewModelBase>(
            steps.Where(x => (x is not SimpleItemStepViewModel
                                 || ((SimpleItemStepViewModel)x).Model.AutoResolveStepBy ==
                                     AutoResolveDimensionBy.NotResolved)));
    }

    protected override async Task<bool> InitializeInternal()
    {
        var itemSets = _itemSelectorNavigationModel.ItemSetShortModels;
        // The sale order hands no sets: the configured ones are offered, as the door measurements' set search offers them.
        if (itemSets == null || itemSets.Count == 0)
        {
            itemSets = await _itemService.SearchItemsSetsAsync(new ItemSetFilter { OnlyConfiguredSets = true });
        }

        // Removes duplicate sets by Id, keeping the first occurrence of each Id.
        ItemSets = itemSets.GroupBy(x => ((BaseDto)x).Id)
            .Select(c => c.First())
            .ToList();

        var configuration = await _companySettingsProvider.Get();

        HasRequirements = configuration.HasRequirements;

        var result = await base.InitializeInternal();

        // A single set is selected and applied without user input. In that case the base result is
        // ignored, and the method returns true only when the set's ItemConfigurations list is
        // non-null and empty. A null list gives null == 0, which is false.
        if (ItemSets.Count == 1)
        {
            var itemSetToSelect = ItemSets.First();
            SelectedItemSet = itemSetToSelect;

            await ApplyItemSet();

            return itemSetToSelect.ItemConfigurations?.Count == 0;
        }

        return result;
    }

    protected override bool CanSave(BaseChildControl window)
    {
        // Every required step must have a selection. A null Steps gives null == true, which is
        // false. An empty Steps passes, because All over nothing is true.
        var canSave = Steps?.Where(x => x.Required).All(x => x.HasSelectedItems) == true;

        return canSave && base.CanSave(window);
    }

    private async Task<bool> CheckItemConfiguration()
    {
        // Stores the set's configurations for the configuration list; a null or empty result
        // counts as "no configurations".
        ItemConfigurations = await _itemService.GetItemConfigurations((long)SelectedItemSet.Id);

        return ItemConfigurations?.Count > 0;
    }

    private async Task RunConfigurator()
    {
        // A null model leaves the current steps, value sets and selection settings unchanged.
        var model = await _measurementService.InitConfigurationMasterAsync(new InitBaseItemConfigurationModel
        {
            Id = (long)SelectedItemSet.Id,
            ItemConfigurationId = SelectedItemConfiguration?.Id,
            SkipRequirements = _itemSelectorNavigationModel.SkipRequirements,
            HasJambsRequirements = _itemSelectorNavigationModel.HasJambsRequirements,
        });

        if (model != null)
        {
            var steps = new List<IItemStepViewModelBase>();

            foreach (var step in model.Steps)
            {
                IItemStepViewModelBase dimensionItemViewModel = null;

                // Step types map to view models this way: Variation uses
                // ItemVariableStepViewModel, ManualStyle uses ManualStyleViewModel, and every
                // other type uses SimpleItemStepViewModel.
                if (step.StepType is not ConfigurationMasterStepType.Variation and not ConfigurationMasterStepType.ManualStyle)
                {
                    dimensionItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<SimpleItemStepViewModel>();
                    dimensionItemViewModel.ParentViewModel = this;
                }
                else if (step.StepType == ConfigurationMasterStepType.ManualStyle)
                {
                    dimensionItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ManualStyleViewModel>();
                    dimensionItemViewModel.ParentViewModel = this;
                }
                else
                {
                    dimensionItemViewModel =
                        DependencyLocatorBase.DependencyContainer.Resolve<ItemVariableStepViewModel>();
                    dimensionItemViewModel.ParentViewModel = this;
                }

                if (step.StepType == ConfigurationMasterStepType.Dimension && step.DimensionValues != null)
                {
                    dimensionItemViewModel.Map(step, step.DimensionValues);
                }

                if (step.StepType == ConfigurationMasterStepType.Variation)
                {
                    // Reading SelectedItemSetId.Value throws InvalidOperationException when the
                    // step has no item set. The same precondition holds for the substituted and
                    // related item lookups below.
                    var variationData = await _itemService.GetVariationByItemId(step.SelectedItemSetId.Value, true, true);

                    dimensionItemViewModel.Map(step, variationData);
                }


                if (step.StepType == ConfigurationMasterStepType.SubstitutedItems)
                {
                    var substitutedItems = await _itemService.GetSubstitutedItems(step.SelectedItemSetId.Value, true);

                    dimensionItemViewModel.Map(step,
                        substitutedItems?
                            .Cast<IStepValue>()
                            .ToList());
                }

                if (step.StepType == ConfigurationMasterStepType.RelatedItems)
                {
                    var relatedItems = await _itemService.GetRelatedItems(step.SelectedItemSetId.Value, true);

                    dimensionItemViewModel.Map(step,
                        relatedItems?
                            .Cast<IStepValue>()
                            .ToList());
                }

                if (step.StepType == ConfigurationMasterStepType.ManualStyle)
                {
                    var value = new ManualStyleModel();
                    // A manual style step starts with a single empty ManualStyleModel as its only
                    // value.
                    dimensionItemViewModel.Map(step, new[] { value });
                }

                if (step.StepType == ConfigurationMasterStepType.General
                    && step.NotResolvedItemSets != null
                    && step.NotResolvedItemSets != null)
                {
                    dimensionItemViewModel.Map(step, step.NotResolvedItemSets);
                }

                // Each step is initialized before CanAdd is read, and steps reporting CanAdd false
                // are dropped from the wizard.
                await dimensionItemViewModel.Initialize();

                if (dimensionItemViewModel.CanAdd)
                {
                    steps.Add(dimensionItemViewModel);
                }
            }

            InitSteps(steps);

            ValueSets = model.ValueSets;
            CanMultiSelectValues = model.CanMultiSelectValues;

            // Starts the wizard at the first visible step; through the setter this also records it
            // in _navigation.
            if (Steps.Any())
            {
                CurrentStep = Steps.First();
            }

            SelectionMode = SelectionMode.Single;
        }
    }

    private async Task Next()
    {
        // Candidates are all steps after the current one. Example: with the current step at index
        // 1, the search starts at index 2.
        var index = Steps.IndexOf(CurrentStep) + 1;

        var nextSteps = Steps
            .Skip(index)
            .ToList();

        IItemStepViewModelBase nextStep = null;

        foreach (var step in nextSteps)
        {
            // Takes the first later step whose item set and general step are compatible with the
            // last resolved General step. Steps in between are passed over.
            if (CanNext(step))
            {
                nextStep = step;
                break;
            }
        }

        // No reachable step remains, so only the command states are refreshed.
        if (nextStep == null)
        {
            RaiseCanExecuteChanged();
            return;
        }

        // The previous steps run up to and including the current step. Example: with the current
        // step at index 1, Take(2) yields Steps[0] and Steps[1].
        var prevSteps = Steps
            .Take(index)
            .ToList();

        if (nextStep != null)
        {
            await nextStep.CheckValues(prevSteps);
        }

        CurrentStep = nextStep;

        // Other later steps of the same item set also re-check their values against the same
        // previous steps, so they reflect the choices made so far.
        var sameSteps = nextSteps.Where(x => x != nextStep && x.SelectedItemSetId == nextStep?.SelectedItemSetId)
            .ToList();

        foreach (var same in sameSteps)
        {
            await same.CheckValues(prevSteps);
        }

        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Decides whether a later step may be visited, given the branch picked in the most recent
    /// General step with a selection, up to the current step. General steps are always reachable.
    /// </summary>
    private bool CanNext(IItemStepViewModelBase itemStepViewModelBase)
    {
        if (itemStepViewModelBase.StepType == ConfigurationMasterStepType.General)
        {
            return true;
        }

        var index = Steps.IndexOf(CurrentStep) + 1;

        var prevStep = Steps
            .Take(index)
            .ToList()
            .LastOrDefault(c => c.StepType == ConfigurationMasterStepType.General
                                && c.Values.Any(d => d.IsSelected));

        if (prevStep != null)
        {
            // Calls SelectRight on that General step before its SelectedItemSetId is read below.
            prevStep.SelectRight();

            if (prevStep.SelectedItemSetId == null)
            {
                throw new InvalidOperationException("SelectedItemSetId cant be null");
            }

            if (prevStep.SelectedItemSetId == itemStepViewModelBase.SelectedItemSetId
                && prevStep.GeneralStepId == itemStepViewModelBase.GeneralStepId)
            {
                return true;
            }

            // The step belongs to the same General step but to an item set that was not chosen, so
            // it is skipped. Example: General step G picked set 5, so a G step for set 7 returns
            // false.
            if (prevStep.GeneralStepId == itemStepViewModelBase.GeneralStepId
                && prevStep.SelectedItemSetId != itemStepViewModelBase.SelectedItemSetId)
            {
                return false;
            }
        }

        return true;
    }

    private bool CanNext()
    {
        if (Steps != null && CurrentStep != null)
        {
            // A required step blocks Next until something is selected. Optional steps never block
            // it.
            if (!CurrentStep.Required || (CurrentStep.Required && CurrentStep.HasSelectedItems))
            {
                var index = Steps.IndexOf(CurrentStep) + 1;

                // The current step must not be the last one. Example: with 4 steps and the current
                // step at index 3, index 4 is not less than 4, so the result is false.
                if (index < Steps?.Count)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void Prev()
    {
        // Needs at least two history entries, which CanPrev guarantees. Setting CurrentStep to the
        // earlier step is a backward move, so the setter does not append it again.
        var previousStep = _navigation[_navigation.Count - 2];

        _navigation.Remove(_navigation[_navigation.Count - 1]);

        CurrentStep = previousStep;

        RaiseCanExecuteChanged();
    }

    private bool CanPrev()
    {
        return _navigation.Count > 1;
    }

    private bool CanSkip()
    {
        // Only optional steps can be skipped, and skipping moves forward exactly like Next.
        return CurrentStep != null && !CurrentStep.Required && CanNext();
    }

    private async Task Skip()
    {
        await Next();
    }

    private bool CanApplyItemSet()
    {
        return SelectedItemSet != null;
    }

    private bool CanApplyItemConfiguration()
    {
        return SelectedItemConfiguration != null;
    }

    private async Task ApplyItemSet()
    {
        // CurrentStepType marks the phase. It is set to ItemNoConfiguration while loading, then to
        // Default once the configurator steps are built, or to ConfigurationList when the set has
        // configurations to choose from.
        CurrentStepType = ItemSelectorStepTypes.ItemNoConfiguration;

        var hasData = await CheckItemConfiguration();

        if (hasData == false)
        {
            await RunConfigurator();

            CurrentStepType = ItemSelectorStepTypes.Default;
        }
        else
        {
            CurrentStepType = ItemSelectorStepTypes.ConfigurationList;
        }
    }

    private async Task ApplyItemConfiguration()
    {
        // Runs the configurator with SelectedItemConfiguration, which is passed as
        // ItemConfigurationId.
        CurrentStepType = ItemSelectorStepTypes.ItemConfiguration;

        await RunConfigurator();

        CurrentStepType = ItemSelectorStepTypes.Default;
    }

    private ResolvedRequirementConfigurationSaveModel GetSaveModel()
    {
        // Combines the selected set and configuration, the customer and order from the navigation
        // parameter, and the grouped steps into one draft.
        var data = new ResolvedRequirementConfigurationDraftSaveModel
        {
            ItemSetId = (long)SelectedItemSet.Id,
            ItemConfigurationId = SelectedItemConfiguration?.Id,
            CustomerId = _itemSelectorNavigationModel.CustomerId,
            OrderId = (long)_itemSelectorNavigationModel.SaleOrderId,

            Steps = GetSteps()
        };

        return data;
    }

    /// <summary>
    /// Jumps directly to a step and rebuilds the history as every step up to and including it.
    /// Example: jumping to index 2 gives [S0, S1, S2], so Prev then goes to S1.
    /// </summary>
    private void NavigateToCurrentStep(IItemStepViewModelBase stepViewModel)
    {
        var index = Steps.IndexOf(stepViewModel);

        _navigation = new List<IItemStepViewModelBase>(Steps.Take(index + 1));

        // Bypasses the setter so its forward-move logic cannot add a second entry to the rebuilt
        // history. Notifications are raised by hand below.
        _currentStep = stepViewModel;

        RaisePropertyChanged(() => CurrentStep, skipCanExecuteRaise: false);

        CurrentStep.RaisePropertyChanged<bool>(() => CurrentStep.IsLastItem);

        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Folds steps into save entries, one entry per run of consecutive steps that share an item
    /// set. Example: steps with sets 5, 5, 7, 5 produce three entries, for sets 5, 7 and 5. Each
    /// entry's ResolvedStepIds comes only from the first step of its run.
    /// </summary>
    private IList<ResolvedRequirementConfigurationStepSaveModel> GetSteps()
    {
        var steps = new List<ResolvedRequirementConfigurationStepSaveModel>();

        // Keeps steps that have a selection, auto-resolved simple steps and every manual style
        // step, in their original order.
        var sourceSteps = InitialSteps
            .Where(c => c.HasSelectedItems
                        || ((c is SimpleItemStepViewModel x)
                            && x.Model.AutoResolveStepBy !=
                            AutoResolveDimensionBy
                                .NotResolved)
                        || c is ManualStyleViewModel)
            .ToList();

        var selectedItemSetId = SelectedItemSet.Id;

        ResolvedRequirementConfigurationStepSaveModel currentSaveStep = null;

        foreach (var step in sourceSteps)
        {
            // A step with no item set becomes its own entry, carrying its manual style value (null
            // if it is not a ManualStyleViewModel). Resetting selectedItemSetId makes the next
            // step with a set open a new entry.
            if (step.SelectedItemSetId == null)
            {
                currentSaveStep = new ResolvedRequirementConfigurationStepSaveModel
                {
                    ItemSetId = null,
                    GeneralStepId = step.GeneralStepId,
                };

                selectedItemSetId = default;

                var manualStyle = (step as ManualStyleViewModel)?.ValueModel;

                currentSaveStep.ManualStyleModels = new List<ManualStyleModel> { manualStyle };

                steps.Add(currentSaveStep);

                continue;
            }

            // The currentSaveStep null check makes the first step always open an entry, even
            // though selectedItemSetId starts as the selected set's Id.
            if (selectedItemSetId != step.SelectedItemSetId || currentSaveStep == null)
            {
                selectedItemSetId = step.SelectedItemSetId;

                currentSaveStep = new ResolvedRequirementConfigurationStepSaveModel
                {
                    ItemSetId = selectedItemSetId,
                    GeneralStepId = step.GeneralStepId
                };

                if (step.GeneralStepId != null)
                {
                    currentSaveStep.ResolvedStepIds = new List<long> { step.GeneralStepId.Value };
                }

                steps.Add(currentSaveStep);
            }

            var selectedSteps = new[] { step };

            // Enum-backed dimension steps are excluded here with skipEnums; their selection is
            // saved as EnumStyleModels further down.
            var dimensionValues = GetValues(selectedSteps, selectedItemSetId, x => x.Id.Value, ConfigurationMasterStepType.Dimension, true);

            if (dimensionValues.Count > 0)
            {
                currentSaveStep.ResolvedDimensionValues = currentSaveStep.ResolvedDimensionValues ??
                                                          new List<long>();
                currentSaveStep.ResolvedDimensionValues.AddRange(dimensionValues);
            }
            else
            {
                // A step with no dimension ids that the configurator resolves on its own saves its
                // AutoResolveStepBy rule instead.
                if (step is SimpleItemStepViewModel simpleItemStepViewModel &&
                    simpleItemStepViewModel.Model.AutoResolveStepBy != AutoResolveDimensionBy.NotResolved)
                {
                    currentSaveStep.AutoResolveStepBy = simpleItemStepViewModel.Model.AutoResolveStepBy;
                }
            }

            var variations = GetValues(selectedSteps, selectedItemSetId, x => x.Name,
                ConfigurationMasterStepType.Variation);

            if (variations.Count > 0)
            {
                // Each list on the save entry is created only when there is something to add, so
                // categories without values stay null.
                currentSaveStep.ItemVariations = currentSaveStep.ItemVariations ?? new List<string>();
                currentSaveStep.ItemVariations.AddRange(variations);
            }

            var relatedItems = GetValues(selectedSteps, selectedItemSetId, x => x.Model.Id.Value,
                ConfigurationMasterStepType.RelatedItems);

            if (relatedItems.Count > 0)
            {
                currentSaveStep.RelatedItems = currentSaveStep.RelatedItems ?? new List<long>();
                currentSaveStep.RelatedItems.AddRange(relatedItems);
            }

            var substutitedItems = GetValues(selectedSteps, selectedItemSetId, x => x.Model.Id.Value,
                ConfigurationMasterStepType.SubstitutedItems);

            if (substutitedItems.Count > 0)
            {
                currentSaveStep.SubstitutedItems = currentSaveStep.SubstitutedItems ?? new List<long>();
                currentSaveStep.SubstitutedItems.AddRange(substutitedItems);
            }

            // Each enum-backed dimension step with a selection yields its EnumName and the first
            // selected value's Id, cast to int?.
            var styleModels = selectedSteps
                .Where(x => x.StepType == ConfigurationMasterStepType.Dimension
                            && x.Values.Any(v => v.IsSelected) && !string.IsNullOrWhiteSpace(x.EnumName))
                .Select(x => new EnumStyleModel
                {
                    Name = x.EnumName,
                    Value = x.Values.FirstOrDefault(v => v.IsSelected)?.Id == null
                        ? null
                        : (int?)x.Values.FirstOrDefault(v => v.IsSelected)?.Id
                })
                .ToList();

            if (styleModels.Count > 0)
            {
                currentSaveStep.EnumStyleModels = currentSaveStep.EnumStyleModels ?? new List<EnumStyleModel>();
                currentSaveStep.EnumStyleModels.AddRange(styleModels);
            }

            // Manual style steps that have an item set add their value model to the current entry;
            // steps without a set were saved separately above.
            var manualStyles = selectedSteps.Where(x => x.StepType == ConfigurationMasterStepType.ManualStyle)
                .Select(x => (x as ManualStyleViewModel)?.ValueModel).ToList();

            if (manualStyles.Count > 0)
            {
                currentSaveStep.ManualStyleModels = currentSaveStep.ManualStyleModels ?? new List<ManualStyleModel>();
                currentSaveStep.ManualStyleModels.AddRange(manualStyles);
            }
        }

        return steps;
    }

    /// <summary>
    /// Collects the selected values of steps that have selections and match the given type and item
    /// set. With skipEnums, steps that have an EnumName are left out. Each selected value is then
    /// projected through selector.
    /// </summary>
    private IList<TResult> GetValues<TResult>(IEnumerable<IItemStepViewModelBase> steps,
        long? selectedItemSetId,
        Func<ItemStepValueViewModel<IStepValue>, TResult> selector,
        ConfigurationMasterStepType stepType, bool skipEnums = false)
    {
        var itemStepValueViewModels = steps
            .Where(c => c.HasSelectedItems
                        && c.StepType == stepType
                        && c.SelectedItemSetId == selectedItemSetId
                        && (!skipEnums || string.IsNullOrWhiteSpace(c.EnumName)))
            .SelectMany(c => c.Values)
            .Where(c => c.IsSelected);

        return itemStepValueViewModels.Select(selector).ToList();
    }
    protected override async Task<bool> Save(BaseChildControl window)
    {
        // The save model is handed back as the close result. Nothing is persisted here, and the
        // method always reports success.
        var data = GetSaveModel();

        NavigationManager.CloseWindow(window, new CloseParameter { Result = data });

        return true;
    }
}
