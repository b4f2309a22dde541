/*
 * Display fields looked up alongside an activity: the source activity's type and the action type's
 * name, icon and colour.
 */
namespace OMS.Models.Shared.CollectionActivities;

using OMS.Shared.Common.Enums.CollectionActivities;

public class CollectionActivityDisplayJoinDto
{
    /// <summary>
    /// Nullable, so an activity with no source activity carries no type here.
    /// </summary>
    public CollectionActivityType? SourceActivityType { get; set; }

    public string ActionTypeName { get; set; }

    public string ActionTypeIcon { get; set; }

    public string ActionTypeIconColor { get; set; }
}
