/*
 * A Popup subclass that carries an InfoBoxType plus header and body strings as dependency
 * properties for its template or bindings to show, with no behaviour of its own. The type defaults
 * to InfoBoxType.Info.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using OMS.View.Core.Enums;

namespace OMS.View.Core.Controls;

public class InfoBox: Popup
{
    public static readonly DependencyProperty TypeProperty = DependencyProperty.Register(
        nameof(Type), typeof(InfoBoxType), typeof(InfoBox), new UIPropertyMetadata(InfoBoxType.Info));
    public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register(
        nameof(HeaderText), typeof(string), typeof(InfoBox), new UIPropertyMetadata(string.Empty));
    public static readonly DependencyProperty BodyTextProperty = DependencyProperty.Register(
        nameof(BodyText), typeof(string), typeof(InfoBox), new UIPropertyMetadata(string.Empty));

    public InfoBoxType Type
    { 
        get => (InfoBoxType)GetValue(TypeProperty);
        set => SetValue(TypeProperty, value);
    }

    /// <summary>
    /// Defaults to an empty string, so an unset header reads as "" rather than null, and BodyText
    /// does the same.
    /// </summary>
    public string HeaderText
    {
        get => (string)GetValue(HeaderTextProperty);
        set => SetValue(HeaderTextProperty, value);

    }

    public string BodyText
    {
        get => (string)GetValue(BodyTextProperty);
        set => SetValue(BodyTextProperty, value);
    }
}
