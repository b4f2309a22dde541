/*
 * Presents one check entered against a sale order payment as a bindable row. Each property reads
 * and writes the PaymentCheckModel passed to the constructor, so that model holds all the state.
 * CheckNumber is the one property with validation rules and is set through SetProperty, while the
 * other setters write the model directly. RemoveItem hands the row back to the parent payment for
 * removal.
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
    /// The check payment's view model.
    /// </summary>
    public class PaymentCheckViewModel : PaymentPartBaseViewModel<PaymentCheckModel>, IPaymentCheckViewModel
    {
        #region Constructor

        public PaymentCheckViewModel(
            PaymentCheckModel model,
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            // Assigned up front so every property getter reads from this model.
            Model = model;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Not stored on the model; it is a plain value that the owner sets and that lives only on
        /// this view model.
        /// </summary>
        public int Index { get; set; }

        public ChartOfAccountShortInfoDto VendorBankChartOfAccount
        {
            get { return Model.VendorBankChartOfAccount; }
            set { Model.VendorBankChartOfAccount = value; RaisePropertyChanged(() => VendorBankChartOfAccount); }
        }

        /// <summary>
        /// Rule order puts the required check first and the length limit of 11 second.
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
            set { Model.AddedByUserName = value; RaisePropertyChanged(() => AddedByUserName); }
        }

        public bool SendEmail
        {
            get { return Model.SendEmail; }
            set { Model.SendEmail = value; RaisePropertyChanged(() => SendEmail); }
        }

        /// <summary>
        /// Description and ContactName write the model without raising a change notification, so a
        /// bound view does not refresh when they are set from code.
        /// </summary>
        public string Description
        {
            get { return Model.Description; }
            set { Model.Description = value; }
        }

        public string ContactName
        {
            get { return Model.ContactName; }
            set { Model.ContactName = value; }
        }

        public string ImagePath
        {
            get { return Model.Image?.Path; }
            // Each path is wrapped in a fresh media model, replacing any earlier image object, and
            // null clears the image. The getter goes through Image?.Path, so a missing image reads
            // back as null.
            set { Model.Image = value == null ? null : new OMS.Domain.Models.Media.MediaDataModel { Path = value }; }
        }

        #endregion

        /// <summary>
        /// Asks the owning payment to drop this check; the parent must still be alive.
        /// </summary>
        protected override void RemoveItem()
        {
            ParentViewModel.RemoveCheck(this);
        }
    }
}
