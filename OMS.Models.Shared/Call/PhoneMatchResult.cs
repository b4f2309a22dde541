/*
 * One candidate match of a phone number to an entity, with a display name and phone type.
 */
namespace OMS.Models.Shared.Call;

public class PhoneMatchResult
{
    public string? MatchType { get; set; }
    public long? EntityId { get; set; }
    public string? DisplayName { get; set; }
    public string? PhoneType { get; set; }

    /// <summary>
    /// True only when MatchType is non-empty and EntityId has a value; for example, a type with a
    /// null id gives false.
    /// </summary>
    public bool IsMatched => !string.IsNullOrEmpty(MatchType) && EntityId.HasValue;
}
