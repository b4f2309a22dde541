/*
 * Represents one line of a sale order's commission breakdown by wrapping an
 * OrderCommissionItemDto, and shows most of its values read-only. Setting Model loads the
 * commission type, base, percent and commission from the DTO. RecalculateCommissionByPercent
 * derives the commission from the percent, and RecalculateCommissionPercent does the reverse, each
 * using Amount or GrossMargin as the base. Both methods leave lines that have a BillId unchanged.
 * Rule and sales-rep labels show "-" when that part of the DTO is missing.
 */
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CommissionRules;
using MireDex.Client.ViewModels;
using OMS.ViewModels.Commission.DetailedPanels.Models;

namespace OMS.ViewModels.Commission.DetailedPanels
{
    public class SaleOrderCommissionItemViewModel : NotificationObject
    {
        private WeakReferenceEx<SaleOrderCommissionsDetailedPanelViewModel> _parentViewModel;
        private OrderCommissionItemDto _model;
        private OrderCommissionsItemPanelModel _orderItem;
        private decimal? _commission;
        private decimal? _percent;
        private CommissionType? _commissionType;
        private CommissionBase? _commissionBase;

        public long? BillId => Model?.BillId;

        public decimal? Qty => Model?.Qty;

        public decimal? Amount => Model?.Amount;

        public decimal? ActualCost => Model?.ActualCost;
        
        public decimal? LandedCostAmount => Model?.LandedCostAmount;

        /// <summary>
        /// Null unless both costs are known; for example, an actual cost of 80 plus a landed cost
        /// of 5 gives 85.
        /// </summary>
        public decimal? TotalCost => ActualCost != null && LandedCostAmount != null ? ActualCost + LandedCostAmount : null;

        public decimal? GrossMargin => Model?.GrossMargin;

        public decimal? GrossMarginPercent => Model?.GrossMarginPercent;

        public string OrderNumber => Model?.LinkedOrderNumber;

        public string UserGroup => Model?.Rule?.UserGroup?.Name ?? "-";

        public string Category => Model?.Rule?.Category?.Name ?? "-";

        public string User => Model?.Rule?.User?.Name ?? "-";

        public string RuleItem => Model?.Rule?.Item?.Name ?? "-";

        public string SalesRep => Model?.SalesRep?.Name ?? "-";

        public decimal? MinMarginPercent => Model?.MinMarginPercent;

        public decimal? MaxMarginPercent => Model?.MaxMarginPercent;

        public bool MinMarginPercentWarning => Model?.MinMarginPercentWarning ?? false;

        public bool MaxMarginPercentWarning => Model?.MaxMarginPercentWarning ?? false;

        /// <summary>
        /// Uses the item description, falling back to the item name when the description is null.
        /// </summary>
        public string Description => OrderItem?.ItemDescription ?? OrderItem?.ItemName;

        public bool HasComplexCommission => Model?.HasComplexCommission ?? false;

        public SaleOrderCommissionsDetailedPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<SaleOrderCommissionsDetailedPanelViewModel>(value);
        }

        /// <summary>
        /// Type and base are set through their properties, which raise notifications; the percent
        /// goes through SetPercentInternal, and the commission is written to its field and raised
        /// below. A null model clears all four.
        /// </summary>
        public OrderCommissionItemDto Model
        {
            get => _model;
            set
            {
                _model = value;
                // The stored line brings its own type, base, percent and commission, as Apply sets them.
                CommissionType = value?.Rule?.CommissionType;
                CommissionBase = value?.Rule?.CommissionBase;
                SetPercentInternal(value?.CommissionPercent);
                _commission = value?.Commission;
                RaisePropertyChanged(() => Model);
                RaisePropertyChanged(() => Commission);
            }
        }

        public OrderCommissionsItemPanelModel OrderItem { get => _orderItem; set { _orderItem = value; RaisePropertyChanged(() => OrderItem); } }

        public decimal? Commission => this._commission;

        public decimal? Percent => this._percent;

        public CommissionType? CommissionType { get => this._commissionType; set { this._commissionType = value; RaisePropertyChanged(() => CommissionType); } }

        public CommissionBase? CommissionBase { get => this._commissionBase; set { this._commissionBase = value; RaisePropertyChanged(() => CommissionBase); } }

        /// <summary>
        /// Only stores and raises the percent; it does not recalculate the commission.
        /// </summary>
        public void SetPercentInternal(decimal? percent)
        {
            this._percent = percent;
            this.RaisePropertyChanged(() => this.Percent);
        }
        
        /// <summary>
        /// Missing Amount or GrossMargin counts as 0. With a Value base, an amount of 200 and a
        /// percent of 5 give 200 * 0.05 = 10. With a GrossMargin base, a margin of 50 and 10% give
        /// 5. Any other base leaves the commission null.
        /// </summary>
        public void RecalculateCommissionByPercent()
        {
            //GM% rule must be recalculated on the server side because have different calculation base(GM value per piece)
            if (BillId != null || CommissionType == OMS.Shared.Common.Enums.CommissionRules.CommissionType.GrossMarginPercent)
            {
                return;
            }

            if (CommissionType == null || CommissionBase == null || Percent == null || CommissionBase == OMS.Shared.Common.Enums.CommissionRules.CommissionBase.None)
            {
                // The commission is set to null here without raising Commission.
                _commission = null;
                return;
            }

            decimal? commission = null;
            if (CommissionBase == OMS.Shared.Common.Enums.CommissionRules.CommissionBase.Value)
            {
                commission = (Amount ?? 0) * (Percent.Value / 100m);
            }
            else if (CommissionBase == OMS.Shared.Common.Enums.CommissionRules.CommissionBase.GrossMargin)
            {
                commission = (GrossMargin ?? 0) * (Percent.Value / 100m);
            }
            
            _commission = commission;
            this.RaisePropertyChanged(() => this.Commission);
        }

        /// <summary>
        /// Works as the inverse of RecalculateCommissionByPercent, but a GrossMarginPercent type
        /// sets the percent to null here, while the other method leaves the commission as it is for
        /// that type. A zero or missing base gives 0% instead of dividing by zero.
        /// </summary>
        public void RecalculateCommissionPercent()
        {

            if (BillId != null)
            {
                return;
            }
            
            if (CommissionType == null || CommissionType == OMS.Shared.Common.Enums.CommissionRules.CommissionType.GrossMarginPercent ||
                CommissionBase == null || CommissionBase == OMS.Shared.Common.Enums.CommissionRules.CommissionBase.None || Commission == null)
            {
                _percent = null;
                return;
            }

            if (CommissionBase == OMS.Shared.Common.Enums.CommissionRules.CommissionBase.Value)
            {
                // The amount is used as stored, including on invoice returns, matching
                // RecalculateCommissionByPercent. For example, commission -10 on amount -200 gives 5%.
                var value = Amount;
                // A null or zero amount yields 0 rather than a division.
                _percent = value == null || value == 0 ? 0 : Commission.Value / value.Value * 100;
            }
            else if (CommissionBase == OMS.Shared.Common.Enums.CommissionRules.CommissionBase.GrossMargin)
            {
                // For example, a commission of 5 on a gross margin of 50 gives 5 / 50 * 100 = 10%.
                _percent = GrossMargin == null || GrossMargin == 0? 0 : Commission.Value / GrossMargin.Value * 100;
            }
            
            this.RaisePropertyChanged(() => this.Percent);
        }
    }
}
