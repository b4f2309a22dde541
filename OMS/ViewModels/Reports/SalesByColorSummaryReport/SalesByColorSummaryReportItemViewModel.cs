/*
 * Wraps one row of a sales summary DTO for a color summary report list, exposing its figures as
 * read-only properties, several under different names than the DTO fields. Selection is kept in a
 * private flag that only SetSelection changes, and that method raises the change notification. The
 * parent report view model is held through a wrapper, and the row's command passes the row's item
 * ids to the parent's commission detail view, so the parent must be assigned before that command
 * runs.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;

namespace OMS.ViewModels.Reports.SalesByColorSummaryReport
{
    public class SalesByColorSummaryReportItemViewModel : NotificationObject<SalesByItemDictionariesSummaryListItemDto>, IBaseListItemModel
    {
        private WeakReferenceEx<SalesByColorSummaryReportViewModel> _parentViewModel;
        private bool _selected;

        public SalesByColorSummaryReportViewModel ParentViewModel
        {
            // Yields null when no parent was ever assigned.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<SalesByColorSummaryReportViewModel>(value);
        }

        public MireDex.Client.Commands.DelegateCommand OpenCommissionDetailedInfoCommand => GetCommand(() => OpenCommissionDetailedInfoCommand, OpenCommissionDetailedInfo);


        public long? Id
        {
            get => Model.Id;
            // Id is the only writable property; it writes straight through to Model.Id.
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string Name => Model.Name;

        public decimal? TotalSales => Model.TotalSales;
        /// <summary>
        /// Renamed mappings: TotalCredits reads TotalReturns, and Commission, ShippingCharge and
        /// OtherCost read the Channel-prefixed fields.
        /// </summary>
        public decimal? TotalCredits => Model.TotalReturns;
        public decimal? DiscountTotal => Model.DiscountAmount;
        public decimal? TotalAmount => Model.TotalAmount;
        public decimal? ShippingCharge => Model.ChannelShippingCharge;
        public decimal? COGS => Model.COGS;
        public decimal? LandedCost => Model.LandedCost;
        public decimal? Commission => Model.ChannelCommission;
        public decimal? ChannelShippingCost => Model.ChannelShippingCost;
        public decimal FreightCharge => Model.FreightCharge;
        public decimal? OtherCost => Model.ChannelOtherCost;
        public decimal? GrossMargin => Model.GrossMargin;
        public decimal? GrossMarginPercent => Model.GrossMarginPercent;
        public decimal? QtySold => Model.QtySold;
        public decimal? QtyReturned => Model.QtyReturned;
        public bool Selected => _selected;


        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected, false, true);
        }

        private void OpenCommissionDetailedInfo()
        {
            var filterParams = new CommissionDetailedFilterParams();
            // The filter gets both the credit item ids and the sale order item ids of this row, so
            // the detail view covers returns as well as sales.
            filterParams.CustomerCreditItemIds = Model.CustomerCreditItemIds;
            filterParams.SaleOrderItemIds = Model.SaleOrderItemIds;
            // ParentViewModel is dereferenced without a check, so this needs a live parent.
            ParentViewModel.CommissionDetailedViewModel.Show(filterParams);
        }


    }
}
