/*
 * User groupings labeled by Description attributes, numbered explicitly 0 to 3.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum UserBucket
    {
        [Description("Internal Users")]
        InternalUsers = 0,
        [Description("Customers")]
        Customers = 1,
        [Description("Vendors")]
        Vendors = 2,


        /// <summary>
        /// All is its own value 3, not a combination of the others, since the enum has no Flags
        /// attribute.
        /// </summary>
        [Description("All")]
        All = 3,
    }
}
