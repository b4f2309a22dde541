/*
 * A note on an activity, with its author and an optional link to an installment.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;

public class CollectionActivityNoteDto
{
    public Guid Id { get; set; }

    public Guid CollectionActivityId { get; set; }

    public long? UserId { get; set; }

    public string UserName { get; set; }

    public string Body { get; set; }

    /// <summary>
    /// Corresponds to the optional InstallmentId on CollectionActivityAddNoteContract.
    /// </summary>
    public Guid? InstallmentId { get; set; }

    public DateTime CreateDate { get; set; }
}
