/*
 * Drives focus from a view model: setting the attached SetFocusModel runs, shortly afterwards,
 * either a focus step or a focus-clearing step on the target control. Focusing can target a
 * DatePicker's inner text box, prefill and open an AutoComplete, and select all text. The callback
 * runs only when the value changes, so each request needs a value unequal to the previous one.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Models;

namespace OMS.View.Core.Extensions;

public static class SetFocusExtensions
{
    public static readonly DependencyProperty SetFocusModelProperty = DependencyProperty.RegisterAttached(
        "SetFocusModel", typeof(SetFocusModel), typeof(SetFocusExtensions), new PropertyMetadata(null, OnSetFocusModelChanged));

    public static SetFocusModel GetSetFocusModel(DependencyObject element)
    {
        return (SetFocusModel)element.GetValue(SetFocusModelProperty);
    }

    public static void SetSetFocusModel(DependencyObject element, SetFocusModel value)
    {
        element.SetValue(SetFocusModelProperty, value);
    }

    private static void OnSetFocusModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Runs as a continuation on a scheduler taken from the current synchronization context, so
        // it executes back on the thread that raised the change. It reads d and e captured from
        // the callback.
        void Action(Task _)
        {
            // A null model or a target that is not a Control does nothing.
            if (e.NewValue is not SetFocusModel setFocusModel || d is not Control control)
            {
                return;
            }

            if (setFocusModel.Focus)
            {
                // For a DatePicker, the inner PART_TextBox takes focus so that typing goes into
                // the date text.
                if (d is DatePicker datePicker)
                {
                    (DependencyObjectExtension.FindChild(datePicker, "PART_TextBox") as UIElement)?.Focus();
                }
                else
                {
                    control.Focus();
                }

                Keyboard.Focus(control);

                if (control is AutoComplete autoComplete)
                {
                    // Search is set only when the model carries a string parameter, and AutoSearch
                    // then also opens the drop-down.
                    if (setFocusModel.HasParameter<string>())
                    {
                        autoComplete.Search = setFocusModel.GetParameter<string>();
                        if (setFocusModel.AutoSearch)
                        {
                            autoComplete.IsDropDownOpen = true;
                        }
                    }
                }

                if (setFocusModel.ForceSelectAllText)
                {
                    if (control is TextEdit textEdit)
                    {
                        textEdit.SelectAll();
                    }
                    else if (control is TextBox textBox)
                    {
                        textBox.SelectAll();
                    }
                }
            }
            else
            {
                // Clears logical focus in the control's scope, raises LostFocus on the element
                // holding keyboard focus and then drops keyboard focus. Finally the control is
                // marked as no longer being a focus scope.
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(control), null);
                if (Keyboard.FocusedElement != null)
                {
                    Keyboard.FocusedElement.RaiseEvent(new RoutedEventArgs(UIElement.LostFocusEvent));
                    Keyboard.ClearFocus();
                    Keyboard.Focus(null);
                }
                FocusManager.SetIsFocusScope(control, false);
            }
        }
        //Gives control tabs animations change, etc. ended.
        Task.Delay(25).ContinueWith(Action, TaskScheduler.FromCurrentSynchronizationContext());
    }
}
