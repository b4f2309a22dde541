/*
 * Choices for printing a shipping manifest, each labeled by a Name attribute.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    public enum PrintShippingManifestType
    {
        [Name("Print without Items")]
        PrintWithoutItems = 0,
        [Name("Print with Items")]
        PrintWithItems = 1,

        /// <summary>
        /// None is 2 rather than 0, so default(PrintShippingManifestType) is PrintWithoutItems.
        /// </summary>
        [Name("None")]
        None = 2,
    }
}
