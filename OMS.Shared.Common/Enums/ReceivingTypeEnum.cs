using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// How the goods of a pallet were received; None asks for any.
    /// </summary>
    public enum ReceivingTypeEnum
    {
        [Name("")]
        None,
    }
}
