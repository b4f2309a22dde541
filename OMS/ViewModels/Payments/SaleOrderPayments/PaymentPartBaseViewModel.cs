/*
 * Provides the shared base for payment parts. Constraining T to PaymentBaseModel lets the amount,
 * dates and the new and ignorable flags be read from any part's model. Each derived part supplies
 * RemoveItem, which the base exposes as RemoveItemCommand, gated by CanRemoveItem. The owning
 * payment view model is held through a weak reference, and by default removal is allowed only
 * while that parent exists and is not in view mode.
 */
namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    using System;
    using System.Linq.Expressions;

    using Core.Attributes;
    using Core.Base;
    using Core.Payments.Interfaces;
    using Core.Validation;

    using MireDex.Client.Commands;
    using MireDex.Client.Utils;

    using Domain.Models.Payment;

    using OMS.Shared.Common;
    using OMS.Utils.Helpers.Messenger;
    using OMS.ViewModels.Core.Navigation;

    /// <summary>
    /// All payment parts should be derived from this class.
    /// </summary>
    public abstract class PaymentPartBaseViewModel<T> : EditViewModel<T> where T : PaymentBaseModel
    {
        /// <summary>
        /// Weak wrapper around the owning payment; the ParentViewModel getter yields null while
        /// nothing has been assigned.
        /// </summary>
        private WeakReferenceEx<IPaymentViewModel> _parentViewModel;

        #region Constructor

        protected PaymentPartBaseViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #endregion

        #region Internal Delegate Commands

        /// <summary>
        /// Returns RemoveItem command for the current instance.
        /// </summary>
        public DelegateCommand RemoveItemCommand
        {
            // GetCommand receives the execute and can-execute delegates, and CanRemoveItem runs
            // inside a lambda, so its answer reflects the parent at the moment it is asked.
            get { return GetCommand(() => RemoveItemCommand, () => RemoveItem(), () => CanRemoveItem()); }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Starts true, so a new part is editable until something turns it off.
        /// </summary>
        private bool _isEnabled = true;

        /// <summary>
        /// Whether the part may be edited.
        /// </summary>
        public bool IsEnabled { get => _isEnabled; set => SetProperty(() => IsEnabled, ref _isEnabled, value); }

        public IPaymentViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<IPaymentViewModel>(value); }
        }

        [RequiredRule(Order = 0)]
        public decimal Amount
        {
            get { return Model.Amount; }
            // Amount carries the required rule at Order 0, and its write goes through SetProperty
            // with the model and the field expression.
            set => SetProperty(() => Amount, () => Model.Amount, Model, value);
        }

        /// <summary>
        /// Part of the amount already applied to documents; null when nothing is applied.
        /// </summary>
        public decimal? AppliedAmount => Model.AppliedAmount;

        public DateTime CreateDate
        {
            get { return Model.CreateDate; }
            set { Model.CreateDate = value; RaisePropertyChanged(() => CreateDate); }
        }

        public DateTime? PaymentDate
        {
            get { return Model.PaymentDate; }
            set { Model.PaymentDate = value; }
        }

        public bool UIIgnorable
        {
            get { return Model.UIIgnorable; }
            set { Model.UIIgnorable = value; RaisePropertyChanged(() => UIIgnorable); }
        }

        /// <summary>
        /// Read-only mirror of the model flag; it raises no change notification of its own.
        /// </summary>
        public bool IsNew => Model.IsNew;

        #endregion

        #region Abstract Methods

        protected abstract void RemoveItem();

        /// <summary>
        /// A part stays removable while its payment is still being edited.
        /// </summary>
        protected virtual bool CanRemoveItem() => ParentViewModel != null && !ParentViewModel.IsView;

        #endregion
    }
}
