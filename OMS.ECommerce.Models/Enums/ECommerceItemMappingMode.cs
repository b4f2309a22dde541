/*
 * Filter for item mapping: all, mapped only or unmapped only, each with Description text.
 */
using System.ComponentModel;

namespace OMS.ECommerce.Models.Enums
{
    public enum ECommerceItemMappingMode
    {
        [Description("All")]
        All,

        [Description("Mapped")]
        Mapped,

        [Description("UnMapped")]
        UnMapped
    }
}
