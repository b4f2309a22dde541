namespace OMS.Models.Shared.CashRegister;

/// <summary>
/// The numbering sequence the server uses for a document type; Id names the sequence to confirm.
/// </summary>
public class SequenceWithEnableDisableAndFilialPrefix
{
    public long Id { get; set; }
}
