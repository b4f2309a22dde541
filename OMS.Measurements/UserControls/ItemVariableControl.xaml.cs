/*
 * Code-behind for a user control that exposes a question text and an item source as dependency
 * properties for binding. It has no logic beyond loading its XAML. Both properties are registered
 * without defaults or change callbacks, so each starts as null until a parent sets or binds it.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Measurements.UserControls;

public partial class ItemVariableControl : UserControl
{
    public static readonly DependencyProperty ItemSourceProperty =
        DependencyProperty.Register("ItemSource", typeof(IEnumerable), typeof(ItemVariableControl));

    public static readonly DependencyProperty QuestionProperty =
        DependencyProperty.Register("Question", typeof(string), typeof(ItemVariableControl));

    public ItemVariableControl()
    {
        InitializeComponent();
    }

    public string Question
    {
        get => (string)GetValue(QuestionProperty);
        set => SetValue(QuestionProperty, value);
    }

    public IEnumerable ItemSource
    {
        get => (IEnumerable)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }
}
