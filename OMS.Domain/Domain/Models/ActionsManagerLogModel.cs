using System;

namespace OMS.Domain.Models;

/// <summary>
/// The outcome of one server action of the actions manager (create, update, transfer): whether it
/// succeeded, its message, and for a create the new object's id and time.
/// </summary>
public class ActionsManagerLogModel
{
    public bool Success { get; set; }

    public string? Message { get; set; }

    public long? SourceId { get; set; }

    public DateTime UpdatedAt { get; set; }
}
