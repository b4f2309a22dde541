/*
 * Wraps a cash payment part whose model is passed to the constructor. It exposes the check number,
 * vendor bank account, email flag, deposit id and user name as pass-through properties, and
 * removal is handed to the parent payment view model through RemoveCash.
 */
namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    using Core.Attributes;
    using Core.Base;
    using Core.Navigation;
    using Core.Payments.Interfaces.PaymentParts;
    using Core.Validation;

    using MireDex.Client.Utils;

    using Domain.Models.Payment;

    using OMS.Models.Shared.ChartOfAccount;
    using OMS.Utils.Helpers.Messenger;

    /// <summary>
    /// The cash payment's view model.
    /// </summary>
    public class PaymentCashViewModel : PaymentPartBaseViewModel<PaymentCashModel>, IPaymentCashViewModel
    {
        #region Constructor

        public PaymentCashViewModel(PaymentCashModel model, IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            // Model is set here from the argument, so every property below reads the given
            // instance.
            Model = model;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Plain auto-property; changes raise no notification.
        /// </summary>
        public int Index { get; set; }

        public ChartOfAccountShortInfoDto VendorBankChartOfAccount
        {
            get { return Model.VendorBankChartOfAccount; }
            set { Model.VendorBankChartOfAccount = value; }
        }

        /// <summary>
        /// The Order values place the required check at 0, ahead of the length rule at 1.
        /// </summary>
        [RequiredRule(Order = 0)]
        [StringLengthRule(11, null, Order = 1)]
        public string CheckNumber
        {
            get { return Model.CheckNumber; }
            set => SetProperty(() => CheckNumber, () => Model.CheckNumber, Model, value);
        }

        public string AddedByUserName
        {
            get { return Model.AddedByUserName; }
            set { Model.AddedByUserName = value; }
        }

        public bool SendEmail
        {
            get { return Model.SendEmail; }
            set { Model.SendEmail = value; }
        }

        public long? DepositId
        {
            get { return Model.DepositId; }
            set { Model.DepositId = value; }
        }

        #endregion

        protected override void RemoveItem()
        {
            // Runs through RemoveItemCommand, whose default can-execute check requires a non-null
            // ParentViewModel before this dereference.
            ParentViewModel.RemoveCash(this);
        }
    }
}
