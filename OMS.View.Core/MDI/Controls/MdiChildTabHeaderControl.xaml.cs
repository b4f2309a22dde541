/*
 * Tab header control with a bindable Title dependency property. It exposes its XAML-defined close
 * button and title text block so outside code can reach them.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.View.Core.MDI.Controls;

public partial class MdiChildTabHeaderControl : UserControl
{
    /// <summary>
    /// The default metadata value is null, so Title reads null until it is set or bound.
    /// </summary>
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
        "Title",
        typeof(string),
        typeof(MdiChildTabHeaderControl),
        new UIPropertyMetadata(null));

    public MdiChildTabHeaderControl()
    {
        InitializeComponent();
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public Button CloseTabButton => BtnClose;

    public TextBlock TitleControl => title;
}
