using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Zero is printing without items, so an unset value defaults to that.
    /// </summary>
    public enum PrintShippingManifestType
    {
        [Name("Print without Items")]
        PrintWithoutItems = 0,
        [Name("Print with Items")]
        PrintWithItems = 1,

        // Read by the code, not declared in the first commit: values continue after the highest.
        [Name("None")]
        None = 2,
    }
}
