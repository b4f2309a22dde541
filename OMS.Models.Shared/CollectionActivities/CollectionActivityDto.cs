/*
 * Full detail of one collection activity: status and scheduling, a split of open amounts, invoice
 * items, notes, logs and related activities, plus payment-arrangement fields such as installments,
 * paid amount and balance. Balance is the only computed member; every other member is a plain
 * property filled by whoever builds the object. Each collection property starts as an empty list,
 * so a new instance has no null collections until one is assigned.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;
using System.Collections.Generic;
using OMS.Models.Shared.PaymentArrangements;
using OMS.Shared.Common.Enums.CollectionActivities;
using OMS.Shared.Common.Enums.PaymentArrangements;

public class CollectionActivityDto
{
    public Guid Id { get; set; }

    public string Number { get; set; }

    public long CustomerId { get; set; }

    public CollectionActivityType ActivityType { get; set; }

    public CollectionActivityStatus Status { get; set; }

    public DateTime? ActivityDueDate { get; set; }

    /// <summary>
    /// SnoozedUntil and SnoozeCount are stored separately from ActivityDueDate and are not kept in
    /// step here.
    /// </summary>
    public DateTime? SnoozedUntil { get; set; }

    public int SnoozeCount { get; set; }

    public long? ActionTypeId { get; set; }

    public bool NeedsFieldVisit { get; set; }

    public CollectionActivityPriority Priority { get; set; }

    /// <summary>
    /// Nullable, so an activity can have no resolution.
    /// </summary>
    public ActionTaskResolution? Resolution { get; set; }

    /// <summary>
    /// Display copies of the action type, the same three fields that
    /// CollectionActivityDisplayJoinDto carries.
    /// </summary>
    public string ActionTypeName { get; set; }

    public string ActionTypeIcon { get; set; }

    public string ActionTypeIconColor { get; set; }

    public string Reason { get; set; }

    public long? CreatedByUserId { get; set; }

    public DateTime CreateDate { get; set; }

    public DateTime? CompletedAt { get; set; }

    public long? CompletedByUserId { get; set; }

    public long? AssignedUserId { get; set; }

    /// <summary>
    /// Nullable; Balance counts a missing value as zero.
    /// </summary>
    public decimal? AmountArranged { get; set; }

    public PaymentArrangementFrequency? PaymentArrangementFrequency { get; set; }

    public DateTime? StartDate { get; set; }

    public Guid? ParentArrangementId { get; set; }

    public int? InstallmentSequenceNo { get; set; }

    public Guid? SourceActivityId { get; set; }

    public string SourceActivityTitle { get; set; }

    /// <summary>
    /// These four amounts follow the same four-way split as CollectionActivityCoverageDto.
    /// </summary>
    public decimal ThisTaskOpenAmt { get; set; }

    public decimal OtherActivitiesOpenAmt { get; set; }

    public decimal NotDueYetOpenAmt { get; set; }

    public decimal NotInTaskOpenAmt { get; set; }

    /// <summary>
    /// Both are nullable, unlike the four amounts above, so they can be left empty.
    /// </summary>
    public decimal? TaskStartedOpenAmt { get; set; }

    public decimal? TaskCollectedAmt { get; set; }

    public IList<CollectionActivityItemDto> Items { get; set; } = new List<CollectionActivityItemDto>();

    public IList<CollectionActivityNoteDto> Notes { get; set; } = new List<CollectionActivityNoteDto>();

    public IList<CollectionActivityLogDto> Logs { get; set; } = new List<CollectionActivityLogDto>();

    public IList<CollectionActivityRefDto> OtherActivities { get; set; } = new List<CollectionActivityRefDto>();

    public IList<ActionedInvoiceDto> ActionedInvoices { get; set; } = new List<ActionedInvoiceDto>();

    public IList<long> LiveArInboxInvoiceIds { get; set; } = new List<long>();

    public Guid? ArrangementGroupId { get; set; }

    public int? ArrangementSequenceNo { get; set; }

    /// <summary>
    /// A stored count, not computed from RelatedPayments.
    /// </summary>
    public int PaymentCount { get; set; }

    public IList<PaymentArrangementInstallmentDto> Installments { get; set; } = new List<PaymentArrangementInstallmentDto>();

    public PaymentHandlingMethod? HandlingMethod { get; set; }

    public ProcessingMode? ProcessingMode { get; set; }

    public long? PaymentMethodId { get; set; }

    /// <summary>
    /// Stored, not summed from RelatedPayments or Installments; Balance is derived from it.
    /// </summary>
    public decimal PaidAmount { get; set; }

    /// <summary>
    /// Computed on every read as AmountArranged minus PaidAmount, floored at zero, with a null
    /// AmountArranged counted as 0. Example: 500 arranged and 200 paid gives 300; 500 arranged and
    /// 650 paid gives 0, not -150; null arranged gives 0. It has no setter, so deserialization
    /// cannot set it.
    /// </summary>
    public decimal Balance => Math.Max(0m, AmountArranged.GetValueOrDefault() - PaidAmount);

    public ArrangementPaymentStatus? ArrangementPaymentStatus { get; set; }

    /// <summary>
    /// The label is a separate string and is not derived from ArrangementPaymentStatus here.
    /// </summary>
    public string ArrangementPaymentStatusLabel { get; set; }

    public IList<ArrangementRelatedPaymentDto> RelatedPayments { get; set; } = new List<ArrangementRelatedPaymentDto>();
}
