/*
 * Wraps an applied-credit payment model so it can be edited and selected in a list. Most
 * properties read and write the model directly, and some raise change notifications. Selection
 * state is kept in the view model, and the owning credit-payments view model is held through a
 * weak reference.
 */
namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    using System.Linq.Expressions;

    using Core.Attributes;
    using Core.Base;
    using Core.Navigation;
    using Core.Payments.Interfaces;
    using Core.Payments.Interfaces.PaymentParts;
    using Core.Validation;

    using MireDex.Client.Utils;

    using Domain.Models.Payment;

    using OMS.Shared.Common;
    using OMS.Shared.Common.Models;
    using OMS.Utils.Helpers.Messenger;

    /// <summary>
    /// The free payment's view model.
    /// </summary>
    public class FreePaymentViewModel : EditViewModel<AppliedCreditPaymentModel>, IFreePaymentViewModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Weak wrapper around the owning list; the ParentViewModel getter yields null while
        /// nothing has been assigned.
        /// </summary>
        private WeakReferenceEx<ICreditPaymentsViewModel> _parentViewModel;

        /// <summary>
        /// Kept outside the model, so selection is not part of the applied-credit data.
        /// </summary>
        private bool _selected;

        #region Constructor

        public FreePaymentViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        { }

        #endregion

        #region Public Properties

        public ICreditPaymentsViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<ICreditPaymentsViewModel>(value); }
        }

        public bool Selected
        {
            get { return _selected; }
            // Routed through SetSelection so that both ways of changing selection share one change
            // check.
            set { SetSelection(value); }
        }

        public string Number
        {
            get { return Model.Number; }
            set { Model.Number = value; RaisePropertyChanged(() => Number); }
        }

        public decimal OpenBalance
        {
            get { return Model.OpenBalance; }
            set { Model.OpenBalance = value; RaisePropertyChanged(() => OpenBalance); }
        }

        /// <summary>
        /// The attribute names OpenBalance as the property this amount is compared with, so the
        /// check uses the model's current open balance.
        /// </summary>
        [LessThanOrEqualsNumericRule(OppositeProperty = nameof(OpenBalance))]
        public decimal AppliedAmount
        {
            get { return Model.AppliedAmount; }
            // Unlike Number and OpenBalance, this write goes through SetProperty with the model
            // and an expression for its field.
            set => SetProperty(() => AppliedAmount, () => Model.AppliedAmount, Model, value);
        }

        public string ReferenceNumber
        {
            get { return Model.ReferenceNumber; }
        }

        public string CustomerDisplayName
        {
            get { return Model.CustomerDisplayName; }
        }

        public string AppliedMemo
        {
            get { return Model.AppliedMemo; }
            // Writes the memo without raising a change notification, so bound views are not told
            // about the new value.
            set
            {
                Model.AppliedMemo = value;
            }
        }

        #endregion

        #region Public Methods

        public void SetSelection(bool value)
        {
            // Only a real change raises Selected; setting true twice raises it once.
            if (_selected != value)
            {
                _selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }

        #endregion
    }
}
