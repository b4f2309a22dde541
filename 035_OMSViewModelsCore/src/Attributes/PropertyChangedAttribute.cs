using System;

namespace OMS.ViewModels.Core.Attributes
{
    /// <summary>
    /// Marks a view model class whose properties raise PropertyChanged. Written from its callers
    /// (item variation view models), which only place it on the class; it carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PropertyChangedAttribute : Attribute
    {
    }
}
