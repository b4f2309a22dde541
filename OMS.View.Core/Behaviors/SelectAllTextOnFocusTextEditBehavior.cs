/*
 * Selects all text of a DevExpress TextEdit when it gets focus, switched on per editor through the
 * SelectAllTextOnFocus attached property. Setting the property to true hooks focus and mouse-down
 * handlers, and setting it to false removes them. Detaching the behavior also removes them from
 * its associated editor.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using Microsoft.Xaml.Behaviors;

namespace OMS.View.Core.Behaviors
{
    public class SelectAllTextOnFocusTextEditBehavior : Behavior<TextEdit>
    {
        public static readonly DependencyProperty SelectAllTextOnFocusProperty =
            DependencyProperty.RegisterAttached("SelectAllTextOnFocus", typeof(bool), typeof(SelectAllTextOnFocusTextEditBehavior), new UIPropertyMetadata(false, OnSelectAllTextOnFocusChanged));

        public static bool GetSelectAllTextOnFocus(TextEdit textBox)
        {
            return (bool)textBox.GetValue(SelectAllTextOnFocusProperty);
        }

        public static void SetSelectAllTextOnFocus(TextEdit textBox, bool value)
        {
            textBox.SetValue(SelectAllTextOnFocusProperty, value);
        }

        protected override void OnDetaching()
        {
            if (!(AssociatedObject is TextEdit textBox))
            {
                return;
            }

            textBox.GotFocus -= SelectAll;
            textBox.PreviewMouseDown -= IgnoreMouseButton;
            base.OnDetaching();
        }

        /// <summary>
        /// Each change of the attached property wires or unwires both handlers. Targets that are
        /// not a TextEdit, and values that are not a bool, are ignored.
        /// </summary>
        private static void OnSelectAllTextOnFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TextEdit textBox))
            {
                return;
            }

            if (!(e.NewValue is bool))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                textBox.GotFocus += SelectAll;
                textBox.PreviewMouseDown += IgnoreMouseButton;
            }
            else
            {
                textBox.GotFocus -= SelectAll;
                textBox.PreviewMouseDown -= IgnoreMouseButton;
            }
        }

        /// <summary>
        /// Selection runs after a 100 ms delay and resumes on the context the handler was called
        /// on. The editor comes from e.OriginalSource, so nothing is selected unless that source is
        /// itself a TextEdit.
        /// </summary>
        private static async void SelectAll(object sender, RoutedEventArgs e)
        {
            var textBox = e.OriginalSource as TextEdit;
            await Task.Delay(100);
            textBox?.SelectAll();
        }

        private static void IgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            // A press on an editor without keyboard focus is consumed and focus is set directly,
            // so the press does not place the caret over the select-all. Once the editor has
            // focus, presses pass through normally.
            if (!(sender is TextEdit textBox) || textBox.IsKeyboardFocusWithin)
            {
                return;
            }

            e.Handled = true;
            textBox.Focus();
        }
    }
}
