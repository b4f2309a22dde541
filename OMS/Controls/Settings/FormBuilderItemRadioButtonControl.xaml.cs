/*
 * A UserControl for a radio-button settings item. It exposes the item model, its display name and
 * the hide-on-specific-case label text as dependency properties for its XAML. Each one defaults to
 * null and has no change callback, so values reach the view only through bindings.
 */
using OMS.Resources;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls.Settings
{
    /// <summary>
    /// Interaction logic for FormBuilderItemRadioButtonControl.xaml
    /// </summary>
    public partial class FormBuilderItemRadioButtonControl : UserControl
    {
        public FormBuilderItemRadioButtonControl() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The storage type is object while this accessor casts, so only a
        /// FormBuilderSettingsItemModel or null may be set or bound here.
        /// </summary>
        public OMS.Models.Shared.Settings.FormBuilder.FormBuilderSettingsItemModel ItemValue
        {
            get => (OMS.Models.Shared.Settings.FormBuilder.FormBuilderSettingsItemModel)GetValue(ItemValueProperty);
            set => SetValue(ItemValueProperty, value);
        }

        public string ItemNameText
        {
            get => (string)GetValue(ItemNameTextProperty);
            set => SetValue(ItemNameTextProperty, value);
        }

        public string HideOnSpecificCaseText
        {
            get => (string)GetValue(HideOnSpecificCaseTextProperty);
            set => SetValue(HideOnSpecificCaseTextProperty, value);
        }

        public static readonly DependencyProperty ItemNameTextProperty = DependencyProperty.Register("ItemNameText", typeof(string),
            typeof(FormBuilderItemRadioButtonControl),
            new PropertyMetadata(default(string)));

        public static readonly DependencyProperty ItemValueProperty = DependencyProperty.Register("ItemValue", typeof(object),
            typeof(FormBuilderItemRadioButtonControl),
            new PropertyMetadata(default(object)));

        /// <summary>
        /// The same property names are registered on sibling controls too. WPF accepts this because
        /// each registration pairs the name with a different owner type.
        /// </summary>
        public static readonly DependencyProperty HideOnSpecificCaseTextProperty = DependencyProperty.Register("HideOnSpecificCaseText", typeof(string),
            typeof(FormBuilderItemRadioButtonControl),
            new PropertyMetadata(default(string)));
    }
}
