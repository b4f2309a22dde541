/*
 * Edits the penalty rules of one commission settings rule as a grid of row view models, and keeps
 * blank rows at the end of the grid for typing new rules. InitData builds one row for each stored
 * penalty rule and then calls CheckEmptyRows to add blank rows. As rows are edited they call back
 * into CheckEmptyRows and CheckSelectAll, so a new blank row appears once the last blank one is
 * filled in. Blank rows (IsEmpty) are ignored by select-all, delete, validation and save. Save
 * writes the non-empty rows back into the model's PenaltyRules and then runs the base save.
 */
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Commands;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Commission.DetailedPanels
{
    public class CommissionPenaltiesDetailedPanelViewModel : DetailedPanelViewModel<CommissionSettingsRuleItemViewModel>
    {
        /// <summary>
        /// Number of rows the grid is filled up to when blank rows are added; with 3 stored rules,
        /// InitData ends up adding 35 blank rows.
        /// </summary>
        private const int RowCount = 38;
        private WeakReferenceEx<CommissionSettingsRuleEditViewModel> _parentViewModel;
        private ObservableRangeCollection<CommissionPenaltyRuleItemViewModel> _items;
        private CommissionPenaltyRuleItemViewModel _selectedItem;
        private bool _selectAll;
        
        public CommissionPenaltiesDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// Enabled only while some non-empty row is selected; rows ask for this to be re-checked
        /// through their RaiseCanExecuteChanged.
        /// </summary>
        public DelegateCommand DeleteRulesCommand => this.GetCommand(() => this.DeleteRulesCommand, DeleteRules, CanDeleteRules);

        public CommissionSettingsRuleEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CommissionSettingsRuleEditViewModel>(value);
        }

        public ObservableRangeCollection<CommissionPenaltyRuleItemViewModel> Items => this._items;

        public CommissionPenaltyRuleItemViewModel SelectedItem => this._selectedItem;

        public bool SelectAll => this._selectAll;

        public void CheckSelectAll()
        {
            List<CommissionPenaltyRuleItemViewModel> penaltyRoles = this.Items.Where(x => !x.IsEmpty).ToList();
            // Blank rows are left out, so a grid holding only blank rows shows SelectAll as false
            // rather than vacuously true.
            this._selectAll = penaltyRoles.Count > 0 && penaltyRoles.All(x => x.Selected);
            this.RaisePropertyChanged(() => this.SelectAll);
        }

        /// <summary>
        /// Adds blank rows only when none is left, topping the grid up to RowCount and always
        /// adding at least one. With 40 filled rows, 38 - 40 = -2 is raised to 1, so a single blank
        /// row is added.
        /// </summary>
        public void CheckEmptyRows()
        {
            if (Items.Count(x => x.IsEmpty) > 0)
            {
                return;
            }
            
            int rowCount = RowCount - Items.Count;
            rowCount = System.Math.Max(rowCount, 1);
            List<CommissionPenaltyRuleItemViewModel> penaltyRoles = new List<CommissionPenaltyRuleItemViewModel>();
            for (int i = 0; i < rowCount; i++)
            {
                var item = DependencyLocatorBase.Initialize<CommissionPenaltyRuleItemViewModel>();
                item.ParentViewModel = this;
                // New rows get the same commission type and a fresh additional-rules object, like
                // the rows built from stored rules in InitData.
                item.CommissionType = Model.CommissionType;
                item.AdditionalRules = new CommissionPenaltyAdditionalRulesDto();
                penaltyRoles.Add(item);
            }

            // The new rows are added as one batch with AddRange.
            Items.AddRange(penaltyRoles);
        }

        protected override void InitData(CommissionSettingsRuleItemViewModel param)
        {
            this.Model = param;
            List<CommissionPenaltyRuleItemViewModel> penaltyRoles = new List<CommissionPenaltyRuleItemViewModel>();
            foreach (CommissionPenaltyRuleDto penaltyRule in param.PenaltyRules)
            {
                var item = DependencyLocatorBase.Initialize<CommissionPenaltyRuleItemViewModel>();
                item.Id = penaltyRule.Id;
                item.OverdueDaysFrom = penaltyRule.OverdueDaysFrom;
                item.OverdueDaysTo = penaltyRule.OverdueDaysTo;
                item.Value = penaltyRule.Value;
                item.AdditionalRules = penaltyRule.AdditionalRules;
                item.ParentViewModel = this;
                item.CommissionType = Model.CommissionType;
                penaltyRoles.Add(item);
            }

            // The grid shows the rule's rows once they are raised.
            this._items = new ObservableRangeCollection<CommissionPenaltyRuleItemViewModel>(penaltyRoles);
            RaisePropertyChanged(() => Items);

            // Must run after _items is assigned, because CheckEmptyRows counts and extends Items.
            CheckEmptyRows();
        }

        protected override bool CanSave()
        {
            // A null Items counts as valid, and blank rows are never validated, so they cannot
            // block saving.
            return base.CanSave() && (Items?.Where(x => !x.IsEmpty).All(x => x.IsValid()) ?? true);
        }

        protected override System.Threading.Tasks.Task Save()
        {
            // Each non-empty row becomes a DTO stamped with the model's Id; rows emptied by
            // DeleteRules are dropped here.
            Model.PenaltyRules = Items.Where(x => !x.IsEmpty)
                .Select(x => new CommissionPenaltyRuleDto { Id = x.Id, AdditionalRules = x.AdditionalRules, Value = x.Value, CommissionSettingsRuleId = Model.Id, OverdueDaysFrom = x.OverdueDaysFrom, OverdueDaysTo = x.OverdueDaysTo})
                .ToList();
            return base.Save();
        }

        /// <summary>
        /// After this, only CanSave and CanDeleteRules handle the null Items; the other methods
        /// need InitData to have run again.
        /// </summary>
        protected override void ClearDataInternal()
        {
            this._items = null;
            this.Model = null;
        }

        protected override void InitModel()
        {
            
        }

        protected override void InitModel(CommissionSettingsRuleItemViewModel model)
        {
            
        }
        
        private bool CanDeleteRules()
        {
            return Items?.Any(x => !x.IsEmpty && x.Selected) ?? false;
        }
        
        /// <summary>
        /// Rows are not removed from the grid. Each selected non-empty row is cleared in place and
        /// becomes a blank row. SelectInternal unselects it without calling back into
        /// CheckSelectAll, and SelectAll is reset once at the end.
        /// </summary>
        private void DeleteRules()
        {
            foreach (var commissionPenaltyRuleItemViewModel in Items.Where(x => !x.IsEmpty && x.Selected))
            {
                commissionPenaltyRuleItemViewModel.Clear();
                commissionPenaltyRuleItemViewModel.SelectInternal(false);
            }
            
            _selectAll = false;
            this.RaisePropertyChanged(() => this.SelectAll);
        }
    }
}
