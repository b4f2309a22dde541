/*
 * Wraps a gift card payment part that holds the card number and id, plus percentage and bonus
 * settings that pass straight through to the model. Only GiftCardNumber and GiftCardId raise
 * change notifications on write. Removal goes to the parent payment view model through
 * RemoveGiftCard.
 */
namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    using Core.Base;
    using Core.Navigation;
    using Core.Payments.Interfaces.PaymentParts;
    using Core.Validation;

    using MireDex.Client.Utils;

    using Domain.Models.Payment;

    using OMS.Utils.Helpers.Messenger;

    /// <summary>
    /// The gift card payment's view model.
    /// </summary>
    public class PaymentGiftCardViewModel : PaymentPartBaseViewModel<PaymentGiftCardModel>, IPaymentGiftCardViewModel
    {
        #region Constructor

        /// <summary>
        /// Unlike the cash and on-account parts, this constructor does not assign Model, so Model
        /// must be set before any model-backed property is read.
        /// </summary>
        public PaymentGiftCardViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #endregion

        #region Public Properties

        public int Index { get; set; }

        public string GiftCardNumber
        {
            get { return Model.GiftCardNumber; }
            set { Model.GiftCardNumber = value; RaisePropertyChanged(() => GiftCardNumber); }
        }

        /// <summary>
        /// Stored on the view model, not the model, so it is not carried with the gift card payment
        /// data.
        /// </summary>
        public decimal Balance { get; set; }

        public long GiftCardId
        {
            get { return Model.GiftCardId; }
            set { Model.GiftCardId = value; RaisePropertyChanged(() => GiftCardId); }
        }

        public decimal? PercentageAmount
        {
            get { return Model.PercentageAmount; }
            // This setter and the other percentage and bonus setters write the model without
            // raising a notification.
            set { Model.PercentageAmount = value; }
        }

        public OMS.Shared.Common.Discount.Data.Enums.DiscountType PercentageType
        {
            get { return Model.PercentageType; }
            set { Model.PercentageType = value; }
        }

        public decimal? BonusAmount
        {
            get { return Model.BonusAmount; }
            set { Model.BonusAmount = value; }
        }

        public decimal? BonusPercentageAmount
        {
            get { return Model.BonusPercentageAmount; }
            set { Model.BonusPercentageAmount = value; }
        }

        public OMS.Shared.Common.Discount.Data.Enums.DiscountType BonusPercentageType
        {
            get { return Model.BonusPercentageType; }
            set { Model.BonusPercentageType = value; }
        }
        #endregion

        protected override void RemoveItem()
        {
            // Runs from RemoveItemCommand only after CanRemoveItem has found a parent that is not
            // in view mode.
            ParentViewModel.RemoveGiftCard(this);
        }
    }
}
