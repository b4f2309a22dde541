/*
 * Wraps one row of the sales-by-customer detail report, exposing the row's data read-only and
 * adjusting cost and margin by a commission value assigned from outside. While Commission is null,
 * cost and margin figures pass through from the model unchanged. Once it is set, total cost rises
 * and gross margin falls by that amount. Selection is held locally and announced through a
 * property change, and a command opens the parent report's commission detail view for this row's
 * item ids.
 */
using System.Collections.Generic;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common.Models;
using OMS.Models.Shared.Base;
using System;

namespace OMS.ViewModels.Reports.SalesByCustomerDetailReport
{
    public class SalesByCustomerDetailReportItemViewModel :
        NotificationObject<CustomerSalesRepItemDetailListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        #region Private Fields
        /// <summary>
        /// Holds the parent report weakly, so a row does not keep it alive. ParentViewModel returns
        /// null while nothing has been assigned.
        /// </summary>
        WeakReferenceEx<SalesByCustomerDetailReportViewModel> _parentViewModel;
        #endregion

        #region Public properties
        public SalesByCustomerDetailReportViewModel ParentViewModel { get { return _parentViewModel?.Target; } set  { _parentViewModel = new WeakReferenceEx<SalesByCustomerDetailReportViewModel>(value); } }
        public DelegateCommand OpenCommissionDetailedInfoCommand => GetCommand(() => OpenCommissionDetailedInfoCommand, OpenCommissionDetailedInfo, null);

        #region IIdModel
        public long? Id
        {
            get { return Model.Id; }
            set { SetProperty(() => Id, () => Model.Id, Model, value); }
        }
        #endregion

        public BusinessObjectType? OrderType => Model.TransactionType;

        public bool IsInvoice => OrderType == BusinessObjectType.Invoice;

        public DateTime? OrderDate => Model.Date;

        public string OrderNumber => Model.Number;

        public SaleOrderShippingStatus SaleOrderShippingStatus => Model.SaleOrderShippingStatus;

        public string CustomerPO => Model.CustomerPO;

        public string CustomerName => Model.CustomerName;

        public string SalesRepName => Model.SalesRepName;

        public IList<NameDto> AltSalesReps => Model.AltSalesReps;

        public decimal? DiscountAmount => Model.DiscountAmount;

        public decimal? OrderAmount => Model.Amount;

        public decimal? ShippingCharge => Model.ChannelShippingCharge;
        public decimal? OrderTotal => Model.OrderTotal;

        public decimal? OpenBalance => Model.OpenBalance;

        public string WarehouseName => Model.WarehouseName;

        public decimal? Qty => Model.Qty;

        public decimal? ReturnQty => Model.ReturnQty;

        public decimal COGS => Model.COGS;

        /// <summary>
        /// A null commission counts as zero: a model TotalCost of 80 with Commission 5 gives 85.
        /// </summary>
        public decimal TotalCost => Model.TotalCost + (Commission ?? 0);

        /// <summary>
        /// Stays null when the model margin is null. A margin of 20 with Commission 5 gives 15.
        /// </summary>
        public decimal? GrossMargin => Model.GrossMargin - (Commission ?? 0);

        public decimal? GrossMarginPercent
        {
            get
            {
                // Without a commission, the model's own percentage is used as is.
                if (Commission == null)
                    return Model.GrossMarginPercent;

                // A margin of 15 on an OrderAmount of 100 gives 15. A null or zero amount divides
                // by 100 instead, which returns the margin itself and avoids division by zero.
                return GrossMargin / (OrderAmount == null || OrderAmount == 0 ? 100 : OrderAmount.Value) * 100;
            }
        }
        public decimal LandedCost => Model.LandedCost;

        public decimal? ChannelCommission => Model.ChannelCommission;

        public decimal? ChannelShippingCost => Model.ChannelShippingCost;

        public decimal? FreightCharge => Model.FreightCharge;

        public decimal? OtherCost => Model.ChannelOtherCost;

        public decimal? ExcludedItemSales => Model.ExcludedItemSales;

        bool _selected;
        public bool Selected { get { return _selected; } }

        decimal? _commission;
        public decimal? Commission { get { return _commission; } set { SetProperty(() => Commission, ref _commission, value); } }

        /// <summary>
        /// A plain flag that this class never sets or reads.
        /// </summary>
        public bool CommissionInitialized { get; set; }

        /// <summary>
        /// Assigns the field directly, then raises Selected so bound views refresh. The explicit
        /// interface setter also routes here.
        /// </summary>
        public void SetSelection(bool value)
        {
            this._selected = value;
            RaisePropertyChanged(() => Selected);
        }

        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
        #endregion

        #region Private methods
        void OpenCommissionDetailedInfo()
        {
            // Passes both the credit item ids and the sale order item ids, so the detail view
            // covers returns as well as sales for this row.
            var @params = new CommissionDetailedFilterParams();
            @params.CustomerCreditItemIds = Model.CustomerCreditItemIds;
            @params.SaleOrderItemIds = Model.SaleOrderItemIds;

            // ParentViewModel must be assigned and still alive, or this call dereferences null.
            ParentViewModel.CommissionDetailedViewModel.Show(@params);
        }
        #endregion
    }
}
