/*
 * Picks one match for a call: match type, entity id and display name.
 */
namespace OMS.Models.Shared.Call;

public class SelectCallMatchModel
{
    public long CallId { get; set; }
    public string? MatchType { get; set; }
    public long EntityId { get; set; }
    public string? DisplayName { get; set; }
}
