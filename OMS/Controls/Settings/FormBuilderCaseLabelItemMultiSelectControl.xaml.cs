/*
 * Code-behind for a WPF user control that exposes two bindable dependency properties, a name
 * string and a settings item model, which the parent view sets and the control's own markup reads.
 * Both start as null until a binding or setter supplies them, and the constructor only loads the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.Models.Shared.Settings.FormBuilder;

namespace OMS.Controls.Settings;

/// <summary>
/// Interaction logic for FormBuilderCaseLabelItemMultiSelectControl.xaml
/// </summary>
public partial class FormBuilderCaseLabelItemMultiSelectControl : UserControl
{
    /// <summary>
    /// The name passed to Register comes from nameof, so it always matches the wrapper property and
    /// XAML bindings to ItemNameText find it; the default is null.
    /// </summary>
    public static readonly DependencyProperty ItemNameTextProperty = DependencyProperty.Register(nameof(ItemNameText), typeof(string), typeof(FormBuilderCaseLabelItemMultiSelectControl), new PropertyMetadata(null));
    public static readonly DependencyProperty ItemValueProperty = DependencyProperty.Register(nameof(ItemValue), typeof(object), typeof(FormBuilderCaseLabelItemMultiSelectControl), new PropertyMetadata(null));

    /// <summary>
    /// Bindings and styles write through SetValue on ItemValueProperty directly, so code added to
    /// this setter would not run for bound updates.
    /// </summary>
    public FormBuilderSettingsItemModel ItemValue
    {
        get => (FormBuilderSettingsItemModel)GetValue(ItemValueProperty);
        set => SetValue(ItemValueProperty, value);
    }


    public string ItemNameText
    {
        get => (string)GetValue(ItemNameTextProperty);
        set => SetValue(ItemNameTextProperty, value);
    }

    /// <summary>
    /// InitializeComponent builds the element tree from the paired XAML and must run before any
    /// named element in the markup is used.
    /// </summary>
    public FormBuilderCaseLabelItemMultiSelectControl()
    {
        InitializeComponent();
    }
}
