/*
 * Filter for deleted rows: all, deleted only or not deleted, each with Description text.
 */
using System.ComponentModel;

namespace OMS.ECommerce.Models.Enums
{
    public enum ECommerceDeletedType
    {
        [Description("All")]
        All,

        [Description("Deleted")]
        Deleted,

        [Description("NotDeleted")]
        NotDeleted
    }
}
