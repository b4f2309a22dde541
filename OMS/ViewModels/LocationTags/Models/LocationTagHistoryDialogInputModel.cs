using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.LocationTags.Models
{
    /// <summary>
    /// View-parameters input for <c>LocationTagHistoryDialog</c>. <see cref="EntityType"/> tells the
    /// dialog which kind of document <see cref="EntityId"/> refers to.
    /// </summary>
    public class LocationTagHistoryDialogInputModel
    {
        /// <summary>
        /// Non-positive ids make the dialog show an empty grid without querying.
        /// </summary>
        public long EntityId { get; set; }

        public BusinessObjectType EntityType { get; set; }
    }
}
