using System.Windows;
using System.Windows.Data;

namespace OMS.View.Core.VisibleBinding
{
    /// <summary>
    /// Watches one property (by path) of a dependency object through a binding and raises ValueChanged when it
    /// changes. Dispose stops watching.
    /// </summary>
    public sealed class PropertyChangeNotifier : DependencyObject, IDisposable
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(object), typeof(PropertyChangeNotifier), new PropertyMetadata(null, OnValueChanged));

        private readonly WeakReference<DependencyObject> _source;

        public PropertyChangeNotifier(DependencyObject source, string path)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            _source = new WeakReference<DependencyObject>(source);
            BindingOperations.SetBinding(this, ValueProperty, new Binding(path) { Source = source, Mode = BindingMode.OneWay });
        }

        public DependencyObject PropertySource => _source.TryGetTarget(out var source) ? source : null;

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public event EventHandler ValueChanged;

        public void Dispose()
        {
            BindingOperations.ClearBinding(this, ValueProperty);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var notifier = (PropertyChangeNotifier)d;
            notifier.ValueChanged?.Invoke(notifier.PropertySource, EventArgs.Empty);
        }
    }
}
