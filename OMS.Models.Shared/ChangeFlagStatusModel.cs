/*
 * A sealed request to set a boolean flag on the record with the given id.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared
{
    public sealed class ChangeFlagStatusModel : BaseDto
    {
        /// <summary>
        /// This is the only constructor, so code creating the model must give both values; the id
        /// is stored on the base.
        /// </summary>
        public ChangeFlagStatusModel(long? id, bool flagValue)
        {
            Id = id;
            FlagValue = flagValue;
        }

        #region Properties

        public bool FlagValue { get; set; }

        #endregion
    }
}
