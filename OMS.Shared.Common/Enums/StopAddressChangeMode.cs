/*
 * Ways to apply an address change to a delivery stop, each choice labeled alike in Name and
 * Description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum StopAddressChangeMode
    {
        /// <summary>
        /// None is 0 and has no attributes; the three choices are 1 to 3.
        /// </summary>
        None = 0,
        [Name("Update all deliveries on this stop")]
        [Description("Update all deliveries on this stop")]
        ApplyToAllOnStop,

        [Name("Update only this delivery, keep the stop combined")]
        [Description("Update only this delivery, keep the stop combined")]
        ApplyToThisOnlyKeepStop,

        [Name("Separate this delivery into its own stop")]
        [Description("Separate this delivery into its own stop")]
        SeparateFromStop
    }
}
