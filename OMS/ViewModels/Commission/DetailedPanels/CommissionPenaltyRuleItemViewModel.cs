/*
 * Holds one editable row of the penalty grid: an overdue-days range, a penalty value, and extra
 * rules that are edited in a dialog. Each setter of the three editable fields runs RowChanged,
 * which revalidates the row and asks the parent panel to add a blank row once this row stops being
 * empty. Selection changes and command-state changes are passed up to the parent, so its
 * select-all box and delete command stay current. The validation rules come from the attributes on
 * the properties.
 */
using System;
using MireDex.Client.Commands;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.CommissionRules;
using OMS.Shared.Common.Models;
using OMS.UserControls.CommissionSettings.Dialogs;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Commission.DetailedPanels
{
    public class CommissionPenaltyRuleItemViewModel : ValidationViewModel, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        private WeakReferenceEx<CommissionPenaltiesDetailedPanelViewModel> _parentViewModel;
        private bool _selected;
        private int? _overdueDaysFrom;
        private int? _overdueDaysTo;
        private decimal? _value;
        private long? _id;
        private CommissionPenaltyAdditionalRulesDto _additionalRules;
        private CommissionType? _commissionType;
        
        public CommissionPenaltyRuleItemViewModel(
            IValidationManager validationManager, 
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams)
            : base
            (
                validationManager, 
                navigationManager,
                messenger,
                viewParams
            )
        {
        }
        
        public CommissionPenaltiesDetailedPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CommissionPenaltiesDetailedPanelViewModel>(value);
        }

        public DelegateCommand OpenCommissionPenaltiesExceptionsCommand
            => GetCommand(() => OpenCommissionPenaltiesExceptionsCommand, OpenCommissionPenaltiesExceptions);

        /// <summary>
        /// The public setter also refreshes the parent's SelectAll and command state. The explicit
        /// interface setter below only sets the flag, so setting selection through
        /// ISelectableItemViewModel does not call CheckSelectAll for each row.
        /// </summary>
        public bool Selected { get => _selected; set { SelectInternal(value); ParentViewModel?.CheckSelectAll(); RaiseCanExecuteChanged(); } }
        bool ISelectableItemViewModel.Selected { get => _selected; set => SelectInternal(value); }

        /// <summary>
        /// Both day fields use CheckOverdueDays, so a From greater than To shows an error on each
        /// of them.
        /// </summary>
        [NotNegativeRule(Order = 2)]
        [ActionRule(Action = nameof(CheckOverdueDays), ErrorMessage = "Overdue Days From must be less or equal then Overdue Days To")]
        public int? OverdueDaysFrom { get => _overdueDaysFrom; set { SetProperty(() => OverdueDaysFrom, ref _overdueDaysFrom, value); RowChanged(); } }

        [NotNegativeRule(Order = 2)]
        [ActionRule(Action = nameof(CheckOverdueDays), ErrorMessage = "Overdue Days To must be great or equal then Overdue Days From")]
        public int? OverdueDaysTo { get => _overdueDaysTo; set { SetProperty(() => OverdueDaysTo, ref _overdueDaysTo, value); RowChanged(); } }

        /// <summary>
        /// The required check names IsEmpty as its disabling property, so a blank row is not meant
        /// to report a missing value.
        /// </summary>
        [RequiredRule(Order = 1, IsDisableValidationProperty = nameof(IsEmpty))]
        public decimal? Value { get => _value; set { SetProperty(() => Value, ref _value, value); RowChanged(); } }

        public long? Id { get => _id; set { _id = value; RaisePropertyChanged(() => Id); } }
        /// <summary>
        /// Unlike the public Id setter, this setter raises no change notification.
        /// </summary>
        long? IIdModel.Id { get => _id; set => _id = value; }

        public CommissionPenaltyAdditionalRulesDto AdditionalRules { get => _additionalRules; set { _additionalRules = value; RaisePropertyChanged(() => AdditionalRules); } }

        public CommissionType? CommissionType { get => _commissionType; set { _commissionType = value; RaisePropertyChanged(() => CommissionType); } }

        /// <summary>
        /// Id and AdditionalRules are not checked, so a row that has only extra rules still counts
        /// as empty.
        /// </summary>
        public bool IsEmpty => !OverdueDaysFrom.HasValue && !OverdueDaysTo.HasValue && !Value.HasValue;

        /// <summary>
        /// Sets the flag and raises Selected without touching the parent; DeleteRules and the
        /// explicit interface setter use it.
        /// </summary>
        public void SelectInternal(bool value)
        {
            this._selected = value;
            this.RaisePropertyChanged(() => this.Selected);
        }

        /// <summary>
        /// Writes the fields directly instead of using the setters, so RowChanged and the parent's
        /// CheckEmptyRows do not run. The row then raises all its properties and revalidates once.
        /// </summary>
        public void Clear()
        {
            this._id = null;
            this._overdueDaysFrom = null;
            this._overdueDaysTo = null;
            this._value = null;
            this._additionalRules = new ();
            this.RaisePropertiesChanged();
            Validate();
            RaiseErrorsChanged();
            RaiseCanExecuteChanged();
        }

        public bool IsValid()
        {
            // Unhandled errors are checked first, and either kind of error makes the row invalid.
            if (HasUnhandledErrors)
            {
                return false;
            }
            
            return !HasErrors;
        }

        /// <summary>
        /// Passing the call to the parent makes its DeleteRulesCommand and save state re-evaluate
        /// after this row changes.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Order matters: IsEmpty is raised, the row is validated and errors are raised, and only
        /// then does the parent pad the grid. When all three fields are cleared, the extra rules
        /// are reset as well, by writing the field without a notification.
        /// </summary>
        private void RowChanged()
        {
            this.RaisePropertyChanged(() => this.IsEmpty);
            Validate();
            RaiseErrorsChanged();
            if (IsEmpty)
            {
                _additionalRules = new CommissionPenaltyAdditionalRulesDto();
            }
            ParentViewModel?.CheckEmptyRows();
        }

        /// <summary>
        /// Passes whenever either bound is missing. From 10 and To 5 fails, From 5 and To 5 passes,
        /// and From 5 with To null passes.
        /// </summary>
        private bool CheckOverdueDays()
        {
            return (OverdueDaysFrom <= OverdueDaysTo && OverdueDaysFrom.HasValue && OverdueDaysTo.HasValue) || OverdueDaysFrom == null || OverdueDaysTo == null;
        }
        
        /// <summary>
        /// Passes the current AdditionalRules to the dialog through ViewParams under "InputModel".
        /// A null result, such as a cancel, keeps the old rules; otherwise the field is replaced
        /// without a change notification.
        /// </summary>
        private async void OpenCommissionPenaltiesExceptions()
        {
            this.ViewParams["InputModel"] = AdditionalRules;
            var dialog = new DialogControl<CommissionPenaltyAdditionalRulesDto>(typeof(CommissionPenaltiesExceptionsDialog));
            var model = await dialog.ShowDialog();
            if (model != null)
            {
                _additionalRules = model;
            }
        }
    }
}
