/*
 * Lets the user settle, customer by customer, conflicting pricing for one item, and reports the
 * outcome. Conflicts come from ItemService and are grouped by customer into
 * PricingConflictCustomerViewModel rows, which call OnSelectionChanged when their choice changes.
 * Apply sends each selected choice to the service one at a time and sorts the outcomes into
 * applied, already resolved and failed. It then reloads the list, trying to re-select the failed
 * customers' choices, and BuildResult turns everything into a result text and an error text.
 * IsSaving blocks both Apply and Close while a save runs, and closing returns whether anything was
 * resolved.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Item.Pricing;
using OMS.Resources;
using OMS.Remote.Services.Item;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item.Dialogs.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Item.Dialogs
{
    public class ItemPricingConflictsViewModel : BaseViewModel
    {
        #region Private fields

        /// <summary>
        /// NameSeparator joins customer names inside one message. SentenceSeparator joins whole
        /// messages into ResultMessage or ErrorMessage.
        /// </summary>
        private const string NameSeparator = ", ";
        private const string SentenceSeparator = " ";

        private readonly ItemService _itemService;

        /// <summary>
        /// Stays 0 when the view params carry no InputParameter, and Load then queries with 0.
        /// </summary>
        private long _itemId;
        private string _itemName;
        /// <summary>
        /// Only ever set to true, so once one choice is resolved the dialog reports it on close
        /// even if later choices fail.
        /// </summary>
        private bool _anyResolved;
        private bool _isSaving;
        private string _progressText;
        private int _progressCompleted;
        private int _progressTotal;
        private string _resultMessage;
        private string _errorMessage;
        private bool _loadFailed;

        private ObservableRangeCollection<PricingConflictCustomerViewModel> _conflicts = new ObservableRangeCollection<PricingConflictCustomerViewModel>();

        #endregion

        #region Public members

        public ItemPricingConflictsViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
            ItemService itemService) : base(navigationManager, messenger, viewParams)
        {
            _itemService = itemService;
        }

        /// <summary>
        /// Load replaces the collection as a whole rather than editing it. Summary, SelectedCount
        /// and ApplyCaption are therefore raised by hand after each replacement.
        /// </summary>
        public ObservableRangeCollection<PricingConflictCustomerViewModel> Conflicts
        {
            get => _conflicts;
            private set
            {
                _conflicts = value;
                RaisePropertyChanged(() => Conflicts);
            }
        }

        public string ItemName
        {
            get => _itemName;
            private set
            {
                _itemName = value;
                RaisePropertyChanged(() => ItemName);
            }
        }

        public bool AnyResolved
        {
            get => _anyResolved;
            private set
            {
                _anyResolved = value;
                RaisePropertyChanged(() => AnyResolved);
            }
        }

        public bool LoadFailed
        {
            get => _loadFailed;
            private set
            {
                _loadFailed = value;
                RaisePropertyChanged(() => LoadFailed);
            }
        }

        /// <summary>
        /// Computed with no notification of its own. Load and InitializeInternal raise it after
        /// changing LoadFailed or Conflicts.
        /// </summary>
        public string Summary => LoadFailed
            ? OMS.Resources.Dictionary.m_itemPricingConflictsLoadFailed
            : (Conflicts.Count == 0 ? OMS.Resources.Dictionary.m_itemPricingConflictsAllResolved : OMS.Resources.Dictionary.m_itemPricingConflictsSummary);

        public int SelectedCount => Conflicts.Count(x => x.SelectedOption != null);

        /// <summary>
        /// With two customers chosen, 2 is formatted into the caption; with none, the plain caption
        /// is used.
        /// </summary>
        public string ApplyCaption => SelectedCount > 0
            ? string.Format(OMS.Resources.Dictionary.l_itemPricingConflictsApplyWithCount, SelectedCount)
            : OMS.Resources.Dictionary.l_itemPricingConflictsApply;

        public bool IsSaving
        {
            get => _isSaving;
            private set
            {
                _isSaving = value;
                RaisePropertyChanged(() => IsSaving);
                // IsNotSaving is derived, so it is raised together with IsSaving.
                RaisePropertyChanged(() => IsNotSaving);
            }
        }

        public bool IsNotSaving => !IsSaving;

        public string ProgressText
        {
            get => _progressText;
            private set
            {
                _progressText = value;
                RaisePropertyChanged(() => ProgressText);
            }
        }

        public int ProgressCompleted
        {
            get => _progressCompleted;
            private set
            {
                _progressCompleted = value;
                RaisePropertyChanged(() => ProgressCompleted);
            }
        }

        public int ProgressTotal
        {
            get => _progressTotal;
            private set
            {
                _progressTotal = value;
                RaisePropertyChanged(() => ProgressTotal);
            }
        }

        public string ResultMessage
        {
            get => _resultMessage;
            private set
            {
                _resultMessage = value;
                RaisePropertyChanged(() => ResultMessage);
                RaisePropertyChanged(() => HasResult);
            }
        }

        public bool HasResult => !string.IsNullOrEmpty(ResultMessage);

        public string ErrorMessage
        {
            get => _errorMessage;
            private set
            {
                _errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
                RaisePropertyChanged(() => HasError);
            }
        }

        public bool HasError => !string.IsNullOrEmpty(ErrorMessage);

        public SimpleAsyncDelegateCommand ApplyCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ApplyCommand, Apply, CanApply);

        public DelegateCommand CloseDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog, CanClose);

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<long>("InputParameter"))
            {
                _itemId = ViewParams.Get<long>("InputParameter");
            }

            if (ViewParams.HasValue<string>("Name"))
            {
                ItemName = ViewParams.Get<string>("Name");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            try
            {
                // A load failure stays inside the dialog: LoadFailed switches Summary to the
                // failure text, ErrorMessage shows Describe's message, and the base initialization
                // still runs.
                await Load();
            }
            catch (Exception ex)
            {
                LoadFailed = true;
                ErrorMessage = string.Format(OMS.Resources.Dictionary.m_itemPricingConflictsLoadError, Describe(ex));
                RaisePropertyChanged(() => Summary);
            }
            return await base.InitializeInternal();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Reloads the conflicts list.
        /// If <paramref name="keepSelectionFor"/> carries a customer's choice and the same customer is still
        /// pending after the reload, that choice is re-selected. Should such a choice no longer be
        /// available, the customer id is returned so the caller can report it.
        /// </summary>
        public async Task<IList<long>> Load(IDictionary<long, PricingChoice> keepSelectionFor = null)
        {
            // Rows that share a CustomerId become one customer row holding that customer's
            // options.
            var grouped = await _itemService.LoadPricingConflicts(_itemId);
            var customers = grouped
                .GroupBy(x => x.CustomerId)
                .Select(group => new PricingConflictCustomerViewModel(group.ToList(), OnSelectionChanged))
                .ToList();

            var unrestorable = new List<long>();

            // A requested customer is reported back when it is gone after the reload or when its
            // Reselect returns false; the others get their choice selected again.
            if (keepSelectionFor != null)
            {
                foreach (var pair in keepSelectionFor)
                {
                    var customer = customers.FirstOrDefault(x => x.CustomerId == pair.Key);
                    if (customer == null || !customer.Reselect(pair.Value))
                    {
                        unrestorable.Add(pair.Key);
                    }
                }
            }

            // Conflicts, LoadFailed and Summary change only after the service call and grouping
            // have succeeded, so a failed reload leaves the previous list and choices on screen.
            LoadFailed = false;
            Conflicts = new ObservableRangeCollection<PricingConflictCustomerViewModel>(customers);
            RaisePropertyChanged(() => Summary);
            // Raised once after the swap so SelectedCount, ApplyCaption and the command states
            // match the new rows.
            OnSelectionChanged();

            return unrestorable;
        }

        #endregion

        #region Private methods

        private void OnSelectionChanged()
        {
            RaisePropertyChanged(() => SelectedCount);
            RaisePropertyChanged(() => ApplyCaption);
            RaiseCanExecuteChanged();
        }

        private bool CanApply()
        {
            // Apply needs at least one customer with a chosen option and no save in progress.
            return !IsSaving && Conflicts.Any(x => x.SelectedOption != null);
        }

        private bool CanClose(BaseDialogContent content)
        {
            return !IsSaving;
        }

        private async Task Apply()
        {
            // Re-entry is refused here directly, not only through CanApply.
            if (IsSaving)
            {
                return;
            }

            // The choices are copied with ToList so the loop is unaffected when Load later
            // replaces Conflicts.
            var choices = Conflicts.Where(x => x.SelectedOption != null).ToList();
            if (choices.Count == 0)
            {
                return;
            }

            // State is reset and the commands re-evaluated before the first await, so CanApply and
            // CanClose already return false while saving.
            IsSaving = true;
            ErrorMessage = null;
            ResultMessage = null;
            ProgressTotal = choices.Count;
            ProgressCompleted = 0;
            RaiseCanExecuteChanged();

            var applied = new List<string>();
            var alreadyDone = new List<string>();
            var failed = new List<FailedChoice>();

            try
            {
                foreach (var conflict in choices)
                {
                    // The arguments are the 1-based position, the total and the customer name; for
                    // the second of three choices they are 2, 3 and the name.
                    ProgressText = string.Format(OMS.Resources.Dictionary.l_itemPricingConflictsSaving, ProgressCompleted + 1, ProgressTotal, conflict.CustomerName);

                    // The option is read once before the await, so the request and any failure
                    // record use the same choice.
                    var option = conflict.SelectedOption;

                    try
                    {
                        // An inherit option sends no linked item id and sets InheritFromParent to
                        // true. Any other option sends its CustomerLinkedItemId.
                        var result = await _itemService.ResolvePricingConflict(new ResolveCustomerItemPricingConflictModel
                        {
                            CustomerId = conflict.CustomerId,
                            ItemId = _itemId,
                            KeepCustomerLinkedItemId = option.IsInheritOption ? null : option.CustomerLinkedItemId,
                            InheritFromParent = option.IsInheritOption
                        });

                        // A null result, or one with neither flag set, counts as a failure. The
                        // server's message is used when present, and a default text otherwise.
                        if (result?.Resolved == true)
                        {
                            applied.Add(conflict.CustomerName);
                            AnyResolved = true;
                        }
                        else if (result?.AlreadyResolved == true)
                        {
                            alreadyDone.Add(conflict.CustomerName);
                            AnyResolved = true;
                        }
                        else
                        {
                            failed.Add(new FailedChoice(conflict, option.AsChoice(),
                                string.IsNullOrEmpty(result?.Message) ? OMS.Resources.Dictionary.m_itemPricingConflictsNotApplied : result.Message));
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception fails only this customer, and the loop goes on with the
                        // next choice.
                        failed.Add(new FailedChoice(conflict, option.AsChoice(), Describe(ex)));
                    }

                    // Counted for every choice whatever its outcome, so progress always ends at
                    // ProgressTotal.
                    ProgressCompleted++;
                }

                ProgressText = OMS.Resources.Dictionary.l_itemPricingConflictsRefreshing;
                var refreshed = true;
                string refreshError = null;
                IList<long> unrestorable = new List<long>();
                try
                {
                    // Only failed choices are offered for re-selection. Keys cannot clash because
                    // each Conflicts row groups a single CustomerId.
                    unrestorable = await Load(failed.ToDictionary(x => x.Customer.CustomerId, x => x.Choice));
                }
                catch (Exception ex)
                {
                    // When the refresh fails, unrestorable stays empty, so no choice is reported
                    // as lost, and the previous list stays shown.
                    refreshed = false;
                    refreshError = string.Format(OMS.Resources.Dictionary.m_itemPricingConflictsRefreshFailed, Describe(ex));
                }

                BuildResult(applied, alreadyDone, failed, refreshed, refreshError, unrestorable);
            }
            finally
            {
                // Runs even if BuildResult throws, so the dialog cannot stay stuck in the saving
                // state.
                IsSaving = false;
                ProgressText = null;
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Keeps the outcome visible: confirmations in the result area, failures in the error area, each with its own reason.
        /// </summary>
        private void BuildResult(IList<string> applied, IList<string> alreadyDone, IList<FailedChoice> failed, bool refreshed, string refreshError, IList<long> unrestorable)
        {
            var successes = new List<string>();
            var problems = new List<string>();

            // A refresh failure is listed first among the problems.
            if (!string.IsNullOrEmpty(refreshError))
            {
                problems.Add(refreshError);
            }

            if (applied.Count > 0)
            {
                // Applied customers are counted but not named; already-resolved ones are counted
                // and named.
                successes.Add(string.Format(applied.Count == 1 ? OMS.Resources.Dictionary.m_itemPricingConflictsUpdatedOne : OMS.Resources.Dictionary.m_itemPricingConflictsUpdatedMany,
                    applied.Count));
            }

            if (alreadyDone.Count > 0)
            {
                successes.Add(string.Format(alreadyDone.Count == 1 ? OMS.Resources.Dictionary.m_itemPricingConflictsAlreadyOne : OMS.Resources.Dictionary.m_itemPricingConflictsAlreadyMany,
                    alreadyDone.Count, string.Join(NameSeparator, alreadyDone)));
            }

            if (failed.Count > 0)
            {
                // With one failure the reason is that failure's own error. With several, each name
                // is paired with its error, for example "A: timeout, B: rejected".
                var problem = string.Format(failed.Count == 1 ? OMS.Resources.Dictionary.m_itemPricingConflictsFailedOne : OMS.Resources.Dictionary.m_itemPricingConflictsFailedMany,
                    failed.Count, string.Join(NameSeparator, failed.Select(x => x.Customer.CustomerName)),
                    failed.Count == 1 ? failed[0].Error : string.Join(NameSeparator, failed.Select(x => x.Customer.CustomerName + ": " + x.Error)));

                // The attempted choice could not be re-selected; distinguish that from the retryable failures.
                var lost = failed.Where(x => unrestorable.Contains(x.Customer.CustomerId)).Select(x => x.Customer.CustomerName).ToList();
                // A failure whose choice was re-selected can simply be applied again. For example,
                // 3 failures with 1 lost get both the retry hint and a note naming that one
                // customer.
                if (failed.Count - lost.Count > 0)
                {
                    problem += OMS.Resources.Dictionary.m_itemPricingConflictsRetryHint;
                }
                if (lost.Count > 0)
                {
                    problem += string.Format(OMS.Resources.Dictionary.m_itemPricingConflictsChoiceLost, string.Join(NameSeparator, lost));
                }

                problems.Add(problem);
            }

            // The remaining count is reported only when Conflicts reflects the reload.
            if (refreshed)
            {
                successes.Add(Conflicts.Count == 0
                    ? OMS.Resources.Dictionary.m_itemPricingConflictsAllResolved
                    : string.Format(Conflicts.Count == 1 ? OMS.Resources.Dictionary.m_itemPricingConflictsRemainingOne : OMS.Resources.Dictionary.m_itemPricingConflictsRemainingMany,
                        Conflicts.Count));
            }

            // ErrorMessage becomes null when there are no problems, which also turns HasError
            // false.
            ErrorMessage = problems.Count == 0 ? null : string.Join(SentenceSeparator, problems);

            // Nothing succeeded: report only the problem, without a hollow success line.
            if (applied.Count + alreadyDone.Count == 0 && failed.Count > 0)
            {
                ResultMessage = null;
            }
            else
            {
                // When something succeeded, successes holds at least that line, so ResultMessage
                // is never empty here.
                ResultMessage = string.Join(SentenceSeparator, successes);
            }
        }

        private string Describe(Exception ex)
        {
            // Walks inward to the first exception with a non-blank message. If the outer message
            // is blank and the inner one reads "Timeout", that text is returned; if none has text,
            // the outer exception's type name is returned.
            for (var current = ex; current != null; current = current.InnerException)
            {
                if (!string.IsNullOrWhiteSpace(current.Message))
                {
                    return current.Message;
                }
            }
            return ex.GetType().Name;
        }

        #endregion

        #region Commands

        private void CloseDialog(BaseDialogContent content)
        {
            // The result tells the caller whether any conflict was resolved while the dialog was
            // open, even if conflicts remain in the list.
            content?.DialogContainer.SetResult(AnyResolved);
        }

        #endregion
    }


}
