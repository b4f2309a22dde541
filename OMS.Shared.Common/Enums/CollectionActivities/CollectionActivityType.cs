/*
 * Lists collection activity kinds with display labels. Values 0 to 10 are explicit and the rest
 * continue implicitly up to 19.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionActivities
{
    /// <summary>
    /// Values are explicit 0 to 10; Park is zero and the default.
    /// </summary>
    public enum CollectionActivityType
    {
        [Description("Park")]
        Park = 0,

        [Description("Send Payment Request")]
        SendPaymentRequest = 1,

        [Description("Promise to Pay")]
        PromiseToPay = 2,

        [Description("Follow Up")]
        FollowUp = 3,

        [Description("Payment Arrangement")]
        PaymentArrangement = 4,

        [Description("Calling Schedule")]
        CallingSchedule = 5,

        [Description("Statement")]
        Statement = 6,

        [Description("Dispute")]
        Dispute = 7,

        [Description("Scheduled Payment")]
        ScheduledPayment = 8,

        [Description("AR Inbox")]
        ArInbox = 9,

        [Description("Payment Arrangement Schedule")]
        PaymentArrangementSchedule = 10,
        /// <summary>
        /// Call follows PaymentArrangementSchedule implicitly at 11, and each later member adds
        /// one, ending with Task at 19. Inserting a member in this run renumbers every member below
        /// it.
        /// </summary>
        [Description("Call")]
        Call,
        [Description("Copy")]
        Copy,
        [Description("Email")]
        Email,
        [Description("Fax")]
        Fax,
        [Description("Manual")]
        Manual,
        [Description("Payment Recived")]
        PaymentRecived,
        /// <summary>
        /// PaymentRequest at 17 is a separate value from SendPaymentRequest at 1.
        /// </summary>
        [Description("Payment Request")]
        PaymentRequest,
        [Description("Start")]
        Start,
        [Description("Task")]
        Task,
    }
}
