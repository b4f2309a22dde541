/*
 * Presents one credit card charge within a sale order payment. Card, account and charge settings
 * are read from and written to the wrapped PaymentCreditCardModel, while the merchant detail
 * fields live only on the view model. Two derived properties work from Amount and the charge
 * settings in opposite directions: one adds a percent fee on top of Amount, and the other backs
 * the fee out of an Amount that already includes it. Both round their fee through
 * RoundHelper.RoundTotal, with midpoint values rounded away from zero. RemoveItem sends the row to
 * the parent payment for removal.
 */
namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    using System.ComponentModel;

    using Core.Attributes;
    using Core.Base;
    using Core.Navigation;
    using Core.Payments.Interfaces.PaymentParts;
    using Core.Validation;

    using MireDex.Client.Utils;

    using Domain.Models.Payment;
    using Models.Shared.ChartOfAccount;
    using Models.Shared.Enums.Payment;

    using OMS.Shared.Common.Helpers;
    using OMS.Utils.Helpers.Messenger;

    /// <summary>
    /// The credit card payment's view model.
    /// </summary>
    public class PaymentCreditCardViewModel : PaymentPartBaseViewModel<PaymentCreditCardModel>, IPaymentCreditCardViewModel
    {
        #region Constructor

        public PaymentCreditCardViewModel(
            PaymentCreditCardModel model,
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            // Assigned before anything reads Model, because every pass-through property and both
            // fee calculations dereference it.
            Model = model;
        }

        #endregion

        #region Public Properties

        public int Index { get; set; }

        public decimal? CreditCardChargePercent
        {
            get { return Model.CreditCardChargePercent; }
            // Setting the percent raises only its own change, not one for the derived totals that
            // depend on it, so views bound to those totals need another refresh.
            set { Model.CreditCardChargePercent = value; RaisePropertyChanged(() => CreditCardChargePercent); }
        }

        /// <summary>
        /// Once this holds a value, CreditCardAmountWithChargeFeeAmount stops adding the percent
        /// fee and returns Amount unchanged.
        /// </summary>
        public decimal? CreditCardChargeAmount
        {
            get { return Model.CreditCardChargeAmount; }
            set { Model.CreditCardChargeAmount = value; RaisePropertyChanged(() => CreditCardChargeAmount); }
        }

        /// <summary>
        /// Total the card is charged. With Amount 100 and 3 percent the fee 3.00 is added, giving
        /// 103.00.
        /// </summary>
        public decimal? CreditCardAmountWithChargeFeeAmount
        {
            get
            {
                // A zero amount short-circuits to 0 whatever the charge settings.
                if (Amount == 0)
                    return 0m;

                // When a fixed charge amount is set, Amount already counts as the total and
                // nothing more is added.
                if (Model.CreditCardChargeAmount.HasValue)
                    return Amount;

                // An unset percent counts as 0, so the fee is 0 and the total equals Amount. For
                // example, Amount 50 at 2.5 percent gives a fee of 1.25 and a total of 51.25.
                var calculatedFeeAmount = RoundHelper.RoundTotal(
                    Amount * ((CreditCardChargePercent ?? 0) / 100),
                    System.MidpointRounding.AwayFromZero);

                return Amount + calculatedFeeAmount;
            }
        }

        /// <summary>
        /// Fee already inside Amount, backed out from the percent. Amount 103 at 3 percent: net
        /// 100, fee 3.00. Null when no percent is set.
        /// </summary>
        public decimal? CreditCardFeeAmount
        {
            get
            {
                //Amount = AmountNet + AmountFee
                //AmountNet = Amount / (1 + (CreditCardChargePercent / 100))
                //AmountFee = Amount - AmountNet

                if (!CreditCardChargePercent.HasValue)
                    return null;

                // The percent here is taken of the net, not of Amount. Amount 100 at 3 percent
                // gives a net of about 97.087 and an unrounded fee of about 2.9126, less than the
                // 3 the forward formula adds to 100. A percent of -100 makes the divisor zero and
                // throws DivideByZeroException.
                return RoundHelper.RoundTotal(
                    Amount - (Amount / (1m + (CreditCardChargePercent.Value / 100))),
                    System.MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Card type must be set before the payment part validates.
        /// </summary>
        [RequiredRule(Order = 0)]
        public CreditCardTypes CardType
        {
            get { return Model.CardType; }
            set => SetProperty(() => CardType, () => Model.CardType, Model, value);
        }

        public ChartOfAccountShortInfoDto VendorCreditCardChartOfAccount
        {
            get { return Model.VendorCreditCardChartOfAccount; }
            set { Model.VendorCreditCardChartOfAccount = value; RaisePropertyChanged(() => VendorCreditCardChartOfAccount); }
        }

        public string DisplayName
        {
            get { return Model.DisplayName; }
            set { Model.DisplayName = value; RaisePropertyChanged(() => DisplayName); }
        }

        public long? CreditCardId
        {
            get { return Model.CreditCardId; }
            set { Model.CreditCardId = value; RaisePropertyChanged(() => CreditCardId); }
        }

        public string AddedByUserName
        {
            get { return Model.AddedByUserName; }
            // Writes the model without a change notification, unlike the neighbouring setters.
            set { Model.AddedByUserName = value; }
        }

        public bool SendEmail
        {
            get { return Model.SendEmail; }
            set { Model.SendEmail = value; RaisePropertyChanged(() => SendEmail); }
        }

        /// <summary>
        /// Settable on the view model only; never written to the model.
        /// </summary>
        public bool RecentlyAdded { get; set; }

        #endregion

        #region Merchant charge details

        public string CardNumber
        {
            // CardNumber reads and writes the model's ReferenceNumber, so both names refer to the
            // same stored value.
            get { return Model.ReferenceNumber; }
            set { Model.ReferenceNumber = value; }
        }

        public System.Guid? InstanceId
        {
            get { return Model.InstanceId; }
            set { Model.InstanceId = value; }
        }

        /// <summary>
        /// These merchant details are auto-properties held only on the view model; none of them are
        /// copied to or from the model here.
        /// </summary>
        public string ApprovalCode { get; set; }
        public long? ServiceTypeId { get; set; }
        public bool IsPayFromEcom { get; set; }
        public string TextReceiptUrl { get; set; }
        public string SendReceiptType { get; set; }
        public decimal? TipConfigValuePercentage { get; set; }
        public OMS.Shared.Common.Discount.Data.Enums.DiscountType TipConfigValueType { get; set; }
        public decimal? TipTransactionAmount { get; set; }
        public string RequestOrigin { get; set; }
        public string Signature { get; set; }
        public string EmvApplicationId { get; set; }
        public string TerminalName { get; set; }

        #endregion

        protected override void RemoveItem()
        {
            // ParentViewModel is used without a null check, so removal needs the parent to be set.
            ParentViewModel.RemoveCreditCard(this);
        }
    }
}
