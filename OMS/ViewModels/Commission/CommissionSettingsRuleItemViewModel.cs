/*
 * Represents one editable commission rule row. The editable fields live in private backing fields,
 * separate from the DTO held in Model, and carry validation attributes. The lookup names and
 * penalty rules read straight through to Model. IsChanged compares the backing fields against
 * Model to detect unsaved edits, and IsValid reports the current validation state. Selection
 * changes and the penalty-panel command reach the parent edit view model through a weak reference,
 * and they do nothing for the parent while ParentViewModel is null.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.CommissionRules;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Commission
{
    public class CommissionSettingsRuleItemViewModel : ValidationViewModel, IBaseListItemModel
    {
        /// <summary>
        /// ParentViewModel returns null until a parent is assigned, so every use of it goes through
        /// null-conditional access.
        /// </summary>
        private WeakReferenceEx<CommissionSettingsRuleEditViewModel> _parentViewModel;
        private CommissionSettingsRuleDto _model;
        private bool _selected;
        private CommissionType? _commissionType;
        private decimal? _value;
        private CommissionBase? _commissionBase;
        private decimal? _startProfitPercent;
        private decimal? _upToProfitPercent;
        private bool _excludeMainSalesRepWithAltSalesRep;

        public CommissionSettingsRuleItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams? viewParams)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
        }

        /// <summary>
        /// Opens the parent's penalties panel for this row.
        /// </summary>
        public DelegateCommand OpenCommissionPenaltiesCommand => GetCommand<DelegateCommand>(() => OpenCommissionPenaltiesCommand, () =>
                                                                {
                                                                    ParentViewModel?.CommissionPenaltiesDetailedPanel.Show(this);
                                                                });

        public CommissionSettingsRuleEditViewModel? ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CommissionSettingsRuleEditViewModel>(value!);
        }

        public CommissionSettingsRuleDto Model { get => _model; set { _model = value; RaisePropertyChanged(() => Model); } }

        /// <summary>
        /// Setting Selected also asks the parent to re-check command availability. SelectInternal
        /// changes the flag and raises the notification without touching the parent.
        /// </summary>
        public bool Selected { get => _selected; set { SelectInternal(value); ParentViewModel?.RaiseCanExecuteChanged(); } }

        public long? Id => Model.Id;
        /// <summary>
        /// The explicit interface implementation lets Id be written through to Model, while the
        /// public Id stays read-only.
        /// </summary>
        long? IIdModel.Id { get => Model.Id; set => Model.Id = value; }

        public NameDto? UserGroup => Model.UserGroup;

        public NameDto? Category => Model.Category;

        public NameDto? User => Model.User;

        public NameDto? Item => Model.Item;

        public IList<CommissionPenaltyRuleDto> PenaltyRules { get => Model.PenaltyRules; set { Model.PenaltyRules = value; RaisePropertyChanged(() => PenaltyRules); } }

        [RequiredRule]
        public CommissionType? CommissionType { get => _commissionType; set => SetProperty(() => CommissionType, ref _commissionType, value); }

        [RequiredRule]
        public decimal? Value { get => _value; set => SetProperty(() => Value, ref _value, value); }

        /// <summary>
        /// For Percent commissions the commission base is not required. For any other type, or
        /// none, it is.
        /// </summary>
        public bool DisableCommissionBaseValidation => CommissionType == Shared.Common.Enums.CommissionRules.CommissionType.Percent;
        [RequiredRule(IsDisableValidationProperty = nameof(DisableCommissionBaseValidation))]
        public CommissionBase? CommissionBase { get => _commissionBase; set => SetProperty(() => CommissionBase, ref _commissionBase, value); }

        /// <summary>
        /// Start and up-to percentages form a pair, and each is required only when the other has a
        /// value. Leaving both empty is valid, but setting UpToProfitPercent = 50 with
        /// StartProfitPercent empty puts a required error on the start.
        /// </summary>
        public bool StartProfitPercentValidationEnabled => UpToProfitPercent != null;

        /// <summary>
        /// The rules run in order: required, then a minimum of 0, then at most UpToProfitPercent.
        /// Start 30 with up-to 20 fails the third rule.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(StartProfitPercentValidationEnabled))]
        [NumericMinValueRule(Order = 1, MinValue = 0)]
        [LessThanOrEqualsNumericRule(Order = 2, OppositeProperty = nameof(UpToProfitPercent))]
        public decimal? StartProfitPercent { get => _startProfitPercent; set => SetProperty(() => StartProfitPercent, ref _startProfitPercent, value); }

        public bool UpToProfitPercentValidationEnabled => StartProfitPercent != null;

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(UpToProfitPercentValidationEnabled))]
        [NumericMaxValueRule(Order = 1, MaxValue = 100)]
        public decimal? UpToProfitPercent { get => _upToProfitPercent; set => SetProperty(() => UpToProfitPercent, ref _upToProfitPercent, value); }

        public bool ExcludeMainSalesRepWithAltSalesRep { get => _excludeMainSalesRepWithAltSalesRep; set { _excludeMainSalesRepWithAltSalesRep = value; RaisePropertyChanged(() => ExcludeMainSalesRepWithAltSalesRep); } }

        public void SelectInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// A row without an Id counts as changed even if no field was edited. A null CommissionBase
        /// is compared as None, so clearing the base on a model that stores None is not a change.
        /// </summary>
        public bool IsChanged()
        {
            return Id == null ||
                   CommissionType != Model.CommissionType ||
                   Value != Model.Value ||
                   (CommissionBase ?? Shared.Common.Enums.CommissionRules.CommissionBase.None) != Model.CommissionBase ||
                   StartProfitPercent != Model.StartProfitPercent ||
                   UpToProfitPercent != Model.UpToProfitPercent ||
                   ExcludeMainSalesRepWithAltSalesRep != Model.ExcludeMainSalesRepWithAltSalesRep;
        }

        /// <summary>
        /// HasUnhandledErrors is checked first, so those errors make the row invalid even when
        /// HasErrors is false.
        /// </summary>
        public bool IsValid()
        {
            if (HasUnhandledErrors)
            {
                return false;
            }

            return !HasErrors;
        }
    }
}
