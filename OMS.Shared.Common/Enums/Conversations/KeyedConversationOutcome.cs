using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Conversations;

/// <summary>
/// Why <c>GetOrCreateKeyedConversationAsync</c> returned the row it did. Surfaced to callers
/// (and to logs) so a racy two-caller-create case can be told apart from the steady-state
/// "found existing" case during support investigations.
/// </summary>
public enum KeyedConversationOutcome
{
    /// <summary>
    /// Zero marks an outcome that was never assigned, so a logged None is not one of the three real
    /// results.
    /// </summary>
    None = 0,

    [Name("Created")]
    [Description("Created")]
    Created = 1,

    [Name("Found existing")]
    [Description("Found existing")]
    FoundExisting = 2,

    /// <summary>
    /// Kept apart from FoundExisting so logs can show that a concurrent create won.
    /// </summary>
    [Name("Found after race")]
    [Description("Found after race")]
    FoundAfterRace = 3,
}
