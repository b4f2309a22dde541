/*
 * Wraps one customer row of the sales-by-customer summary report for display, mostly passing the
 * row DTO's figures through as read-only properties. An optional Commission, assigned from
 * outside, is added to TotalCost and subtracted from GrossMargin. Once Commission is non-null,
 * GrossMarginPercent is recomputed from the adjusted margin instead of using the stored percent.
 * Selection is kept locally, and a command opens the commission drill-down on the parent report
 * with this row's sale order and credit item ids.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Managers.Invoice.Models;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;

namespace OMS.ViewModels.Reports.SalesByCustomerSummaryReport
{
    public class SalesByCustomerSummaryReportItemViewModel : NotificationObject<CustomerSalesRepSummaryListItemDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Held through WeakReferenceEx; ParentViewModel returns null while this field has never
        /// been assigned.
        /// </summary>
        private WeakReferenceEx<SalesByCustomerSummaryReportViewModel> _parentViewModel;
        private bool _selected;
        private InvoiceProfitAndLossSummary _profitAndLossSummary;
        private decimal? _commission;

        public SalesByCustomerSummaryReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<SalesByCustomerSummaryReportViewModel>(value);
        }

        public DelegateCommand OpenCommissionDetailedInfoCommand => GetCommand(() => OpenCommissionDetailedInfoCommand, OpenCommissionDetailedInfo);

        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string CustomerName => Model.Name;

        public string SalesRepName => Model.SalesRepName;

        public IList<NameDto> AltSalesReps => Model.AltSalesReps;

        public decimal? TotalSales => Model.OrderSales;

        public decimal? TotalCredits => Model.TotalCredits;

        /// <summary>
        /// A null Commission counts as zero, e.g. cost 500 with commission 20 gives 520; a null
        /// Model.TotalCost keeps the result null.
        /// </summary>
        public decimal? TotalCost => Model.TotalCost + (Commission ?? 0);

        public decimal? DiscountTotal => Model.DiscountTotal;

        public decimal? TotalAmount => Model.TotalAmount;

        public decimal? CustomerOpenBalance => Model.CustomerOpenBalance;

        public decimal? ShippingCharge => Model.ChannelShippingCharge;

        public decimal? SalesCount => Model.SalesCount;

        public decimal? CreditsCount => Model.CreditsCount;

        public decimal? QtySold => Model.QtySold;

        public decimal? QtyReturned => Model.QtyReturned;

        public decimal COGS => Model.COGS;

        /// <summary>
        /// Same adjustment as TotalCost but subtracted, so margin 140 with commission 20 becomes
        /// 120.
        /// </summary>
        public decimal? GrossMargin => Model.GrossMargin - (Commission ?? 0);

        public decimal? GrossMarginPercent
        {
            get
            {
                // 100 scales the ratio to a percent and is also the divisor when net sales are
                // zero, so in that case the result equals GrossMargin itself.
                var percentage = 100;
                if (Commission != null)
                {
                    // Example: sales 1000, credits 200, adjusted margin 120 gives 120 / 800 =
                    // 0.15, returned as 15; any null operand makes the result null.
                    var sales = TotalSales - TotalCredits;
                    var profit = GrossMargin / (sales == 0 ? percentage : sales);
                    return profit * percentage;
                }
                // Without a commission the DTO's own percent is used unchanged.
                return Model.GrossMarginPercent;
            }
        }

        public decimal LandedCost => Model.LandedCost;

        public decimal? ChannelCommission => Model.ChannelCommission;

        public decimal? ChannelShippingCost => Model.ChannelShippingCost;

        public decimal FreightCharge => Model.FreightCharge;

        public decimal? OtherCost => Model.ChannelOtherCost;

        public decimal? ExcludedItemSales => Model.ExcludedItemSales;

        public SalesByCustomerSummaryRowType RowType => Model.RowType;

        public InvoiceProfitAndLossSummary ProfitAndLossSummary => _profitAndLossSummary;

        public bool Selected => _selected;

        public decimal? Commission
        {
            get => _commission;
            // Raises notifications for each property derived from the commission, so bound views
            // refresh all of them.
            set
            {
                _commission = value;
                RaisePropertyChanged(() => Commission);
                RaisePropertyChanged(() => TotalCost);
                RaisePropertyChanged(() => GrossMargin);
                RaisePropertyChanged(() => GrossMarginPercent);
            }
        }
        public bool CommissionInitialized { get; set; }

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Explicit implementation lets callers set selection through the interface while the
        /// public Selected stays read-only.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

        private void OpenCommissionDetailedInfo()
        {
            var filterParams = new CommissionDetailedFilterParams()
            {
                CustomerCreditItemIds = Model.CustomerCreditItemIds,
                SaleOrderItemIds =  Model.SaleOrderItemIds
            };
            // Relies on ParentViewModel having been assigned.
            ParentViewModel.CommissionDetailedViewModel.Show(filterParams);
        }

    }
}
