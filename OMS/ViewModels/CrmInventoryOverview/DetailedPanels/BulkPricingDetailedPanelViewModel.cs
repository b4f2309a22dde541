/*
 * Sets a new Offer Rate on a batch of selected CRM inventory rows, and can also save List Cost,
 * MSRP and regular Price A back to the item master. The user works through three accordion
 * sections: the pricing method, then the percent and rounding, then the item-master fields. Each
 * input change re-raises one shared set of derived texts and the Apply command state. Apply groups
 * the rows into a preview, loads stored item values when item-master fields are ticked, and shows
 * a confirmation dialog. After confirmation it recomputes and compares a fingerprint, writes the
 * new rates into the rows, pushes the ticked fields, refreshes server-computed values and closes
 * the panel. The company MSRP setting loads asynchronously after InitData and can remove the
 * MSRP-discount method once it arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Models.Shared.Filter.Crm;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Pricing;
using OMS.Remote.Services.Crm;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CrmInventoryOverview;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using OMS.ViewModels.CrmInventoryOverview.Models;

namespace OMS.ViewModels.CrmInventoryOverview.DetailedPanels
{
    public partial class BulkPricingDetailedPanelViewModel : DetailedPanelViewModel<IList<CrmInventoryOverviewItemsTabItemViewModel>>
    {
        /// <summary>
        /// Used only to show the warning when the preview went stale while the confirmation dialog
        /// was open.
        /// </summary>
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Serves three calls: the stored List Cost and Price A lookup, the Price A bulk save, and
        /// the List Cost and MSRP bulk item update.
        /// </summary>
        private readonly ItemService _itemService;
        /// <summary>
        /// Read once per InitData, in LoadSettingAsync, to decide whether MSRP features are shown.
        /// </summary>
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Used to read stored MSRP values before confirmation and to reload server-computed fields
        /// after a push to the item master.
        /// </summary>
        private readonly CRMInventoryService _crmInventoryService;

        /// <summary>
        /// These group labels are display text and also the keys that RebuildMethodGroups uses to
        /// match MethodMeta entries to GroupOrder by string equality.
        /// </summary>
        private static readonly string UseExistingPriceGroup = OMS.Resources.Dictionary.l_CrmBulkGroupUseExistingPrice;
        private static readonly string CalculateFromCostGroup = OMS.Resources.Dictionary.l_CrmBulkGroupCalculateFromCost;
        private static readonly string AdjustPriceGroup = OMS.Resources.Dictionary.l_CrmBulkGroupAdjustPrice;
        private static readonly string CalculateFromMsrpGroup = OMS.Resources.Dictionary.l_CrmBulkGroupCalculateFromMsrp;

        /// <summary>
        /// The pricing methods the panel offers and the group each one is listed under.
        /// </summary>
        private static readonly (
            BulkPricingMethod Method,
            string Title,
            string Description,
            string Group)[] MethodMeta =
        {
            (BulkPricingMethod.CopyCurrentPriceToRate, OMS.Resources.Dictionary.l_CrmMethodCopyCurrentToRateTitle, OMS.Resources.Dictionary.l_CrmMethodCopyCurrentToRateDesc, UseExistingPriceGroup),
            (BulkPricingMethod.CostPlusMarkup, OMS.Resources.Dictionary.l_CrmMethodCostPlusMarkupTitle, OMS.Resources.Dictionary.l_CrmMethodCostPlusMarkupDesc, CalculateFromCostGroup),
            (BulkPricingMethod.CostPlusLandedCostPlusMarkup, OMS.Resources.Dictionary.l_CrmMethodCostPlusLandedTitle, OMS.Resources.Dictionary.l_CrmMethodCostPlusLandedDesc, CalculateFromCostGroup),
            (BulkPricingMethod.AddPercent, OMS.Resources.Dictionary.l_CrmMethodAddPercentTitle, OMS.Resources.Dictionary.l_CrmMethodAddPercentDesc, AdjustPriceGroup),
            (BulkPricingMethod.DeductPercent, OMS.Resources.Dictionary.l_CrmMethodDeductPercentTitle, OMS.Resources.Dictionary.l_CrmMethodDeductPercentDesc, AdjustPriceGroup),
            (BulkPricingMethod.MSRPDiscount, OMS.Resources.Dictionary.l_CrmMethodMsrpDiscountTitle, OMS.Resources.Dictionary.l_CrmMethodMsrpDiscountDesc, CalculateFromMsrpGroup),
        };

        /// <summary>
        /// Sets the order in which method groups are listed; a group left with no methods is
        /// dropped when the list is rebuilt.
        /// </summary>
        private static readonly string[] GroupOrder =
        {
            UseExistingPriceGroup,
            CalculateFromCostGroup,
            AdjustPriceGroup,
            CalculateFromMsrpGroup,
        };

        /// <summary>
        /// The round-mode options are listed in this order, each with its title and description.
        /// </summary>
        private static readonly (BulkPricingRoundMode Mode, string Title, string Description)[] RoundModeMeta =
        {
            (BulkPricingRoundMode.None, OMS.Resources.Dictionary.l_CrmRoundNoneTitle, OMS.Resources.Dictionary.l_CrmRoundNoneDesc),
            (BulkPricingRoundMode.Cent, OMS.Resources.Dictionary.l_CrmRoundCentTitle, OMS.Resources.Dictionary.l_CrmRoundCentDesc),
            (BulkPricingRoundMode.Step, OMS.Resources.Dictionary.l_CrmRoundStepTitle, OMS.Resources.Dictionary.l_CrmRoundStepDesc),
            (BulkPricingRoundMode.Charm, OMS.Resources.Dictionary.l_CrmRoundCharmTitle, OMS.Resources.Dictionary.l_CrmRoundCharmDesc),
        };

        /// <summary>
        /// Step sizes are kept as strings. Step holds one of them, chip selection compares by exact
        /// string, and ApplyStepRounding parses it with decimal.TryParse.
        /// </summary>
        private static readonly string[] StepChipValues =
        {
            "0.05", "0.10", "0.25", "0.50", "1", "5", "10",
        };

        /// <summary>
        /// Charm endings are cent values parsed as an int from 0 to 99 and divided by 100, so "00"
        /// lands on whole dollars and "49" on .49.
        /// </summary>
        private static readonly string[] CharmChipValues =
        {
            "99", "95", "89", "49", "00",
        };

        /// <summary>
        /// These are the confirmation dialog's field list when nothing is written to the item
        /// master.
        /// </summary>
        private static readonly string[] OfferSheetOnlyFields = { "Offer Rate", "Margin", "MSRP Discount %" };

        /// <summary>
        /// The direction chips are listed in this order; the same Direction value drives both step
        /// and charm rounding.
        /// </summary>
        private static readonly (BulkPricingDirection Direction, string Label)[] DirectionMeta =
        {
            (BulkPricingDirection.Nearest, OMS.Resources.Dictionary.l_CrmDirectionNearest),
            (BulkPricingDirection.Up, OMS.Resources.Dictionary.l_CrmDirectionRoundUp),
            (BulkPricingDirection.Down, OMS.Resources.Dictionary.l_CrmDirectionRoundDown),
        };

        /// <summary>
        /// Only stores its services; rows and the company setting are loaded in InitData.
        /// </summary>
        public BulkPricingDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, MessageDialog messageDialog, ItemService itemService, CompanySettingsProvider companySettingsProvider, CRMInventoryService crmInventoryService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            this._messageDialog = messageDialog;
            this._itemService = itemService;
            this._companySettingsProvider = companySettingsProvider;
            this._crmInventoryService = crmInventoryService;
        }

        /// <summary>
        /// Set by InitData, where a null parameter becomes an empty list, and set to null by
        /// ClearDataInternal, which CanApply checks. Apply writes new rates straight into these row
        /// objects.
        /// </summary>
        IList<CrmInventoryOverviewItemsTabItemViewModel> _selectedRows;

        private int _appliedGeneration;

        /// <summary>
        /// Enabled by CanApply; RaiseDerivedChanged calls RaiseCanExecuteChanged so the button
        /// follows every input change.
        /// </summary>
        public SimpleAsyncDelegateCommand ApplyCommand => GetAsyncCommand(() =>
            ApplyCommand, Apply, CanApply);

        /// <summary>
        /// Only puts the form back to its defaults through ResetToDefaults; rows and the panel stay
        /// as they are.
        /// </summary>
        public DelegateCommand CancelCommand => GetCommand(() =>
            CancelCommand, Cancel);

        /// <summary>
        /// Shared by every method option built in RebuildMethodGroups; the option's method is the
        /// command parameter.
        /// </summary>
        public DelegateCommand SelectMethodCommand => GetCommand<DelegateCommand, BulkPricingMethod>(() => SelectMethodCommand,
            SelectMethod);

        public DelegateCommand SelectRoundModeCommand => GetCommand<DelegateCommand, BulkPricingRoundMode>(() => SelectRoundModeCommand,
            SelectRoundMode);

        /// <summary>
        /// Stores the chip's string value, rebuilds the chips so the IsSelected flag moves to the
        /// new one, then refreshes formula and hints.
        /// </summary>
        public DelegateCommand SelectStepChipCommand => GetCommand<DelegateCommand, string>(() => SelectStepChipCommand,
            v => { Step = v; RebuildStepChips(); RaiseDerivedChanged(); });

        /// <summary>
        /// Same flow as the step chips, for the charm ending digits.
        /// </summary>
        public DelegateCommand SelectCharmChipCommand => GetCommand<DelegateCommand, string>(() => SelectCharmChipCommand,
            v => { EndingDigits = v; RebuildCharmChips(); RaiseDerivedChanged(); });

        /// <summary>
        /// Direction is shared by step and charm rounding, so changing it refreshes DirectionHint
        /// and the formula for whichever mode is active.
        /// </summary>
        public DelegateCommand SelectDirectionCommand => GetCommand<DelegateCommand, BulkPricingDirection>(() => SelectDirectionCommand,
            v => { Direction = v; RebuildDirectionOptions(); RaiseDerivedChanged(); });

        /// <summary>
        /// The parameter is the section number as text, such as "2"; int.Parse throws on anything
        /// that is not an integer.
        /// </summary>
        public DelegateCommand ToggleSectionCommand => GetCommand<DelegateCommand, string>(() => ToggleSectionCommand,
            s => ToggleSection(int.Parse(s)));

        /// <summary>
        /// 0 means every section is collapsed, and 1 to 3 name the single open section.
        /// </summary>
        public int OpenSection { get; private set; } = 1;

        public int SelectedCount { get; private set; }

        public bool Section1Open => OpenSection == 1;
        public bool Section2Open => OpenSection == 2;
        public bool Section3Open => OpenSection == 3;

        /// <summary>
        /// Collapsed sections show a check: section 1 always, section 2 once the amount is valid,
        /// section 3 once a usable item-master field is ticked.
        /// </summary>
        public bool Section1ShowCheck => !Section1Open;
        public bool Section2ShowCheck => !Section2Open && AmountOk;
        public bool Section3ShowCheck => !Section3Open && FieldsOk;

        /// <summary>
        /// If SelectedMethod is not in MethodMeta, FirstOrDefault returns a default tuple and the
        /// summary is null.
        /// </summary>
        public string Section1Summary => MethodMeta.FirstOrDefault(m => m.Method == SelectedMethod).Title;

        /// <summary>
        /// With Percent 10, cost markup and Cent rounding this gives "Cost + 10% · to the cent";
        /// the copy method shows a fixed "no amount" text instead.
        /// </summary>
        public string Section2Summary =>
            SelectedMethod != BulkPricingMethod.CopyCurrentPriceToRate
                ? string.Concat(AmountBaseExpression(), " · ", RoundShort())
                : OMS.Resources.Dictionary.l_CrmBulkNoAmountNeeded;

        public string Section3Summary
        {
            get
            {
                // The labels come from GetCheckedFieldLabels, so the MSRP tick counts only while
                // ShowMsrp is on.
                var labels = GetCheckedFieldLabels();
                return labels.Count > 0
                    ? string.Format(OMS.Resources.Dictionary.l_CrmBulkSavingFields, string.Join(", ", labels))
                    : OMS.Resources.Dictionary.l_CrmBulkNoPermanentChanges;
            }
        }

        public bool Section3SummaryIsError => false;

        /// <summary>
        /// ResetToDefaults sets this to CostPlusMarkup, but InitData does not set it, so a first
        /// InitData keeps whatever value the property already holds.
        /// </summary>
        public BulkPricingMethod SelectedMethod { get; private set; }

        /// <summary>
        /// Read by ResolveBaseValue only for the two cost methods; ApplyImpliedBase and
        /// ResetToDefaults are the only places here that set it.
        /// </summary>
        public BulkPricingBase SelectedBase { get; private set; } = BulkPricingBase.Cost;

        private decimal? _percent;

        /// <summary>
        /// Null means no amount has been entered. That blocks AmountOk for every method except
        /// copy, while ComputeRate reads null as 0.
        /// </summary>
        public decimal? Percent { get => _percent; set { _percent = value; RaisePropertyChanged(() => Percent); RaiseDerivedChanged(); } }

        public string PercentText { get; private set; } = string.Empty;

        public BulkPricingRoundMode RoundMode { get; private set; } = BulkPricingRoundMode.Cent;

        public string Step { get; private set; } = "0.25";

        public string EndingDigits { get; private set; } = "99";

        public BulkPricingDirection Direction { get; private set; } = BulkPricingDirection.Up;

        private bool _updateCost;

        /// <summary>
        /// Each of the three item-master flags re-raises all derived text so the summaries, button
        /// labels and formula sentence stay in step.
        /// </summary>
        public bool UpdateCost { get => _updateCost; set { _updateCost = value; RaisePropertyChanged(() => UpdateCost); RaiseDerivedChanged(); } }

        private bool _updateMsrp;

        public bool UpdateMsrp { get => _updateMsrp; set { _updateMsrp = value; RaisePropertyChanged(() => UpdateMsrp); RaiseDerivedChanged(); } }

        private bool _updatePriceRate;

        public bool UpdatePriceRate { get => _updatePriceRate; set { _updatePriceRate = value; RaisePropertyChanged(() => UpdatePriceRate); RaiseDerivedChanged(); } }

        private List<BulkPricingMethodGroupViewModel> _methodGroups;

        /// <summary>
        /// Each rebuild replaces the whole list instead of changing items, so the setter's change
        /// notification is what refreshes the view.
        /// </summary>
        public List<BulkPricingMethodGroupViewModel> MethodGroups { get => _methodGroups; private set { _methodGroups = value; RaisePropertyChanged(() => MethodGroups); } }

        private List<BulkPricingRoundModeOptionViewModel> _roundModeOptions;

        public List<BulkPricingRoundModeOptionViewModel> RoundModeOptions { get => _roundModeOptions; private set { _roundModeOptions = value; RaisePropertyChanged(() => RoundModeOptions); } }

        private List<BulkPricingChipOptionViewModel> _stepChips;

        public List<BulkPricingChipOptionViewModel> StepChips { get => _stepChips; private set { _stepChips = value; RaisePropertyChanged(() => StepChips); } }

        private List<BulkPricingChipOptionViewModel> _charmChips;

        public List<BulkPricingChipOptionViewModel> CharmChips { get => _charmChips; private set { _charmChips = value; RaisePropertyChanged(() => CharmChips); } }

        private List<BulkPricingChipOptionViewModel> _directionOptions;

        public List<BulkPricingChipOptionViewModel> DirectionOptions { get => _directionOptions; private set { _directionOptions = value; RaisePropertyChanged(() => DirectionOptions); } }

        /// <summary>
        /// Rebuilt with the same three cost bases every time. MSRP, CasePrice and RateA are
        /// resolved by ResolveBaseValue but are not offered here.
        /// </summary>
        public List<EnumerationMember> AvailableBases { get; private set; }

        /// <summary>
        /// MSRP can be ticked for the item master only while the company setting shows MSRP.
        /// </summary>
        public bool CanUpdateMsrp => ShowMsrp;

        /// <summary>
        /// Mirrors the company's "Show MSRP discount percent" setting. When off, the MSRP-discount
        /// pricing method is not offered.
        /// </summary>
        private bool _showMsrp = true;

        /// <summary>
        /// The setter raises no change notification, so LoadSettingAsync raises it explicitly, and
        /// ClearDataInternal writes the backing field directly.
        /// </summary>
        public bool ShowMsrp
        {
            get => _showMsrp;
            private set => _showMsrp = value;
        }

        /// <summary>
        /// The start-from base choice only applies to the two cost methods.
        /// </summary>
        public bool ShowStartFrom => SelectedMethod is BulkPricingMethod.CostPlusMarkup or BulkPricingMethod.CostPlusLandedCostPlusMarkup;

        /// <summary>
        /// Every method except copying the current price needs a percent and offers rounding.
        /// </summary>
        public bool ShowPercent => SelectedMethod != BulkPricingMethod.CopyCurrentPriceToRate;

        public bool ShowRounding => ShowPercent;

        public bool IsCopyMethod => !ShowPercent;

        /// <summary>
        /// The copy method cannot write to the item master, so selecting it clears the ticks and
        /// PushToItemMaster returns at once.
        /// </summary>
        public bool CanUpdateItemMaster => !IsCopyMethod;

        /// <summary>
        /// The step and charm panels are shown only when an amount is in use and their rounding
        /// mode is chosen.
        /// </summary>
        public bool ShowStepPanel => ShowPercent && RoundMode == BulkPricingRoundMode.Step;

        public bool ShowCharmPanel => ShowPercent && RoundMode == BulkPricingRoundMode.Charm;

        /// <summary>
        /// The default case supplies the markup label for both cost methods.
        /// </summary>
        public string PercentLabel => SelectedMethod switch
        {
            BulkPricingMethod.MSRPDiscount => OMS.Resources.Dictionary.l_CrmAmountLabelDiscount,
            BulkPricingMethod.DeductPercent => OMS.Resources.Dictionary.l_CrmAmountLabelDecrease,
            BulkPricingMethod.AddPercent => OMS.Resources.Dictionary.l_CrmAmountLabelIncrease,
            _ => OMS.Resources.Dictionary.l_CrmAmountLabelMarkup,
        };

        /// <summary>
        /// The message shows as soon as an amount-based method is selected and Percent is still
        /// null.
        /// </summary>
        public bool ShowPercentValidation => ShowPercent && !Percent.HasValue;

        public string PercentValidationMessage => SelectedMethod switch
        {
            BulkPricingMethod.MSRPDiscount => OMS.Resources.Dictionary.v_CrmDiscountPercentRequired,
            BulkPricingMethod.DeductPercent => OMS.Resources.Dictionary.v_CrmDecreasePercentRequired,
            BulkPricingMethod.AddPercent => OMS.Resources.Dictionary.v_CrmIncreasePercentRequired,
            _ => OMS.Resources.Dictionary.v_CrmMarkupPercentRequired,
        };

        /// <summary>
        /// Only step and charm rounding have a direction hint; charm hints insert the ending, such
        /// as ".99".
        /// </summary>
        public string DirectionHint => RoundMode switch
        {
            BulkPricingRoundMode.Step => Direction switch
            {
                BulkPricingDirection.Nearest => OMS.Resources.Dictionary.l_CrmDirectionNearestHelp,
                BulkPricingDirection.Up => OMS.Resources.Dictionary.l_CrmDirectionUpHelp,
                BulkPricingDirection.Down => OMS.Resources.Dictionary.l_CrmDirectionDownHelp,
                _ => string.Empty,
            },
            BulkPricingRoundMode.Charm => Direction switch
            {
                BulkPricingDirection.Nearest => string.Format(OMS.Resources.Dictionary.l_CrmBulkDirectionNearest, EndingText()),
                BulkPricingDirection.Up => string.Format(OMS.Resources.Dictionary.l_CrmBulkDirectionUp, EndingText()),
                BulkPricingDirection.Down => string.Format(OMS.Resources.Dictionary.l_CrmBulkDirectionDown, EndingText()),
                _ => string.Empty,
            },
            _ => string.Empty,
        };

        /// <summary>
        /// Rebuilt on every read, so it is current whenever RaiseDerivedChanged announces it.
        /// </summary>
        public string Formula => BuildFormula();

        public bool AmountOk => !ShowPercent || Percent.HasValue;

        /// <summary>
        /// Needs a method other than copy and at least one tick, and the MSRP tick counts only
        /// while ShowMsrp is on.
        /// </summary>
        public bool FieldsOk => CanUpdateItemMaster && (UpdateCost || (ShowMsrp && UpdateMsrp) || UpdatePriceRate);

        /// <summary>
        /// Item-master fields are not required: with none ticked, Apply changes only the rows'
        /// Offer Rate.
        /// </summary>
        public bool IsValid => AmountOk;

        public string SelectedCountText => Plural(SelectedCount, OMS.Resources.Dictionary.l_CrmBulkItemNoun);

        public string SelectedRowsText =>
            SelectedCount == 1
                ? OMS.Resources.Dictionary.l_CrmBulkRowsOne
                : string.Format(OMS.Resources.Dictionary.l_CrmBulkRowsMany, SelectedCount);

        public string ItemMasterIntroText => string.Format(OMS.Resources.Dictionary.l_CrmBulkItemMasterIntro, SelectedRowsText);

        public string AppliedText => string.Format(OMS.Resources.Dictionary.l_CrmBulkAppliedBanner, SelectedCountText);

        /// <summary>
        /// Only a count of exactly 1 uses the singular format; 0 and every larger count use the
        /// plural format with the number.
        /// </summary>
        private string Plural(int count, string noun) =>
            count == 1 ? string.Format(OMS.Resources.Dictionary.l_CrmBulkPluralOne, noun) : string.Format(OMS.Resources.Dictionary.l_CrmBulkPluralMany, count, noun);

        /// <summary>
        /// No ticked field gives the offer-rate-only label, one field is named directly, and two or
        /// more fall back to a generic pricing word.
        /// </summary>
        public string ApplyButtonLabel
        {
            get
            {
                var fields = GetCheckedFieldLabels();
                if (fields.Count == 0)
                    return string.Format(OMS.Resources.Dictionary.l_CrmBulkApplyOfferRateOnly, SelectedCountText);

                var fieldLabel = fields.Count == 1 ? fields[0] : OMS.Resources.Dictionary.l_CrmBulkPricingWord;
                return string.Format(OMS.Resources.Dictionary.l_CrmBulkApplyFields, fieldLabel, SelectedCountText);
            }
        }

        /// <summary>
        /// Apply uses this label only when pushing to the item master, so at least one field label
        /// is present then.
        /// </summary>
        public string ConfirmButtonLabel => string.Format(
            OMS.Resources.Dictionary.l_CrmBulkApplyFields,
            StringHelper.JoinWithAnd(GetCheckedFieldLabels()),
            SelectedCountText);

        /// <summary>
        /// Cleared when the method or round mode changes and by ResetToDefaults.
        /// </summary>
        public bool Applied { get; private set; }

        /// <summary>
        /// Does not reset the form, so inputs left from an earlier use stay until ClearDataInternal
        /// runs.
        /// </summary>
        protected override void InitData(IList<CrmInventoryOverviewItemsTabItemViewModel> param)
        {
            // A null selection becomes an empty list, so SelectedCount is 0 and CanApply stays
            // false.
            _selectedRows = param ?? new List<CrmInventoryOverviewItemsTabItemViewModel>();
            SelectedCount = _selectedRows.Count;

            // RebuildAvailableOptions also rebuilds the method groups, so no separate
            // RebuildMethodGroups call is needed here.
            RebuildAvailableOptions();
            RebuildRoundModeOptions();
            RebuildStepChips();
            RebuildCharmChips();
            RebuildDirectionOptions();

            // Started without awaiting: the panel first shows the current ShowMsrp value and
            // rebuilds when the setting arrives.
            LoadSettingAsync().Forget();

            this.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// ShowMsrp goes back to true before ResetToDefaults, so the rebuilt method groups offer
        /// the MSRP method again until the next setting load.
        /// </summary>
        protected override void ClearDataInternal()
        {
            _selectedRows = null;
            SelectedCount = 0;
            _showMsrp = true;

            ResetToDefaults();
        }

        /// <summary>
        /// Values are assigned first and the option lists are rebuilt last, so each list's
        /// IsSelected flags match the new values. The Percent and Update setters already raise the
        /// derived texts.
        /// </summary>
        private void ResetToDefaults()
        {
            OpenSection = 1;
            SelectedMethod = BulkPricingMethod.CostPlusMarkup;
            SelectedBase = BulkPricingBase.Cost;
            Percent = null;
            PercentText = string.Empty;
            RoundMode = BulkPricingRoundMode.Cent;
            Step = "0.25";
            EndingDigits = "99";
            Direction = BulkPricingDirection.Up;
            UpdateCost = false;
            UpdateMsrp = false;
            UpdatePriceRate = false;
            Applied = false;

            RebuildAvailableOptions();
            RebuildMethodGroups();
            RebuildRoundModeOptions();
            RebuildStepChips();
            RebuildCharmChips();
            RebuildDirectionOptions();
        }

        /// <summary>
        /// After awaiting the company settings, the MSRP flag is updated from them and the method
        /// groups and MSRP options are rebuilt.
        /// </summary>
        private async Task LoadSettingAsync()
        {
            var companySettings = await _companySettingsProvider.Get();
            // A missing setting keeps MSRP shown. The method groups and MSRP options are rebuilt
            // from the loaded value.
            ShowMsrp = companySettings?.ShowMSRPDiscountPercent ?? true;
            // Needed because the ShowMsrp setter raises no notification of its own.
            RaisePropertyChanged(() => ShowMsrp);
            RebuildAvailableOptions();
        }

        /// <summary>
        /// Toggling the open section collapses all of them: with section 2 open, toggling 2 gives
        /// 0, and toggling 3 gives 3.
        /// </summary>
        private void ToggleSection(int n)
        {
            OpenSection = OpenSection == n ? 0 : n;
        }

        private void ClearItemMasterSelections()
        {
            UpdateCost = false;
            UpdateMsrp = false;
            UpdatePriceRate = false;
        }

        /// <summary>
        /// The implied base is set before the derived texts are raised, so the formula shows the
        /// new start point. Choosing copy clears the item-master ticks, and the panel moves on to
        /// section 2.
        /// </summary>
        private void SelectMethod(BulkPricingMethod method)
        {
            SelectedMethod = method;
            ApplyImpliedBase();
            if (!CanUpdateItemMaster)
                ClearItemMasterSelections();
            OpenSection = 2;
            Applied = false;
            // Rebuilding moves the IsSelected flag to the chosen method option.
            RebuildMethodGroups();

            RaisePropertyChanged(() => ShowStartFrom);
            RaisePropertyChanged(() => ShowPercent);
            RaisePropertyChanged(() => ShowRounding);
            RaisePropertyChanged(() => IsCopyMethod);
            RaisePropertyChanged(() => CanUpdateItemMaster);
            RaisePropertyChanged(() => ShowStepPanel);
            RaisePropertyChanged(() => ShowCharmPanel);
            RaisePropertyChanged(() => PercentLabel);
            RaisePropertyChanged(() => ShowPercentValidation);
            RaisePropertyChanged(() => PercentValidationMessage);
            RaisePropertyChanged(() => Section1Summary);

            RaiseDerivedChanged();
        }

        /// <summary>
        /// Changing the rounding mode toggles which detail panel shows and clears Applied.
        /// </summary>
        private void SelectRoundMode(BulkPricingRoundMode mode)
        {
            RoundMode = mode;
            Applied = false;
            RebuildRoundModeOptions();

            RaisePropertyChanged(() => ShowStepPanel);
            RaisePropertyChanged(() => ShowCharmPanel);

            RaiseDerivedChanged();
        }

        /// <summary>
        /// Called from InitData, ResetToDefaults and LoadSettingAsync, so it is where a hidden MSRP
        /// setting is enforced.
        /// </summary>
        private void RebuildAvailableOptions()
        {
            AvailableBases = new List<EnumerationMember>
            {
                new EnumerationMember { Value = BulkPricingBase.Cost, Description = OMS.Resources.Dictionary.l_CrmBaseCost },
                new EnumerationMember { Value = BulkPricingBase.LandedCost, Description = OMS.Resources.Dictionary.l_CrmBaseLandedCost },
                new EnumerationMember { Value = BulkPricingBase.TotalCost, Description = OMS.Resources.Dictionary.l_CrmBaseTotalCost },
            };
            // Re-raised so a control bound to the freshly replaced AvailableBases list selects the
            // current base again.
            RaisePropertyChanged(() => SelectedBase);

            // With MSRP switched off the MSRP-driven method cannot stay selected.
            if (!ShowMsrp && SelectedMethod == BulkPricingMethod.MSRPDiscount)
            {
                // Falls back to CostPlusMarkup, and ApplyImpliedBase moves the base to Cost with
                // it.
                SelectedMethod = BulkPricingMethod.CostPlusMarkup;
                ApplyImpliedBase();
            }
            if (!ShowMsrp)
                UpdateMsrp = false;

            RebuildMethodGroups();
            RaisePropertyChanged(() => CanUpdateMsrp);
            RaiseDerivedChanged();
        }

        /// <summary>
        /// For each label in GroupOrder, takes the MethodMeta entries with that label, leaving out
        /// MSRPDiscount while MSRP is hidden, then drops groups that end up empty. With MSRP
        /// hidden, the MSRP group has no items, so three groups remain.
        /// </summary>
        private void RebuildMethodGroups()
        {
            MethodGroups = GroupOrder
                .Select(groupLabel => new BulkPricingMethodGroupViewModel
                {
                    Label = groupLabel,
                    Items = MethodMeta
                        .Where(m => m.Group == groupLabel && (ShowMsrp || m.Method != BulkPricingMethod.MSRPDiscount))
                        .Select(m => new BulkPricingMethodOptionViewModel
                        {
                            Method = m.Method,
                            Title = m.Title,
                            Description = m.Description,
                            IsSelected = m.Method == SelectedMethod,
                            SelectCommand = SelectMethodCommand,
                        })
                        .ToList(),
                })
                .Where(g => g.Items.Count > 0)
                .ToList();
        }

        /// <summary>
        /// One option per RoundModeMeta entry, each flagged by comparison with the current
        /// RoundMode.
        /// </summary>
        private void RebuildRoundModeOptions()
        {
            RoundModeOptions = RoundModeMeta
                .Select(m => new BulkPricingRoundModeOptionViewModel
                {
                    Mode = m.Mode,
                    Title = m.Title,
                    Description = m.Description,
                    IsSelected = m.Mode == RoundMode,
                    SelectCommand = SelectRoundModeCommand,
                })
                .ToList();
        }

        /// <summary>
        /// "0.25" becomes a chip labelled "$0.25" and keeps "0.25" as its value, which is written
        /// back to Step when the chip is picked.
        /// </summary>
        private void RebuildStepChips()
        {
            StepChips = StepChipValues.Select(v => new BulkPricingChipOptionViewModel
            {
                Label = "$" + v,
                Value = v,
                IsSelected = v == Step,
                SelectCommand = SelectStepChipCommand,
            }).ToList();
        }

        /// <summary>
        /// "99" is shown as ".99"; the raw string is stored in EndingDigits.
        /// </summary>
        private void RebuildCharmChips()
        {
            CharmChips = CharmChipValues.Select(v => new BulkPricingChipOptionViewModel
            {
                Label = "." + v,
                Value = v,
                IsSelected = v == EndingDigits,
                SelectCommand = SelectCharmChipCommand,
            }).ToList();
        }

        /// <summary>
        /// The chip value is the direction enum, which SelectDirectionCommand takes as its typed
        /// parameter.
        /// </summary>
        private void RebuildDirectionOptions()
        {
            DirectionOptions = DirectionMeta.Select(d => new BulkPricingChipOptionViewModel
            {
                Label = d.Label,
                Value = d.Direction,
                IsSelected = d.Direction == Direction,
                SelectCommand = SelectDirectionCommand,
            }).ToList();
        }

        /// <summary>
        /// Every input change calls this; a new derived property must be added here or the view
        /// will not refresh it. It ends by re-evaluating command state so Apply follows IsValid.
        /// </summary>
        private void RaiseDerivedChanged()
        {
            RaisePropertyChanged(() => Formula);
            RaisePropertyChanged(() => AmountOk);
            RaisePropertyChanged(() => FieldsOk);
            RaisePropertyChanged(() => IsValid);
            RaisePropertyChanged(() => Section1Summary);
            RaisePropertyChanged(() => Section2Summary);
            RaisePropertyChanged(() => Section3Summary);
            RaisePropertyChanged(() => Section3SummaryIsError);
            RaisePropertyChanged(() => Section1ShowCheck);
            RaisePropertyChanged(() => Section2ShowCheck);
            RaisePropertyChanged(() => Section3ShowCheck);
            RaisePropertyChanged(() => DirectionHint);
            RaisePropertyChanged(() => ApplyButtonLabel);
            RaisePropertyChanged(() => SelectedCountText);
            RaisePropertyChanged(() => SelectedRowsText);
            RaisePropertyChanged(() => ItemMasterIntroText);
            RaisePropertyChanged(() => AppliedText);
            RaisePropertyChanged(() => CanUpdateItemMaster);
            RaisePropertyChanged(() => ConfirmButtonLabel);
            RaisePropertyChanged(() => ShowPercentValidation);
            RaisePropertyChanged(() => PercentValidationMessage);
            this.RaiseCanExecuteChanged();
        }

        protected override void InitModel()
        {
        }

        /// <summary>
        /// Needs a non-empty selection and a valid amount, and refuses the MSRP method while MSRP
        /// is hidden.
        /// </summary>
        private bool CanApply() => _selectedRows != null && _selectedRows.Count > 0 && IsValid &&
            (ShowMsrp || SelectedMethod != BulkPricingMethod.MSRPDiscount);

        /// <summary>
        /// Only the copy method sets the skip flag passed to each PricingComputation.
        /// </summary>
        private bool SkipsEmptySourceRows => SelectedMethod == BulkPricingMethod.CopyCurrentPriceToRate;

        /// <summary>
        /// Brand and category show the first entry or null; the new rate is passed in because
        /// skipped rows show their current rate there.
        /// </summary>
        private PricingPreviewRowModel BuildPreviewRow(
            CrmInventoryOverviewItemsTabItemViewModel row, decimal sourceValue, decimal newOfferRate)
        {
            return new PricingPreviewRowModel
            {
                ItemId = row.Id,
                ItemNumber = row.Name,
                Description = row.Description,
                Brand = row.Brands?.FirstOrDefault()?.Name,
                Category = row.Categories?.FirstOrDefault()?.Name,
                SourceValue = sourceValue,
                CurrentOfferRate = row.SuggestedPrice,
                NewOfferRate = newOfferRate,
            };
        }

        private string ConfirmationTitle => OMS.Resources.Dictionary.t_CrmBulkConfirmationTitle;

        private string ConfirmationSubtitle => SelectedMethod switch
        {
            BulkPricingMethod.CopyCurrentPriceToRate => OMS.Resources.Dictionary.m_CrmBulkExplainCopyPrice,
            BulkPricingMethod.CostPlusMarkup => OMS.Resources.Dictionary.m_CrmBulkExplainCostPlus,
            BulkPricingMethod.CostPlusLandedCostPlusMarkup => OMS.Resources.Dictionary.m_CrmBulkExplainCostPlusLanded,
            BulkPricingMethod.AddPercent => OMS.Resources.Dictionary.m_CrmBulkExplainAddPercent,
            BulkPricingMethod.DeductPercent => OMS.Resources.Dictionary.m_CrmBulkExplainDeductPercent,
            BulkPricingMethod.MSRPDiscount => OMS.Resources.Dictionary.m_CrmBulkExplainMsrpDiscount,
            _ => OMS.Resources.Dictionary.m_CrmBulkExplainDefault,
        };

        /// <summary>
        /// The source column is Cost, Total Cost or MSRP for the methods that read those, and Price
        /// A for the rest.
        /// </summary>
        private string SourceColumnHeader => SelectedMethod switch
        {
            BulkPricingMethod.CostPlusMarkup => OMS.Resources.Dictionary.l_CrmBulkSourceCost,
            BulkPricingMethod.CostPlusLandedCostPlusMarkup => OMS.Resources.Dictionary.l_CrmBulkSourceTotalCost,
            BulkPricingMethod.MSRPDiscount => OMS.Resources.Dictionary.l_CrmBulkSourceMsrp,
            _ => OMS.Resources.Dictionary.l_CrmBulkSourcePriceA,
        };

        private string SourceValueName => SelectedMethod switch
        {
            BulkPricingMethod.CostPlusMarkup => OMS.Resources.Dictionary.l_CrmBulkSourceValueCost,
            BulkPricingMethod.CostPlusLandedCostPlusMarkup => OMS.Resources.Dictionary.l_CrmBulkSourceValueTotalCost,
            BulkPricingMethod.MSRPDiscount => OMS.Resources.Dictionary.l_CrmBulkSourceValueMsrp,
            _ => OMS.Resources.Dictionary.l_CrmBulkSourceValuePrice,
        };

        /// <summary>
        /// The copy method has its own sentence; the other methods name their source value through
        /// the resource format.
        /// </summary>
        private string WillUpdateExplanation => SelectedMethod == BulkPricingMethod.CopyCurrentPriceToRate
            ? OMS.Resources.Dictionary.l_CrmBulkWillUpdateCopy
            : string.Format(OMS.Resources.Dictionary.l_CrmBulkWillUpdateCalc, SourceValueName);

        private string AlreadyMatchesExplanation => SelectedMethod == BulkPricingMethod.CopyCurrentPriceToRate
            ? OMS.Resources.Dictionary.l_CrmBulkAlreadyMatchCopy
            : OMS.Resources.Dictionary.l_CrmBulkAlreadyMatchCalc;

        /// <summary>
        /// Follows SkipsEmptySourceRows, so only the copy method gets the copy wording.
        /// </summary>
        private string CannotUpdateExplanation => SkipsEmptySourceRows
            ? OMS.Resources.Dictionary.l_CrmBulkCannotUpdateCopy
            : string.Format(OMS.Resources.Dictionary.l_CrmBulkCannotUpdateCalc, SourceValueName);

        /// <summary>
        /// Computes each row's source value and new rate once into a dictionary keyed by row
        /// object, so each object may appear only once. Rows that cannot apply keep their current
        /// rate, an equal new rate counts as already matching, and every other row will update. A
        /// null list gives empty groups.
        /// </summary>
        public PricingPreviewGroups BuildPreviewGroups(IList<CrmInventoryOverviewItemsTabItemViewModel> rows)
        {
            var skipEmptySource = SkipsEmptySourceRows;
            var computations = (rows ?? new List<CrmInventoryOverviewItemsTabItemViewModel>())
                .ToDictionary(r => r, r => new PricingComputation(ResolveBaseValue(r), ComputeRate(r), skipEmptySource));

            var willUpdate = new List<PricingPreviewRowModel>();
            var alreadyMatches = new List<PricingPreviewRowModel>();
            var cannotUpdate = new List<PricingPreviewRowModel>();

            // Deconstructs each dictionary entry into the row and its computation.
            foreach (var (row, computation) in computations)
            {
                var sourceValue = computation.SourceValue;
                if (!computation.CanApply)
                {
                    cannotUpdate.Add(BuildPreviewRow(row, sourceValue, row.SuggestedPrice));
                    continue;
                }

                var currentOfferRate = row.SuggestedPrice;
                // Reached only when CanApply is true, where a rate is expected to be present.
                var newOfferRate = computation.NewRate!.Value;
                var previewRow = BuildPreviewRow(row, sourceValue, newOfferRate);

                if (newOfferRate == currentOfferRate)
                    alreadyMatches.Add(previewRow);
                else
                    willUpdate.Add(previewRow);
            }

            return new PricingPreviewGroups
            {
                Computations = computations,
                WillUpdate = willUpdate,
                AlreadyMatches = alreadyMatches,
                CannotUpdate = cannotUpdate,
            };
        }

        /// <summary>
        /// Fetches only what the ticked fields need, keyed by item id. HadStoredValues holds ids
        /// found by every search that ran: with cost and MSRP ticked, item results {1,2} and CRM
        /// results {2,3} leave {2}.
        /// </summary>
        private async Task<(Dictionary<long, StoredItemValues> Values, HashSet<long> HadStoredValues)> LoadStoredItemValues(
            IList<CrmInventoryOverviewItemsTabItemViewModel> rows)
        {
            var values = new Dictionary<long, StoredItemValues>();
            var hadStoredValues = new HashSet<long>();

            // Rows without an id are ignored, and duplicate ids are queried once.
            var ids = (rows ?? new List<CrmInventoryOverviewItemsTabItemViewModel>())
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .Distinct()
                .ToList();

            if (ids.Count == 0)
                return (values, hadStoredValues);

            var listCosts = new Dictionary<long, decimal?>();
            var priceAs = new Dictionary<long, decimal?>();
            var msrps = new Dictionary<long, decimal?>();

            if (UpdateCost || UpdatePriceRate)
            {
                // Take int.MaxValue asks for every match in one call.
                var items = await _itemService.Search(new BulkPriceUpdateFilter { Ids = ids, Skip = 0, Take = int.MaxValue });
                foreach (var item in items ?? new List<BulkPriceUpdateItemDto>())
                {
                    // Uses the record's own id when it was requested and otherwise its parent
                    // ItemId; records matching neither are skipped.
                    var key = item.Id.HasValue && ids.Contains(item.Id.Value) ? item.Id.Value : item.ItemId;
                    if (!ids.Contains(key))
                        continue;

                    listCosts[key] = item.ListCost;
                    priceAs[key] = item.SellingPriceA;
                    hadStoredValues.Add(key);
                }
            }

            if (UpdateMsrp)
            {
                var idsWithMsrp = new HashSet<long>();

                var crmInventories = await _crmInventoryService.Search(new CRMInventoryFilter { Ids = ids, Skip = 0, Take = int.MaxValue });
                // Null entries and records whose id was not requested are skipped.
                foreach (var inventory in crmInventories.Where(d => d != null && d.Id.HasValue && ids.Contains(d.Id.Value)))
                {
                    msrps[inventory.Id.Value] = inventory.MSRP;
                    idsWithMsrp.Add(inventory.Id.Value);
                }

                // When both searches ran, an id counts as known only if both returned it.
                hadStoredValues = UpdateCost || UpdatePriceRate
                    ? new HashSet<long>(hadStoredValues.Intersect(idsWithMsrp))
                    : idsWithMsrp;
            }

            // Every requested id gets an entry; a value no search returned stays null.
            foreach (var id in ids)
            {
                listCosts.TryGetValue(id, out var listCost);
                msrps.TryGetValue(id, out var msrp);
                priceAs.TryGetValue(id, out var priceA);

                values[id] = new StoredItemValues
                {
                    ListCost = listCost,
                    Msrp = msrp,
                    PriceA = priceA,
                };
            }

            return (values, hadStoredValues);
        }

        /// <summary>
        /// For 3 changes and 1 unchanged line, gives the plural change text plus the singular
        /// unchanged text, followed by the fixed separate-save note.
        /// </summary>
        private string BuildItemRecordExplanation(int changeCount, int unchangedCount, int unknownCount)
        {
            var text = changeCount == 1
                ? OMS.Resources.Dictionary.l_CrmBulkItemRecordChangeOne
                : string.Format(OMS.Resources.Dictionary.l_CrmBulkItemRecordChangeMany, changeCount);

            if (unchangedCount > 0)
            {
                text += unchangedCount == 1
                    ? OMS.Resources.Dictionary.l_CrmBulkItemRecordUnchangedOne
                    : string.Format(OMS.Resources.Dictionary.l_CrmBulkItemRecordUnchangedMany, unchangedCount);
            }

            if (unknownCount > 0)
            {
                text += unknownCount == 1
                    ? OMS.Resources.Dictionary.l_CrmBulkItemRecordUnknownOne
                    : string.Format(OMS.Resources.Dictionary.l_CrmBulkItemRecordUnknownMany, unknownCount);
            }

            return text + OMS.Resources.Dictionary.l_CrmBulkItemRecordSeparateNote;
        }

        /// <summary>
        /// One line per item and ticked field, with the values PushToItemMaster writes: list cost and
        /// MSRP from the row, Price A from the computed rate. Rows without an id are not written and
        /// get no line; an item the stored-value searches did not return has an unknown current value.
        /// </summary>
        private List<ItemRecordChangeRowModel> BuildItemRecordRows(
            IList<CrmInventoryOverviewItemsTabItemViewModel> rows, Dictionary<long, StoredItemValues> storedItemValues,
            Dictionary<CrmInventoryOverviewItemsTabItemViewModel, PricingComputation> computedRates,
            bool updateCost, bool updateMsrp, bool updatePriceRate, HashSet<long> hadStoredValues)
        {
            var result = new List<ItemRecordChangeRowModel>();

            // Several rows with the same id collapse to the first one, as in PushToItemMaster.
            foreach (var row in rows.Where(x => x.Id.HasValue).GroupBy(x => x.Id.Value).Select(g => g.First()))
            {
                var id = row.Id.Value;
                storedItemValues.TryGetValue(id, out var stored);
                // One flag covers all of an item's fields, so an item missing from a search is
                // unknown for every ticked field.
                var unknown = !hadStoredValues.Contains(id);

                if (updateCost)
                    result.Add(Line(row, OMS.Resources.Dictionary.l_CrmBulkFieldListCost, stored?.ListCost, row.Cost, unknown));
                if (updateMsrp)
                    result.Add(Line(row, OMS.Resources.Dictionary.l_CrmBulkFieldMsrp, stored?.Msrp, row.MSRP, unknown));
                // Looked up by row object; the rows passed in come from the same selection the
                // computations were built from.
                if (updatePriceRate)
                    result.Add(Line(row, OMS.Resources.Dictionary.l_CrmBulkFieldRegularPriceA, stored?.PriceA, computedRates[row].NewRate, unknown));
            }

            return result;
        }

        /// <summary>
        /// A current value that is unknown is shown blank and always counts as a change.
        /// </summary>
        private ItemRecordChangeRowModel Line(
            CrmInventoryOverviewItemsTabItemViewModel row, string field, decimal? currentValue,
            decimal? newValue, bool currentValueUnknown)
        {
            // Two nulls compare equal in the IsChange test, so a missing value that stays missing
            // is not a change.
            var model = new ItemRecordChangeRowModel
            {
                ItemId = row.Id,
                ItemNumber = row.Name,
                Description = row.Description,
                Field = field,
                CurrentValue = currentValueUnknown ? (decimal?)null : currentValue,
                NewValue = newValue,
                IsCurrentValueUnknown = currentValueUnknown,
                IsChange = currentValueUnknown || currentValue != newValue,
            };

            return model;
        }

        /// <summary>
        /// Joins id, source value, current rate, new rate and skip flag per row, sorted by id with
        /// id-less rows first, for example "12:10.00:11.99:12.49:False". Any change to these rows
        /// or to the inputs between preview and commit changes the string.
        /// </summary>
        public string BuildPreviewFingerprint(PricingPreviewGroups groups)
        {
            if (groups?.Computations == null)
                return string.Empty;

            return string.Join(
                "|",
                groups.Computations
                    .OrderBy(kv => kv.Key.Id ?? long.MinValue)
                    .Select(kv => $"{kv.Key.Id}:{kv.Value.SourceValue}:{kv.Key.SuggestedPrice}:{kv.Value.NewRate}:{kv.Value.IsSkipped}"));
        }

        private async Task Apply()
        {
            // Checked again because the method is async and state can change after the command was
            // enabled.
            if (!CanApply())
                return;

            // A hidden MSRP is never written, whatever the checkbox held.
            if (!ShowMsrp)
                UpdateMsrp = false;

            // Computed after the MSRP tick is cleared, so a hidden MSRP alone does not trigger a
            // push.
            var pushToMaster = CanUpdateItemMaster && (UpdateCost || UpdateMsrp || UpdatePriceRate);

            var groups = BuildPreviewGroups(_selectedRows);
            var computedRates = groups.Computations;

            var changeRows = groups.WillUpdate;
            var unchangedRows = groups.AlreadyMatches;
            var skippedRows = groups.CannotUpdate;
            // Only rows whose rate can be computed are checked against, and written to, the item
            // master.
            var applicableRows = _selectedRows.Where(r => computedRates[r].CanApply).ToList();
            var recordRows = new List<ItemRecordChangeRowModel>();
            var recordUnchanged = 0;
            var recordUnknown = 0;

            if (pushToMaster)
            {
                // The wait state is turned off in finally, so a failed lookup does not leave the
                // panel busy.
                this.Wait();
                try
                {
                    (Dictionary<long, StoredItemValues> storedItemValues, HashSet<long> hadStoredValues) = await LoadStoredItemValues(applicableRows);

                    var itemRecordRows = BuildItemRecordRows(applicableRows, storedItemValues, computedRates,
                        UpdateCost, UpdateMsrp, UpdatePriceRate, hadStoredValues);
                    recordRows = itemRecordRows.Where(x => x.IsChange).ToList();
                    // Unknown lines always count as changes, so with 5 lines, 3 changes and 1 of
                    // them unknown, this gives 2 unchanged and 1 unknown.
                    recordUnchanged = itemRecordRows.Count - recordRows.Count;
                    recordUnknown = itemRecordRows.Count(x => x.IsCurrentValueUnknown);
                }
                finally
                {
                    this.Wait(false);
                }
            }

            // Stored in ViewParams under InputModel before the confirmation window opens.
            ViewParams["InputModel"] = new UpdatePricingConfirmationInput
            {
                Title = ConfirmationTitle,
                Subtitle = ConfirmationSubtitle,
                SelectedCount = SelectedCount,
                RuleText = Formula,
                SourceColumnHeader = SourceColumnHeader,
                WillUpdateExplanation = WillUpdateExplanation,
                AlreadyMatchesExplanation = AlreadyMatchesExplanation,
                CannotUpdateExplanation = CannotUpdateExplanation,
                WillUpdate = changeRows,
                AlreadyMatches = unchangedRows,
                CannotUpdate = skippedRows,
                ItemRecordChanges = recordRows,
                ItemRecordExplanation = BuildItemRecordExplanation(recordRows.Count, recordUnchanged, recordUnknown),
                UpdatesItemMaster = pushToMaster,
                Fields = !pushToMaster ? OfferSheetOnlyFields : GetItemMasterEffectLabels(),
                ConfirmButtonLabel = pushToMaster
                    ? ConfirmButtonLabel
                    : string.Format(OMS.Resources.Dictionary.l_CrmBulkConfirmUpdateItems, changeRows.Count),
            };

            // Taken from the exact groups shown in the dialog, for comparison once it closes.
            var previewFingerprint = BuildPreviewFingerprint(groups);

            // A false result returns without changing anything and leaves the panel open.
            var confirmed = await new DialogControl<bool>(typeof(UpdatePricingConfirmationWindow)).ShowDialog<object>(null);
            if (!confirmed)
                return;

            // The selection may have changed while the dialog was open, so recompute and compare.
            var recheckedGroups = BuildPreviewGroups(_selectedRows);
            if (BuildPreviewFingerprint(recheckedGroups) != previewFingerprint)
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_CrmBulkPreviewStale, MessageType.Warning);
                return;
            }

            // The fingerprint matched, so these computations give the same rates the user
            // confirmed.
            computedRates = recheckedGroups.Computations;

            var applied = new List<CrmInventoryOverviewItemsTabItemViewModel>();
            // Rows are changed in place, and rows that cannot apply are skipped and left out of
            // the list passed to the push.
            foreach (var row in _selectedRows)
            {
                var computation = computedRates[row];
                if (!computation.CanApply)
                    continue;

                row.SuggestedPrice = computation.NewRate!.Value;
                // The margin is recomputed through CustomerPriceHelper from the row's case price,
                // or 0, and its cost, before the row raises its change notifications.
                row.Model.Margin = CustomerPriceHelper.CalculateMargin(
                    row.CasePrice ?? 0, row.Cost, false);
                row.RaisePropertiesChanged();
                applied.Add(row);
            }

            // The item master is written only after the rows hold their new rates, because
            // PushToItemMaster reads SuggestedPrice, Cost and MSRP from them.
            if (pushToMaster)
            {
                this.Wait();
                try
                {
                    await PushToItemMaster(applied);
                    await RefreshServerComputedFields();
                }
                finally
                {
                    this.Wait(false);
                }
            }

            // Reached only after a confirmed, non-stale apply; the cancel and stale paths return
            // earlier and keep the panel open.
            this.ClosePanel();
        }

        /// <summary>
        /// Reloads every selected row with an id, not only the applied ones. Rows the search does
        /// not return keep their values.
        /// </summary>
        private async Task RefreshServerComputedFields()
        {
            var ids = _selectedRows.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            if (ids.Count == 0)
                return;

            var refreshedRows = await _crmInventoryService.Search(new CRMInventoryFilter { Ids = ids, Skip = 0, Take = int.MaxValue });
            foreach (var row in _selectedRows)
            {
                // Matched by id against the search results.
                var refreshed = row.Id.HasValue ? refreshedRows.FirstOrDefault(d => d.Id == row.Id) : null;
                if (refreshed == null)
                    continue;

                row.Model.CasePrice = refreshed.CasePrice;
                row.Model.UnitPrice = refreshed.UnitPrice;
                row.Model.Margin = refreshed.Margin;
                row.Model.Available = refreshed.Available;
                row.Model.InStock = refreshed.InStock;
                row.Model.Cost = refreshed.Cost;
                row.Model.MSRP = refreshed.MSRP;
                row.Model.LandedCost = refreshed.LandedCost;
                row.Model.MPNumber = refreshed.MPNumber;
                row.Model.UPC = refreshed.UPC;
                row.RaisePropertiesChanged();
            }
        }

        private void Cancel()
        {
            ResetToDefaults();
        }

        /// <summary>
        /// Computes one row's new Offer Rate, or null when the method is unknown.
        /// </summary>
        private decimal? ComputeRate(CrmInventoryOverviewItemsTabItemViewModel row)
        {
            // A missing percent acts as 0; CanApply keeps amount-based methods from applying with
            // no percent.
            var percent = Percent ?? 0m;
            var baseValue = ResolveBaseValue(row);

            decimal raw;
            switch (SelectedMethod)
            {
                case BulkPricingMethod.CostPlusMarkup:
                case BulkPricingMethod.CostPlusLandedCostPlusMarkup:
                    // Both cost methods go through CustomerPriceHelper; they differ only in the
                    // base ApplyImpliedBase chose.
                    raw = CustomerPriceHelper.CalculateRate(baseValue, percent, true, true);
                    break;
                case BulkPricingMethod.MSRPDiscount:
                    // MSRP 50 with 20% gives 50 × 0.8 = 40 before rounding.
                    raw = baseValue * (1m - percent / 100m);
                    break;
                case BulkPricingMethod.CopyCurrentPriceToRate:
                    // The existing price is copied across without rounding.
                    return baseValue;
                case BulkPricingMethod.AddPercent:
                    // Current 20 with 10% gives 20 × 1.1 = 22 before rounding.
                    raw = baseValue * (1m + percent / 100m);
                    break;
                case BulkPricingMethod.DeductPercent:
                    // Same formula as the MSRP discount, applied to the current case price instead
                    // of MSRP: 20 with 10% gives 18.
                    raw = baseValue * (1m - percent / 100m);
                    break;
                default:
                    return null;
            }

            return ApplyRounding(raw);
        }

        #region Proposed-value inputs

        /// <summary>
        /// The cost methods read the selected base, and the MSRP method reads MSRP. Add, deduct and
        /// copy read CasePrice, falling back to UnitPrice. Any missing value becomes 0.
        /// </summary>
        private decimal ResolveBaseValue(CrmInventoryOverviewItemsTabItemViewModel row)
        {
            var resolvedBase = SelectedMethod switch
            {
                BulkPricingMethod.CostPlusMarkup => SelectedBase,
                BulkPricingMethod.CostPlusLandedCostPlusMarkup => SelectedBase,
                BulkPricingMethod.MSRPDiscount => BulkPricingBase.MSRP,
                BulkPricingMethod.CopyCurrentPriceToRate => BulkPricingBase.CasePrice,
                _ => BulkPricingBase.CasePrice,
            };

            return resolvedBase switch
            {
                BulkPricingBase.Cost => row.Cost ?? 0m,
                BulkPricingBase.LandedCost => row.LandedCost ?? 0m,
                BulkPricingBase.TotalCost => row.TotalCost ?? 0m,
                BulkPricingBase.MSRP => row.MSRP ?? 0m,
                BulkPricingBase.CasePrice => row.CasePrice ?? row.UnitPrice ?? 0m,
                BulkPricingBase.RateA => row.RatePerPiece ?? 0m,
                _ => 0m,
            };
        }

        /// <summary>
        /// Cost methods imply their base.
        /// </summary>
        private void ApplyImpliedBase()
        {
            // Other methods leave SelectedBase alone; ResolveBaseValue ignores it for them.
            switch (SelectedMethod)
            {
                case BulkPricingMethod.CostPlusMarkup:
                    SelectedBase = BulkPricingBase.Cost;
                    break;
                case BulkPricingMethod.CostPlusLandedCostPlusMarkup:
                    SelectedBase = BulkPricingBase.TotalCost;
                    break;
            }
        }

        #endregion

        #region Rounding engine

        /// <summary>
        /// Applies the selected rounding mode to a computed rate.
        /// </summary>
        private decimal ApplyRounding(decimal rate)
        {
            switch (RoundMode)
            {
                case BulkPricingRoundMode.None:
                    return rate;
                case BulkPricingRoundMode.Cent:
                    // 12.345 becomes 12.35, because midpoints round away from zero.
                    return Math.Round(rate, 2, MidpointRounding.AwayFromZero);
                case BulkPricingRoundMode.Step:
                    return ApplyStepRounding(rate);
                case BulkPricingRoundMode.Charm:
                    return ApplyCharmRounding(rate);
                default:
                    return rate;
            }
        }

        /// <summary>
        /// Rounds to the nearest/up/down multiple of the step. Nearest is the true round-half-up
        /// (<see cref="MidpointRounding.AwayFromZero"/>), not banker's rounding, so a step of 1 puts
        /// $2.50 up to $3.00 rather than down to $2.00. A step that cannot be parsed or is not
        /// positive falls back to rounding to the cent.
        /// </summary>
        private decimal ApplyStepRounding(decimal rate)
        {
            if (!decimal.TryParse(Step, out var step) || step <= 0m)
                return Math.Round(rate, 2, MidpointRounding.AwayFromZero);

            // Rate 12.10 with step 0.25 gives ratio 48.4: Up makes 49 × 0.25 = 12.25, while Down
            // and Nearest make 48 × 0.25 = 12.00.
            var ratio = rate / step;
            var rounded = Direction switch
            {
                BulkPricingDirection.Up => Math.Ceiling(ratio),
                BulkPricingDirection.Down => Math.Floor(ratio),
                _ => Math.Round(ratio, 0, MidpointRounding.AwayFromZero),
            };

            return rounded * step;
        }

        /// <summary>
        /// Charm pricing: rounds to the candidate value with the chosen cent ending
        /// (Nearest/Up/Down). With endings 99 and Nearest, $21.4 becomes $20.99 and $21.77 becomes
        /// $21.99.
        /// </summary>
        private decimal ApplyCharmRounding(decimal rate)
        {
            // An ending that is blank, non-numeric or outside 0 to 99 falls back to 99.
            if (!int.TryParse(EndingDigits, out var ending) || ending < 0 || ending > 99)
                ending = 99;

            // Rate 21.995 with ending 99 puts 21.99 below the rate, so upper is 22.99 and lower
            // 21.99. A rate already on 21.99 keeps it as upper, and the <= tie-break returns it
            // unchanged for Nearest.
            var whole = Math.Floor(rate);
            var end = (decimal)ending / 100m;
            var onEnding = whole + end;
            var upper = onEnding >= rate ? onEnding : whole + 1m + end;
            var lower = onEnding >= rate ? whole - 1m + end : onEnding;

            return Direction switch
            {
                BulkPricingDirection.Up => upper,
                BulkPricingDirection.Down => lower,
                _ => Math.Abs(upper - rate) <= Math.Abs(rate - lower) ? upper : lower,
            };
        }

        #endregion

        #region Formula text

        private string PctText()
        {
            // The "0.##" format drops trailing zeros, so 10.00 shows "10%" and 10.50 shows
            // "10.5%"; a null shows the "__%" placeholder.
            return Percent.HasValue ? $"{Percent.Value:0.##}%" : "__%";
        }

        private string StepText()
        {
            return string.IsNullOrWhiteSpace(Step) ? "$__" : $"${Step}";
        }

        /// <summary>
        /// A single digit is zero-padded, so "5" reads ".05" to match its value of 5 cents.
        /// </summary>
        private string EndingText()
        {
            return string.IsNullOrWhiteSpace(EndingDigits)
                ? ".__"
                : $".{(EndingDigits.Length == 1 ? "0" + EndingDigits : EndingDigits)}";
        }

        private string DirWord() => Direction switch
        {
            BulkPricingDirection.Up => "up",
            BulkPricingDirection.Down => "down",
            _ => "to nearest",
        };

        private string CharmDirWord() => Direction switch
        {
            BulkPricingDirection.Up => "up to the next",
            BulkPricingDirection.Down => "down to the previous",
            _ => "to the nearest",
        };

        /// <summary>
        /// Any base other than the two landed-cost ones is labelled Cost.
        /// </summary>
        private string StartFromLabel() => SelectedBase switch
        {
            BulkPricingBase.TotalCost => "Total Cost",
            BulkPricingBase.LandedCost => "Landed Cost",
            _ => "Cost",
        };

        /// <summary>
        /// Uses the Unicode minus sign for decreases; the copy method has no expression because
        /// Section2Summary does not ask for one.
        /// </summary>
        private string AmountBaseExpression()
        {
            var pct = PctText();
            return SelectedMethod switch
            {
                BulkPricingMethod.CostPlusMarkup => $"{StartFromLabel()} + {pct}",
                BulkPricingMethod.CostPlusLandedCostPlusMarkup => $"{StartFromLabel()} + {pct}",
                BulkPricingMethod.AddPercent => "Current + " + pct,
                BulkPricingMethod.DeductPercent => "Current \u2212 " + pct,
                BulkPricingMethod.MSRPDiscount => "MSRP \u2212 " + pct,
                _ => string.Empty,
            };
        }

        /// <summary>
        /// The short form used in the section 2 summary, for example "up $0.25" or "ends in .99".
        /// </summary>
        private string RoundShort()
        {
            return RoundMode switch
            {
                BulkPricingRoundMode.None => "no rounding",
                BulkPricingRoundMode.Cent => "to the cent",
                BulkPricingRoundMode.Step => string.Concat(DirWord(), " ", StepText()),
                BulkPricingRoundMode.Charm => string.Concat("ends in ", EndingText()),
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Starts with ", " because BuildFormula appends it straight after the rule text.
        /// </summary>
        private string BuildRoundNote()
        {
            return RoundMode switch
            {
                BulkPricingRoundMode.None => string.Empty,
                BulkPricingRoundMode.Cent => ", rounded to the cent",
                BulkPricingRoundMode.Step => string.Concat(", rounded ", DirWord(), " ", StepText()),
                BulkPricingRoundMode.Charm => string.Concat(", set ", CharmDirWord(), " ", EndingText()),
                _ => string.Empty,
            };
        }

        /// <summary>
        /// The item-master fields section 3 would save, in the order the checkboxes are laid out.
        /// </summary>
        private List<string> GetItemMasterEffectLabels()
        {
            var labels = new List<string>();
            if (UpdateCost)
                labels.Add(OMS.Resources.Dictionary.l_CrmBulkFieldListCost);
            if (ShowMsrp && UpdateMsrp)
                labels.Add(OMS.Resources.Dictionary.l_CrmBulkFieldMsrp);
            if (UpdatePriceRate)
                labels.Add(OMS.Resources.Dictionary.l_CrmBulkFieldRegularPriceA);
            return labels;
        }

        /// <summary>
        /// Same order and conditions as GetItemMasterEffectLabels, but fixed text, used for the
        /// section summary and button labels.
        /// </summary>
        private List<string> GetCheckedFieldLabels()
        {
            var labels = new List<string>();
            if (UpdateCost)
                labels.Add("List Cost");
            if (ShowMsrp && UpdateMsrp)
                labels.Add("MSRP");
            if (UpdatePriceRate)
                labels.Add("regular Price A");
            return labels;
        }

        /// <summary>
        /// With cost markup on Cost, 25%, Step Up 0.25 and nothing ticked: "New Offer Rate = Cost +
        /// 25% markup, rounded up $0.25. Nothing permanent changes: …".
        /// </summary>
        private string BuildFormula()
        {
            var percent = PctText();

            var rule = SelectedMethod switch
            {
                BulkPricingMethod.CostPlusMarkup => $"New Offer Rate = {StartFromLabel()} + {percent} markup",
                BulkPricingMethod.CostPlusLandedCostPlusMarkup => $"New Offer Rate = {StartFromLabel()} + {percent} markup",
                BulkPricingMethod.AddPercent => "New Offer Rate = Price A + " + percent,
                BulkPricingMethod.DeductPercent => "New Offer Rate = Price A \u2212 " + percent,
                BulkPricingMethod.MSRPDiscount => $"New Offer Rate = MSRP \u2212 {percent} discount",
                BulkPricingMethod.CopyCurrentPriceToRate => "New Offer Rate = the item Price A, copied across unchanged",
                _ => string.Empty,
            };

            // The copy method never rounds, so it gets no rounding note.
            if (SelectedMethod != BulkPricingMethod.CopyCurrentPriceToRate)
                rule += BuildRoundNote();
            rule += ".";

            return string.Concat(rule, BuildItemMasterSentence());
        }

        /// <summary>
        /// The copy method and a form with no usable tick give the same "nothing permanent"
        /// sentence.
        /// </summary>
        private string BuildItemMasterSentence()
        {
            if (!CanUpdateItemMaster)
                return " Nothing permanent changes: the items' own Cost, Landed Cost, MSRP and Price Levels stay as they are.";

            var labels = new List<string>();
            if (UpdateCost)
                labels.Add("each row's Cost into that item's List Cost");
            if (ShowMsrp && UpdateMsrp)
                labels.Add("each row's MSRP into that item's MSRP");
            if (UpdatePriceRate)
                labels.Add("the new Offer Rate into that item's regular Price Level A (B and C unchanged)");

            return labels.Count > 0
                ? string.Concat(" This will also save ", StringHelper.JoinWithAnd(labels), ", for every customer.")
                : " Nothing permanent changes: the items' own Cost, Landed Cost, MSRP and Price Levels stay as they are.";
        }

        #endregion

        /// <summary>
        /// Rows without an id are dropped, and rows sharing an id collapse to the first one. Price
        /// A goes in one bulk price save, and List Cost and MSRP go together in one bulk item
        /// update.
        /// </summary>
        private async Task PushToItemMaster(IList<CrmInventoryOverviewItemsTabItemViewModel> appliedRows)
        {
            if (!CanUpdateItemMaster)
                return;

            var ticked = appliedRows.Where(x => x.Id.HasValue).ToList();
            if (ticked.Count == 0)
                return;

            var rowsById = ticked
                .GroupBy(x => x.Id.Value)
                .ToDictionary(g => g.Key, g => g.First());

            if (UpdatePriceRate)
            {
                // Loads the stored item records so the bulk price save sends whole records with
                // only SellingPriceA replaced.
                var items = await _itemService.Search(new BulkPriceUpdateFilter { Ids = ticked.Select(x => x.Id.Value).Distinct().ToList(), Skip = 0, Take = int.MaxValue })
                    ?? new List<BulkPriceUpdateItemDto>();
                foreach (var model in items)
                {
                    // Match by the row id first, then by the parent item id.
                    if ((!model.Id.HasValue || !rowsById.TryGetValue(model.Id.Value, out var row))
                        && !rowsById.TryGetValue(model.ItemId, out row))
                        continue;

                    // Sends the row's Offer Rate, already updated by Apply, as Price A.
                    model.SellingPriceA = row.SuggestedPrice;
                }

                // Every record the search returned is sent, including any that matched no row,
                // which keep their loaded values.
                await _itemService.BulkPriceUpdateItemList(new BulkPriceUpdateItemListModel
                {
                    Items = items.ToList(),
                    IsItemListSave = false,
                    SourceType = ItemSellingPriceHistorySourceType.Pricing,
                });
            }

            // With only Price A ticked, the bulk price save above is the only write.
            if (!UpdateCost && !UpdateMsrp)
                return;
            if (rowsById.Count == 0)
                return;

            // The two Apply flags pick which fields the update uses; both values come from each
            // row's own Cost and MSRP.
            await _itemService.BulkItemUpdate(new BulkItemUpdateModel
            {
                ApplyListCost = UpdateCost,
                ApplyMSRP = UpdateMsrp,
                ItemValues = rowsById
                    .Select(x => new BulkItemUpdateValueModel
                    {
                        ItemId = x.Key,
                        ListCost = x.Value.Cost,
                        MSRP = x.Value.MSRP,
                    })
                    .ToList(),
            });
        }
    }
}
