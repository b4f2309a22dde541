/*
 * Reads the dependence attribute on WorkspaceWidgetRangeType members to find which ranges belong
 * to a widget type and which one is its default.
 */
using System;
using System.Linq;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.Workspaces;

namespace OMS.Shared.Common.Helpers
{
    public static class WorkspaceWidgetHelper
    {
        /// <summary>
        /// Takes the first qualifying member in the order Enum.GetValues returns them, which is
        /// sorted by underlying value, and throws when a widget type has no default.
        /// </summary>
        public static WorkspaceWidgetRangeType GetDefaultRange(this WorkspaceWidgetType widgetType)
        {
            var types = Enum.GetValues<WorkspaceWidgetRangeType>().Where(x => IsRangeTypeValidForWidgetType(x, widgetType) && IsDefaultRange(x)).ToList();

            if (types.Any())
            {
                return types[0];
            }

            throw new InvalidOperationException($"No default range type found for widget type {widgetType}.");
        }

        public static bool IsDefaultRange(this WorkspaceWidgetRangeType rangeType)
        {
            var attribute = AttributeHelper.GetAttributes<WorkspaceWidgetRangeTypeDependenceValueAttribute>(rangeType);

            return attribute is { Default: true };
        }

        public static bool IsRangeTypeValidForWidgetType(this WorkspaceWidgetRangeType rangeType, WorkspaceWidgetType widgetType)
        {
            var attribute = AttributeHelper.GetAttributes<WorkspaceWidgetRangeTypeDependenceValueAttribute>(rangeType);

            // A null attribute fails the pattern, so an unmarked member is valid for no widget
            // type.
            return attribute is { WidgetType: var type } && type == widgetType;
        }
    }
}
