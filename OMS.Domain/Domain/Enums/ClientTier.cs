namespace OMS.Domain.Enums;

/// <summary>
/// The product tier this client installation runs as, read from the ClientTier application
/// setting. Installations without the setting run as Standard.
/// </summary>
public enum ClientTier
{
    Standard = 0,
    Gofer = 1
}
