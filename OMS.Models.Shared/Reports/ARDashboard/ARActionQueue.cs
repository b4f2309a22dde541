/*
 * Lists the AR dashboard action queues, each tagged with matching Description and Name labels.
 * None is zero and the other queues run from 1 to 13.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Reports.ARDashboard
{
    /// <summary>
    /// Base Action Queue Source
    /// </summary>
    public enum ARActionQueue
    {
        [Description("None")]
        [Name("None")]
        None = 0,

        /// <summary>
        /// The member is Call but its labels read New Calls, and Email likewise shows New Emails,
        /// so a search by label will not match the member name.
        /// </summary>
        [Description("New Calls")]
        [Name("New Calls")]
        Call = 1,

        [Description("Payments to Process")]
        [Name("Payments to Process")]
        PaymentsToProcess = 2,

        [Description("New Emails")]
        [Name("New Emails")]
        Email = 3,

        [Description("Promise")]
        [Name("Promise")]
        Promise = 4,

        [Description("Payment Plan")]
        [Name("Payment Plan")]
        PaymentPlan = 5,

        /// <summary>
        /// The slash in Parked / Follow-Up is part of the label, and this queue is distinct from
        /// FollowUps at 12.
        /// </summary>
        [Description("Parked / Follow-Up")]
        [Name("Parked / Follow-Up")]
        ParkedFollowUp = 6,

        [Description("Overdue")]
        [Name("Overdue")]
        Overdue = 7,

        [Description("Dispute")]
        [Name("Dispute")]
        Dispute = 8,

        [Description("Snoozed")]
        [Name("Snoozed")]
        Snoozed = 9,

        [Description("Issues")]
        [Name("Issues")]
        Issues = 10,

        [Description("Field Visits")]
        [Name("Field Visits")]
        FieldVisits = 11,

        [Description("Follow-Ups")]
        [Name("Follow-Ups")]
        FollowUps = 12,

        [Description("Needs Setup")]
        [Name("Needs Setup")]
        NeedsSetup = 13
    }
}
