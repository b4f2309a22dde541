// Stand-in for DevExpress MVVM (DevExpress.Mvvm.UI.Interactivity): DevExpress' own behavior base, written from
// the callers in this repository. Attach runs OnAttached, Detach runs OnDetaching.
using System.Windows;
using System.Windows.Media.Animation;

namespace DevExpress.Mvvm.UI.Interactivity
{
    public abstract class Behavior : Animatable
    {
        private readonly Type _associatedType;
        private DependencyObject _associatedObject;

        protected Behavior(Type associatedType)
        {
            _associatedType = associatedType;
        }

        public bool IsAttached => _associatedObject != null;

        protected DependencyObject AssociatedObject => _associatedObject;

        public void Attach(DependencyObject obj)
        {
            if (ReferenceEquals(obj, _associatedObject))
                return;
            if (_associatedObject != null)
                throw new InvalidOperationException("The behavior is already attached to another element.");
            if (obj != null && !_associatedType.IsInstanceOfType(obj))
                throw new InvalidOperationException($"{GetType().Name} can only be attached to {_associatedType.Name}.");
            _associatedObject = obj;
            OnAttached();
        }

        public void Detach()
        {
            if (_associatedObject == null)
                return;
            OnDetaching();
            _associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T))
        {
        }

        protected new T AssociatedObject => (T)base.AssociatedObject;
    }
}

namespace DevExpress.Mvvm.Xpf
{
    /// <summary>The direction a column is sorted in.</summary>
    public enum SortOrder
    {
        None,
        Ascending,
        Descending
    }
}
