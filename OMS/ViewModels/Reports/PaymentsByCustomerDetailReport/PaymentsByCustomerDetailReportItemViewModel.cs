/*
 * Wraps one row of the payments-by-customer detail report for display. It exposes its DTO's
 * values, mostly read-only, and several of them fall back from payment fields to check, credit or
 * receive-payment fields. LinkedOrder builds a link target from whichever related document id is
 * present. Only Id, the selection flag and the received flag can be changed, and each change
 * raises a property-changed notification so bound views refresh.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CashRegister.Report;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Reports.Payment;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using System;

namespace OMS.ViewModels.Reports.PaymentsByCustomerDetailReport
{
    public class PaymentsByCustomerDetailReportItemViewModel : NotificationObject<PaymentByCustomerDetailListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        /// <summary>
        /// The parent report is held only through this wrapper. The getter uses ?.Target, so it
        /// yields null when no parent was ever assigned.
        /// </summary>
        private WeakReferenceEx<PaymentsByCustomerDetailReportViewModel> _parentViewModel;

        public PaymentsByCustomerDetailReportViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                // Every assignment replaces the wrapper, including an assignment of null.
                _parentViewModel = new WeakReferenceEx<PaymentsByCustomerDetailReportViewModel>(value);
            }
        }

        public long? Id
        {
            get
            {
                return Model.Id;
            }
            set
            {
                // The getter reads Model.Id directly, so the DTO is the only store for this value
                // and the view model keeps no separate copy.
                SetProperty(() => Id, () => Model.Id, Model, value);
            }
        }

        public DateTime? PaymentDate
        {
            get
            {
                // A row with no payment date shows its check date instead. It is null only when
                // both are missing.
                return Model.PaymentDate ?? Model.CheckDate;
            }
        }

        public string PaymentNumber
        {
            get
            {
                // Falls back the same way as PaymentDate: the check number is used when the
                // payment number is null.
                return Model.PaymentNumber ?? Model.CheckNumber;
            }
        }

        public decimal AmountApplied
        {
            get
            {
                return Model.AmountApplied;
            }
        }

        public decimal TotalPaymentAmount
        {
            get
            {
                return Model.TotalPaymentAmount;
            }
        }

        public decimal? PaymentWithoutTaxAmount
        {
            get
            {
                return Model.PaymentWithoutTaxAmount;
            }
        }

        public bool MultipleTaxes
        {
            get
            {
                return Model.MultipleTaxes;
            }
        }

        public string TaxItemName
        {
            get
            {
                return Model.TaxItem?.Name;
            }
        }

        public decimal? TaxRate
        {
            get
            {
                return Model.TaxItem?.TaxRate;
            }
        }

        public string OrderNumber
        {
            get
            {
                // The first non-null of four numbers wins. For example, a row with no invoice
                // number but with check 1042 shows "1042" even if it also has a credit number.
                // Unlike GetOrderModel, this chain ignores Model.Type and tests the numbers rather
                // than the ids.
                return Model.InvoiceNumber ?? Model.CheckNumber ?? Model.CustomerCreditNumber ?? Model.ReceivePaymentNumber;
            }
        }

        public DateTime? OrderDate
        {
            get
            {
                // Falls back to the check date, in the same way as PaymentDate.
                return Model.OrderDate ?? Model.CheckDate;
            }
        }

        public decimal? ProformaAmount
        {
            get
            {
                return Model.ProformaAmount;
            }
        }

        public bool ProformaPayment
        {
            get
            {
                return Model.ProformaPayment;
            }
        }

        public decimal? OrderAmount
        {
            get
            {
                return Model.OrderAmount;
            }
        }

        public string CustomerName
        {
            get
            {
                return Model.CustomerName;
            }
        }

        public string SalesRepName
        {
            get
            {
                return Model.SalesRepName;
            }
        }

        public PaymentType PaymentType
        {
            get
            {
                return Model.PaymentType;
            }
        }

        public CreditCardTypes CardType
        {
            get
            {
                return Model.CardType;
            }
        }

        public string CardName
        {
            get
            {
                return Model.CardName;
            }
        }

        public string NumberOfPayment
        {
            get
            {
                return Model.NumberOfPayment;
            }
        }

        public string AuthCode
        {
            get
            {
                return Model.AuthCode;
            }
        }

        public MerchantTransactionStatus Status
        {
            get
            {
                return Model.Status;
            }
        }

        public PaymentProviderType ProviderType
        {
            get
            {
                return Model.ProviderType;
            }
        }

        public MerchantPaymentType Charge
        {
            get
            {
                return Model.Charge;
            }
        }

        public string CashRegisterName
        {
            get
            {
                return Model.CashRegisterName;
            }
        }

        public CloseCashRegisterStatus? CashRegisterStatus
        {
            get
            {
                return Model.CashRegisterStatus;
            }
        }

        public string WarehouseName
        {
            get
            {
                return Model.WarehouseName;
            }
        }

        public NameDto LinkedOrder
        {
            get
            {
                // A new NameDto is built on every read, and the result is null when no related id
                // is set.
                return GetOrderModel();
            }
        }

        public ApplicationType ApplicationType
        {
            get
            {
                return Model.ApplicationType;
            }
        }

        public bool Received
        {
            get
            {
                return Model.Received;
            }
        }

        public bool Selected
        {
            // This property has no public setter, so all changes go through SetSelection, which
            // raises the notification.
            get => _selected;
        }

        /// <summary>
        /// Chooses the document a row links to. Payment rows prefer the invoice, then the check.
        /// Any row can then fall to the customer credit, then the receive-payment record. For
        /// example, a Payment row with InvoiceId null and CheckId 7 yields Id 7, typed Check.
        /// </summary>
        private NameDto GetOrderModel()
        {
            if (Model.Type == BusinessObjectType.Payment)
            {
                if (Model.InvoiceId.HasValue)
                {
                    return new NameDto
                    {
                        Id = Model.InvoiceId,
                        Name = Model.InvoiceNumber,
                        BusinessObjectType = BusinessObjectType.Invoice
                    };
                }
                else if (Model.CheckId.HasValue)
                {
                    return new NameDto
                    {
                        Id = Model.CheckId,
                        Name = Model.CheckNumber,
                        BusinessObjectType = BusinessObjectType.Check
                    };
                }
            }

            // Reached by rows of any other type, and by Payment rows that have neither an invoice
            // id nor a check id.
            if (Model.CustomerCreditId.HasValue)
            {
                return new NameDto
                {
                    Id = Model.CustomerCreditId,
                    Name = Model.CustomerCreditNumber,
                    BusinessObjectType = BusinessObjectType.CustomerCredit
                };
            }
            else if (Model.ReceivePaymentId.HasValue)
            {
                // A receive-payment record is tagged as BusinessObjectType.Payment, not as a type
                // of its own.
                return new NameDto
                {
                    Id = Model.ReceivePaymentId,
                    Name = Model.ReceivePaymentNumber,
                    BusinessObjectType = BusinessObjectType.Payment
                };
            }

            return null;
        }

        /// <summary>
        /// The backing field sits here, below GetOrderModel, and is read by the Selected getter
        /// above.
        /// </summary>
        private bool _selected;

        public void SetSelection(bool value)
        {
            _selected = value;

            // Raised on every call, even when the value has not changed.
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// The explicit interface implementation lets code that holds the item as
        /// ISelectableItemViewModel set the selection, while the public property stays read-only.
        /// Both routes end in SetSelection.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

        public void SetReceived()
        {
            // Writes straight into the DTO, so anything else holding the same Model sees the flag
            // change. The notification follows so that bindings to Received refresh.
            Model.Received = true;

            RaisePropertyChanged(() => Received);
        }

        public void SetNotReceived()
        {
            // The mirror of SetReceived: it clears the flag on the DTO and notifies in the same
            // order.
            Model.Received = false;

            RaisePropertyChanged(() => Received);
        }
    }
}
