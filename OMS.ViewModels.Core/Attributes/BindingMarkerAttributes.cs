using System;

namespace OMS.ViewModels.Core.Attributes
{
    /// <summary>
    /// Marks a member the views may bind to from any screen that hosts the view model. A marker:
    /// it carries no data and changes nothing by itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public class AnyAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a view model property whose value is copied to the model property of the given name.
    /// A marker: the copy is done by the property's setter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ViewModelToModelUpdateAttribute : Attribute
    {
        public ViewModelToModelUpdateAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }

    /// <summary>
    /// Names the model property a view model property stands for. A marker: it carries the name
    /// and changes nothing by itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ModelAttribute : Attribute
    {
        public ModelAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }
}
