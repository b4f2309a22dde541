using System;

namespace OMS.ViewModels.Core.Attributes
{
    /// <summary>
    /// Marks a view model class whose properties raise PropertyChanged. Its callers
    /// (item variation view models) only place it on the class; it carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PropertyChangedAttribute : Attribute
    {
    }
}
