using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Why a rebuilt item name could not be applied during the name rebuild preview/apply.
    /// </summary>
    public enum ItemNameRebuildProblemType
    {
        /// <summary>
        /// None is 0, meaning the rebuilt name has no problem.
        /// </summary>
        None = 0,

        // Persisted as the enum row's int value, so NEVER renumber these.

        [Name("Too long")]
        [Description("The rebuilt name is longer than the item name limit")]
        TooLong = 1,

        [Name("Duplicate in batch")]
        [Description("Another item in the rebuild gets the same name")]
        DuplicateInBatch = 2,

        /// <summary>
        /// TakenByOtherItem is a clash with an item outside the rebuild. DuplicateInBatch is a
        /// clash between two items in it.
        /// </summary>
        [Name("Taken by another item")]
        [Description("Another item keeps this name")]
        TakenByOtherItem = 3,

        [Name("Empty name")]
        [Description("The rebuilt name is empty")]
        EmptyName = 4,

        /// <summary>
        /// Unlike EmptyName, per its label this case keeps the current description instead of
        /// applying the empty one.
        /// </summary>
        [Name("Empty description")]
        [Description("The rebuilt description is empty, so the current description is kept")]
        EmptyDescription = 5,
        FieldBecameEmpty,
    }
}
