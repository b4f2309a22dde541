/*
 * Edits how a total quantity is split across numbered boxes, as a view layer over an editor
 * session passed in through view parameters under "InputModel". InitViewParamsInternal picks up
 * the session, and InitializeInternal builds one row view model per session item. Each later
 * change (a row quantity edit, a box deletion or a range assignment) goes to the session first,
 * and then the rows and totals are re-announced. Totals are read live from the session, so
 * RefreshTotals only raises notifications and rebuilds the status text. Save closes the window
 * with the session's save result only when the session applies it.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.BoxLabel.Helpers;
using OMS.ViewModels.BoxLabel.Models;
using OMS.ViewModels.BoxLabel.Prompts;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Windows;
using OMS.Resources;

namespace OMS.ViewModels.BoxLabel
{
    using Dictionary = OMS.Resources.Dictionary;
    public class BoxAllocationViewModel : ValidationViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly IBoxLabelPromptService _prompts;
        /// <summary>
        /// Stays null when no session was passed. Totals then read as null or zero,
        /// IsAllocationValid is false, and the Save, Assign and delete commands report they cannot
        /// run.
        /// </summary>
        private BoxLabelAllocationEditorSession _editor;
        /// <summary>
        /// The range fields hold the user's typed inputs; they reach the session only when Assign
        /// runs.
        /// </summary>
        private int? _rangeFrom;
        private int? _rangeTo;
        private decimal? _rangeQty;
        private string _rangeStatus;
        private string _allocationStatus;

        public ObservableCollection<BoxAllocationItemViewModel> Items { get; } = new();

        public BoxAllocationViewModel(IValidationManager validationManager, NavigationManager navigationManager,
                                      Messenger messenger, ViewParams viewParams, NavigationExplorer navigationExplorer,
                                      IBoxLabelPromptService prompts)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _navigationExplorer = navigationExplorer;
            _prompts = prompts;
        }

        /// <summary>
        /// The command parameter is the hosting child control, which Save needs in order to close
        /// that window.
        /// </summary>
        public DelegateCommand SaveCommand => GetCommand<DelegateCommand, BaseChildControl>(() => SaveCommand, Save, CanSave);
        public DelegateCommand AssignCommand => GetCommand(() => AssignCommand, Assign, CanAssign);

        public DelegateCommand DeleteBoxCommand =>
            GetCommand<DelegateCommand, BoxAllocationItemViewModel>(() => DeleteBoxCommand, DeleteBox, CanDeleteBox);

        public decimal? TotalQty => _editor?.TotalQty;
        public decimal? DefaultQtyPerBox => _editor?.DefaultQtyPerBox;
        public decimal AllocatedQty => _editor?.AllocatedQty ?? 0;
        public decimal RemainingQty => _editor?.RemainingQty ?? 0;
        public decimal OverallocatedQty => _editor?.OverallocatedQty ?? 0;
        public int NumberOfBoxes => _editor?.ExpectedNumberOfBoxes ?? 0;
        /// <summary>
        /// The property pattern gives false both when there is no session and when the session
        /// reports itself invalid.
        /// </summary>
        public bool IsAllocationValid => _editor is { IsValid: true };
        public string AllocationStatus { get => _allocationStatus; set { _allocationStatus = value; RaisePropertyChanged(() => AllocationStatus); } }
        public string RangeStatus { get => _rangeStatus; set { _rangeStatus = value; RaisePropertyChanged(() => RangeStatus); } }
        public int? RangeFrom { get => _rangeFrom; set { _rangeFrom = value; RaisePropertyChanged(() => RangeFrom); } }
        public int? RangeTo { get => _rangeTo; set { _rangeTo = value; RaisePropertyChanged(() => RangeTo); } }
        public decimal? RangeQty { get => _rangeQty; set { _rangeQty = value; RaisePropertyChanged(() => RangeQty); } }

        /// <summary>
        /// Entry point for row edits. The row is found in the session by its model's
        /// UniqueIdentifier, not by its position, and totals refresh straight after.
        /// </summary>
        public void SetQty(BoxAllocationItemViewModel item, decimal? qty)
        {
            if (_editor == null || item == null)
            {
                return;
            }

            _editor.SetQty(item.Model.UniqueIdentifier, qty);
            RefreshTotals();
        }

        public void DeleteBox(BoxAllocationItemViewModel item)
        {
            if (_editor == null || item == null)
            {
                return;
            }

            // Two-pass delete. The first call, without confirmation, lets the session report
            // whether quantity would be lost. Only after the user accepts the DiscardedQty is the
            // call repeated with confirmation set.
            var result = _editor.DeleteBox(item.Model.UniqueIdentifier, false);
            if (result.RequiresConfirmation)
            {
                if (!ConfirmDeleteBox(result.DiscardedQty))
                {
                    return;
                }

                result = _editor.DeleteBox(item.Model.UniqueIdentifier, true);
            }

            if (!result.IsApplied)
            {
                // A refused delete leaves the rows untouched; only the last-box refusal sets a
                // status message, and any other refusal returns silently.
                if (result.IsLastBoxRefusal)
                {
                    AllocationStatus = Dictionary.v_boxLabelCannotDeleteLastBox;
                }
                return;
            }

            Items.Remove(item);
            // Every remaining row is refreshed, so any renumbering or redistribution the session
            // made to their models reaches the view.
            foreach (var boxItem in Items)
            {
                boxItem.Refresh();
            }
            RefreshTotals();
        }

        private bool CanDeleteBox(BoxAllocationItemViewModel item)
        {
            return _editor != null && item != null;
        }

        private bool ConfirmDeleteBox(decimal discardedQty)
        {
            // Only a Yes answer counts as consent, so answering No cancels the delete.
            var message = string.Format(Dictionary.m_boxLabelDeleteBoxDiscardsQty, discardedQty);
            return _prompts.AskQuestion(message, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<BoxLabelAllocationEditorSession>("InputModel"))
            {
                _editor = ViewParams.Get<BoxLabelAllocationEditorSession>("InputModel");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();
            // Clearing first keeps repeated initialization from duplicating rows. Each row gets
            // this view model as parent so its edits route back here.
            Items.Clear();
            if (_editor != null)
            {
                foreach (var item in _editor.Items)
                {
                    Items.Add(new BoxAllocationItemViewModel(item) { ParentViewModel = this });
                }
            }

            RefreshTotals();
            return result;
        }

        private void Save(BaseChildControl window)
        {
            var result = _editor.Save();
            if (!result.IsApplied)
            {
                // Save refused: keep the window open with the reason shown in the allocation status.
                RefreshTotals();
                return;
            }

            // On success the session's save result becomes the window result, with IsCancel false,
            // for the opener to read.
            _navigationExplorer.CloseWindow(window, new CloseParameter
            {
                IsCancel = false,
                Result = result
            });
        }

        private bool CanSave(BaseChildControl window)
        {
            return IsAllocationValid;
        }

        private void Assign()
        {
            // The typed range is pushed into the session before AssignRange. On success the
            // session's values are read back, so the fields show what the session holds.
            _editor.RangeFrom = RangeFrom;
            _editor.RangeTo = RangeTo;
            _editor.RangeQty = RangeQty;
            var applied = _editor.AssignRange();
            // The range status is rebuilt from the session's failure reason on every attempt,
            // whether or not the range applied.
            RangeStatus = BoxLabelValidationMessageBuilder.BuildRangeStatus(_editor.RangeFailureReason);
            if (applied)
            {
                RangeFrom = _editor.RangeFrom;
                RangeTo = _editor.RangeTo;
                RangeQty = _editor.RangeQty;
                // Every row is refreshed because one range assignment can touch many box models.
                foreach (var item in Items)
                {
                    item.Refresh();
                }
            }
            RefreshTotals();
        }

        private bool CanAssign()
        {
            // Assign stays disabled until a session exists and all three range inputs are filled.
            return _editor != null && RangeFrom != null && RangeTo != null && RangeQty != null;
        }

        private void RefreshTotals()
        {
            RaisePropertyChanged(() => AllocatedQty);
            RaisePropertyChanged(() => RemainingQty);
            RaisePropertyChanged(() => OverallocatedQty);
            RaisePropertyChanged(() => IsAllocationValid);
            RaisePropertyChanged(() => TotalQty);
            RaisePropertyChanged(() => DefaultQtyPerBox);
            RaisePropertyChanged(() => NumberOfBoxes);
            // Combines the session's failure reason with the remaining and overallocated
            // quantities into one message; without a session the status is empty.
            AllocationStatus = _editor == null
                                   ? string.Empty
                                   : BoxLabelValidationMessageBuilder.BuildAllocationStatus(_editor.FailureReason,
                                         _editor.RemainingQty, _editor.OverallocatedQty);
            // Recompute CanSave and force the Save button's IsEnabled to update.
            this.RaiseCanExecuteChanged();
        }
    }
}
