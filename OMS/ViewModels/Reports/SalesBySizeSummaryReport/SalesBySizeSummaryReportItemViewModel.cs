/*
 * Wraps one summary row of the sales-by-size report grid. It exposes the row's DTO figures as
 * read-only properties and keeps a selection flag that changes only through SetSelection. The
 * parent report is attached after construction through a weak-reference wrapper. The commission
 * command builds a filter from this row's sale order item ids and customer credit item ids, then
 * asks the parent's commission-detailed view model to show it. That command dereferences
 * ParentViewModel, so the parent must be assigned and still reachable when the command runs.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Domain;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Navigation;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Models;
using OMS.Utils.Constants;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;

namespace OMS.ViewModels.Reports.SalesBySizeSummaryReport
{
    public class SalesBySizeSummaryReportItemViewModel : NotificationObject<SalesByItemDictionariesSummaryListItemDto>, IBaseListItemModel
    {
        #region Private Members

        private WeakReferenceEx<SalesBySizeSummaryReportViewModel> _parentViewModel;
        private bool _selected;

        #endregion

        #region Commands

        public SalesBySizeSummaryReportViewModel ParentViewModel
        {
            // Yields null when the setter was never called, because the null-conditional operator
            // short-circuits on the unset field.
            get => this._parentViewModel?.Target;
            set
            {
                // Each assignment replaces the whole wrapper, so only the latest parent is
                // referenced.
                this._parentViewModel = new WeakReferenceEx<SalesBySizeSummaryReportViewModel>(value);
            }
        }

        public DelegateCommand OpenCommissionDetailedInfoCommand => GetCommand(() => this.OpenCommissionDetailedInfoCommand, OpenCommissionDetailedInfo);

        #endregion

        #region Public Properties

        public long? Id 
        { 
            get => this.Model.Id; 
            // SetProperty is given the wrapped model and an expression for Model.Id, so the value
            // is written onto the DTO rather than into a field of this class.
            set => this.SetProperty(() => this.Id, () => this.Model.Id, this.Model, value);
        }

        public string Name => this.Model.Name;

        public decimal? TotalSales => this.Model.TotalSales;
        /// <summary>
        /// Several names differ from the DTO fields they read: TotalCredits reads TotalReturns,
        /// DiscountTotal reads DiscountAmount, and ShippingCharge, Commission and OtherCost read
        /// the Channel-prefixed fields.
        /// </summary>
        public decimal? TotalCredits => this.Model.TotalReturns;
        public decimal? DiscountTotal => this.Model.DiscountAmount;
        public decimal? TotalAmount => this.Model.TotalAmount;
        public decimal? ShippingCharge => this.Model.ChannelShippingCharge;
        public decimal? COGS => this.Model.COGS;
        public decimal? LandedCost => this.Model.LandedCost;
        public decimal? Commission => this.Model.ChannelCommission;
        public decimal? ChannelShippingCost => this.Model.ChannelShippingCost;
        /// <summary>
        /// FreightCharge is non-nullable, unlike the other amounts, because it mirrors the DTO
        /// field's type.
        /// </summary>
        public decimal FreightCharge => this.Model.FreightCharge;
        public decimal? OtherCost => this.Model.ChannelOtherCost;
        public decimal? GrossMargin => this.Model.GrossMargin;
        public decimal? GrossMarginPercent => this.Model.GrossMarginPercent;
        public decimal? QtySold => this.Model.QtySold;
        public decimal? QtyReturned => this.Model.QtyReturned;

        public bool Selected => this._selected;

        /// <summary>
        /// Selected has no setter, so this is the only way to change it. It raises the change
        /// notification on every call, even when the value is unchanged.
        /// </summary>
        public void SetSelection(bool value)
        {
            this._selected = value;
            this.RaisePropertyChanged(() => this.Selected);
        }

        #endregion

        #region ctor

        #endregion

        #region Public Methods

        #endregion

        private void OpenCommissionDetailedInfo()
        {
            // Only the two id lists from this row go into the filter; no dates or other criteria
            // are copied.
            CommissionDetailedFilterParams filterParams = new CommissionDetailedFilterParams()
            {
                CustomerCreditItemIds = this.Model.CustomerCreditItemIds,
                SaleOrderItemIds = this.Model.SaleOrderItemIds
            };

            this.ParentViewModel.CommissionDetailedViewModel.Show(filterParams);
        }
    }
}
