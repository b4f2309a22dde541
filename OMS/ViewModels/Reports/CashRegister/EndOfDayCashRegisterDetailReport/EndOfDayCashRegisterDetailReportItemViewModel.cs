/*
 * Wraps one sales transaction row for the end-of-day cash register detail report and exposes its
 * fields as read-only properties that read the wrapped model on each access. The item keeps a weak
 * link to its parent report view model. It also keeps a selection flag that lives only here, not
 * in the model, and every change to it goes through SetSelection.
 */
using OMS.Models.Shared.Reports.Transaction;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using System;

namespace OMS.ViewModels.Reports.CashRegister.EndOfDayCashRegisterDetailReport
{
    public class EndOfDayCashRegisterDetailReportItemViewModel : MireDex.Client.ViewModels.NotificationObject<SalesTransactionListItemDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        #region Поля
        /// <summary>
        /// The getter returns null while this field has never been set.
        /// </summary>
        private WeakReferenceEx<EndOfDayCashRegisterDetailReportViewModel> _parentViewModel;
        private bool _selected;
        #endregion
        #region Свойства
        public EndOfDayCashRegisterDetailReportViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new(value); }
        public long? Id { get => Model.Id; set => SetProperty(() => Id, () => Model.Id, Model, value); }
        public bool Selected => _selected;
        public BusinessObjectType Type => Model.OrderType;
        /// <summary>
        /// Only invoice rows offer a quick view; any other business object type gives false.
        /// </summary>
        public bool HasQuickView => Type == BusinessObjectType.Invoice;
        public string CustomerName => Model.CustomerName;
        public DateTime? OrderDate => Model.OrderDate;
        public string OrderNumber => Model.Number;
        public decimal? TotalSales => Model.TotalSales;
        public decimal? ReturnAmount => Model.ReturnAmount;
        public decimal? DiscountAmount => Model.DiscountAmount;
        public decimal? TotalTax => Model.TaxAmount;
        public decimal? Amount => Model.Amount;
        public decimal? Payments => Model.PaidAmount;
        public decimal? OpenBalance => Model.OpenBalance;
        public decimal? OnAccount => Model.Account;
        public decimal? AppliedOnAccount => Model.AppliedOnAccount;
        /// <summary>
        /// Turns the payment type enum into its description text on every read.
        /// </summary>
        public string PaymentType => Model.PaymentType.GetEnumDescription();
        public string CashRegisterName => Model.CashRegisterName;
        public string WarehouseName => Model.WarehouseName;
        public string User => Model.UserName;
        public bool IsCheckNotFound => Model.IsCheckNotFound;
        /// <summary>
        /// True only for check payments or credit taken from the account.
        /// </summary>
        public bool IsCheckOrUsedFromAccount => Model.PaymentType is SalesReportPaymentType.Check or SalesReportPaymentType.CreditFromAccount;
        #endregion
        #region Публичные методы
        public void SetSelection(bool value)
        {
            _selected = value;

            // Raised on every call, even when the value is unchanged.
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Interface writes go through SetSelection so the change notification is still raised.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
        #endregion
    }
}
