using System;

namespace MireDex.Client.ViewModels
{
    /// <summary>
    /// Marks a property that raises PropertyChanged through its setter (SetProperty). A marker: it
    /// carries no data and changes nothing by itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public class ObservableAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a property whose change is raised by hand rather than by its setter. A marker: it
    /// carries no data and changes nothing by itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public class DoNotNotifyAttribute : Attribute
    {
    }
}
