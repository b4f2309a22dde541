// Stand-in for Microsoft.Xaml.Behaviors.Wpf (not served by NuGet here): behaviors attached to elements,
// written from the callers in this repository.
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors.Core")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/xaml/behaviors", "b")]

namespace Microsoft.Xaml.Behaviors;

/// <summary>Something that can be attached to one element at a time.</summary>
public interface IAttachedObject
{
    DependencyObject AssociatedObject { get; }
    void Attach(DependencyObject dependencyObject);
    void Detach();
}

/// <summary>A behavior attached to one element; OnAttached/OnDetaching run when it is attached or detached.</summary>
public abstract class Behavior : Animatable, IAttachedObject
{
    private DependencyObject _associatedObject;
    private readonly Type _associatedType;

    internal Behavior(Type associatedType)
    {
        _associatedType = associatedType;
    }

    protected Type AssociatedType => _associatedType;

    protected DependencyObject AssociatedObject
    {
        get
        {
            ReadPreamble();
            return _associatedObject;
        }
    }

    DependencyObject IAttachedObject.AssociatedObject => AssociatedObject;

    protected virtual void OnAttached()
    {
    }

    protected virtual void OnDetaching()
    {
    }

    public void Attach(DependencyObject dependencyObject)
    {
        if (ReferenceEquals(dependencyObject, _associatedObject))
            return;
        if (_associatedObject != null)
            throw new InvalidOperationException("The behavior is already attached to another element.");
        if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
            throw new InvalidOperationException($"{GetType().Name} can only be attached to {_associatedType.Name}.");

        WritePreamble();
        _associatedObject = dependencyObject;
        WritePostscript();
        OnAttached();
    }

    public void Detach()
    {
        OnDetaching();
        WritePreamble();
        _associatedObject = null;
        WritePostscript();
    }

    protected override Freezable CreateInstanceCore()
    {
        return (Freezable)Activator.CreateInstance(GetType());
    }
}

/// <summary>A behavior for elements of type T.</summary>
public abstract class Behavior<T> : Behavior where T : DependencyObject
{
    protected Behavior() : base(typeof(T))
    {
    }

    protected new T AssociatedObject => (T)base.AssociatedObject;
}
