using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item
{
    /// <summary>
    /// What an item import may do with the rows it reads: create new items and update existing
    /// ones, or only update existing ones.
    /// </summary>
    public enum ImportType
    {
        [Description("Create Update")]
        CreateUpdate = 0,

        [Description("Only Update")]
        OnlyUpdate = 1,
    }
}
