/*
 * Wraps one AR aging summary record as a row of a grouped report list, where the row's type
 * decides which figures it shows and where they come from. Parent, Child and GroupHeader rows read
 * amounts from the model. GroupTotal and ParentOther rows read a balance and aging buckets stored
 * on the row itself through SyntheticBalance and SetGroupBuckets; until these are set, such rows
 * show a zero balance and empty buckets. A GroupHeader shows figures only while collapsed. The row
 * also grades its overdue share into a risk level and passes selection changes to its parent view
 * model.
 */
using System.Collections.Generic;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.ARSummary;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
namespace OMS.ViewModels.Reports.ARAgingSummaryReport
{
    public class ARAgingSummaryReportItemViewModel : NotificationObject<ARSummaryInfoDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Until a parent is assigned the getter returns null, so CustomerName falls back to the
        /// model's customer name and selection changes reach no parent.
        /// </summary>
        private WeakReferenceEx<ARAgingSummaryReportViewModel> _parentViewModel;
        public ARAgingSummaryReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ARAgingSummaryReportViewModel>(value);
        }
        public ARAgingRowType RowType { get; set; } = ARAgingRowType.Parent;
        public int IndentLevel { get; set; } = 0;
        public long GroupCustomerId { get; set; } = 0;
        public List<ARAgingSummaryReportItemViewModel> GroupChildren { get; set; }
        private bool _isGroupExpanded = true;
        public bool IsGroupExpanded { get => _isGroupExpanded; set => SetProperty(() => IsGroupExpanded, ref _isGroupExpanded, value); }
        public bool IsVisible { get => _isVisible; set => SetProperty(() => IsVisible, ref _isVisible, value); }
        private bool _isVisible = true;
        /// <summary>
        /// False only for an expanded group header, whose child rows carry the amounts instead.
        /// </summary>
        public bool ShowBalance => RowType != ARAgingRowType.GroupHeader || !IsGroupExpanded;
        /// <summary>
        /// ParentOther and GroupTotal rows are the ones left out, so totals rows cannot be
        /// selected.
        /// </summary>
        public bool IsSelectable => RowType == ARAgingRowType.Parent || RowType == ARAgingRowType.GroupHeader || RowType == ARAgingRowType.Child;
        private string _syntheticName;
        public string SyntheticName { get => _syntheticName; set => _syntheticName = value; }
        private decimal _syntheticBalance = 0;
        public decimal SyntheticBalance { get => _syntheticBalance; set => _syntheticBalance = value; }
        /// <summary>
        /// Hides the base Id so that reads and writes go straight to Model.Id, with change
        /// notification on set.
        /// </summary>
        public new long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }
        public string CustomerName
        {
            get
            {
                // A synthetic name takes precedence over the parent's display-name setting.
                if (_syntheticName != null) return _syntheticName;
                if (ParentViewModel?.ShowCustomerDisplayNameOnReports ?? false) return Model.CompanyName;
                else return Model.CustomerName;
            }
        }
        public string CompanyName => Model.CompanyName;
        public string Phone => Model.Phone;
        public string SalesRepName => Model.SalesRepName;
        public IList<NameDto> AltSalesReps => Model.AltSalesReps;
        public string DisplayName => Model.DisplayName;
        public decimal OpenBalance
        {
            get
            {
                // An expanded header shows 0 to avoid counting its children's balances twice; once
                // collapsed it shows the model's CurrentBalance.
                if (RowType == ARAgingRowType.GroupHeader) return IsGroupExpanded ? 0 : (Model?.CurrentBalance ?? 0);
                if (RowType == ARAgingRowType.ParentOther || RowType == ARAgingRowType.GroupTotal) return _syntheticBalance;
                return Model?.CurrentBalance ?? 0;
            }
        }
        public decimal? CurrentAmount
        {
            get
            {
                // Null leaves the cell blank; this happens only for an expanded group header.
                if (!ShowBuckets) return null;
                return IsSyntheticRow ? _groupCurrentAmount : (Model?.CurrentAmount ?? 0);
            }
        }
        public decimal? Balance31
        {
            get
            {
                if (!ShowBuckets) return null;
                return IsSyntheticRow ? _groupBalance31 : Model?.Balance31;
            }
        }
        public decimal? Balance50
        {
            get
            {
                if (!ShowBuckets) return null;
                return IsSyntheticRow ? _groupBalance50 : Model?.Balance50;
            }
        }
        public decimal? Balance60
        {
            get
            {
                if (!ShowBuckets) return null;
                return IsSyntheticRow ? _groupBalance60 : Model?.Balance60;
            }
        }
        public decimal? Balance80
        {
            get
            {
                if (!ShowBuckets) return null;
                return IsSyntheticRow ? _groupBalance80 : Model?.Balance80;
            }
        }
        public decimal? Balance90
        {
            get
            {
                if (!ShowBuckets) return null;
                return IsSyntheticRow ? _groupBalance90 : Model?.Balance90;
            }
        }
        public decimal? BalanceOver90
        {
            get
            {
                if (!ShowBuckets) return null;
                return IsSyntheticRow ? _groupBalanceOver90 : Model?.BalanceOver90;
            }
        }
        /// <summary>
        /// Rows of these two types have figures that come from SetGroupBuckets and SyntheticBalance
        /// rather than from the model.
        /// </summary>
        private bool IsSyntheticRow => RowType == ARAgingRowType.GroupTotal || RowType == ARAgingRowType.ParentOther;
        private bool ShowBuckets => RowType == ARAgingRowType.Parent || RowType == ARAgingRowType.Child || RowType == ARAgingRowType.ParentOther || (RowType == ARAgingRowType.GroupHeader && !IsGroupExpanded) || RowType == ARAgingRowType.GroupTotal;
        private decimal? _groupCurrentAmount;
        private decimal? _groupBalance31;
        private decimal? _groupBalance50;
        private decimal? _groupBalance60;
        private decimal? _groupBalance80;
        private decimal? _groupBalance90;
        private decimal? _groupBalanceOver90;
        /// <summary>
        /// Only stores the values and raises no change notification, so it should run before the
        /// row is bound.
        /// </summary>
        public void SetGroupBuckets(decimal? currentAmount, decimal? b31, decimal? b50, decimal? b60, decimal? b80, decimal? b90, decimal? over90)
        {
            _groupCurrentAmount = currentAmount;
            _groupBalance31 = b31;
            _groupBalance50 = b50;
            _groupBalance60 = b60;
            _groupBalance80 = b80;
            _groupBalance90 = b90;
            _groupBalanceOver90 = over90;
        }
        public decimal? Total
        {
            get
            {
                if (!ShowBuckets) return null;
                // Synthetic rows and collapsed headers take their Total from _syntheticBalance
                // rather than summing their buckets. Model rows add up every bucket with null
                // counted as 0, e.g. 100 current plus 40 in Balance31 and the rest null gives 140.
                if (IsSyntheticRow || (RowType == ARAgingRowType.GroupHeader && !IsGroupExpanded)) return _syntheticBalance;
                return (Model?.CurrentAmount ?? 0) +
                    (Model?.Balance31 ?? 0) +
                    (Model?.Balance50 ?? 0) +
                    (Model?.Balance60 ?? 0) +
                    (Model?.Balance80 ?? 0) +
                    (Model?.Balance90 ?? 0) +
                    (Model?.BalanceOver90 ?? 0);
            }
        }
        /// <summary>
        /// Uses the same row-type condition as ShowBuckets, so risk is shown exactly where bucket
        /// figures are shown.
        /// </summary>
        public bool ShowRisk => RowType == ARAgingRowType.Parent || RowType == ARAgingRowType.Child || RowType == ARAgingRowType.ParentOther || (RowType == ARAgingRowType.GroupHeader && !IsGroupExpanded) || RowType == ARAgingRowType.GroupTotal;

        public AgingRiskLevel RiskLevel
        {
            get
            {
                // The model's CurrentBalance is used whenever it yields a value, and
                // _syntheticBalance only otherwise. A zero or negative balance counts as Healthy,
                // which also keeps the division below from dividing by zero.
                decimal totalBalance = Model?.CurrentBalance ?? _syntheticBalance;
                if (totalBalance <= 0) return AgingRiskLevel.Healthy;
                // Overdue money is every bucket except CurrentAmount; synthetic rows take these
                // from their group buckets.
                decimal overdue =
                    ((IsSyntheticRow ? _groupBalance31 : Model?.Balance31) ?? 0) +
                    ((IsSyntheticRow ? _groupBalance50 : Model?.Balance50) ?? 0) +
                    ((IsSyntheticRow ? _groupBalance60 : Model?.Balance60) ?? 0) +
                    ((IsSyntheticRow ? _groupBalance80 : Model?.Balance80) ?? 0) +
                    ((IsSyntheticRow ? _groupBalance90 : Model?.Balance90) ?? 0) +
                    ((IsSyntheticRow ? _groupBalanceOver90 : Model?.BalanceOver90) ?? 0);
                // With a balance of 1000, overdue 200 gives 0.2, which is Medium; overdue 500
                // gives 0.5, which is High; overdue 100 gives 0.1, which is Healthy.
                decimal overdueShare = overdue / totalBalance;
                if (overdueShare >= 0.5m) return AgingRiskLevel.High;
                if (overdueShare >= 0.15m) return AgingRiskLevel.Medium;
                return AgingRiskLevel.Healthy;
            }
        }

        /// <summary>
        /// Healthy has no arm of its own and takes the default low-risk text.
        /// </summary>
        public string RiskTooltip => RiskLevel switch
        {
            AgingRiskLevel.Medium => Resources.Dictionary.t_arAgingRiskMedium,
            AgingRiskLevel.High => Resources.Dictionary.t_arAgingRiskHigh,
            _ => Resources.Dictionary.t_arAgingRiskLow
        };
        public int Level => Model?.Level ?? 0;
        public bool IsParent => Model?.IsParent ?? false;
        public bool Selected => _selected;
        private bool _selected;

        /// <summary>
        /// Updates only this row and does not call the parent's SelectionChanged, so the parent can
        /// set selection on many rows without being called back for each.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected, false);
        }

        /// <summary>
        /// Selection made through the interface, for example by the list control, also tells the
        /// parent so it can react.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
    }
}
