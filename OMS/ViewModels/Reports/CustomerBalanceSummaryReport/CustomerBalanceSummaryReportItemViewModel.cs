/*
 * Wraps a customer record as one row of the customer balance summary report. The row can be a
 * plain customer, a branch, a group header or a synthetic aggregate. RowType decides which balance
 * the row shows: real rows read the model's current balance, and synthetic rows read a balance
 * assigned from outside. An expanded group header shows no balance, because its children carry the
 * amounts. Selection is stored on the row itself and exposed through the selectable-item
 * interface.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Reports.CustomerBalanceDetailReport;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace OMS.ViewModels.Reports.CustomerBalanceSummaryReport;

public class CustomerBalanceSummaryReportItemViewModel : NotificationObject<CustomerDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        /// <summary>
        /// The parent report view model is held through a weak reference, so this row does not keep
        /// the parent reachable on its own.
        /// </summary>
        private WeakReferenceEx<CustomerBalanceSummaryReportViewModel> _parentViewModel;
        private bool _selected;
        private bool _isGroupExpanded = true;
        private bool _isVisible = true;
        private CustomerBalanceRowType _rowType = CustomerBalanceRowType.Customer;
        private int _indentLevel;
        private decimal _syntheticBalance;
        private string? _syntheticName;
        private long? _groupCustomerId;

        // Fields for mismatch detection on synthetic rows
        private MismatchState _mismatchState;
        private decimal _summaryBalance;
        private decimal _detailBalance;

        public CustomerBalanceSummaryReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CustomerBalanceSummaryReportViewModel>(value);
        }

        public long? Id
        {
            get => Model?.Id;
            // The setter writes into Model, so Model must be assigned before Id is set.
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public CustomerBalanceRowType RowType { get => _rowType; set => SetProperty(() => RowType, ref _rowType, value); }
        public bool IsGroupExpanded { get => _isGroupExpanded; set => SetProperty(() => IsGroupExpanded, ref _isGroupExpanded, value); }
        public bool IsVisible { get => _isVisible; set => SetProperty(() => IsVisible, ref _isVisible, value); }

        public long? GroupCustomerId
        {
            get => _groupCustomerId;
            // Unlike its neighbours, this setter stores the value without raising a change
            // notification, so bindings are not told when it changes.
            set => _groupCustomerId = value;
        }

        public int IndentLevel { get => _indentLevel; set => SetProperty(() => IndentLevel, ref _indentLevel, value); }

        /// <summary>Child rows of this group.</summary>
        public List<CustomerBalanceSummaryReportItemViewModel> GroupChildren { get; set; }

        /// <summary>
        /// A synthetic name always wins. Otherwise the parent's flag chooses between the company
        /// name and the customer name. With no parent, the customer name is used.
        /// </summary>
        public string CustomerName => _syntheticName ?? (ParentViewModel?.ShowCustomerDisplayNameOnReports == true ? Model?.CompanyName : Model?.CustomerName);
        public string? SyntheticName
        {
            get => _syntheticName;
            set
            {
                _syntheticName = value;
                // CustomerName is computed, so it is notified here instead of SyntheticName.
                RaisePropertyChanged(nameof(CustomerName));
            }
        }

        public string CompanyName => Model?.CompanyName;
        /// <summary>
        /// The phone falls back from main to work to mobile, and a blank or whitespace-only value
        /// counts as missing. For example, main "  " and work "555" yield "555". If all three are
        /// blank, the result is null.
        /// </summary>
        public string Phone => string.IsNullOrWhiteSpace(Model?.MainPhone) ? (string.IsNullOrWhiteSpace(Model?.WorkPhone) ? (string.IsNullOrWhiteSpace(Model?.MobilePhone) ? null : Model?.MobilePhone) : Model?.WorkPhone) : Model?.MainPhone;
        public string SalesRepName => Model?.SalesRepName;
        public IList<SalesRepresentativeDto> AltSalesReps => Model?.AltSalesReps;
        public string DisplayName => Model?.DisplayName;
        /// <summary>
        /// NestedLevel mirrors _indentLevel but has no notification of its own; only IndentLevel
        /// raises one.
        /// </summary>
        public int NestedLevel => _indentLevel;
        public bool IsParent => Model?.IsParent ?? false;

        /// <summary>
        /// Returns the open balance to display in the Open Balance column:
        /// - Customer rows: Model.CurrentBalance
        /// - Branch rows: Model.CurrentBalance
        /// - Collapsed group rows: Model.CurrentBalance
        /// - Expanded group rows: 0 (children carry their own balance)
        /// - Synthetic aggregate rows: SyntheticBalance
        /// </summary>
        public decimal OpenBalance
        {
            get
            {
                // For a group header, a collapsed row with a current balance of 120 shows 120,
                // while the same row expanded shows 0.
                if (RowType == CustomerBalanceRowType.GroupHeader)
                {
                    if (IsGroupExpanded)
                        return 0m;
                    return Model?.CurrentBalance ?? 0m;
                }
                if (RowType == CustomerBalanceRowType.SyntheticCustomerAggregate || RowType == CustomerBalanceRowType.SyntheticBranchAggregate)
                    return _syntheticBalance;
                return Model?.CurrentBalance ?? 0m;
            }
        }

        /// <summary>False for expanded group rows, whose Open Balance is hidden.</summary>
        public bool ShowBalance => RowType != CustomerBalanceRowType.GroupHeader || !IsGroupExpanded;

        public decimal SyntheticBalance
        {
            get => _syntheticBalance;
            set
            {
                _syntheticBalance = value;
                // OpenBalance is notified because synthetic rows read _syntheticBalance through
                // it.
                RaisePropertyChanged(nameof(OpenBalance));
            }
        }

        public MismatchState MismatchState { get => _mismatchState; set => SetProperty(() => MismatchState, ref _mismatchState, value); }
        public decimal SummaryBalance { get => _summaryBalance; set => SetProperty(() => SummaryBalance, ref _summaryBalance, value); }
        public decimal DetailBalance { get => _detailBalance; set => SetProperty(() => DetailBalance, ref _detailBalance, value); }
        public bool Selected => _selected;

        /// <summary>
        /// Synthetic aggregate rows are left out, so only customer, group header and branch rows
        /// can be selected.
        /// </summary>
        public bool IsSelectable => RowType == CustomerBalanceRowType.Customer || RowType == CustomerBalanceRowType.GroupHeader || RowType == CustomerBalanceRowType.Branch;

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Setting through the interface goes through SetSelection, so the Selected notification is
        /// raised.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
