/*
 * A two-valued flag telling whether an archive item has a linked regular item. Its Name and
 * Description attributes hold the same text.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.ArchiveItem
{
    public enum LinkedRegularItem
    {
        [Name("Has Regular item")]
        [Description("Has Regular item")]
        HasRegularItem,

        [Name("Has no Regular item")]
        [Description("Has no Regular item")]
        HasNoRegularItem,

    }
}
