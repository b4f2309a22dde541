/*
 * JSON body that carries the handoff code, which is exchanged for a helper session.
 */
namespace JALNOTIA.OutlookDraft.Core;

public class ExchangeHandoffCodeRequest
{
    public string Code { get; set; } = string.Empty;
}
