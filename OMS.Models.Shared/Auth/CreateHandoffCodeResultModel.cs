namespace OMS.Models.Shared.Auth;

/// <summary>
/// Returns a handoff code and how many seconds it stays valid.
/// </summary>
public class CreateHandoffCodeResultModel
{
    public string Code { get; set; }

    public int ExpiresInSeconds { get; set; }
}
