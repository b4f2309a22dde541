/*
 * Turns a DevExpress TextEdit's caret and selection brushes white while the attached
 * UpdateCaretAndSelectionBrushes flag is true. Setting the flag subscribes a static handler to the
 * editor's Loaded event, and clearing it unsubscribes. On each load, the editor's EditCore is cast
 * to a TextBox and its brushes are set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using Microsoft.Xaml.Behaviors;

namespace OMS.View.Core.Behaviors;

public class TextEditBrushesBehavior : Behavior<UIElement>
{
    public static readonly DependencyProperty UpdateCaretAndSelectionBrushesProperty =
        DependencyProperty.RegisterAttached(
            "UpdateCaretAndSelectionBrushes",
            typeof(bool),
            typeof(TextEditBrushesBehavior),
            new UIPropertyMetadata(false, UpdateCaretAndSelectionBrushesChanged));

    public static bool GetUpdateCaretAndSelectionBrushes(TextBox textEdit)
    {
        return (bool)textEdit.GetValue(UpdateCaretAndSelectionBrushesProperty);
    }

    public static void SetUpdateCaretAndSelectionBrushes(TextBox textEdit, bool value)
    {
        textEdit.SetValue(UpdateCaretAndSelectionBrushesProperty, value);
    }

    private static void UpdateCaretAndSelectionBrushesChanged(
        DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        // Only TextEdit targets are handled; on any other element the flag has no effect.
        if (!(d is TextEdit textEdit))
        {
            return;
        }

        if (!(e.NewValue is bool))
        {
            return;
        }

        if ((bool)e.NewValue)
        {
            textEdit.Loaded += TextEdit_Loaded;
        }
        else
        {
            textEdit.Loaded -= TextEdit_Loaded;
        }
    }

    private static void TextEdit_Loaded(object sender, RoutedEventArgs e)
    {
        // Runs on every Loaded, not just the first, so the white brushes are reapplied each time
        // the editor loads.
        var textEdit = (TextEdit)sender;
        ((TextBox)textEdit.EditCore).SelectionBrush = Brushes.White;
        ((TextBox)textEdit.EditCore).CaretBrush = Brushes.White;
    }
}
