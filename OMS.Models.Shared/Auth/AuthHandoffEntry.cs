using System;

namespace OMS.Models.Shared.Auth;

/// <summary>
/// Pairs a user id with the UTC time this handoff entry was created.
/// </summary>
public class AuthHandoffEntry
{
    public long UserId { get; set; }

    public DateTime CreatedUtc { get; set; }
}
