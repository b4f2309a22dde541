/*
 * Holds the fields shared by every tender in a received payment: amount, dates, type, display name
 * and who added it.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Domain.Models.Payment
{
    public class PaymentBaseModel : IdModel
    {
        public PaymentBaseModel()
        {
            // Each new tender gets its own Guid at construction, so tenders that have no Id yet
            // can still be told apart.
            UniqueIdentifier = Guid.NewGuid();
        }

        /// <summary>
        /// A tender counts as new until Id has a value. Any value, even 0, makes IsNew false.
        /// </summary>
        public bool IsNew => !Id.HasValue;
        public long ReceivePaymentId { get; set; }
        public decimal Amount { get; set; }
        public decimal? OriginalAmount { get; set; }
        public decimal? AppliedAmount { get; set; }
        public DateTime? PaymentDate { get; set; }
        public DateTime CreateDate { get; set; }
        public Guid UniqueIdentifier { get; set; }
        public string AddedByUserName { get; set; }
        public PaymentType Type { get; set; }
        public string PdfDisplayName { get; set; }
        public bool UIIgnorable { get; set; }
    }

}
