/*
 * Code-behind for a WPF user control with two dependency properties, a name string and a settings
 * item model, which its parent binds and its XAML consumes. Both use plain PropertyMetadata with a
 * null default, and the class adds no behaviour beyond loading its markup in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.Models.Shared.Settings.FormBuilder;

namespace OMS.Controls.Settings;

/// <summary>
/// Interaction logic for FormBuilderItemDisplayOnPdfControl.xaml
/// </summary>
public partial class FormBuilderItemDisplayOnPdfControl : UserControl
{
    /// <summary>
    /// Registered against this control's type, so the name does not clash with the identical
    /// properties on the sibling settings controls.
    /// </summary>
    public static readonly DependencyProperty ItemNameTextProperty = DependencyProperty.Register(nameof(ItemNameText), typeof(string), typeof(FormBuilderItemDisplayOnPdfControl), new PropertyMetadata(null));
    public static readonly DependencyProperty ItemValueProperty = DependencyProperty.Register(nameof(ItemValue), typeof(object), typeof(FormBuilderItemDisplayOnPdfControl), new PropertyMetadata(null));

    public FormBuilderSettingsItemModel ItemValue
    {
        get => (FormBuilderSettingsItemModel)GetValue(ItemValueProperty);
        set => SetValue(ItemValueProperty, value);
    }


    /// <summary>
    /// The cast to string is safe for the null default, so reading before any binding is applied
    /// returns null rather than throwing.
    /// </summary>
    public string ItemNameText
    {
        get => (string)GetValue(ItemNameTextProperty);
        set => SetValue(ItemNameTextProperty, value);
    }

    public FormBuilderItemDisplayOnPdfControl()
    {
        InitializeComponent();
    }
}
