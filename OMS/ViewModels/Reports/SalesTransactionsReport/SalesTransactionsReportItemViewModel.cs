/*
 * Wraps one sales transaction record from a report as a list row. Almost every property reads
 * straight through to the wrapped model, while Id also writes back through SetProperty. Selection
 * is kept in a local field, and the parent report view model is held in a WeakReferenceEx wrapper.
 * Both the public SetSelection method and the ISelectableItemViewModel setter change selection
 * through the same path, so the notification is always raised.
 */
using System;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.SalesTransactionsReport
{
    // ReSharper disable once InconsistentNaming
    public class SalesTransactionsReportItemViewModel : NotificationObject<SalesTransactionListItemDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        #region Fields

        /// <summary>
        /// Created on the first ParentViewModel set and reused afterwards; until then the getter
        /// returns null.
        /// </summary>
        private WeakReferenceEx<SalesTransactionsReportViewModel> _parentViewModel;
        private bool _selected;

        #endregion Fields

        #region Properties
        
        public SalesTransactionsReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set
            {
                // The wrapper is built only once; later sets, including null, retarget the
                // existing wrapper instead of replacing it.
                if (_parentViewModel == null)
                {
                    _parentViewModel = new WeakReferenceEx<SalesTransactionsReportViewModel>(value);
                }
                else
                {
                    _parentViewModel.Target = value;
                }
            }
        }

        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value, false, false);
        }

        /// <summary>
        /// Read-only here so every change goes through SetSelection, which also raises the change
        /// notification.
        /// </summary>
        public bool Selected => _selected;

        public BusinessObjectType Type => Model.OrderType;

        /// <summary>
        /// Only sale orders and refunds offer a quick view; every other order type returns false.
        /// </summary>
        public bool HasQuickView => Type == BusinessObjectType.SaleOrder || Type == BusinessObjectType.Refund;

        public string CustomerName => Model.CustomerName;

        public string CustomerType => Model.CustomerTypeName;

        public DateTime? OrderDate => Model.OrderDate;

        public string OrderNumber => Model.Number;

        public string WarehouseName => Model.WarehouseName;

        public decimal? TotalSales => Model.TotalSales;

        public decimal? DiscountAmount => Model.DiscountAmount;

        public decimal? TotalTax => Model.TaxAmount;

        public decimal? Amount => Model.Amount;

        public decimal? ReturnAmount => Model.ReturnAmount;

        public decimal? AppliedOnAccount => Model.AppliedOnAccount;

        public decimal? Payments => Model.PaidAmount;

        public decimal? OpenBalance => Model.OpenBalance;

        public decimal? Cash => Model.Cash;

        public decimal? Account => Model.Account;

        public string CreditCard => Model.CreditCardNumber;

        public string GiftCard => Model.GiftCardNumber;

        public string Voucher => Model.VoucherNumber;

        public string ChecksNumber => Model.CheckNumber;

        public decimal? CreditCardAmount => Model.CreditCardAmount;

        public decimal? GiftCardAmount => Model.GiftCardAmount;

        public decimal? RedeemVoucherAmount => Model.RedeemVoucherAmount;

        public decimal? CheckAmount => Model.CheckAmount;

        public string UserName => Model.UserName;

        public string CashRegisterName => Model.CashRegisterName;

        #endregion Properties

        #region Methods

        public void SetSelection(bool value)
        {
            _selected = value;
            // raiseOnlyIfNotEqual is false, so selecting an already selected row still raises the
            // notification.
            RaisePropertyChanged(() => Selected, raiseOnlyIfNotEqual: false, raiseOnlyIfNotNull: true);
        }

        /// <summary>
        /// The explicit implementation lets callers that use the interface set selection while the
        /// public Selected stays read-only.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
        #endregion Methods
    }
}
