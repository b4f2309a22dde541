/*
 * Carries one customer's collection settings in four groups: an automation pause with an account
 * assignee, automatic statement sending, automatic payment request sending, and a calling
 * schedule. It has no behavior of its own. Its only logic is the property initializers, which give
 * a new instance its starting values before deserialization or mapping overwrites them.
 */
using OMS.Shared.Common.Enums.CollectionSettings;
using OMS.Shared.Common.Enums.Customer;

namespace OMS.Models.Shared.Customer.CollectionSettings;

public class CustomerCollectionSettingsDto
{
    public long CustomerId { get; set; }

    /// <summary>
    /// The pause flag and its optional end time are separate values, and nothing here ties
    /// PauseUntil to PauseAllAutomation.
    /// </summary>
    public bool PauseAllAutomation { get; set; }
    public DateTime? PauseUntil { get; set; }
    public long? AccountAssigneeUserId { get; set; }
    public string? AccountAssigneeName { get; set; }

    public CollectionStartingMethod StartingMethod { get; set; }
    public CurrentInvoiceRule CurrentInvoiceRule { get; set; }

    public bool StatementAutoSend { get; set; }
    public StatementFrequency StatementFrequency { get; set; }
    /// <summary>
    /// This is a plain int rather than DayOfWeek; a new instance starts at 1, and no range is
    /// checked here.
    /// </summary>
    public int StatementSendDayOfWeek { get; set; } = 1;
    public StatementSendOn StatementSendOn { get; set; }
    public long? StatementTemplateId { get; set; }
    public string? StatementRecipient { get; set; }
    /// <summary>
    /// A new instance has open-only and skip-in-arrangement on, and skip-parked off.
    /// </summary>
    public bool StatementIncludeOnlyOpen { get; set; } = true;
    public bool StatementSkipParked { get; set; }
    public bool StatementSkipInArrangement { get; set; } = true;
    public StatementPeriodRule StatementPeriodRule { get; set; }
    public bool StatementIncludeProforma { get; set; }
    public bool StatementIncludeInReview { get; set; }
    public string? StatementCcRecipients { get; set; }
    public DateTime? StatementLastSentAt { get; set; }
    public DateTime? StatementNextDueAt { get; set; }

    public bool RequestAutoSend { get; set; }
    public RequestSendMode RequestSendMode { get; set; }
    /// <summary>
    /// Request defaults are to send with the statement on its send day and to include all invoices
    /// before the statement, the current one included; the skip and exclude flags below also start
    /// true.
    /// </summary>
    public RequestFrequency RequestFrequency { get; set; } = RequestFrequency.OnStatementWithSendDay;
    public long? RequestTemplateId { get; set; }
    public string? RequestRecipient { get; set; }
    public RequestInvoiceRule RequestInvoiceRule { get; set; } = RequestInvoiceRule.AllPriorToStatementIncludingCurrent;
    public bool RequestSkipInPromise { get; set; } = true;
    public bool RequestSkipParked { get; set; } = true;
    public bool RequestSkipInArrangement { get; set; } = true;
    public int RequestSendDayOfWeek { get; set; } = 1;
    public bool RequestExcludeInOtherActivity { get; set; } = true;
    public bool RequestOnlyNewlyDue { get; set; } = true;
    public string? RequestCcRecipients { get; set; }
    /// <summary>
    /// This is nullable, so an unset value stays apart from an explicit false; the packaging mode
    /// below works the same way.
    /// </summary>
    public bool? RequestIncludePackingSlips { get; set; }
    public PdfPackagingMode? RequestPdfPackagingMode { get; set; }
    public DateTime? RequestLastSentAt { get; set; }
    public DateTime? RequestNextDueAt { get; set; }

    public CollectionCallSchedule WorkSchedule { get; set; }
    public bool CallingEnabled { get; set; }
    public TimeSpan? CallingTime { get; set; }
    public DateTime? CallingNextScheduled { get; set; }
}
