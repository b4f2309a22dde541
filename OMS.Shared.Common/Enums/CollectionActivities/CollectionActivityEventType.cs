/*
 * Event kinds recorded for a collection activity, each with a Description text. Values run from 0
 * to 40 without gaps. If these numbers are persisted, existing ones must not be renumbered, and a
 * new kind takes 41 onward.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionActivities
{
    public enum CollectionActivityEventType
    {
        [Description("Created")]
        Created = 0,

        [Description("Status Changed")]
        StatusChanged = 1,

        [Description("Invoice Added")]
        InvoiceAdded = 2,

        /// <summary>
        /// Invoice events 2, 3 and 10 to 18 cover an invoice joining, leaving or staying on an
        /// activity, and being settled or released.
        /// </summary>
        [Description("Invoice Removed")]
        InvoiceRemoved = 3,

        [Description("Note Added")]
        NoteAdded = 4,

        /// <summary>
        /// Snoozing is 5 and un-snoozing is 8; the member name ActivitySnoozed differs from its
        /// Snoozed label.
        /// </summary>
        [Description("Snoozed")]
        ActivitySnoozed = 5,

        [Description("Reason Changed")]
        ReasonChanged = 6,

        [Description("Worked Today")]
        WorkedToday = 7,

        [Description("Un-snoozed")]
        Unsnoozed = 8,

        [Description("Note Deleted")]
        NoteDeleted = 9,

        [Description("Invoice Moved In")]
        InvoiceMovedIn = 10,

        [Description("Invoice Moved Out")]
        InvoiceMovedOut = 11,

        [Description("Invoice Returned")]
        InvoiceReturned = 12,

        /// <summary>
        /// InvoiceRetainedOnMove and InvoiceRetainedAfterPayment are labelled Kept On Plan, so
        /// match on the member name rather than the text when tracing them.
        /// </summary>
        [Description("Invoice Kept On Plan")]
        InvoiceRetainedOnMove = 13,

        [Description("Invoice Settled")]
        InvoiceSettled = 14,

        [Description("Invoice Settled, Kept On Plan")]
        InvoiceRetainedAfterPayment = 15,

        [Description("Invoice No Longer Eligible")]
        InvoiceNoLongerEligible = 16,

        [Description("Invoice Released On Cancel")]
        InvoiceReleasedOnCancel = 17,

        [Description("Invoice Released On Resolve")]
        InvoiceReleasedOnResolve = 18,

        [Description("Activity Resolved")]
        ActivityResolved = 19,

        [Description("Activity Deleted")]
        ActivityDeleted = 20,

        [Description("Reassigned")]
        Reassigned = 21,

        [Description("Payment Recorded")]
        PaymentRecorded = 22,

        /// <summary>
        /// The Installment members, 23 to 28, spell the word Instalment in their labels.
        /// </summary>
        [Description("Instalment Added")]
        InstallmentAdded = 23,

        [Description("Instalment Edited")]
        InstallmentEdited = 24,

        [Description("Instalment Removed")]
        InstallmentRemoved = 25,

        [Description("Instalment Paid")]
        InstallmentPaid = 26,

        [Description("Instalment Part-Paid")]
        InstallmentPartPaid = 27,

        [Description("Instalment Declined")]
        InstallmentDeclined = 28,

        [Description("Arrangement Paid")]
        ArrangementPaid = 29,

        [Description("Arrangement Part-Paid")]
        ArrangementPartPaid = 30,

        [Description("Arrangement Charge Declined")]
        ArrangementDeclined = 31,

        [Description("Arrangement Payment Skipped")]
        ArrangementPaymentSkipped = 32,

        [Description("Work Date Rescheduled")]
        WorkDateRescheduled = 33,

        /// <summary>
        /// Values 34 to 36 label automatic completion or cancellation and are separate from
        /// ActivityResolved (19) and ActivityDeleted (20).
        /// </summary>
        [Description("Auto-Completed - Invoices Paid")]
        ActivityCompletedInvoicesPaid = 34,

        [Description("Auto-Completed - Invoices Moved Out")]
        ActivityCompletedInvoicesMovedOut = 35,

        [Description("Auto-Cancelled - No Invoices Left")]
        ActivityCancelledNoInvoicesLeft = 36,

        [Description("Cancelled With Parent Plan")]
        ActivityCancelledWithParent = 37,

        [Description("Reopened")]
        ActivityReopened = 38,

        [Description("Follow-Up Scheduled")]
        FollowUpScheduled = 39,

        /// <summary>
        /// The highest value, 40.
        /// </summary>
        [Description("Email Send Failed")]
        EmailSendFailed = 40
    }
}
