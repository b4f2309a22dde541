using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using System;
using System.Linq;

namespace OMS.Domain.Models.Invoice
{
    /// <summary>
    /// An invoice not yet fully paid, with its linked documents, overdue days and paid amount.
    /// </summary>
    public class UnpaidInvoiceModel : IdModel
    {
        private NameModel _singleLinkedDocument;

        public string InvoiceNumber { get; set; }
        public DateTime InvoiceDate { get; set; }
        public DateTime? Terms { get; set; }
        public string CustomerName { get; set; }
        public System.Collections.Generic.IList<NameModel> LinkedDocuments { get; set; }
        public bool HasLinkedDocuments => LinkedDocumentsCount > 0;
        public int LinkedDocumentsCount => LinkedDocuments?.Count ?? 0;

        /// <summary>
        /// Returns the linked document if ONLY 1 is linked to the order
        /// Returns Null otherwise
        /// </summary>
        public NameModel SingleLinkedDocument
        {
            get
            {
                // With no linked documents the cached value is cleared and null is returned.
                if (!HasLinkedDocuments)
                {
                    _singleLinkedDocument = null;
                    return _singleLinkedDocument;
                }

                // With two or more documents the cache is reset to null.
                if (LinkedDocumentsCount == 1)
                {
                    _singleLinkedDocument = LinkedDocuments.FirstOrDefault();
                }
                else
                {
                    _singleLinkedDocument = null;
                }

                return _singleLinkedDocument;
            }
        }
        public decimal PaidAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal PaymentTransactionAmount { get; set; }
        public string PaymentTermsType { get; set; }
        public int OverdueDays { get; set; }
        public bool IsCheck { get; set; }

        public override string ToString() => InvoiceNumber;
    }
}
