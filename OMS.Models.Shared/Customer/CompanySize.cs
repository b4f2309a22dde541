/*
 * Customer size categories numbered 0 to 3, each with a Description attribute equal to its name.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Customer
{
    /// <summary>
    /// Company size/category enumeration for customers
    /// </summary>
    public enum CompanySize
    {
        [Description("Small")]
        Small = 0,

        [Description("Medium")]
        Medium = 1,

        [Description("Large")]
        Large = 2,

        [Description("Enterprise")]
        Enterprise = 3
    }
}
