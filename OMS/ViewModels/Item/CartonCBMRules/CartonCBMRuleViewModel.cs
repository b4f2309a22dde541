/*
 * Edits one carton packaging rule of an item (purchase, selling or transfer carton) held in Model
 * as a CartonCBMRuleDto, within a parent view model that owns the three rule lists, the base unit,
 * the total volume and the first rule of each type. Property setters write into the model and, on
 * a real change, may recalculate the carton volume and copy the value by reflection to the rules
 * at the same position in the other two lists. Validation attributes check that size and weight
 * values match the other rules of the same type that have a case unit. The class also converts
 * quantities between the base unit and the case unit and pages unit-of-measure search results.
 * InitializeInternal reads form-builder settings to decide which fields are shown, and Print sends
 * a case barcode label.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using MireDex.Client.Utils;
using OMS.Models.Shared.Item;
using OMS.Remote.Services.Item;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Shared.Common.Managers.Weight.Interfaces;
using OMS.Utils;
using MireDex.Client.Commands;
using OMS.ViewModels.SaleOrder.Managers;
using System.Reflection;
using OMS.Utils.Helpers;
using OMS.Reports.DataSources.Label.Case;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Managers;
using OMS.UnitOfMeasure.Models;
using OMS.Core.Managers;
using OMS.ViewModels.Item.CartonCBMRules.Interface;
using OMS.ViewModels.Core.Attributes;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;

namespace OMS.ViewModels.Item.CartonCBMRules
{
    public partial class CartonCBMRuleViewModel : EditViewModel<CartonCBMRuleDto>
    {
        private readonly IWeightManager _weightManager;
        private readonly ItemService _itemService;
        private readonly LabelPrintManager _labelPrintManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly UnitOfMeasureManager _unitOfMeasureManager;
        /// <summary>
        /// The parent is reached through a WeakReferenceEx wrapper; ParentViewModel returns null
        /// until a parent has been assigned.
        /// </summary>
        private WeakReferenceEx<ICartonCBMRuleParentViewModel> _parentViewModel;
        private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;
        /// <summary>
        /// Read only by Qty, which Print uses as the label count.
        /// </summary>
        private int? _qty;
        private int _ruleNumber;
        /// <summary>
        /// Quantity typed in the base unit while CaseQtyEditing is true; ApplyCaseQty converts it
        /// into the case unit and then clears it.
        /// </summary>
        private decimal? _editQtyInBaseUom;
        private bool _caseQtyEditing;
        private long? _unitOfMeasureId;
        /// <summary>
        /// The four Show flags are filled once in InitializeInternal from form-builder settings;
        /// their setters raise no change notification, so InitializeInternal raises it.
        /// </summary>
        private bool _showCartonWeight = false;
        private bool _showSqFtPerCase = false;
        private bool _showSqFtPerPallet = false;
        private bool _showWeightPerPallet = false;
        /// <summary>
        /// Derived by CalculateQtyInBaseUom from QtyInCaseUom and the case unit's Coef; it is not
        /// stored in the model.
        /// </summary>
        private decimal? _qtyInBaseUom;

        public CartonCBMRuleViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
            Messenger messenger, IWeightManager weightManager, ItemService itemService, LabelPrintManager labelPrintManager,
            IFormBuilderSettingsManager formBuilderSettingsManager, UnitOfMeasureManager unitOfMeasureManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _weightManager = weightManager;
            _itemService = itemService;
            _labelPrintManager = labelPrintManager;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _unitOfMeasureManager = unitOfMeasureManager;
        }

        /// <summary>
        /// Print can run only when the rule has a non-blank barcode.
        /// </summary>
        public SimpleAsyncDelegateCommand PrintCommand
        {
            get
            {
                return GetAsyncCommand(() => PrintCommand, Print, CanPrint);
            }
        }

        /// <summary>
        /// ApplyCaseQty and EditCaseQty act as a pair: Edit is enabled only while not editing and
        /// Apply only while editing.
        /// </summary>
        public SimpleAsyncDelegateCommand ApplyCaseQtyCommand
        {
            get => GetAsyncCommand(() => ApplyCaseQtyCommand, ApplyCaseQty, () => CaseQtyEditing);
        }

        public DelegateCommand EditCaseQtyCommand
        {
            get => GetCommand(() => EditCaseQtyCommand, EditCaseQty, () => !CaseQtyEditing);
        }

        /// <summary>
        /// Search results are paged; see SearchUnitOfMeasures for how pages replace or extend
        /// UnitOfMeasures.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchUnitOfMeasuresCommand
        {
            get => GetAsyncCommand(() => SearchUnitOfMeasuresCommand, SearchUnitOfMeasures);
        }

        public ICartonCBMRuleParentViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ICartonCBMRuleParentViewModel>(value);
        }

        [FormBuilderRequiredRule("Item.PiecesPerUnit.IsRequired")]
        [NotNegativeRuleAttribute(Order = 1, ErrorMessageCode = "v_notNegativeValue")]
        public decimal? PiecesPerUnit
        {
            get => Model.PiecesPerUnit;
            set => ChangePiecesPerUnit(value);
        }

        [FormBuilderRequiredRule("Item.UnitsPerCase.IsRequired")]
        [NotNegativeRuleAttribute(Order = 1, ErrorMessageCode = "v_notNegativeValue")]
        [NotZeroQtyRuleAttribute(Order = 2)]
        public decimal? UnitsPerCarton
        {
            get => Model.UnitsPerCase;
            set => ChangeUnitsPerCarton(value);
        }

        /// <summary>
        /// The ActionRule checks on carton size, weight, volume and cartons per pallet run only
        /// when the parent has a base unit of measure.
        /// </summary>
        public bool EnableSizeAndWeightValidation => ParentViewModel?.BaseUnitOfMeasure != null;

        /// <summary>
        /// Order 1 calls ValidateCartonLength, which fails when the length differs from that of any
        /// rule of the same type that has a case unit.
        /// </summary>
        [NotNegativeRuleAttribute(Order = 0, ErrorMessageCode = "v_notNegativeValue")]
        [ActionRuleAttribute(Order = 1, IsEnableValidationProperty = nameof(EnableSizeAndWeightValidation), Action = nameof(ValidateCartonLength), ErrorMessageCode = "v_itemPackageRuleSizeWeightMessage")]
        public decimal? CartonLength
        {
            get => Model.CartonLength;
            set => ChangeCartonLength(value);
        }

        [NotNegativeRuleAttribute(Order = 0, ErrorMessageCode = "v_notNegativeValue")]
        [ActionRuleAttribute(Order = 1, IsEnableValidationProperty = nameof(EnableSizeAndWeightValidation), Action = nameof(ValidateCartonWidth), ErrorMessageCode = "v_itemPackageRuleSizeWeightMessage")]
        public decimal? CartonWidth
        {
            get => Model.CartonWidth;
            set => ChangeCartonWidth(value);
        }

        [NotNegativeRuleAttribute(Order = 0, ErrorMessageCode = "v_notNegativeValue")]
        [ActionRuleAttribute(Order = 1, IsEnableValidationProperty = nameof(EnableSizeAndWeightValidation), Action = nameof(ValidateCartonHeight), ErrorMessageCode = "v_itemPackageRuleSizeWeightMessage")]
        public decimal? CartonHeight
        {
            get => Model.CartonHeight;
            set => ChangeCartonHeight(value);
        }

        /// <summary>
        /// The setter goes through ChangeCaronCBM, so RecalculateCBM and FillSizeAndWeight, which
        /// assign this property, also trigger copying to the linked rules.
        /// </summary>
        [NotNegativeRuleAttribute(Order = 0, ErrorMessageCode = "v_notNegativeValue")]
        [ActionRuleAttribute(Order = 1, IsEnableValidationProperty = nameof(EnableSizeAndWeightValidation), Action = nameof(ValidateCartonCBM), ErrorMessageCode = "v_itemPackageRuleSizeWeightMessage")]
        public decimal? CartonCBM
        {
            get => Model.CartonCBM;
            set => ChangeCaronCBM(value);
        }

        [NotNegativeRuleAttribute(Order = 0, ErrorMessageCode = "v_notNegativeValue")]
        [ActionRuleAttribute(Order = 1, IsEnableValidationProperty = nameof(EnableSizeAndWeightValidation), Action = nameof(ValidateCartonWeight), ErrorMessageCode = "v_itemPackageRuleSizeWeightMessage")]
        public decimal? CartonWeight
        {
            get => Model.CartonWeight;
            set => ChangeCartonWeight(value);
        }

        [FormBuilderRequiredRule("Item.CasePerPallet.IsRequired", Order = 0)]
        [NotNegativeRuleAttribute(Order = 1, ErrorMessageCode = "v_notNegativeValue")]
        [ActionRuleAttribute(Order = 2, IsEnableValidationProperty = nameof(EnableSizeAndWeightValidation), Action = nameof(ValidateCartonPerPallet), ErrorMessageCode = "v_itemPackageRuleSizeWeightMessage")]
        public decimal? CartonPerPallet
        {
            get => Model.CartonPerPallet;
            set => ChangeCartonPerPallet(value);
        }

        [FormBuilderRequiredRule("Item.WeightPerPallet.IsRequired")]
        [NotNegativeRuleAttribute(ErrorMessageCode = "v_notNegativeValue")]
        public decimal? WeightPerPallet
        {
            get => Model.WeightPerPallet;
            set => ChangeWeightPerPallet(value);
        }

        [FormBuilderRequiredRule("Item.SqFtPerCase.IsRequired")]
        [NotNegativeRuleAttribute(ErrorMessageCode = "v_notNegativeValue")]
        public decimal? SqFtPerCase
        {
            get => Model.SqFtPerCase;
            set => ChangeSqFtPerCase(value);
        }

        [FormBuilderRequiredRule("Item.SqFtPerPallet.IsRequired")]
        [NotNegativeRuleAttribute(ErrorMessageCode = "v_notNegativeValue")]
        public decimal? SqFtPerPallet
        {
            get => Model.SqFtPerPallet;
            set => ChangeSqFtPerPallet(value);
        }

        public bool IsDefault
        {
            get => Model.IsDefault;
            set => ChangeIsDefault(value);
        }

        public bool RoundUp
        {
            get => Model.RoundUp;
            set => ChangeRoundUp(value);
        }

        public UnitOfMeasureDto CaseUnitOfMeasure
        {
            get => Model.CaseUnitOfMeasure;
            set
            {
                // A rule that takes a case unit is compared with the other cased rules of its
                // type, so it starts from the first rule's size and weight.
                if (SetProperty(() => CaseUnitOfMeasure, () => Model.CaseUnitOfMeasure, Model, value))
                    FillSizeAndWeight();
            }
        }

        public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures
        {
            get => _unitOfMeasures;
            set => _unitOfMeasures = value;
        }

        /// <summary>
        /// QtyInCaseUom becomes required only once a case unit is chosen.
        /// </summary>
        public bool QtyInCaseUomEnabledValidation => CaseUnitOfMeasure != null;

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QtyInCaseUomEnabledValidation))]
        public decimal? QtyInCaseUom
        {
            get => Model.QtyInCaseUom;
            set => SetProperty(() => QtyInCaseUom, () => Model.QtyInCaseUom, Model, value);
        }

        /// <summary>
        /// Required only while CaseQtyEditing is true, so an empty entry blocks validation only
        /// during editing.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(CaseQtyEditing))]
        public decimal? EditQtyInBaseUom
        {
            get => _editQtyInBaseUom;
            set => SetProperty(() => EditQtyInBaseUom, ref _editQtyInBaseUom, value);
        }

        /// <summary>
        /// Plain setter with no change notification.
        /// </summary>
        public decimal? QtyInBaseUom
        {
            get => _qtyInBaseUom;
            set => _qtyInBaseUom = value;
        }

        /// <summary>
        /// Null when the parent has no base unit.
        /// </summary>
        public string BaseUomAbbreviation => ParentViewModel.BaseUnitOfMeasure?.Abbreviation;

        public bool CaseQtyEditing
        {
            get => _caseQtyEditing;
            set => SetProperty(() => CaseQtyEditing, ref _caseQtyEditing, value);
        }

        public bool IsCaseItem => Model.IsCaseItem;

        public bool IsLooseItem => Model.IsLooseItem;

        public string Barcode => Model.Barcode;

        public int? Qty { get => _qty; }

        public int RuleNumber { get => _ruleNumber; set => SetProperty(() => RuleNumber, ref _ruleNumber, value); }

        /// <summary>
        /// The type selects the parent list this rule belongs to, in GetRules and
        /// CopyValueToTransferOrPurchase; the setter writes the model directly without
        /// notification.
        /// </summary>
        public CartonCBMRuleType RuleType
        {
            get => Model.RuleType;
            set => Model.RuleType = value;
        }

        /// <summary>
        /// Source unit of the carton dimensions; the volume is recalculated from the dimensions
        /// only when this is set.
        /// </summary>
        public long? UnitOfMeasureId
        {
            get => _unitOfMeasureId;
            set => _unitOfMeasureId = value;
        }

        public bool ShowCartonWeight
        {
            get => _showCartonWeight;
            set => _showCartonWeight = value;
        }


        public bool ShowSqFtPerCase
        {
            get => _showSqFtPerCase;
            set => _showSqFtPerCase = value;
        }

        public bool ShowSqFtPerPallet
        {
            get => _showSqFtPerPallet;
            set => _showSqFtPerPallet = value;
        }

        public bool ShowWeightPerPallet
        {
            get => _showWeightPerPallet;
            set => _showWeightPerPallet = value;
        }

        /// <summary>
        /// Two exclusive cases, since the first needs all three dimensions null and the second
        /// needs all three set. With no dimensions, the volume is units per carton times the
        /// parent's TotalCBM, e.g. 12 × 0.005 = 0.06. With all three dimensions and a unit id, the
        /// item service computes it. When only some dimensions are set, CartonCBM is left
        /// unchanged. Being async void, the method returns to its caller before the service result
        /// is assigned.
        /// </summary>
        public async void RecalculateCBM()
        {
            if (CartonLength == null
                && CartonWidth == null
                && CartonHeight == null
                && UnitsPerCarton != null
                && ParentViewModel?.TotalCBM != null)
            {
                CartonCBM = UnitsPerCarton * ParentViewModel.TotalCBM;
            }

            if (CartonLength != null
                && CartonWidth != null
                && CartonHeight != null
                && UnitOfMeasureId != null)
            {
                CartonCBM = await _itemService.RecalculateCBM(new RecalculateItemCBMModel
                {
                    Height = CartonHeight.Value,
                    Width = CartonWidth.Value,
                    Length = CartonLength.Value,
                    SourceUomId = UnitOfMeasureId.Value
                });
            }
        }

        /// <summary>
        /// Writes the model directly instead of through the CaseUnitOfMeasure setter, so
        /// FillSizeAndWeight does not run here. The base quantity is then recomputed and
        /// QtyInCaseUom revalidated.
        /// </summary>
        public void UpdateCaseUom(UnitOfMeasureDto caseUom, decimal? qtyInCaseUom)
        {
            Model.CaseUnitOfMeasure = caseUom;
            Model.QtyInCaseUom = qtyInCaseUom;

            CalculateQtyInBaseUom(false);
            RaisePropertyChanged(() => CaseUnitOfMeasure);
            RaisePropertyChanged(() => QtyInCaseUom);
            Validate(() => QtyInCaseUom);
        }

        /// <summary>
        /// Needs both the parent's base unit and this rule's case unit, otherwise the result is
        /// null. With QtyInCaseUom set, the base quantity is QtyInCaseUom × Coef, e.g. 2 × 12 = 24.
        /// </summary>
        public void CalculateQtyInBaseUom(bool calculateBasedOnLowestUom = false)
        {
            // This early return also skips the parent notifications at the end.
            if (ParentViewModel?.BaseUnitOfMeasure?.Id == null
                || CaseUnitOfMeasure?.Id == null)
            {
                QtyInBaseUom = null;
                return;
            }

            if (QtyInCaseUom != null)
                QtyInBaseUom = QtyInCaseUom.Value * CaseUnitOfMeasure.Coef;
            else
            {
                // When asked, a rule other than the first of its type takes its case quantity from
                // the first rule's base quantity, e.g. 24 / 6 = 4; this branch sets QtyInCaseUom
                // and leaves QtyInBaseUom as it was. With no first rule, the comparison yields
                // null rather than false, so the else branch clears QtyInBaseUom.
                if (calculateBasedOnLowestUom && ParentViewModel.FirstCBMRule(Model.RuleType)?.Equals(this) == false)
                    QtyInCaseUom = ParentViewModel.FirstCBMRule(Model.RuleType).QtyInBaseUom / CaseUnitOfMeasure.Coef;
                else
                    QtyInBaseUom = null;
            }

            // Lets the parent re-evaluate its commands after the quantity changed.
            ParentViewModel?.RaiseCanExecuteChanged();
            ParentViewModel?.RaiseCanExecuteChangedParentViewModel();
        }

        protected async override Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // A field is shown only when its form-builder settings list ItemPackageRule among the
            // display options; any missing settings level gives false.
            ShowCartonWeight = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CartonWeight?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.ItemPackageRule) ?? false;
            RaisePropertyChanged(nameof(ShowCartonWeight));
            ShowSqFtPerCase = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.SqFtPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.ItemPackageRule) ?? false;
            RaisePropertyChanged(nameof(ShowSqFtPerCase));
            ShowSqFtPerPallet = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.SqFtPerPallet?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.ItemPackageRule) ?? false;
            RaisePropertyChanged(nameof(ShowSqFtPerPallet));
            ShowWeightPerPallet = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.WeightPerPallet?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.ItemPackageRule) ?? false;
            RaisePropertyChanged(nameof(ShowWeightPerPallet));

            return true;
        }

        /// <summary>
        /// Any type other than purchase or selling maps to the transfer list. A null list yields an
        /// empty collection, so validation against it passes.
        /// </summary>
        private ObservableCollection<CartonCBMRuleViewModel> GetRules()
        {
            if (Model.RuleType == CartonCBMRuleType.PurchaseCarton)
                return ParentViewModel.PurchaseCartonCBMRules ?? new ObservableRangeCollection<CartonCBMRuleViewModel>();

            if (Model.RuleType == CartonCBMRuleType.SellingCarton)
                return ParentViewModel.SellingCartonCBMRules ?? new ObservableRangeCollection<CartonCBMRuleViewModel>();

            return ParentViewModel.TransferCartonCBMRules ?? new ObservableRangeCollection<CartonCBMRuleViewModel>();
        }

        private bool ValidateCartonLength()
        {
            return ValidateSizeAndWeight(CartonLength, () => CartonLength);
        }

        private bool ValidateCartonHeight()
        {
            return ValidateSizeAndWeight(CartonHeight, () => CartonHeight);
        }

        private bool ValidateCartonWidth()
        {
            return ValidateSizeAndWeight(CartonWidth, () => CartonWidth);
        }

        private bool ValidateCartonCBM()
        {
            return ValidateSizeAndWeight(CartonCBM, () => CartonCBM);
        }

        private bool ValidateCartonWeight()
        {
            return ValidateSizeAndWeight(CartonWeight, () => CartonWeight);
        }

        private bool ValidateCartonPerPallet()
        {
            return ValidateSizeAndWeight(CartonPerPallet, () => CartonPerPallet);
        }

        /// <summary>
        /// Passes when this rule has no case unit or no rule in its list has one. Otherwise the
        /// same property is read by reflection from every cased rule in the list, including this
        /// one, and must equal value. A rule holding null yields false, so a null value fails
        /// whenever a cased rule exists. Example: cased rules with length 40 pass for 40 and fail
        /// for 45.
        /// </summary>
        private bool ValidateSizeAndWeight<T>(T value, System.Linq.Expressions.Expression<Func<T>> expression)
        {
            if (CaseUnitOfMeasure == null)
                return true;

            var propertyInfo = GetType();
            var propertyName = MemberHelper.ExtractProperty(expression).Name;
            var propInfo = propertyInfo.GetProperty(propertyName);

            var allNotEditingRules = GetRules().Where(x => x.CaseUnitOfMeasure != null).ToList();
            if (allNotEditingRules.Count == 0)
                return true;

            return allNotEditingRules.All(x =>
            {
                return propInfo.GetValue(x)?.Equals(value) ?? false;
            });
        }

        /// <summary>
        /// Runs only with a parent whose CopyPackageRuleToAllTransferPurchaseSelling flag is set.
        /// </summary>
        private void CopyValueToTransferOrPurchase<T>(T value, System.Linq.Expressions.Expression<Func<T>> expression)
        {
            if (ParentViewModel == null
                || ParentViewModel.CopyPackageRuleToAllTransferPurchaseSelling == false)
                return;

            var propertyInfo = GetType();
            var property = MemberHelper.ExtractProperty(expression);
            var propertyName = property.Name;
            // The property is set through the target rule's public setter, so the target's own
            // Change method runs, with its recalculation and copying.
            var propInfo = propertyInfo.GetProperty(propertyName);

            ObservableCollection<CartonCBMRuleViewModel> secondRuleCollection = null;
            ObservableCollection<CartonCBMRuleViewModel> thirdRuleCollection = null;
            int? index = null;
            if (RuleType == CartonCBMRuleType.PurchaseCarton)
            {
                index = ParentViewModel?.PurchaseCartonCBMRules?.IndexOf(this);
                secondRuleCollection = ParentViewModel?.TransferCartonCBMRules;
                thirdRuleCollection = ParentViewModel?.SellingCartonCBMRules;
            }
            else if (RuleType == CartonCBMRuleType.TransferCarton)
            {
                index = ParentViewModel?.TransferCartonCBMRules?.IndexOf(this);
                secondRuleCollection = ParentViewModel?.PurchaseCartonCBMRules;
                thirdRuleCollection = ParentViewModel?.SellingCartonCBMRules;
            }
            else if (RuleType == CartonCBMRuleType.SellingCarton)
            {
                index = ParentViewModel?.SellingCartonCBMRules?.IndexOf(this);
                secondRuleCollection = ParentViewModel?.PurchaseCartonCBMRules;
                thirdRuleCollection = ParentViewModel?.TransferCartonCBMRules;
            }

            // A rule not found in its own list (index -1) or with no list copies nothing.
            if (index == null || index.Value < 0)
                return;

            // Each other list is updated only if it is long enough. Example: purchase rule at
            // index 1 with a transfer list of 3 and a selling list of 1 updates only transfer rule
            // 1.
            if (secondRuleCollection?.Count > 0)
            {
                if (secondRuleCollection?.Count > index.Value)
                {
                    var ruleToUpdate = secondRuleCollection[index.Value];
                    if (ruleToUpdate != null)
                        propInfo.SetValue(ruleToUpdate, value);
                }
            }

            if (thirdRuleCollection?.Count > 0)
            {
                if (thirdRuleCollection?.Count > index.Value)
                {
                    var ruleToUpdate = thirdRuleCollection[index.Value];
                    if (ruleToUpdate != null)
                        propInfo.SetValue(ruleToUpdate, value);
                }
            }
        }


        private void EditCaseQty()
        {
            CaseQtyEditing = true;
        }

       /// <summary>
       /// The command runs only while editing. A typed base quantity is converted into the case
       /// unit by the unit manager and stored in the model; with nothing typed, the case quantity
       /// is cleared. Both paths leave editing mode.
       /// </summary>
       private async Task ApplyCaseQty()
        {
            if (CaseQtyEditing && EditQtyInBaseUom != null)
            {
                Model.QtyInCaseUom = await _unitOfMeasureManager.ConvertQty(EditQtyInBaseUom.Value,
                    ParentViewModel.BaseUnitOfMeasure?.Id, CaseUnitOfMeasure?.Id);
                EditQtyInBaseUom = null;
                CaseQtyEditing = false;
            }
            else
            {
                QtyInCaseUom = null;
                EditQtyInBaseUom = null;
                CaseQtyEditing = false;
            }

            // The model was written directly, so the change must be announced here.
            // CalculateQtyInBaseUom then runs without the first-rule fallback.
            RaisePropertyChanged(() => QtyInCaseUom);
            CalculateQtyInBaseUom();
        }


        #region PRINTING

        /// <summary>
        /// Label data combines the parent's name and description with this rule's barcode and
        /// quantities, using the form-builder display names as captions. One label is printed when
        /// Qty is null.
        /// </summary>
        async Task Print()
        {
            var item = new CaseBarcodeDataSource()
            {
                ItemName = ParentViewModel?.Name,
                Barcode = Barcode,
                Description = ParentViewModel?.Description,
                PiecePerUnitName = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.PiecesPerUnit.DisplayName,
                PiecePerUnit = PiecesPerUnit,
                UnitPerCaseName = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.UnitsPerCase.DisplayName,
                UnitPerCase = UnitsPerCarton,
            };

            await _labelPrintManager.PrintCaseBarcodeAsync(item, Qty ?? 1);
        }

        bool CanPrint()
        {
            return !string.IsNullOrWhiteSpace(Barcode);
        }

        #endregion

        #region Change

        // Each setter stores the value in the model. Only a real change is copied to the rules at
        // the same position of the other rule lists (CopyValueToTransferOrPurchase), so the copy
        // stops at the first rule that already holds the value. A change of the carton size or of
        // the units per carton recalculates the carton volume (RecalculateCBM).

        private void ChangePiecesPerUnit(decimal? value)
        {
            if (!SetProperty(() => PiecesPerUnit, () => Model.PiecesPerUnit, Model, value))
                return;

            CopyValueToTransferOrPurchase(value, () => PiecesPerUnit);
        }

        private void ChangeUnitsPerCarton(decimal? value)
        {
            if (!SetProperty(() => UnitsPerCarton, () => Model.UnitsPerCase, Model, value))
                return;

            RecalculateCBM();
            CopyValueToTransferOrPurchase(value, () => UnitsPerCarton);
        }

        private void ChangeCartonLength(decimal? value)
        {
            if (!SetProperty(() => CartonLength, () => Model.CartonLength, Model, value))
                return;

            RecalculateCBM();
            CopyValueToTransferOrPurchase(value, () => CartonLength);
        }

        private void ChangeCartonWidth(decimal? value)
        {
            if (!SetProperty(() => CartonWidth, () => Model.CartonWidth, Model, value))
                return;

            RecalculateCBM();
            CopyValueToTransferOrPurchase(value, () => CartonWidth);
        }

        private void ChangeCartonHeight(decimal? value)
        {
            if (!SetProperty(() => CartonHeight, () => Model.CartonHeight, Model, value))
                return;

            RecalculateCBM();
            CopyValueToTransferOrPurchase(value, () => CartonHeight);
        }

        private void ChangeCaronCBM(decimal? value)
        {
            if (!SetProperty(() => CartonCBM, () => Model.CartonCBM, Model, value))
                return;

            CopyValueToTransferOrPurchase(value, () => CartonCBM);
        }

        private void ChangeCartonWeight(decimal? value)
        {
            if (!SetProperty(() => CartonWeight, () => Model.CartonWeight, Model, value))
                return;

            CopyValueToTransferOrPurchase(value, () => CartonWeight);
        }

        private void ChangeCartonPerPallet(decimal? value)
        {
            if (!SetProperty(() => CartonPerPallet, () => Model.CartonPerPallet, Model, value))
                return;

            CopyValueToTransferOrPurchase(value, () => CartonPerPallet);
        }

        private void ChangeWeightPerPallet(decimal? value)
        {
            if (!SetProperty(() => WeightPerPallet, () => Model.WeightPerPallet, Model, value))
                return;

            CopyValueToTransferOrPurchase(value, () => WeightPerPallet);
        }

        private void ChangeSqFtPerCase(decimal? value)
        {
            if (!SetProperty(() => SqFtPerCase, () => Model.SqFtPerCase, Model, value))
                return;

            CopyValueToTransferOrPurchase(value, () => SqFtPerCase);
        }

        private void ChangeSqFtPerPallet(decimal? value)
        {
            if (!SetProperty(() => SqFtPerPallet, () => Model.SqFtPerPallet, Model, value))
                return;

            CopyValueToTransferOrPurchase(value, () => SqFtPerPallet);
        }

        private void ChangeIsDefault(bool value)
        {
            if (!SetProperty(() => IsDefault, () => Model.IsDefault, Model, value))
                return;

            CopyValueToTransferOrPurchase(value, () => IsDefault);
        }

        private void ChangeRoundUp(bool value)
        {
            if (!SetProperty(() => RoundUp, () => Model.RoundUp, Model, value))
                return;

            CopyValueToTransferOrPurchase(value, () => RoundUp);
        }

        #endregion

        #region Search

        /// <summary>
        /// Units are limited to the parent's selected unit set and filtered by the search text.
        /// </summary>
        private async Task<bool> SearchUnitOfMeasures(SearchFilterModel filter)
        {
            var unitOfMeasures = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(
                new OMS.Models.Shared.Filter.UnitOfMeasureFilter
                {
                    UnitOfMeasureSetId = ParentViewModel.SelectedUnitOfMeasureSet?.Id,
                    Name = filter.Search,
                    Skip = filter.Skip,
                    Take = filter.Take
                });

            // Skip 0 starts a new search and replaces the list; later pages are appended.
            if (filter.Skip == 0)
            {
                UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(unitOfMeasures);
                RaisePropertyChanged(() => UnitOfMeasures);
            }
            else
                UnitOfMeasures.AddRange(unitOfMeasures);

            // An empty page returns false.
            return unitOfMeasures.Any();
        }

        /// <summary>
        /// Copies size, weight, volume and cartons per pallet from the first rule of the same type,
        /// unless there is none or this rule is it. Each assignment goes through the public setter,
        /// so recalculation and copying to linked rules can follow.
        /// </summary>
        private void FillSizeAndWeight()
        {
            var rule = ParentViewModel.FirstCBMRule(Model.RuleType);
            if (rule != null && !rule.Equals(this))
            {
                CartonLength = rule.CartonLength;
                CartonHeight = rule.CartonHeight;
                CartonWidth = rule.CartonWidth;
                CartonWeight = rule.CartonWeight;
                CartonCBM = rule.CartonCBM;
                CartonPerPallet = rule.CartonPerPallet;
            }
        }
        #endregion
    }
}
