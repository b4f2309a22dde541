/*
 * Drives a dialog that picks the unit of measure for an item, either from the units of its set or
 * by stepping through the item's custom measures. Initialisation reads the navigation model from
 * ViewParams, loads the set's units and the preselected unit, and builds, for each custom measure,
 * a list of options from its From, To and StepSize. Next and Prev move through those measures in
 * dictionary order, with _currentItem marking the step shown, while BackToGeneralSetting returns
 * to the set list. The calculator command can add a newly saved unit to that list. Save closes the
 * window with the chosen unit, or with one created from the options picked on the steps.
 */
using System.Collections.ObjectModel;
using DevExpress.Data.Extensions;
using OMS.Domain.Enums.UnitOfMeasure;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.Models.Shared.Base;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.UnitOfMeasure
{
    public class UnitOfMeasureSelectorViewModel : EditViewModel
    {
        #region Services

        private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;
        private readonly UnitOfMeasureService _unitOfMeasureService;

        #endregion
        
        #region Fields

        /// <summary>
        /// Read from the "InputParameter" view parameter; supplies the item, customer, set and
        /// selected unit used by the loads, the calculator and the save.
        /// </summary>
        private UnitOfMeasureSelectorNavigationModel _unitOfMeasureSelectorNavigationModel;
        /// <summary>
        /// The custom measure whose step is on screen; null while in general mode, so looking up
        /// its index in _selectedItems yields -1.
        /// </summary>
        private UnitOfMeasureSetMeasureItemCustomSettingDto _currentItem;

        /// <summary>
        /// Each custom measure with its generated options. The enumeration order of this dictionary
        /// is the step order used by Next, Prev and CanSave, and the IsSelected flags on the
        /// options carry the picks between steps.
        /// </summary>
        private IDictionary<UnitOfMeasureSetMeasureItemCustomSettingDto, List<UnitOfMeasureSetMeasureItemCustomSettingItemModel>> _selectedItems;

        private ObservableCollection<UnitOfMeasureDto> _sets;
        private BusinessObjectType _businessObjectType;
        private UnitOfMeasureDto _selectedSet;
        private UomSelectorMode _uomSelectorMode;
        private ObservableCollection<UnitOfMeasureSetMeasureItemCustomSettingItemModel> _customSettings;
        private UnitOfMeasureSetMeasureItemCustomSettingItemModel _selectedSetting;

        private bool _hasCustomSetting;
        private bool _isLastStep;
        private bool _hasPreselectedSets;
        private bool _convertQty;
        private bool _roundUpQty;

        #endregion

        #region Ctor
        
        public UnitOfMeasureSelectorViewModel(IValidationManager validationManager, ViewParams viewParams, OMS.Navigation.NavigationExplorer navigationExplorer, Messenger messenger, NavigationManager navigationManager, UnitOfMeasureService unitOfMeasureService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _unitOfMeasureService = unitOfMeasureService;
            _navigationExplorer = navigationExplorer;
        }
        
        #endregion
        
        #region Commands

        public DelegateCommand BackToGeneralSettingCommand => GetCommand(() => BackToGeneralSettingCommand, BackToGeneralSetting);
        /// <summary>
        /// CanPrev always allows the command; Prev itself decides whether to step back or return to
        /// general mode.
        /// </summary>
        public DelegateCommand PrevCommand => GetCommand(() => PrevCommand, Prev, CanPrev);
        public DelegateCommand NextCommand => GetCommand(() => NextCommand, Next);
        public DelegateCommand CalculateItemMeasuresCommand => GetCommand(() => CalculateItemMeasuresCommand, CalculateItemMeasures);

        /// <summary>
        /// Hands the currently selected unit to the calculator dialog through ViewParams, then
        /// shows it. Only a confirmed dialog (Result true) with an output result leads on; a
        /// cancelled or closed dialog changes nothing.
        /// </summary>
        private async void CalculateItemMeasures()
        {
            ViewParams["InitUnitOfMeasureModel"] = _unitOfMeasureSelectorNavigationModel.SelectedUnitOfMeasure;
            var dialogReuslt = _navigationExplorer.ShowUomCalculator();
            if (dialogReuslt.Result != null)
            {
                if (dialogReuslt.Result == true)
                {
                    if (dialogReuslt.HasOutputResult<OMS.ViewModels.Item.UomSelector.Dialogs.UomCalculatorResult>())
                    {
                        var result = dialogReuslt.GetOutputResult<OMS.ViewModels.Item.UomSelector.Dialogs.UomCalculatorResult>();

                        // For a value of 12 and a selected unit abbreviated kg, the new unit is
                        // named and abbreviated "12 kg", with all three coefficients set to 12 and
                        // the selected unit as its parent.
                        var abbreviation = $"{result.Value} {_unitOfMeasureSelectorNavigationModel.SelectedUnitOfMeasure.Abbreviation}";
                        var uom = new UnitOfMeasureSetMeasureDto()
                        {
                            Abbreviation = abbreviation,
                            ParentId = _unitOfMeasureSelectorNavigationModel.SelectedUnitOfMeasure.Id,
                            Coef = result.Value,
                            InventoryCoef = result.Value,
                            SaleCoef = result.Value,
                            ItemId = _unitOfMeasureSelectorNavigationModel.ItemId,
                            Name = abbreviation,
                            CalculatorItems = result.Items,

                            IsEnabled = true
                        };
                        // The unit returned by the service, not the local object, is added to the
                        // list and selected, so Save hands that one on as the result.
                        var savedUom = await _unitOfMeasureService.SaveItemUnitOfMeasure(uom);
                        Sets.Add(savedUom);
                        SelectedSet = savedUom;
                    }
                }
            }
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// A plain auto-property that raises no change notification, unlike the properties below.
        /// </summary>
        public bool CanEnterMeasures { get; set; }

        public UnitOfMeasureDto SelectedSet
        {
            get => _selectedSet;
            set { _selectedSet = value; RaisePropertyChanged(() => SelectedSet); }
        }

        public ObservableCollection<UnitOfMeasureDto> Sets
        {
            get => _sets;
            set { _sets = value; RaisePropertyChanged(() => Sets); }
        }

        public BusinessObjectType BusinessObjectType
        {
            get => _businessObjectType;
            set { _businessObjectType = value; RaisePropertyChanged(() => BusinessObjectType); }
        }

        public UomSelectorMode UomSelectorMode
        {
            get => _uomSelectorMode;
            set { _uomSelectorMode = value; RaisePropertyChanged(() => UomSelectorMode); }
        }

        public UnitOfMeasureSetMeasureItemCustomSettingItemModel SelectedSetting
        {
            get => _selectedSetting;
            set { _selectedSetting = value; RaisePropertyChanged(() => SelectedSetting); }
        }

        public ObservableCollection<UnitOfMeasureSetMeasureItemCustomSettingItemModel> CustomSettings
        {
            get => _customSettings;
            set { _customSettings = value; RaisePropertyChanged(() => CustomSettings); }
        }

        public bool HasPreselectedSets
        {
            get => _hasPreselectedSets;
            set { _hasPreselectedSets = value; RaisePropertyChanged(() => HasPreselectedSets); }
        }

        public bool HasCustomSetting
        {
            get => _hasCustomSetting;
            set { _hasCustomSetting = value; RaisePropertyChanged(() => HasCustomSetting); }
        }

        public bool IsLastStep
        {
            get => _isLastStep;
            set { _isLastStep = value; RaisePropertyChanged(() => IsLastStep); }
        }

        public bool ConvertQty
        {
            get => _convertQty;
            set { _convertQty = value; RaisePropertyChanged(() => ConvertQty); }
        }

        public bool RoundUpQty
        {
            get => _roundUpQty;
            set { _roundUpQty = value; RaisePropertyChanged(() => RoundUpQty); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Stores the input navigation model that InitializeInternal, the calculator and Save read;
        /// the business object type goes to the backing field, so no change is raised for it.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            _unitOfMeasureSelectorNavigationModel = ViewParams.Get<UnitOfMeasureSelectorNavigationModel>("InputParameter");
            _businessObjectType = _unitOfMeasureSelectorNavigationModel.BusinessObjectType;
        }

        protected override async Task<bool> InitializeInternal()
        {
            if (!await base.InitializeInternal())
                return false;

            var navigation = _unitOfMeasureSelectorNavigationModel;
            // The units of the handed set, without the item's custom units. Backing fields are set
            // directly here, so no property change is raised for Sets, SelectedSet or
            // HasPreselectedSets during initialisation.
            var sets = await _unitOfMeasureService.SearchBySetIdWithoutCustom(new OMS.Models.Shared.Filter.UnitOfMeasureFilter { UnitOfMeasureSetId = navigation.UnitOfMeasureSetId });
            _sets = new ObservableCollection<UnitOfMeasureDto>(sets);

            // The unit preselected for the item and the handed customer is chosen first.
            var preselected = await _unitOfMeasureService.GetPreselectedByItemId(navigation.ItemId, navigation.CustomerId);
            // Only the first preselected unit counts. The matching instance from the loaded list
            // is preferred so the selection points at an entry of Sets; if the set lacks it, the
            // service's own object is used.
            if (preselected.Any())
            {
                _selectedSet = _sets.FirstOrDefault(x => x.Id == preselected[0].Id) ?? preselected[0];
                _hasPreselectedSets = true;
            }

            // One step per measure of the item's custom settings, in the order they are loaded;
            // the Next and Prev steps walk that order by index.
            var customSettings = await _unitOfMeasureService.LoadItemCustomSettingById(navigation.ItemId);
            _selectedItems = customSettings.ToDictionary(k => k, GetCustomSettings);

            return true;
        }

        /// <summary>
        /// Saving needs either a chosen unit or, on the custom path, an option picked on the
        /// current step or on one before it.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            // Steps are counted by the position of _currentItem. In general mode it is null, the
            // index is -1 and no step counts as passed. Example: with three measures and the
            // second shown, index 1 takes the first two measures.
            var currentIndex = _selectedItems?.ToArray().FindIndex(x => x.Key.Equals(_currentItem)) ?? -1;
            var passedItems = currentIndex != -1 ? _selectedItems.Take(currentIndex + 1).ToArray() : null;
            if (SelectedSet == null)
            {
                if (passedItems != null && passedItems.Any())
                {
                    // SingleOrDefault expects at most one picked option per measure.
                    return passedItems.Any(x => x.Value.SingleOrDefault(f => f.IsSelected) != null);
                }
                return false;
            }
            return true;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // A unit chosen in the set list takes precedence; Next clears it when the custom steps
            // are entered.
            var unitOfMeasure = _selectedSet;
            if (unitOfMeasure == null)
            {
                var selectedCustomSettings = new List<UnitOfMeasureSetMeasureItemCustomSettingItemDto>();
                foreach (var kv in _selectedItems)
                {
                    // Only the first selected option of each measure is used. Measures with
                    // nothing selected add no entry.
                    var selectedItem = kv.Value.FirstOrDefault(x => x.IsSelected == true);
                    if (selectedItem != null)
                        selectedCustomSettings.Add(selectedItem);
                }

                // Without a chosen unit, the item's unit is made from the options picked on the steps.
                unitOfMeasure = await _unitOfMeasureService.CreateByCustomSettingsAsync(_unitOfMeasureSelectorNavigationModel.ItemId, selectedCustomSettings, _unitOfMeasureSelectorNavigationModel.CustomerId);
            }

            // The quantity flags travel with the unit in the close result, whichever path produced
            // the unit.
            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = new UnitOfMeasureSelectorResult
            {
                UnitOfMeasure = unitOfMeasure,
                ConvertQty = _convertQty,
                RoundUpQty = _roundUpQty
            }});
            return true;
        }

        /// <summary>
        /// Switches to the custom path; clearing SelectedSet makes Save build the unit from the
        /// picked options instead.
        /// </summary>
        private void Next()
        {
            SelectedSet = null;
            UomSelectorMode = UomSelectorMode.CustomUnitOfMeasureMode;
            if (_currentItem == null)
            {
                // From general mode the walk starts at the first measure.
                var item = _selectedItems.FirstOrDefault();
                _currentItem = item.Key;
                SelectedSetting = item.Value.SingleOrDefault(x => x.IsSelected);
                CustomSettings = new ObservableCollection<UnitOfMeasureSetMeasureItemCustomSettingItemModel>(item.Value);
            }
            else
            {
                var currentIndex = _selectedItems.ToArray().FindIndex(x => x.Key.Equals(_currentItem));

                // On the last measure the index stays put, so Next there just reloads the same
                // step. Example: with three measures, index 2 remains 2.
                var nextItemIndex = currentIndex < (_selectedItems.Count - 1) ? (currentIndex + 1) : currentIndex;

                var item = _selectedItems.ElementAt(nextItemIndex);
                _currentItem = item.Key;
                // Restoring the picked option from IsSelected lets a step keep its earlier choice
                // when it is shown again.
                SelectedSetting = item.Value.SingleOrDefault(x => x.IsSelected);
                CustomSettings = new ObservableCollection<UnitOfMeasureSetMeasureItemCustomSettingItemModel>(item.Value);
            }

            // True only when the shown measure is the last one in dictionary order.
            IsLastStep = _selectedItems.ToArray().FindIndex(x => x.Key.Equals(_currentItem)) == _selectedItems.Count - 1;
        }

        private bool CanPrev()
        {
            return true;
        }

        /// <summary>
        /// Steps back one measure, first clearing the picks of the step being left, so only earlier
        /// steps keep their choices.
        /// </summary>
        private void Prev()
        {
            var index = _selectedItems.ToArray().FindIndex(x => x.Key.Equals(_currentItem));
            _selectedItems[_currentItem].ForEach(x => x.IsSelected = false);
            // Leaving the first step returns to the set list; SelectedSet stays null because Next
            // cleared it.
            if (index == 0)
            {
                UomSelectorMode = UomSelectorMode.GeneralMode;
                _currentItem = null;
                SelectedSetting = null;
                CustomSettings = null;
            }
            else
            {
                var prevItemIndex = index - 1;
                var item = _selectedItems.ElementAt(prevItemIndex);
                _currentItem = item.Key;
                SelectedSetting = item.Value.SingleOrDefault(x => x.IsSelected);
                CustomSettings = new ObservableCollection<UnitOfMeasureSetMeasureItemCustomSettingItemModel>(item.Value);
            }
            // After a return to general mode the index is -1, so this is false unless there are no
            // measures at all.
            IsLastStep = _selectedItems.ToArray().FindIndex(x => x.Key.Equals(_currentItem)) == _selectedItems.Count - 1;
        }

        /// <summary>
        /// Unlike Prev, this drops the picks of every step, so a later Next starts again from a
        /// blank first step.
        /// </summary>
        private void BackToGeneralSetting()
        {
            UomSelectorMode = UomSelectorMode.GeneralMode;
            foreach (var selectedItem in _selectedItems)
            {
                selectedItem.Value.ForEach(x => x.IsSelected = false);
            }

            _currentItem = null;
            SelectedSetting = null;
            CustomSettings = null;
        }
        
        /// <summary>
        /// Builds the options of one measure from From up to To in steps of StepSize. The do-while
        /// adds From even when it exceeds To, so every measure has at least one option. Example:
        /// From 10, To 25 and StepSize 10 give 10 and 20, since 30 passes To. The loop ends only
        /// when StepSize is positive.
        /// </summary>
        private List<UnitOfMeasureSetMeasureItemCustomSettingItemModel> GetCustomSettings(UnitOfMeasureSetMeasureItemCustomSettingDto model)
        {
            var customSettings = new List<UnitOfMeasureSetMeasureItemCustomSettingItemModel>();
            var val = model.From;
            do
            {
                customSettings.Add(new UnitOfMeasureSetMeasureItemCustomSettingItemModel()
                {
                    UnitOfMeasureSetMeasureId = model.UnitOfMeasureSetMeasureId,
                    UnitOfMeasureAbbreviation = model.UnitOfMeasureAbbreviation,
                    Value = val
                });
                val = val + model.StepSize;
            } while (val <= model.To);

            return customSettings;
        }
        
        #endregion
    }
}
