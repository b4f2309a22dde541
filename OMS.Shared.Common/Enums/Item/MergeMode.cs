using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item
{
    /// <summary>
    /// The merge mode of the items
    /// </summary>
    public enum MergeMode
    {
        /// <summary>
        /// None
        /// </summary>
        [Description("")]
        None = 0,
        /// <summary>
        /// Merge
        /// </summary>
        [Description("Merge item")]
        Merge = 1,
        /// <summary>
        /// Not merge
        /// </summary>
        [Description("Not Merge item")]
        NotMerge = 2,

        [Description("Default")]
        Default = 3,
    }
}
