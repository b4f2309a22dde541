using OMS.DragDropFramework.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OMS.DragDropFramework
{
    /// <summary>
    /// Host of the DropCommand attached property; setting it in XAML wires the ListBox for dragging
    /// and dropping.
    /// </summary>
    public class MoveElements
    {
        /// <summary>
        /// The callback runs whenever the value changes, not when the same value is assigned again.
        /// </summary>
        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.RegisterAttached("DropCommand", typeof(ICommand),
                                                typeof(MoveElements),
                                                new PropertyMetadata(OnPropertyChangedValue));

        /// <summary>
        /// Holds only the most recently wired control; each callback overwrites it.
        /// </summary>
        private static ItemsControl _control;

        public static ICommand GetDropCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(DropCommandProperty);
        }

        /// <summary>
        /// Will be called for each ListBox control definition tag that has
        /// ui:MoveElements.DropCommand="{Binding RemoveComponentCommand}" for drag and drop.
        /// </summary>
        /// <param name="obj">The ListBox containing items that can get dragged.</param>
        /// <param name="value">This is the command to execute when the item gets dropped</param>
        public static void SetDropCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(DropCommandProperty, value);
        }

        /// <summary>
        /// Settings Listbox to draggable and dropable.  Will be called for each ListBox in the design with a DropCommand property.
        /// </summary>
        private static void OnPropertyChangedValue(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // Null when the property is set on something that is not an ItemsControl.
            _control = d as ItemsControl;

            var dropCommand = GetDropCommand(d);

            // Provider and consumer must use the same format string, or dropped data will not
            // match what the consumer accepts.
            var itemIdentifier = "ListBoxItemObject";
            var itemsIdentifiers = new[] { itemIdentifier };

            // left source
            var provider = new ListBoxDataProvider<ListBox, ListBoxItem>(itemIdentifier);

            // right source
            var consumer = new ListBoxDataConsumer<ListBox, ListBoxItem>(itemsIdentifiers, dropCommand);

            // link the source to the visual control
            new DragManager(_control, provider);

            // register the consumer with the visual control
            new DropManager(_control, new[] { consumer });
        }
    }
}
