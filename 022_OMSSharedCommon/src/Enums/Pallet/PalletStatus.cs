using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Pallet
{
    /// <summary>
    /// None is 0 with an empty Name, the default for a new pallet.
    /// </summary>
    public enum PalletStatus
    {
        [Name("")]
        None,
        [Name("Open")]
        Open,
        [Name("Shipped")]
        Shipped,
        [Name("Received")]
        Received,
    }
}
