/*
 * Attribute that links a target to a WorkspaceWidgetType and whether it is the default selection;
 * Default is false unless isSelectedDefault is passed.
 */
using OMS.Shared.Common.Enums.Workspaces;
using System;

namespace OMS.Shared.Common.Attributes
{
    public class WorkspaceWidgetRangeTypeDependenceValueAttribute: Attribute
    {
        public WorkspaceWidgetRangeTypeDependenceValueAttribute(WorkspaceWidgetType widgetType, bool isSelectedDefault = false)
        {
            WidgetType = widgetType;
            Default = isSelectedDefault;
        }

        public WorkspaceWidgetType WidgetType { get; }

        public bool Default { get; }
    }
}
