/*
 * Adds two keyboard behaviours to input controls through attached properties. AutoMoveFocus makes
 * a TextBox, TextEdit, DatePicker or AutoComplete pass focus to the next element when it gets
 * focus while read-only or disabled. EnterCommand makes Enter run a command with the string
 * EnterCommandParameter. Each property's change callback subscribes static handlers, and these
 * handlers read the current attached values from the sender when the event fires.
 */
namespace OMS.View.Core.Extensions;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Controls.AutoComplete;
using DevExpress.Xpf.Editors;

public class MoveFocusExtensions
{
    public static readonly DependencyProperty AutoMoveFocusProperty = DependencyProperty
                                                                      .RegisterAttached("AutoMoveFocus", typeof(bool),
                                                                          typeof(MoveFocusExtensions),
                                                                          new PropertyMetadata(false,
                                                                              AutoMoveFocusChanged));

    public static readonly DependencyProperty EnterCommandProperty = DependencyProperty
                                                                     .RegisterAttached("EnterCommand", typeof(ICommand),
                                                                         typeof(MoveFocusExtensions),
                                                                         new PropertyMetadata(null,
                                                                             EnterCommandChanged));

    public static readonly DependencyProperty EnterCommandParameterProperty = DependencyProperty
                                                                              .RegisterAttached("EnterCommandParameter", typeof(string),
                                                                                  typeof(MoveFocusExtensions), new PropertyMetadata(null));
    
    
    public static bool GetAutoMoveFocus(DependencyObject element)
    {
        return (bool)element.GetValue(AutoMoveFocusProperty);
    }

    public static void SetAutoMoveFocus(DependencyObject element, bool value)
    {
        element.SetValue(AutoMoveFocusProperty, value);
    }

    private static void AutoMoveFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var status = e.NewValue;
        // Only a change to true attaches handlers.
        if (status is not bool boolean || !boolean)
        {
            return;
        }

        // These are separate checks rather than else-if, so a control matching more than one type
        // gets each matching handler.
        if (d is TextBox textBox)
        {
            textBox.GotFocus += TextBoxOnGotFocus;
        }

        if (d is TextEdit textEditBox)
        {
            textEditBox.GotFocus += TextEditOnGotFocus;
        }

        if (d is DatePicker datePicker)
        {
            datePicker.GotFocus += DatePickerOnGotFocus;
        }

        if (d is AutoComplete autoComplete)
        {
            autoComplete.GotFocus += AutoCompleteOnGotFocus;
        }
    }

    public static ICommand GetEnterCommand(DependencyObject element)
    {
        return (ICommand)element.GetValue(EnterCommandProperty);
    }

    public static void SetEnterCommand(DependencyObject element, ICommand value)
    {
        element.SetValue(EnterCommandProperty, value);
    }

    private static void EnterCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Only a command value attaches a handler; null or any other value does nothing.
        switch (e.NewValue is ICommand)
        {
            case true:
            {
                // TextEdit is tested before TextBox, and a control gets at most one of these key
                // handlers.
                if (d is TextEdit textEditBox)
                {
                    textEditBox.PreviewKeyDown += TextEditOnPreviewKeyDown;
                }
                else if (d is TextBox textBox)
                {
                    textBox.PreviewKeyDown += TextBoxOnPreviewKeyDown;
                }
                else if (d is DatePicker datePicker)
                {
                    datePicker.PreviewKeyDown += DatePickerOnPreviewKeyDown;
                }

                break;
            }
        }
    }

    public static string GetEnterCommandParameter(DependencyObject element)
    {
        return (string)element.GetValue(EnterCommandParameterProperty);
    }

    public static void SetEnterCommandParameter(DependencyObject element, string value)
    {
        element.SetValue(EnterCommandParameterProperty, value);
    }

    /// <summary>
    /// PreviewKeyDown tunnels before the control's own key handling, so marking Enter handled keeps
    /// the control from processing it after the command runs.
    /// </summary>
    private static void TextEditOnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (sender is not TextEdit textEditBox)
        {
            return;
        }

        if (e.Key != Key.Enter)
        {
            return;
        }

        // A command that is cleared after attachment leaves Enter to the control.
        var command = GetEnterCommand(textEditBox);
        if (command == null)
        {
            return;
        }

        // The parameter is passed as the raw string, or as null when it is unset.
        command.Execute(GetEnterCommandParameter(textEditBox));
        e.Handled = true;
    }

    /// <summary>
    /// Same Enter handling as for TextEdit, applied to a standard TextBox.
    /// </summary>
    private static void TextBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (sender is not TextBox textBox)
        {
            return;
        }

        if (e.Key != Key.Enter)
        {
            return;
        }

        var command = GetEnterCommand(textBox);
        if (command == null)
        {
            return;
        }

        command.Execute(GetEnterCommandParameter(textBox));
        e.Handled = true;
    }

    private static void DatePickerOnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (sender is not DatePicker datePicker)
        {
            return;
        }

        if (e.Key != Key.Enter)
        {
            return;
        }

        var command = GetEnterCommand(datePicker);
        if (command == null)
        {
            return;
        }

        command.Execute(GetEnterCommandParameter(datePicker));
        e.Handled = true;
    }

    private static void AutoCompleteOnGotFocus(object sender, RoutedEventArgs e)
    {
        if (sender is not AutoComplete autoCompleteBox)
        {
            return;
        }

        // Focus stays only when the box is both enabled and hit-test visible. Otherwise it moves
        // on, so a box with IsHitTestVisible set to false is skipped while tabbing.
        if (autoCompleteBox.IsEnabled && autoCompleteBox.IsHitTestVisible)
        {
            return;
        }

        // MoveFocus with Next follows the tab order onward from this control.
        autoCompleteBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }

    private static void DatePickerOnGotFocus(object sender, RoutedEventArgs e)
    {
        if (sender is not DatePicker datePicker)
        {
            return;
        }

        // A DatePicker is skipped only when it is disabled.
        if (datePicker.IsEnabled)
        {
            return;
        }

        datePicker.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }
    
    private static void TextEditOnGotFocus(object sender, RoutedEventArgs e)
    {
        if (sender is not TextEdit textEditBox)
        {
            return;
        }

        // Editable editors keep focus, while read-only ones pass it on, so tabbing does not stop
        // on them.
        if (!textEditBox.IsReadOnly)
        {
            return;
        }

        textEditBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }

    private static void TextBoxOnGotFocus(object sender, RoutedEventArgs e)
    {
        if (sender is not TextBox textBox)
        {
            return;
        }

        if (!textBox.IsReadOnly)
        {
            return;
        }

        textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }
}
