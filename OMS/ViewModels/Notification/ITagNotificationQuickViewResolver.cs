/*
 * Returns the detailed panel view model to open for a given business object type.
 */
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.Notification;

public interface ITagNotificationQuickViewResolver
{
    DetailedPanelViewModel Resolve(BusinessObjectType documentType);
}
