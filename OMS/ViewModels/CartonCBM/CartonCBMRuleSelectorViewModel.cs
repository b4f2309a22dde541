/*
 * Lets the user pick a carton CBM rule for an item in a dialog and returns the choice to the
 * caller. The input model arrives through view parameters under "InputParameter". On
 * initialization the rules for its item and rule type are loaded, with net-weight rules used when
 * a piece-count lookup finds none, and the current rule, quantity and unit are preselected. Save
 * requires a selected rule that differs from any current one. It copies the round-up flag onto
 * that rule and closes the window with either the bare rule or, in extended mode, a result pairing
 * the rule with an action type.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Domain.Models.CartonCBM;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.CartonCBM
{
    public class CartonCBMRuleSelectorViewModel : EditViewModel
    {
        /// <summary>
        /// Set only through SelectedRule, mirroring the rule's nullable RoundUp with null treated
        /// as false.
        /// </summary>
        private bool _roundUp;

        private bool _extended;

        private CartonCBMRuleDto _selectedRule;
        private ObservableRangeCollection<CartonCBMRuleDto> _rules;
        private readonly ItemService _itemService;
        private readonly NavigationManager _navigationManager;
        private CartonCBMRuleActionType _actionType;
        private decimal? _currentQty;
        private string _currentUom;

        public CartonCBMRuleSelectorViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ItemService itemService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationManager = navigationManager;
            _itemService = itemService;
        }
        public ObservableRangeCollection<CartonCBMRuleDto> Rules
        {
            get { return _rules; }
            set { _rules = value; RaisePropertyChanged(() => Rules); }
        }

        public decimal? CurrentQty
        {
            get { return _currentQty; }
            set { _currentQty = value; RaisePropertyChanged(() => CurrentQty); }
        }

        public string CurrentUom
        {
            get { return _currentUom; }
            set { _currentUom = value; RaisePropertyChanged(() => CurrentUom); }
        }

        public CartonCBMRuleDto SelectedRule
        {
            get { return _selectedRule; }
            // A selection change also changes RoundUp, so both notifications are raised together;
            // clearing the selection makes RoundUp false.
            set { _selectedRule = value; _roundUp = value != null && value.RoundUp == true; RaisePropertyChanged(() => SelectedRule); RaisePropertyChanged(() => RoundUp); }
        }

        /// <summary>
        /// Read-only; taken from the selected rule whenever it changes, so Save writes back the
        /// rule's own flag.
        /// </summary>
        public bool RoundUp
        {
            get { return _roundUp; }
        }

        public bool Extended
        {
            get { return _extended; }
            set { _extended = value; RaisePropertyChanged(() => Extended); }
        }

        public CartonCBMRuleActionType ActionType
        {
            get { return _actionType; }
            set { _actionType = value; RaisePropertyChanged(() => ActionType); }
        }

        protected CartonCBMRuleSelectorModel InputModel { get; set; }

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();
            if (ViewParams.HasValue<CartonCBMRuleSelectorModel>("InputParameter"))
            {
                InputModel = ViewParams.Get<CartonCBMRuleSelectorModel>("InputParameter");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // An empty collection is set up front so the view binds to a list even when no input
            // model was passed.
            Rules = new ObservableRangeCollection<CartonCBMRuleDto>();
            if (InputModel != null)
            {
                Wait(true);
                var list = await _itemService.LoadCartonCBMRules(InputModel.ItemId, InputModel.RuleType);
                // Only piece-count lookups fall back: an item with no piece-count rules shows its
                // net-weight rules instead, while other rule types can end with an empty list.
                if (list.Count == 0 && InputModel.RuleType == CartonCBMRuleType.PieceCount)
                {
                    list = await _itemService.LoadCartonCBMRules(InputModel.ItemId, CartonCBMRuleType.NetWeight);
                }
                Wait(false);
                Extended = InputModel.Extended;
                // The current rule is matched by Id inside the loaded list, so the selection is an
                // instance from that list. If the input has no rule, or its rule is not in the
                // list, nothing is selected.
                SelectedRule = list.FirstOrDefault(x => x.Id == InputModel.CartonCBMRule?.Id);
                CurrentQty = InputModel.CurrentQty;
                CurrentUom = InputModel.UnitOfMeasure?.Abbreviation;
                if (Extended)
                {
                    // Extended mode proposes the create-for-non-quote action; otherwise ActionType
                    // is left as it is.
                    ActionType = CartonCBMRuleActionType.CreateForNonQuote;
                }
                Rules = new ObservableRangeCollection<CartonCBMRuleDto>(list);
            }
            return true;

        }

        protected override bool CanSave(BaseChildControl window)
        {
            if (InputModel.CartonCBMRule != null)
            {
                // When a rule is already assigned, choosing that same rule keeps Save disabled, so
                // only a real change can be saved.
                return base.CanSave(window) && SelectedRule != null && InputModel.CartonCBMRule.Id != SelectedRule?.Id;

            }
            return base.CanSave(window) && SelectedRule != null;
        }

        protected override Task<bool> Save(BaseChildControl window)
        {
            SelectedRule.RoundUp = RoundUp;
            if(Extended)
            {
                // Extended callers get a CartonCBMRuleSelectorResultModel carrying the action
                // type, while others get the CartonCBMRuleDto itself, so each caller must read the
                // matching result type.
                _navigationManager.CloseWindow(window, new CloseParameter
                {
                    Result = new CartonCBMRuleSelectorResultModel(SelectedRule, ActionType)
                });
            }
            else
            {
                _navigationManager.CloseWindow(window, new CloseParameter
                {
                    Result = SelectedRule
                });
            }

            return Task.FromResult(true);

        }
    }
}
