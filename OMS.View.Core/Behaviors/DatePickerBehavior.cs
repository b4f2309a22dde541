/*
 * Adds keyboard shortcuts to a DatePicker. DateTimeHelper.ProcessShortcuts maps the pressed key
 * and the current date to a new date, which replaces SelectedDate. Tab on an empty, closed picker
 * opens its drop-down and moves focus to the next element.
 */
using OMS.View.Core.Helpers;
using System.Windows.Controls;
using System.Windows.Input;

namespace OMS.View.Core.Behaviors
{
    public class DatePickerBehavior : AttachableForStyleBehavior<DatePicker, DatePickerBehavior>
    {
        private DatePicker _dtPicker;

        protected override void OnAttached()
        {
            base.OnAttached();
            _dtPicker = AssociatedObject;
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            base.OnDetaching();
        }

        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_dtPicker == null)
                return;

            // A null result means the key produced no new date, so the event is left unhandled for
            // the picker.
            var result = DateTimeHelper.ProcessShortcuts(e.Key, _dtPicker.SelectedDate);
            if (result != null)
            {
                _dtPicker.SelectedDate = result;
                e.Handled = true;
            }

            // This runs even after a shortcut has applied. Once a date is set, Tab no longer opens
            // the drop-down.
            if (e.Key == Key.Tab)
                if (!_dtPicker.IsDropDownOpen && !_dtPicker.SelectedDate.HasValue)
                {
                    _dtPicker.IsDropDownOpen = true;
                    TraversalRequest tequest = new TraversalRequest(FocusNavigationDirection.Next);
                    _dtPicker?.MoveFocus(tequest);
                }
        }
    }
}
