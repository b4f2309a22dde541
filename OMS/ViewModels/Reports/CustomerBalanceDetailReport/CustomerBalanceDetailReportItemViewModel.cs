/*
 * Wraps one row of the customer balance detail report for display. A row is either a transaction
 * read from its DTO or a synthetic row (customer total, group header, notes group header) whose
 * name and balance are assigned from outside. RowType decides which of these values the amount,
 * balance and date properties expose. Assigning DocumentMismatches rebuilds cached tooltip strings
 * and raises their change notifications. Only transaction rows can be selected.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Reports.CustomerBalanceDetailReport;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.Reports.CustomerBalanceDetailReport
{
    public class CustomerBalanceDetailReportItemViewModel : NotificationObject<CustomerBalanceDetailReportItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Held through WeakReferenceEx rather than as a strong field; if ParentViewModel was never
        /// set, the null-conditional getter returns null.
        /// </summary>
        private WeakReferenceEx<CustomerBalanceDetailReportViewModel> _parentViewModel;
        private bool _selected;
        private string _phoneNumber;
        private CustomerBalanceDetailRowType _rowType;
        /// <summary>
        /// Groups start expanded, so header rows show blank amounts until they are collapsed.
        /// </summary>
        private bool _isGroupExpanded = true;
        private bool _isVisible = true;
        private int _indentLevel;
        private decimal _syntheticBalance;
        private string _syntheticName;
        private long? _groupCustomerId;
        private MismatchState _mismatchState;
        private decimal _summaryBalance;
        private decimal _detailBalance;
        private IList<CustomerBalanceDocumentMismatchDto> _documentMismatches;
        private decimal? _mismatchStoredBalance;
        private decimal? _mismatchLiveBalance;
        private decimal? _mismatchDifference;
        private string _mismatchTooltip;
        private string _missingTransactionTooltip;
        private string _missingTransactionNumbers;

        public CustomerBalanceDetailReportViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<CustomerBalanceDetailReportViewModel>(value); }

        public long? Id
        {
            get => Model?.Id;
            // Unlike the getter, the setter writes straight into Model.Id, so Model must be
            // non-null before Id is assigned.
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public CustomerBalanceDetailRowType RowType { get => _rowType; set => SetProperty(() => RowType, ref _rowType, value); }
        public bool IsGroupExpanded { get => _isGroupExpanded; set => SetProperty(() => IsGroupExpanded, ref _isGroupExpanded, value); }
        public bool IsVisible { get => _isVisible; set => SetProperty(() => IsVisible, ref _isVisible, value); }
        public int IndentLevel { get => _indentLevel; set => SetProperty(() => IndentLevel, ref _indentLevel, value); }
        /// <summary>
        /// Assigned directly with no change notification, unlike the neighbouring properties.
        /// </summary>
        public long? GroupCustomerId { get => _groupCustomerId; set => _groupCustomerId = value; }

        public List<CustomerBalanceDetailReportItemViewModel> GroupChildren { get; set; }

        public string CustomerName
        {
            get
            {
                // Any non-null synthetic name, even an empty string, hides the model's customer
                // name.
                if (_syntheticName != null)
                    return _syntheticName;
                return Model?.CustomerName;
            }
        }

        public string SyntheticName
        {
            get => _syntheticName;
            set
            {
                _syntheticName = value;
                // CustomerName is the property that reads this field, so its notification is
                // raised here.
                RaisePropertyChanged(nameof(CustomerName), force: true);
            }
        }

        public string CustomerDisplayName => Model?.CustomerDisplayName;
        public string OrderType => Model?.TransactionType;
        /// <summary>
        /// Dates are exposed only for transaction rows, so totals and headers stay blank even when
        /// their model carries a date.
        /// </summary>
        public System.DateTime? OrderDate => RowType == CustomerBalanceDetailRowType.Transaction ? Model?.Date : null;
        public System.DateTime? DueDate => RowType == CustomerBalanceDetailRowType.Transaction ? Model?.DueDate : null;
        public string OrderNumber => Model?.Number;
        public decimal? OrderAmount
        {
            get
            {
                // For example, a CustomerTotal row with SyntheticBalance 1,250.00 shows 1,250.00
                // whatever its Model holds. A group header shows that synthetic sum only when
                // collapsed and null when expanded. Any other row falls back to the model's
                // Amount.
                if (RowType == CustomerBalanceDetailRowType.CustomerTotal)
                    return _syntheticBalance;
                if (RowType == CustomerBalanceDetailRowType.GroupHeader || RowType == CustomerBalanceDetailRowType.NotesGroupHeader)
                    return IsGroupExpanded ? null : _syntheticBalance;
                return Model?.Amount;
            }
        }
        public decimal? CustomerBalance
        {
            get
            {
                // Same row-type rules as OrderAmount, but the fallback is the model's OpenBalance.
                if (RowType == CustomerBalanceDetailRowType.CustomerTotal)
                    return _syntheticBalance;
                if (RowType == CustomerBalanceDetailRowType.GroupHeader || RowType == CustomerBalanceDetailRowType.NotesGroupHeader)
                    return IsGroupExpanded ? null : _syntheticBalance;
                return Model?.OpenBalance;
            }
        }

        public decimal SyntheticBalance
        {
            get => _syntheticBalance;
            set
            {
                _syntheticBalance = value;
                // The balance is only read through the two computed properties, so both are
                // raised, forced, when it changes.
                RaisePropertyChanged(nameof(CustomerBalance), force: true);
                RaisePropertyChanged(nameof(OrderAmount), force: true);
            }
        }

        /// <summary>
        /// True only for transaction rows backed by an invoice or credit memo; a null Model makes
        /// both comparisons false.
        /// </summary>
        public bool CanOpenQuickView =>
            RowType == CustomerBalanceDetailRowType.Transaction &&
            (Model?.BusinessObjectType == BusinessObjectType.Invoice ||
                Model?.BusinessObjectType == BusinessObjectType.CreditMemo);
        public int? Aging => Model?.Aging;
        public string SalesRepName => Model?.SalesRepName;
        public string Phone => Model?.CustomerPhone;
        public IList<Models.Shared.Base.NameDto> AltSalesReps => Model?.AltSalesReps;
        public string PhoneNumber => Model?.CustomerPhone;

        public MismatchState MismatchState { get => _mismatchState; set => SetProperty(() => MismatchState, ref _mismatchState, value); }
        public decimal SummaryBalance { get => _summaryBalance; set => SetProperty(() => SummaryBalance, ref _summaryBalance, value); }
        public decimal DetailBalance { get => _detailBalance; set => SetProperty(() => DetailBalance, ref _detailBalance, value); }
        /// <summary>
        /// The setter rebuilds the cached strings before raising notifications, so bindings read
        /// the new tooltip text rather than the old.
        /// </summary>
        public IList<CustomerBalanceDocumentMismatchDto> DocumentMismatches
        {
            get => _documentMismatches;
            set
            {
                _documentMismatches = value;
                BuildMismatchStrings();
                RaisePropertyChanged(nameof(DocumentMismatches), force: true);
                RaisePropertyChanged(nameof(MismatchTooltip), force: true);
                RaisePropertyChanged(nameof(MissingTransactionTooltip), force: true);
                RaisePropertyChanged(nameof(MissingTransactionNumbers), force: true);
            }
        }
        public decimal? MismatchStoredBalance { get => _mismatchStoredBalance; set => SetProperty(() => MismatchStoredBalance, ref _mismatchStoredBalance, value); }
        public decimal? MismatchLiveBalance { get => _mismatchLiveBalance; set => SetProperty(() => MismatchLiveBalance, ref _mismatchLiveBalance, value); }
        public decimal? MismatchDifference { get => _mismatchDifference; set => SetProperty(() => MismatchDifference, ref _mismatchDifference, value); }
        public string MismatchTooltip => _mismatchTooltip;
        public string MissingTransactionTooltip => _missingTransactionTooltip;
        public string MissingTransactionNumbers => _missingTransactionNumbers;

        /// <summary>
        /// All three strings are reset first, so a null or empty list leaves every tooltip null
        /// instead of keeping stale text.
        /// </summary>
        private void BuildMismatchStrings()
        {
            _mismatchTooltip = null;
            _missingTransactionTooltip = null;
            _missingTransactionNumbers = null;

            if (_documentMismatches == null || _documentMismatches.Count == 0) return;

            // Entries split on MissingTransaction: flagged entries go to the missing-transaction
            // tooltip, and the rest to the mismatch tooltip.
            var mismatched = _documentMismatches.Where(d => !d.MissingTransaction).ToList();
            if (mismatched.Count > 0)
            {
                // The "#,0.00" format groups thousands and keeps two decimals; 1234.5 becomes
                // 1,234.50 under the current culture's separators.
                var lines = mismatched.Select(d =>
                    $"{d.DocumentType}: {d.DocumentNumber}  |  Stored: {d.StoredOpenBalance:#,0.00}  |  Live: {d.LiveOpenBalance:#,0.00}  |  Diff: {d.Difference:#,0.00}");
                _mismatchTooltip = "Mismatched Documents:\n" + string.Join("\n", lines);
            }

            var missing = _documentMismatches.Where(d => d.MissingTransaction).ToList();
            if (missing.Count > 0)
            {
                // For missing transactions, the stored open balance is shown under the label
                // Amount.
                var lines = missing.Select(d =>
                    $"{d.DocumentNumber}  |  Amount: {d.StoredOpenBalance:#,0.00}");
                // For two missing documents, the header reads "Missing Transactions (2):",
                // followed by one line per document.
                _missingTransactionTooltip = $"Missing Transactions ({missing.Count}):\n" + string.Join("\n", lines);
                // Only the document numbers are kept here, one per line, separate from the
                // formatted tooltip.
                _missingTransactionNumbers = string.Join(System.Environment.NewLine, missing.Select(d => d.DocumentNumber));
            }
        }

        /// <summary>
        /// Totals and headers report false, so selection applies only to transaction rows.
        /// </summary>
        public bool IsSelectable => RowType == CustomerBalanceDetailRowType.Transaction;
        public bool Selected => _selected;

        /// <summary>
        /// No equality check is made, so every call raises a forced Selected notification.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected, force: true);
        }

        /// <summary>
        /// The interface setter routes through SetSelection, while the public Selected property
        /// stays read-only.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}
