using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Which item field a composition run rewrites.
    /// </summary>
    public enum ItemMasterSettingCompositionTarget
    {
        /// <summary>
        /// None is 0, meaning no target field. Real targets start at 1.
        /// </summary>
        None = 0,

        // Persisted as the enum value, so NEVER renumber or reorder these.

        [Name("Description")]
        [Description("Description")]
        Description = 1,

        [Name("Name")]
        [Description("Name")]
        Name = 2
    }
}
