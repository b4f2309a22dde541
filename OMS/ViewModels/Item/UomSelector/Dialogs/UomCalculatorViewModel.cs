/*
 * Backs a dialog that turns three dimension entries into one value through the remote
 * unit-of-measure service. InitViewParamsInternal reads an optional list of items and a required
 * unit of measure from the view parameters. InitializeInternal then loads that unit's measure set,
 * builds one item view model per passed item, or per default name when none were passed, and
 * computes the first value. UpdateEvaluatedValue calls CalculateVolume only when exactly three
 * items all validate, and otherwise uses zero. Save closes the window with the value and the item
 * models, and CanSave allows it only for a positive value with no errors.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Remote.Services;
using OMS.UnitOfMeasure.Models;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Item.UomSelector.Dialogs
{
    public class UomCalculatorViewModel : ValidationViewModel
    {
        private const string TypeName = "Length";
        /// <summary>
        /// Default item names, used when no items are passed in. Their order fixes which item
        /// becomes Items[0], [1] and [2] in the CalculateVolume call.
        /// </summary>
        private static readonly List<string> Names = new List<string> { "Length", "Width", "Height" };

        private IList<UnitOfMeasureCalculatorItemDto> _initItems;
        private readonly UnitOfMeasureService _unitOfMeasureService;

        public UomCalculatorViewModel(IValidationManager validationManager, NavigationManager navigationManager, 
            Messenger messenger, ViewParams viewParams, UnitOfMeasureService unitOfMeasureService) : base(validationManager, navigationManager, messenger, viewParams)
        {
            _unitOfMeasureService = unitOfMeasureService;
            // Stays empty until InitializeInternal replaces it, so an earlier evaluation sees a
            // count of 0 and sets the value to zero.
            Items = new ObservableCollection<UomCalculatorItemViewModel>();
        }

        #region commands

        public DelegateCommand SaveCommand => GetCommand<DelegateCommand, BaseChildControl>(() => SaveCommand, Save, CanSave);

        #endregion

        public bool IsView { get; set; }

        public UnitOfMeasureDto InitUnitOfMeasureModel { get; set; }

        public ObservableCollection<UomCalculatorItemViewModel> Items { get; set; }

        private decimal _evaluatedValue;

        public decimal EvaluatedValue => _evaluatedValue;

        /// <summary>
        /// Callers can pass true to skip refreshing the command state; by default the Save command
        /// re-checks CanSave after every evaluation.
        /// </summary>
        public async Task UpdateEvaluatedValue(bool skipRaiseCanExecute = false)
        {
            // All stops at the first item that fails validation. With two items, or with one
            // invalid item, the value falls back to 0, which also disables Save.
            if (Items?.Count == 3 && Items.All(x => x.Validate() == ValidationResult.Successful))
            {
                // Reading InitUnitOfMeasureModel.Id.Value throws if Id has no value, so this
                // branch needs a unit with an id.
                _evaluatedValue = await _unitOfMeasureService.CalculateVolume(Items[0].Model, Items[1].Model,
                    Items[2].Model, InitUnitOfMeasureModel.Id.Value);
            }
            else
            {
                _evaluatedValue = 0;
            }
            RaisePropertyChanged(() => EvaluatedValue);

            if (!skipRaiseCanExecute)
            {
                // CanSave depends on EvaluatedValue, so the command must be re-queried after each
                // change.
                RaiseCanExecuteChanged();
            }
        }

        protected override void InitViewParamsInternal()
        {
            // Optional: when this parameter is missing, InitializeInternal builds the three
            // default items instead.
            if (ViewParams.HasValue<IList<UnitOfMeasureCalculatorItemDto>>("InputParameter"))
            {
                _initItems = ViewParams.Get<IList<UnitOfMeasureCalculatorItemDto>>("InputParameter");
            }

            // The unit is required because both initialization and evaluation read it.
            if (!ViewParams.HasValue<UnitOfMeasureDto>("InitUnitOfMeasureModel"))
            {
                throw new InvalidOperationException("InitUnitOfMeasureModel required");
            }

            InitUnitOfMeasureModel = ViewParams.Get<UnitOfMeasureDto>("InitUnitOfMeasureModel");
        }

        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();
            UnitOfMeasureSetDto unitOfMeasureSet = null;
            // A set id on the unit is used directly. Otherwise the unit is loaded by its id and
            // its set is used, and with neither the measures list stays empty.
            if (InitUnitOfMeasureModel.UnitOfMeasureSetId != null)
            {
                unitOfMeasureSet = await _unitOfMeasureService.LoadSetById(InitUnitOfMeasureModel.UnitOfMeasureSetId.Value);
            }
            else if (InitUnitOfMeasureModel.Id != null)
            {
                var unitOfMeasure = await _unitOfMeasureService.LoadById(InitUnitOfMeasureModel.Id.Value);
                if (unitOfMeasure != null && unitOfMeasure.UnitOfMeasureSetId != null)
                {
                    unitOfMeasureSet = await _unitOfMeasureService.LoadSetById(unitOfMeasure.UnitOfMeasureSetId.Value);
                }
            }
            IList<UnitOfMeasureSetMeasureDto> measures = unitOfMeasureSet?.Measures;
            // An empty list ensures every item still gets a non-null AvailableUoms collection.
            if (measures == null)
            {
                measures = new List<UnitOfMeasureSetMeasureDto>();
            }
            if (_initItems != null)
            {
                var items = new List<UomCalculatorItemViewModel>();
                foreach (var item in _initItems)
                {
                    var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<UomCalculatorItemViewModel>();
                    itemViewModel.ParentViewModel = this;
                    // Each item gets its own collection built from the shared measures list.
                    itemViewModel.AvailableUoms = new ObservableCollection<UnitOfMeasureSetMeasureDto>(measures);
                    itemViewModel.Model = item;
                    await itemViewModel.Initialize();
                    items.Add(itemViewModel);
                }
                // The number of passed items is not checked. If it isn't three, EvaluatedValue
                // stays 0 and Save remains disabled.
                Items = new ObservableCollection<UomCalculatorItemViewModel>(items);
            }
            else
            {
                var items = new List<UomCalculatorItemViewModel>();
                foreach (var name in Names)
                {
                    var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<UomCalculatorItemViewModel>();
                    itemViewModel.ParentViewModel = this;
                    itemViewModel.AvailableUoms = new ObservableCollection<UnitOfMeasureSetMeasureDto>(measures);
                    await itemViewModel.Initialize();
                    itemViewModel.Name = name;
                    items.Add(itemViewModel);
                }
                Items = new ObservableCollection<UomCalculatorItemViewModel>(items);
            }
            // Computes the starting value from the new items and refreshes the Save command.
            await UpdateEvaluatedValue();
            return result;
        }

        private void Save(BaseChildControl window)
        {
            // Closes as a non-cancel result carrying the current value and the item models in
            // Items order.
            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = new UomCalculatorResult
            {
                Value = EvaluatedValue,
                Items = Items.Select(x => x.Model).ToList()
            }});
        }

        private bool CanSave(BaseChildControl window)
        {
            return EvaluatedValue > 0 && !HasErrors;
        }
    }
}
