/*
 * Wraps an on-account payment part, which uses only the shared base payment model, and removes
 * itself through the parent's RemoveOnAccount.
 */
namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    using Core.Base;
    using Core.Navigation;
    using Core.Payments.Interfaces.PaymentParts;
    using Core.Validation;

    using MireDex.Client.Utils;

    using Domain.Models.Payment;


    using Utils.Helpers.Messenger;

    /// <summary>
    /// The on account payment's view model.
    /// </summary>
    public class PaymentOnAccountViewModel : PaymentPartBaseViewModel<PaymentBaseModel>, IPaymentOnAccountViewModel
    {
        #region Constructor

        public PaymentOnAccountViewModel(PaymentBaseModel model, IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            // The base PaymentBaseModel type is the model itself, so only the shared amount, date
            // and flag properties apply.
            Model = model;
        }

        #endregion

        #region Public Properties

        public int Index { get; set; }

        #endregion

        protected override void RemoveItem()
        {
            ParentViewModel.RemoveOnAccount(this);
        }

        #region IPaymentOnAccountViewModel Members

        /// <summary>
        /// Explicit interface member that lets code holding IPaymentOnAccountViewModel read and
        /// replace the model; it reads and writes the inherited Model.
        /// </summary>
        PaymentBaseModel IPaymentOnAccountViewModel.Model
        {
            get { return Model; }
            set
            {
                Model = value;
            }
        }

        #endregion
    }
}
