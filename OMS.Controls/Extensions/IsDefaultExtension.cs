/*
 * An attached DefaultCommand makes releasing Enter on an element, or on any child whose key event
 * bubbles up to it, run that command with a null parameter, provided CanExecute allows it. The key
 * and unload handlers go through weak event managers. They are attached when the property gets a
 * value and detached when the element unloads.
 */
using System.Windows;
using System.Windows.Input;


namespace OMS.Controls.Extensions
{
    public static class IsDefaultExtension
    {
        /// <summary>
        /// The change callback is what attaches the handlers; a value set in XAML goes through it
        /// like any other value.
        /// </summary>
        public static readonly DependencyProperty DefaultCommandProperty =
            DependencyProperty.RegisterAttached("DefaultCommand", typeof(ICommand), typeof(IsDefaultExtension),
                new PropertyMetadata(DefaultCommandPropertyChanged));

        public static ICommand GetDefaultCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(DefaultCommandProperty);
        }
        
        public static void SetDefaultCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(DefaultCommandProperty, value);
        }

        /// <summary>
        /// Handlers are weak, so the element can be collected while subscribed; they are added once on
        /// every non-null change, replacing any earlier ones, and otherwise removed only when the element unloads.
        /// </summary>
        private static void DefaultCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Setting null leaves any existing handlers in place; Element_KeyUp then finds no
            // command and does nothing.
            if (e.NewValue == null || d is not FrameworkElement element) return;
            
            // Removing before adding keeps repeated sets from stacking handlers on the same
            // element.
            WeakEventManager<FrameworkElement, RoutedEventArgs>.RemoveHandler(element, "Unloaded", Element_Unloaded);
            WeakEventManager<FrameworkElement, KeyEventArgs>.RemoveHandler(element, "KeyUp", Element_KeyUp);
            WeakEventManager<FrameworkElement, RoutedEventArgs>.AddHandler(element, "Unloaded", Element_Unloaded);
            WeakEventManager<FrameworkElement, KeyEventArgs>.AddHandler(element, "KeyUp", Element_KeyUp);
        }

         private static void Element_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter || sender is not FrameworkElement element)
            {
                return;
            }

            // The command is read at key time, so a later change of the property takes effect
            // without re-subscribing.
            var command = GetDefaultCommand(element);
            
            if (command != null && command.CanExecute(null)) command.Execute(null);
        }

        private static void Element_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender is not FrameworkElement element) return;

            // After unloading, Enter does nothing again until the property is set once more.
            WeakEventManager<FrameworkElement, RoutedEventArgs>.RemoveHandler(element, "Unloaded", Element_Unloaded);

            WeakEventManager<FrameworkElement, KeyEventArgs>.RemoveHandler(element, "KeyUp", Element_KeyUp);
        }

    }
}
