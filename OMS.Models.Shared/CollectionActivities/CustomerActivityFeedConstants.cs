/*
 * String constants for the customer activity feed, in three groups: event names, source kinds and
 * status values. Each value equals its constant's name after the prefix, for example
 * EventPaymentReceived is PaymentReceived.
 */
namespace OMS.Models.Shared.CollectionActivities;

public static class CustomerActivityFeedConstants
{
    public const string EventPaymentReceived = "PaymentReceived";

    public const string EventCallOutcome = "CallOutcome";

    public const string EventNoteAdded = "NoteAdded";

    public const string EventPaymentRequestSent = "PaymentRequestSent";

    public const string EventStatementSent = "StatementSent";

    public const string EventPromiseCreated = "PromiseCreated";

    public const string EventArrangementCreated = "ArrangementCreated";

    public const string EventParkCreated = "ParkCreated";

    public const string EventFollowUpCreated = "FollowUpCreated";

    public const string EventDisputeCreated = "DisputeCreated";

    public const string EventActivityCompleted = "ActivityCompleted";

    public const string EventActivityCancelled = "ActivityCancelled";

    /// <summary>
    /// Source constants name where a feed entry came from: an activity, a note, a payment or an
    /// email.
    /// </summary>
    public const string SourceActivity = "Activity";

    public const string SourceNote = "Note";

    public const string SourcePayment = "Payment";

    public const string SourceEmail = "Email";

    /// <summary>
    /// Status values for feed entries, of which only completed and cancelled are defined here.
    /// </summary>
    public const string StatusCompleted = "Completed";

    public const string StatusCancelled = "Cancelled";
}
