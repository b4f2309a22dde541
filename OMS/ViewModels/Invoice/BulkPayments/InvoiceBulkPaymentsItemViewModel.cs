/*
 * A view-model for one order row on a bulk-payments screen. It wraps an OrderForPaymentDto,
 * exposes its fields for binding, and holds the row's selection, payment, credit and write-off
 * amounts. Selecting a row asks the parent list to propose a payment, and deselecting clears both
 * amounts. Changes to payment or credit make the parent update its totals. SetPayment recomputes
 * the write-off as the open balance left after payment and credit, when the parent's payment panel
 * allows it. Validation on the amounts is switched on or off through the NotNeed properties, which
 * depend on selection and on the parent's write-off setting.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Invoice;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Invoice.BulkPayments
{
	public partial class InvoiceBulkPaymentsItemViewModel : EditViewModel<OrderForPaymentDto>, IInvoiceListItemViewModel, ISelectableChildViewModel<IInvoiceListViewModel>
	{
		private readonly ITransactionNavigationHelper _transactionNavigationHelper;

		/// <summary>
		/// The parent is kept in a WeakReferenceEx and read through Target, so ParentViewModel
		/// yields null until one is assigned.
		/// </summary>
		private WeakReferenceEx<IInvoiceListViewModel> _parentViewModel;

		private bool _selected;

		/// <summary>
		/// Unlike Payment, the credit amount lives only on this view-model, not in Model.
		/// </summary>
		private decimal? _creditAmount;

		/// <summary>
		/// Turns off the check that payment and credit are at most OpenBalance; it starts true, so
		/// that check is off until something sets it false.
		/// </summary>
		public bool NotNeedPayment { get; set; } = true;

		public InvoiceBulkPaymentsItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
		{
			_transactionNavigationHelper = transactionNavigationHelper;
		}

		/// <summary>
		/// The bound command passes an INameModel, the linked document clicked.
		/// </summary>
		public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

		public DelegateCommand PaymentFocusOutCommand => GetCommand(() => PaymentFocusOutCommand, PaymentFocusOut);

		public DelegateCommand CopySuggestedPaymentCommand => GetCommand(() => CopySuggestedPaymentCommand, CopySuggestedPayment);

		public IInvoiceListViewModel ParentViewModel
		{
			get
			{
				return _parentViewModel?.Target;
			}
			set
			{
				_parentViewModel = new WeakReferenceEx<IInvoiceListViewModel>(value);
			}
		}

		/// <summary>
		/// Selected is raised first, then SetSelectedInternal fills or clears the amounts, and only
		/// then are both amounts revalidated, because their NotNeed rules read Selected. Select,
		/// Deselect and SetSelection only flip the flag and skip all of this.
		/// </summary>
		public void SelectInternal(bool value)
		{
			_selected = value;
			RaisePropertyChanged(() => Selected);
			SetSelectedInternal();
			Validate(() => Payment);
			Validate(() => CreditAmount);
		}

		public bool Selected
		{
			get
			{
				return _selected;
			}
			set
			{
				SelectInternal(value);
			}
		}

        public long? Id
        {
            get => Model.Id;
            set => Model.Id = value;
        }

        public string Number => Model.Number;

        public DateTime Date => Model.Date;

        public long CustomerId => Model.CustomerId;

        public string CustomerName => Model.CustomerName;

		public IList<NameDto> LinkedDocuments => Model.LinkedDocuments;

		public decimal PaidAmount { get => Model.PaidAmount; set => SetProperty(() => PaidAmount, () => Model.PaidAmount, Model, value); }

		public decimal TotalAmount => Model.TotalAmount;

		/// <summary>
		/// Null amounts count as zero; for example, open balance 100, payment 60 and credit 15
		/// leave a maximum write-off of 25.
		/// </summary>
		public decimal MaxWriteOffAmmount
		{
			get
			{
				return OpenBalance - (Payment ?? 0m) - (CreditAmount ?? 0m);
			}
		}

		[LessThanOrEqualsNumericRule(Order = 0, OppositeProperty = "MaxWriteOffAmmount")]
		public decimal? WriteOffAmount
		{
			get
			{
				return Model.WriteOffAmount;
			}
			set
			{
				SetWriteOffAmount(value, true);
			}
		}

		/// <summary>
		/// Any missing link in the parent chain makes the account null and WriteOffPayment null,
		/// which GetValueOrDefault turns into false, so nothing is required.
		/// </summary>
		public bool IsEnableWriteOffChartOfAccountRequired
		{
			get
			{
				if (Selected && ParentViewModel?.PaymentPanel?.PaymentViewModel?.WriteOffChartOfAccount == null)
				{
					bool? writeOffPayment = ParentViewModel?.PaymentPanel?.PaymentViewModel?.WriteOffPayment;
					return writeOffPayment.GetValueOrDefault();
				}
				return false;
			}
		}

		public bool IsDisableWriteOffChartOfAccountRequired
		{
			get
			{
				// A row with no write-off amount never requires a write-off account.
				return !WriteOffAmount.HasValue;
			}
		}

		[RequiredRule(IsEnableValidationProperty = "IsEnableWriteOffChartOfAccountRequired", IsDisableValidationProperty = "IsDisableWriteOffChartOfAccountRequired")]
		public NameDto WriteOffChartOfAccount => Model.WriteOffChartOfAccount;

		public decimal OpenBalance { get => Model.OpenBalance; set => SetProperty(() => OpenBalance, () => Model.OpenBalance, Model, value); }

		public decimal? SuggestDepositAmount => Model.SuggestDepositAmount;

        /// <summary>
        /// Payment is required and must be at least 0.001 unless NotNeedPaymentAmount holds. It may
        /// not exceed OpenBalance unless NotNeedPayment holds.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = "NotNeedPaymentAmount")]
        [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = "NotNeedPaymentAmount")]
        [LessThanOrEqualsNumericRule(Order = 2, OppositeProperty = "OpenBalance", IsDisableValidationProperty = "NotNeedPayment")]
        public decimal? Payment
        {
            get => Model.Payment;
            set
            {
                // A typed amount is counted into the screen's totals, as a typed write-off is.
                if (SetProperty(() => Payment, () => Model.Payment, Model, value))
                {
                    ParentViewModel?.UpdateTotal();
                }
            }
        }

        [RequiredRule(Order = 0, IsDisableValidationProperty = "NotNeedCreditAmount")]
        [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = "NotNeedCreditAmount")]
        [LessThanOrEqualsNumericRule(Order = 2, OppositeProperty = "OpenBalance", IsDisableValidationProperty = "NotNeedPayment")]
        public decimal? CreditAmount
        {
            get => _creditAmount;
            set
            {
                if (SetProperty(() => CreditAmount, ref _creditAmount, value))
                {
                    ParentViewModel?.UpdateTotal();
                }
            }
        }

		public string PaymentTermsType => Model.PaymentTermsType;

		public DateTime? DueDate => Model.DueDate;

		public string CustomerPO => Model.CustomerPO;

		public bool IsCheck => Model.IsCheck;

		/// <summary>
		/// Credit is required only on a selected row whose payment is empty or not positive, and
		/// only when no write-off covers it. For example, a selected row with a null payment and a
		/// write-off of 20 needs no credit if WriteOffPayment is on. The same row with a null
		/// write-off does need credit. An unselected row never needs credit.
		/// </summary>
		public bool NotNeedCreditAmount
		{
			get
			{
				if (Selected && (!Payment.HasValue || !(Payment.Value > 0m)))
				{
					return WriteOffAmount.HasValue && ParentViewModel.PaymentPanel.PaymentViewModel.WriteOffPayment;
				}
				return true;
			}
		}

		/// <summary>
		/// This mirrors NotNeedCreditAmount with the roles swapped: a positive credit frees the
		/// payment from its required and minimum rules.
		/// </summary>
		public bool NotNeedPaymentAmount
		{
			get
			{
				if (Selected && (!CreditAmount.HasValue || !(CreditAmount.Value > 0m)))
				{
					return WriteOffAmount.HasValue && ParentViewModel.PaymentPanel.PaymentViewModel.WriteOffPayment;
				}
				return true;
			}
		}

		public BusinessObjectType Type => Model.Type;

		public IList<RelatedPaymentDto> RelatedPayments => Model.RelatedPayments;

		public decimal? DiscountAmount { get => Model.DiscountAmount; set => SetProperty(() => DiscountAmount, () => Model.DiscountAmount, Model, value); }

		public decimal? NumberOfChecks => Model.NumberOfChecks;

		/// <summary>
		/// Sets the amounts the server applied to the order: its balances and discount first, then
		/// the payment and credit as the two-amount overload does.
		/// </summary>
		public void SetPayment(decimal? paymentAmount, decimal? discountAmount, decimal? creditAmount, decimal openBalance, decimal paidAmount)
		{
			OpenBalance = openBalance;
			PaidAmount = paidAmount;
			DiscountAmount = discountAmount;
			SetPayment(paymentAmount, creditAmount);
		}

		/// <summary>
		/// Both amounts are written to their fields directly instead of through their setters, so
		/// the parent's UpdateTotal is not called from here. A zero amount is stored as null.
		/// </summary>
		public void SetPayment(decimal? paymentAmount, decimal? creditAmount)
		{
			decimal remaining;
			if (paymentAmount.GetValueOrDefault() == 0m && paymentAmount.HasValue)
			{
				paymentAmount = null;
			}
			Model.Payment = paymentAmount;
			RaisePropertyChanged(() => Payment, false, true);
			if (creditAmount.GetValueOrDefault() == 0m && creditAmount.HasValue)
			{
				creditAmount = null;
			}
			_creditAmount = creditAmount;
			RaisePropertyChanged(() => CreditAmount, false, true);
			Validate(() => CreditAmount);
			Validate(() => Payment);
			// A non-null amount on an unselected row marks it selected through the field, so
			// SetSelectedInternal and the parent's TrySetPayment do not run again.
			if (!Selected && (paymentAmount.HasValue || creditAmount.HasValue))
			{
				_selected = true;
				RaisePropertyChanged(() => Selected);
				Validate(() => CreditAmount);
				Validate(() => Payment);
			}
			// For example, open balance 100, payment 70 and no credit leave 30. An existing
			// write-off of 40 exceeds that, so it is recomputed even when the payment already has
			// saved payments.
			decimal openBalance = OpenBalance;
			decimal? payment = Payment;
			decimal leftAfterPayment = openBalance - payment.GetValueOrDefault();
			decimal? credit = CreditAmount;
			remaining = leftAfterPayment - credit.GetValueOrDefault();
			// When WriteOffAmount is null, the comparison is false, so only the first condition
			// can trigger the recompute.
			if ((ParentViewModel.PaymentPanel.PaymentViewModel != null && !ParentViewModel.PaymentPanel.PaymentViewModel.HasSavedPayments) || WriteOffAmount > remaining)
			{
				SetWriteOffAmount(Payment, CreditAmount);
			}
		}

		public void Select()
		{
			_selected = true;
			RaisePropertyChanged(() => Selected);
		}

		public void Deselect()
		{
			_selected = false;
			RaisePropertyChanged(() => Selected);
		}

		public void SetSelection(bool value)
		{
			_selected = value;
			RaisePropertyChanged(() => Selected);
		}

		public void ValidateAmounts()
		{
			Validate(() => Payment);
			Validate(() => CreditAmount);
		}

		public void ValidateWriteOffChartOfAccount()
		{
			Validate(() => WriteOffChartOfAccount);
		}

		/// <summary>
		/// Nothing changes when there is no payment panel, or when its payment view is null or in
		/// view mode.
		/// </summary>
		public void SetWriteOffAmount(decimal? paymentAmount, decimal? creditAmount)
		{
			if (ParentViewModel.PaymentPanel == null)
			{
				return;
			}
			var paymentViewModel = ParentViewModel.PaymentPanel.PaymentViewModel;

            if (paymentViewModel is { IsView: false })
			{
				if (Selected)
				{
					// For example, 100 minus 100 gives 0, so the write-off becomes null rather
					// than zero. The assignment goes through the WriteOffAmount setter, which also
					// asks the parent to update its total write-off.
					decimal remaining = OpenBalance - paymentAmount.GetValueOrDefault() - creditAmount.GetValueOrDefault();

                    WriteOffAmount = remaining > 0m ? remaining : null;
				}
				else
				{
					WriteOffAmount = null;
				}
			}
		}

		/// <summary>
		/// Writes the write-off as given. updateTotal asks the parent screen to recompute its total
		/// write-off; the parent's own distribution passes false.
		/// </summary>
		public void SetWriteOffAmount(decimal? writeOffAmount, bool updateTotal = false)
		{
			// The parent's total is refreshed only when updateTotal is true and the parent
			// implements IEditableWriteOffViewModel.
			SetProperty(() => WriteOffAmount, () => Model.WriteOffAmount, Model, writeOffAmount);
			if (updateTotal)
			{
				(ParentViewModel as OMS.ViewModels.Core.Payments.Interfaces.IEditableWriteOffViewModel)?.UpdateTotalWriteOff();
			}
		}

		/// <summary>
		/// On selection the parent receives this row through TrySetPayment. On deselection both
		/// amounts are cleared first, and then the parent rechecks the applied credit.
		/// </summary>
		private void SetSelectedInternal()
		{
			if (Selected)
			{
				ParentViewModel?.TrySetPayment(this);
			}
			else
			{
				SetPayment(null, null);
				ParentViewModel?.CheckApplyedCredit();
			}
		}

		private void PaymentFocusOut()
		{
			// A null payment compares as false here and is left alone; only an explicit zero is
			// cleared to null and revalidated.
			if (Payment == 0.0m)
			{
				Model.Payment = null;
				RaisePropertyChanged(() => Payment, false, true);
				Validate(() => Payment);
			}
		}

		private void OpenLinkedDocument(INameModel model)
		{
			// A linked document without an Id is ignored.
			if (model?.Id != null)
            {
                _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
            }
        }

		private void CopySuggestedPayment()
		{
			// The credit is kept as it is. A null or zero suggestion clears the payment, and
			// SetPayment may then recompute the write-off.
			SetPayment(SuggestDepositAmount, CreditAmount);
		}
	}
}
