/*
 * Holds read-only profit and loss totals for a single bill, loaded from the report data source.
 * LoadAsync builds a filter with the bill id, awaits the totals and passes them to Apply. Apply
 * copies each figure into a backing field that a getter-only property exposes. Apply can also be
 * called directly with totals fetched elsewhere.
 */
using MireDex.Client.Utils;
using NLog.Filters;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill.ProfitAndLoss;
using OMS.Reports.Client.Services;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Shared.Common.Enums;
using OMS.Resources;
using System;
using System.Threading.Tasks;

namespace OMS.ViewModels.TransactionPanel
{
    public class BillProfitAndLossTotalsViewModel : BaseViewModel
    {
        private readonly ReportDataSourceService _reportDataSourceService;
        /// <summary>
        /// The parent is held through WeakReferenceEx. Each set wraps the given value, including
        /// null, and the getter returns null while no wrapper exists.
        /// </summary>
        private WeakReferenceEx<TransactionPanelViewModel>? _parentViewModel;
        private bool _isExpanded;
        private decimal _totalBillCost;
        private decimal? _soldQty;
        private decimal _soldCost;
        private decimal _netSales;
        private decimal _profitLoss;
        private decimal _profitPercent;
        private decimal? _soldThroughPercent;
        private decimal _vendorReturnQty;
        private decimal _vendorReturnAmount;
        private decimal? _receivedQty;
        private decimal? _unsoldQty;
        private decimal _remainingCost;
        private decimal? _remainingPercent;
        private bool _hasOverReturnedQty;
        private bool _hasNegativeRemainingQty;
        /// <summary>
        /// Starts as true, so quantity figures count as available until loaded totals say
        /// otherwise.
        /// </summary>
        private bool _isQuantityAggregateAvailable = true;

        public BillProfitAndLossTotalsViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, ReportDataSourceService reportDataSourceService)
            : base(navigationManager, messenger, viewParams)
        {
            _reportDataSourceService = reportDataSourceService;
        }

        public TransactionPanelViewModel? ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<TransactionPanelViewModel>(value);
        }

        public bool IsExpanded => _isExpanded;
        public decimal TotalBillCost => _totalBillCost;
        public decimal? SoldQty => _soldQty;
        public decimal SoldCost => _soldCost;
        public decimal NetSales => _netSales;
        public decimal ProfitLoss => _profitLoss;
        /// <summary>
        /// ProfitPercent exposes the DTO's MarginPercent value.
        /// </summary>
        public decimal ProfitPercent => _profitPercent;
        public decimal? SoldThroughPercent => _soldThroughPercent;
        public decimal VendorReturnQty => _vendorReturnQty;
        public decimal VendorReturnAmount => _vendorReturnAmount;
        public decimal? ReceivedQty => _receivedQty;
        public decimal? UnsoldQty => _unsoldQty;
        public decimal RemainingCost => _remainingCost;
        public decimal? RemainingPercent => _remainingPercent;
        public bool HasOverReturnedQty => _hasOverReturnedQty;
        public bool HasNegativeRemainingQty => _hasNegativeRemainingQty;
        public bool IsQuantityAggregateAvailable => _isQuantityAggregateAvailable;

        /// <summary>
        /// An id of zero or below returns before any request is made, leaving the current totals
        /// unchanged.
        /// </summary>
        public async Task LoadAsync(long billId)
        {
            if (billId <= 0)
            {
                return;
            }

            var filter = new BillProfitAndLossFilter
            {
                BillId = billId
            };

            var totals = await _reportDataSourceService.LoadBillProfitAndLossTotalsAsync(filter);

            Apply(totals);
        }

        /// <summary>
        /// A null DTO leaves every field as it was. Apply writes backing fields only and raises no
        /// property-changed event itself. Nullable quantities and percentages are copied as they
        /// come, so a null stays null.
        /// </summary>
        public void Apply(BillProfitAndLossTotalDto? totals)
        {
            if (totals == null)
            {
                return;
            }

            _totalBillCost = totals.BillCost;
            _soldCost = totals.SoldCost;
            _netSales = totals.NetSales;
            _profitLoss = totals.ProfitLoss;
            _profitPercent = totals.MarginPercent;
            _soldQty = totals.SoldQty;
            _soldThroughPercent = totals.SoldThroughPercent;
            _vendorReturnQty = totals.VendorReturnQty;
            _vendorReturnAmount = totals.VendorReturnAmount;
            _receivedQty = totals.ReceivedQty;
            _unsoldQty = totals.UnsoldQty;
            _remainingCost = totals.RemainingCost;
            _remainingPercent = totals.RemainingPercent;
            _hasOverReturnedQty = totals.HasOverReturnedQty;
            _hasNegativeRemainingQty = totals.HasNegativeRemainingQty;
            _isQuantityAggregateAvailable = totals.IsQuantityAggregateAvailable;
        }
    }
}
