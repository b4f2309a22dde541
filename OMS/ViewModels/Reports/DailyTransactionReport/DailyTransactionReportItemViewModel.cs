/*
 * Wraps a daily transaction DTO as a bindable report row and exposes its fields as read-only
 * properties. Most money totals turn null into zero, but the taxable, non-taxable, exempt, landed
 * cost, gift card and voucher sales values pass null through. Selection is stored locally. When it
 * is set through ISelectableItemViewModel, the parent report view model, which the row holds only
 * weakly, is also told.
 */
using System;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Reports.DailyTransactionReport;

namespace OMS.ViewModels.Reports.DailyTransactionReport
{
    public class DailyTransactionReportItemViewModel : NotificationObject<DailyTransactionListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        /// <summary>
        /// The parent is held weakly so that a row does not keep its report alive. The getter
        /// yields null if no parent was ever assigned.
        /// </summary>
        private WeakReferenceEx<DailyTransactionReportViewModel> _parentViewModel;

        public DailyTransactionReportViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<DailyTransactionReportViewModel>(value); }

        public long? Id { get; set; }

        public string Warehouse => Model.WarehouseName;

        /// <summary>
        /// Number is read by viewing the model as a NumberDto.
        /// </summary>
        public string Number => ((NumberDto)Model).Number;

        public DateTime? Date => Model.OrderDate;

        /// <summary>
        /// A null model value shows as zero; for example, a null TotalSales gives Sales 0.0, so
        /// this property is never null despite its nullable type.
        /// </summary>
        public decimal? Sales => Model.TotalSales ?? 0.0M;

        public decimal? Returns => Model.ReturnAmount ?? 0.0M;

        public decimal? Discount => Model.DiscountAmount ?? 0.0M;

        public decimal? NetSales => Model.DailyNetSales ?? 0.0M;

        public decimal? Taxes => Model.TaxAmount ?? 0.0M;

        public decimal? Cash => Model.Cash ?? 0.0M;

        public decimal? Check => Model.CheckAmount ?? 0.0M;

        public decimal? CreditCard => Model.CreditCardAmount ?? 0.0M;

        public decimal? GiftCard => Model.GiftCardAmount ?? 0.0M;

        public decimal? RedeemVoucher => Model.RedeemVoucherAmount ?? 0.0M;

        /// <summary>
        /// These values are not coalesced, so a null stays null instead of showing as zero.
        /// </summary>
        public decimal? TaxableSales => Model.TotalTaxableSales;

        public decimal? NonTaxableSales => Model.NonTaxableSales;

        public decimal? TaxExemptSale => Model.TaxExemptSale;

        public decimal? LandedCost => Model.TotalLandedCost;

        public decimal? GiftCardSales => Model.TotalGiftCards;

        public decimal? VoucherSales => Model.TotalVoucherSales;

        public decimal? OnAccount => Model.DailyOnAccount ?? 0.0M;

        public decimal? AppliedOnAccount => Model.AppliedOnAccount ?? 0.0M;

        public decimal? TotalSale => Model.DailyTotalSale ?? 0.0M;

        public decimal? TotalPayment => Model.DailyTotalPayment ?? 0.0M;

        public decimal? Total => Model.DailyTotal ?? 0.0M;

        public decimal? Adjustments => Model.Adjustments ?? 0.0M;

        public bool NeedResyncByAdjustment => Model.NeedResyncByAdjustment;

        public bool NeedResyncByLandedCost => Model.NeedResyncByLandedCost;

        public bool NeedResyncByTotalCogs => Model.NeedResyncByTotalCogs;

        private bool _selected = false;

        /// <summary>
        /// The setter raises a change notification on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsSynced
        {
            get => _isSynced;
            set
            {
                _isSynced = value;
                RaisePropertyChanged(() => IsSynced);
            }
        }

        public bool Selected => _selected;

        private bool _isSynced = false;

        /// <summary>
        /// Updates and notifies only this row; it does not call the parent's SelectionChanged.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// The new value is stored and announced before the parent is told, so SelectionChanged
        /// already sees it.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
    }
}
