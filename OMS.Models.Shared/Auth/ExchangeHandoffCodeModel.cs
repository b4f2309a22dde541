namespace OMS.Models.Shared.Auth;

/// <summary>
/// Request body that carries only the handoff code to be exchanged.
/// </summary>
public class ExchangeHandoffCodeModel
{
    public string Code { get; set; }
}
