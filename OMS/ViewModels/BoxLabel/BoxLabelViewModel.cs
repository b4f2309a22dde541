/*
 * Drives the box label screen. InitializeInternal builds a BoxLabelSession from the "InputModel"
 * view parameter, which InitViewParamsInternal must have read first; otherwise the session starts
 * empty. It also wraps each item session in a row view model. Row edits and bulk commands call the
 * session first with no decision, ask the user only when the session reports manual work at stake,
 * then repeat the call with the answer. After edits, RefreshPrintEligibility recomputes CanPrint,
 * SelectAll and the status text. Print maps the session to label rows, sends them to the print
 * provider and closes the window unless the run was a preview.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Providers.BoxLabel;
using OMS.Reports.DataSources.Label.BoxLabel;
using OMS.Resources;
using OMS.Shared.Common.Enums.ContainerAllocation;
using OMS.Shared.Common.Managers.ContainerAllocation.Interfaces;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.BoxLabel.Enums;
using OMS.ViewModels.BoxLabel.Helpers;
using OMS.ViewModels.BoxLabel.Models;
using OMS.ViewModels.BoxLabel.Prompts;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.BoxLabel
{
    using Dictionary = OMS.Resources.Dictionary;
    public class BoxLabelViewModel : ValidationViewModel
    {
        private readonly IBoxLabelNavigator _navigator;
        private readonly IBoxLabelPromptService _prompts;
        private readonly IContainerAllocationCalculator _containerAllocationCalculator;
        private readonly IContainerAllocationValidator _containerAllocationValidator;
        private readonly IBoxLabelPrintProvider _printProvider;
        private readonly IBoxLabelDeviceSettingsProvider _deviceSettingsProvider;
        /// <summary>
        /// One mapper serves both the status text in RefreshPrintEligibility and the rows actually
        /// sent to the printer, so the status and the print check read the same mapping.
        /// </summary>
        private readonly BoxLabelDataSourceMapper _dataSourceMapper = new BoxLabelDataSourceMapper();

        private BoxLabelInputModel _inputModel;
        /// <summary>
        /// Null until InitializeInternal runs; CanPrint and RefreshPrintEligibility check for that,
        /// the commands do not.
        /// </summary>
        private BoxLabelSession _session;
        private string _bulkReference;
        private decimal? _bulkDefaultQtyPerBox;
        private string _printStatus;
        private bool _isPrinting;

        /// <summary>
        /// Rebuilt from the session on each InitializeInternal, one row per session item in the
        /// same order.
        /// </summary>
        public ObservableCollection<BoxLabelItemViewModel> Items { get; } = new ObservableCollection<BoxLabelItemViewModel>();

        /// <summary>
        /// Cleared together with Items on each initialization.
        /// </summary>
        public ObservableCollection<object> SelectedRows { get; } = new ObservableCollection<object>();

        #region --------------------------------------------- Ctor ---------------------------------------------
        public BoxLabelViewModel(IValidationManager validationManager, NavigationManager navigationManager,
            Messenger messenger, ViewParams viewParams,
            IBoxLabelNavigator navigator, IBoxLabelPromptService prompts,
            IContainerAllocationCalculator containerAllocationCalculator,
            IContainerAllocationValidator containerAllocationValidator,
            IBoxLabelPrintProvider printProvider,
            IBoxLabelDeviceSettingsProvider deviceSettingsProvider)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _navigator = navigator;
            _prompts = prompts;
            _containerAllocationCalculator = containerAllocationCalculator;
            _containerAllocationValidator = containerAllocationValidator;
            _printProvider = printProvider;
            _deviceSettingsProvider = deviceSettingsProvider;
        }
        #endregion

        #region --------------------------------------------- Commands ---------------------------------------------
        /// <summary>
        /// Enabled through CanPrintInternal, which defers to CanPrint, so RaiseCanExecuteChanged
        /// after IsPrinting changes is what greys out or restores the button.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> PrintCommand => GetAsyncCommand(() => PrintCommand,
            Print, CanPrintInternal);

        public DelegateCommand ShowBoxAllocationCommand => GetCommand<DelegateCommand, BoxLabelItemViewModel>(() => ShowBoxAllocationCommand, ShowBoxAllocation,
            CanShowBoxAllocation);

        /// <summary>
        /// The selected variants act on rows whose print checkbox is ticked (IsPrintSelected), not
        /// on grid row selection.
        /// </summary>
        public DelegateCommand ApplyReferenceToSelectedCommand => GetCommand(() => ApplyReferenceToSelectedCommand,
            ApplyReferenceToSelected, HasPrintCheckedRows);

        /// <summary>
        /// The all variants act on every session item and need only at least one row.
        /// </summary>
        public DelegateCommand ApplyReferenceToAllCommand => GetCommand(() => ApplyReferenceToAllCommand,
            ApplyReferenceToAll, HasItems);

        public DelegateCommand ApplyDefaultQtyToSelectedCommand => GetCommand(() => ApplyDefaultQtyToSelectedCommand,
            ApplyDefaultQtyToSelected, HasPrintCheckedRows);

        public DelegateCommand ApplyDefaultQtyToAllCommand => GetCommand(() => ApplyDefaultQtyToAllCommand,
            ApplyDefaultQtyToAll, HasItems);
        #endregion

        #region --------------------------------------------- Properties ---------------------------------------------
        public string BulkReference { get => _bulkReference; set => _bulkReference = value; }

        public decimal? BulkDefaultQtyPerBox { get => _bulkDefaultQtyPerBox; set => _bulkDefaultQtyPerBox = value; }

        public string PrintStatus
        {
            get => _printStatus;
            private set { _printStatus = value; RaisePropertyChanged(() => PrintStatus); }
        }

        /// <summary>
        /// Printing needs an initialized session, a non-empty selection where every selected item
        /// is printable, and no print already running.
        /// </summary>
        public bool CanPrint => _session != null && _session.CanGenerateLabels && !IsPrinting;

        /// <summary>
        /// True while the label print operation is running.
        /// </summary>
        public bool IsPrinting
        {
            get => _isPrinting;
            private set => _isPrinting = value;
        }

        public int MaxNumberOfBoxes => 100000;

        /// <summary>
        /// Tri-state header checkbox: with no rows it reads false, with all rows ticked true, with
        /// none ticked false, and with a mix such as two of three ticked it reads null.
        /// </summary>
        public bool? SelectAll
        {
            get
            {
                if (Items.Count == 0) return false;

                if (Items.All(x => x.IsPrintSelected)) return true;
                if (Items.All(x => !x.IsPrintSelected)) return false;

                return null;
            }
            set
            {
                // Setting null, the indeterminate state, leaves every row untouched; true or false
                // is copied onto each row.
                if (!value.HasValue) return;
                foreach (var item in Items)
                {
                    item.IsPrintSelected = value.Value;
                }
                RaisePropertyChanged(() => SelectAll, false);
            }
        }
        #endregion

        #region --------------------------------------------- Public Methods ---------------------------------------------
        /// <summary>
        /// Called after any edit that can change selection or printability, so the header checkbox,
        /// the Print button and the status line stay in step with the session.
        /// </summary>
        public void RefreshPrintEligibility()
        {
            RaisePropertyChanged(() => CanPrint, false);
            RaisePropertyChanged(() => SelectAll, false);
            // With no session the builder gets a null map result; the second argument is false
            // both when no session exists and when nothing is ticked.
            PrintStatus = BoxLabelValidationMessageBuilder.BuildPrintStatus(
                _session != null ? _dataSourceMapper.Map(_session) : null,
                _session?.SelectedItems.Count > 0);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// First try with no decision. If the item is in manual allocation mode the user chooses
        /// Yes to recalculate or No to keep the existing allocation, and the change is re-sent with
        /// that choice.
        /// </summary>
        public void ChangeDefaultQtyPerBox(BoxLabelItemViewModel item, decimal? defaultQtyPerBox)
        {
            var result = item.Model.ChangeDefaultQtyPerBox(defaultQtyPerBox, BoxLabelDefaultQtyChangeDecision.None);
            if (result.RequiresDecision)
            {
                var decision = AskDefaultQtyDecision(Dictionary.m_boxLabelDefaultQtyManualAllocation);
                // Cancelling leaves the item unchanged and its print selection as it was.
                if (decision == BoxLabelDefaultQtyChangeDecision.None) return;
                result = item.Model.ChangeDefaultQtyPerBox(defaultQtyPerBox, decision);
            }

            // A successful change ticks the row for printing.
            if (result.IsApplied) item.IsPrintSelected = true;
        }

        public void ChangeNumberOfBoxes(BoxLabelItemViewModel item, int? numberOfBoxes)
        {
            // The first call passes false so the session refuses to discard manually edited boxes
            // and instead reports them.
            var result = item.Model.ChangeNumberOfBoxes(numberOfBoxes, false);
            if (result.RequiresConfirmation)
            {
                // The prompt shows how many manually edited boxes a shrink would drop; only Yes
                // repeats the call with discarding allowed.
                if (!ConfirmDiscardManualBoxes(result.DiscardedManuallyEditedBoxes.Count)) return;
                result = item.Model.ChangeNumberOfBoxes(numberOfBoxes, true);
            }

            if (result.IsApplied) item.IsPrintSelected = true;
        }
        #endregion

        #region --------------------------------------------- Private Methods ---------------------------------------------
        /// <summary>
        /// Only a Yes answer counts as consent; No or closing the dialog returns false.
        /// </summary>
        private bool ConfirmDiscardManualBoxes(int discardedCount)
        {
            var message = string.Format(Dictionary.m_boxLabelShrinkDiscardsManualBoxes, discardedCount);
            return _prompts.AskQuestion(message, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Maps Yes to Recalculate and No to KeepExistingAllocation. Cancel or any other answer
        /// maps to None, which every caller treats as abort.
        /// </summary>
        private BoxLabelDefaultQtyChangeDecision AskDefaultQtyDecision(string message)
        {
            var result = _prompts.AskQuestion(message, MessageBoxButton.YesNoCancel);
            switch (result)
            {
                case MessageBoxResult.Yes: return BoxLabelDefaultQtyChangeDecision.Recalculate;
                case MessageBoxResult.No: return BoxLabelDefaultQtyChangeDecision.KeepExistingAllocation;
                default: return BoxLabelDefaultQtyChangeDecision.None;
            }
        }

        private void CloseAsCompleted(BaseChildControl window)
        {
            _navigator.CloseAsCompleted(window);
        }

        /// <summary>
        /// Error shown when a label print attempt failed; the destination remains open.
        /// </summary>
        private void ShowPrintFailedMessage()
        {
            _prompts.ShowError(Dictionary.v_boxLabelPrintFailed);
        }

        private void ShowPrintBlockedMessage()
        {
            _prompts.ShowError(Dictionary.v_boxLabelSelectedRowsHaveInvalidAllocations);
        }

        /// <summary>
        /// Sets initial parameters. Called from Initialize().
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            // Leaves _inputModel unchanged when the parameter is absent; InitializeInternal then
            // substitutes an empty model.
            if (ViewParams.HasValue<BoxLabelInputModel>("InputModel"))
            {
                _inputModel = ViewParams.Get<BoxLabelInputModel>("InputModel");
            }
        }

        /// <summary>
        /// Initializes internal stuff. Called from Initialize().
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            // The base result is returned unchanged; building the session happens whatever the
            // base reports.
            var result = await base.InitializeInternal();

            // Clearing first keeps a repeated initialization from duplicating rows.
            Items.Clear();
            SelectedRows.Clear();
            _session = new BoxLabelSession(_inputModel ?? new BoxLabelInputModel(),
                _containerAllocationCalculator, _containerAllocationValidator);

            foreach (var item in _session.Items)
            {
                // Each row keeps a link back to this view model and wraps the session's own item
                // object, so edits through either side act on the same state.
                Items.Add(new BoxLabelItemViewModel(item) { ParentViewModel = this });
            }

            // Sets the initial status text and command states for the freshly built rows.
            RefreshPrintEligibility();
            return result;
        }

        private async Task<bool> Print(BaseChildControl window)
        {
            // Print is blocked while a print operation is already running (second click).
            if (IsPrinting) return false;

            // The data is mapped again at print time rather than trusting CanPrint. A failed
            // mapping or zero rows refreshes the status and shows the blocked-rows error without
            // starting a print.
            var mapResult = _dataSourceMapper.Map(_session);
            if (!mapResult.IsSuccessful || mapResult.Rows.Count == 0)
            {
                RefreshPrintEligibility();
                ShowPrintBlockedMessage();
                return false;
            }

            // IsPrinting must be set before RaiseCanExecuteChanged, because CanPrint reads it when
            // the command re-queries.
            IsPrinting = true;
            RaiseCanExecuteChanged(); // Disables the Print button.

            // The printer and label size are read once per print from the device settings.
            var printer = _deviceSettingsProvider.Printer;
            // Without a printer the labels are previewed, and the destination stays open afterwards.
            var isPreviewRun = string.IsNullOrWhiteSpace(printer);

            try
            {
                // Cancellation and other failures both leave the window open with the current
                // allocation; only a general failure also shows an error dialog.
                await _printProvider.PrintBoxLabels(window, mapResult.Rows, _deviceSettingsProvider.Size, printer);
            }
            catch (System.OperationCanceledException)
            {
                // The print was cancelled.
                RestoreAfterFailedPrint(Dictionary.v_boxLabelPrintCancelled);
                return false;
            }
            catch (System.Exception)
            {
                RestoreAfterFailedPrint(Dictionary.v_boxLabelPrintFailed);
                ShowPrintFailedMessage();
                return false;
            }

            // Reached only when the provider finishes without throwing.
            IsPrinting = false;
            RaiseCanExecuteChanged(); // Re-enables the Print button.

            // A preview run keeps the destination open for the user's next action.
            if (isPreviewRun)
            {
                return true;
            }

            // Only a real printer run closes the window as completed; the return value is true for
            // both preview and print.
            CloseAsCompleted(window);
            return true;
        }

        /// <summary>
        /// Re-enables the UI after a failed print attempt. No label was printed, so the
        /// destination stays open and the current allocation is kept for another print attempt.
        /// </summary>
        private void RestoreAfterFailedPrint(string status)
        {
            // Cleared before RaiseCanExecuteChanged so the Print button can become enabled again.
            IsPrinting = false;
            PrintStatus = status;
            RaiseCanExecuteChanged();
        }

        private bool CanPrintInternal(BaseChildControl window)
        {
            return CanPrint;
        }

        private void ShowBoxAllocation(BoxLabelItemViewModel item)
        {
            if (item == null || !item.CanShowAllocation) return;
            // The editor session is handed to the allocation view under the same "InputModel" key
            // used for this screen's own input, replacing that entry.
            ViewParams["InputModel"] = _session.OpenAllocationEditor(item.Model);

            var result  = _navigator.ShowBoxAllocation();
            // Closing the dialog without a result, with a null result, or without applying leaves
            // the row's allocation untouched.
            if (!result.HasOutputResult<BoxLabelAllocationEditorResult>()) return;

            var editorResult = result.GetOutputResult<BoxLabelAllocationEditorResult>();
            if (editorResult == null || !editorResult.IsApplied) return;

            // The edited boxes replace the item's allocation, and then the row refreshes its bound
            // values.
            item.Model.ApplyAllocation(editorResult.Items);
            item.RefreshAll();
        }

        private bool CanShowBoxAllocation(BoxLabelItemViewModel item)
        {
            return item != null && item.CanShowAllocation;
        }

        private void ApplyReferenceToSelected()
        {
            // PrintCheckedRows is passed unfiltered; the session's Resolve drops anything it does
            // not own.
            _session.ApplyReference(PrintCheckedRows(), BulkReference);
            RefreshRows();
        }

        private void ApplyReferenceToAll()
        {
            // Refreshing all rows afterwards is needed because the session writes Reference
            // directly on the models, bypassing the row view models' notifications.
            _session.ApplyReference(_session.Items, BulkReference);
            RefreshRows();
        }

        private void ApplyDefaultQtyToSelected()
        {
            // Materialized before the call so the first attempt and any retry after the prompt use
            // the same set of rows.
            ApplyBulkDefaultQty(PrintCheckedRows().ToList());
        }

        private void ApplyDefaultQtyToAll()
        {
            ApplyBulkDefaultQty(_session.Items.ToList());
        }

        /// <summary>
        /// For example, five targets with two in manual mode give a prompt counting two. Yes then
        /// recalculates all five, No keeps the existing allocations while applying the value, and
        /// Cancel returns with nothing changed and no refresh.
        /// </summary>
        private void ApplyBulkDefaultQty(System.Collections.Generic.IList<BoxLabelItemSession> targets)
        {
            var result = _session.ApplyDefaultQtyPerBox(targets, BulkDefaultQtyPerBox, BoxLabelDefaultQtyChangeDecision.None);
            if (result.RequiresDecision)
            {
                var message = string.Format(Dictionary.m_boxLabelBulkDefaultQtyManualAllocation,
                    result.ItemsRequiringDecision.Count);
                var decision = AskDefaultQtyDecision(message);
                if (decision == BoxLabelDefaultQtyChangeDecision.None) return;
                // The retry's result is not needed; with a decision given, the session applies the
                // value to every resolved target.
                _session.ApplyDefaultQtyPerBox(targets, BulkDefaultQtyPerBox, decision);
            }
            RefreshRows();
        }

        /// <summary>
        /// Lazily yields the session items behind ticked rows, in row order.
        /// </summary>
        private System.Collections.Generic.IEnumerable<BoxLabelItemSession> PrintCheckedRows()
        {
            return Items.Where(x => x.IsPrintSelected).Select(x => x.Model);
        }

        private bool HasPrintCheckedRows()
        {
            return Items.Any(x => x.IsPrintSelected);
        }

        private bool HasItems()
        {
            return Items.Count > 0;
        }

        private void RefreshRows()
        {
            foreach (var item in Items)
            {
                // Reference is raised explicitly before RefreshAll, then the screen-wide
                // eligibility is recomputed once after all rows.
                item.RaisePropertyChanged(() => item.Reference, false);
                item.RefreshAll();
            }
            RefreshPrintEligibility();
        }
        #endregion
    }
}
