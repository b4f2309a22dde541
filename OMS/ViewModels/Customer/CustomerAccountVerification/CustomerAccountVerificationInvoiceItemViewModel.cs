/*
 * Wraps one unpaid invoice model as a row view model, exposing the model's number, date, amounts
 * and linked documents as read-only properties and adding a Selected flag. Two commands route to
 * the injected transaction navigation helper. One opens the row's own transaction, and the other
 * opens a chosen linked document by its business object type and id. The derived values (linked
 * document count, overdue text and payment due) are recomputed from Model on every read, so they
 * hold no cached state.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Base;
using OMS.Domain.Models.Invoice;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

using System;
using System.Collections.Generic;

namespace OMS.ViewModels.Customer.CustomerAccountVerification
{
    public class CustomerAccountVerificationInvoiceItemViewModel : EditViewModel<UnpaidInvoiceModel>
    {
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        public CustomerAccountVerificationInvoiceItemViewModel(IValidationManager validationManager, ViewParams viewParams, Messenger messenger,
                                                               NavigationManager navigationManager, ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        #region Commands

        /// <summary>
        /// Receives the clicked linked document as an INameModel parameter and passes it to
        /// OpenLinkedDocument.
        /// </summary>
        public DelegateCommand                 OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

        #endregion

        public bool                            Selected                  { get; set; }
        public long?                           Id                        => Model.Id;
        public string                          InvoiceNumber             => Model.InvoiceNumber;
        public IList<NameModel>                LinkedDocuments           => Model.LinkedDocuments;
        public bool                            HasLinkedDocuments        => LinkedDocumentsCount > 0;
        /// <summary>
        /// A null LinkedDocuments list counts as zero, so HasLinkedDocuments reads false instead of
        /// throwing.
        /// </summary>
        public int                             LinkedDocumentsCount      => LinkedDocuments?.Count ?? 0;
        public NameModel                       SingleLinkedDocument      => Model.SingleLinkedDocument;
        public DateTime                        InvoiceDate               => Model.InvoiceDate;
        /// <summary>
        /// Returns null when the model reports zero or negative overdue days, so 0 or -3 gives null
        /// while 12 gives "12 days".
        /// </summary>
        public string                          OverdueDays
        {
            get
            {
                if (Model.OverdueDays <= 0)
                    return null;

                return $"{Model.OverdueDays} days";
            }
        }
        public decimal                         TotalAmount               => Model.TotalAmount;
        public decimal                         PaidAmount                => Model.PaidAmount;
        /// <summary>
        /// Outstanding balance: a total of 250 with 100 paid gives 150, and the result goes
        /// negative when PaidAmount exceeds TotalAmount.
        /// </summary>
        public decimal                         PaymentDue                => TotalAmount - PaidAmount;

        #region Commands

        public DelegateCommand                 OpenInvoiceEditCommand    => GetCommand<DelegateCommand>(() => OpenInvoiceEditCommand, OpenInvoiceEdit);

        #endregion

        private void OpenInvoiceEdit()
        {
            if (Id == null)
                return;

            // A row flagged IsCheck opens as a Payment and any other row opens as an Invoice, both
            // with the same Id.
            if (Model.IsCheck)
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Payment, Id);
            else
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, Id);
        }

        private void OpenLinkedDocument(INameModel model)
        {
            // A null parameter, or one without an Id, opens nothing.
            if (model?.Id == null)
                return;

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }
    }
}
