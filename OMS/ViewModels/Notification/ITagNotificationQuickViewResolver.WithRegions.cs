/*
 * Maps a business object type from a tag notification to its quick-view detailed panel.
 */
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.Notification;

public interface ITagNotificationQuickViewResolver
{
    #region AsyncMethods

    DetailedPanelViewModel Resolve(BusinessObjectType documentType);

    #endregion AsyncMethods
}
