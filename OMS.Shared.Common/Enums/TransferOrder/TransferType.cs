namespace OMS.Shared.Common.Enums.TransferOrder;

/// <summary>
/// The kind of a transfer order; None is the default kind.
/// </summary>
public enum TransferType
{
    None = 0,
}
