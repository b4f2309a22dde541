using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item
{
    /// <summary>
    /// Whether an item stands alone or is a master item whose child items are received in its
    /// place.
    /// </summary>
    public enum ItemParentType
    {
        [Description("None")]
        None = 0,

        [Description("Master Item")]
        MasterItem = 1
    }
}
