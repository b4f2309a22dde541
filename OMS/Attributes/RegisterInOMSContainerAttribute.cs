using System;

namespace OMS.Attributes
{
    /// <summary>
    /// Marks a view model class that is registered in the OMS container.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterInOMSContainerAttribute : Attribute
    {
    }
}
